/*
 * Drives a Waveshare CAN-FD adapter as an ICanService. Outgoing requests wait in a locked list and
 * are sent one at a time by a timer. Incoming frames are queued by the adapter's receive callback
 * and drained by a second timer. Each received frame is matched to the pending request it answers,
 * or wrapped in a new message when none matches, and is then handed to the handler registered for
 * its ID. Inicializar must run first, because AdicionarMensagemNaFila and EnviarCAN do nothing
 * while the connector is closed. Fechar stops the timers and drops all queued state.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using SharpDX.DirectInput;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using WaveshareCANFDService;

namespace LanveVio.Services
{
    public class CanServiceWaveshare : ICanService, IDisposable
    {
        // Verifica se já está conectado
        public bool IsConnected { get; private set; } = false;

        public WaveshareCANFDService.WaveshareCANFDService Connector = new WaveshareCANFDService.WaveshareCANFDService(0);

        // Tasks
        private AsyncTaskTimerModel tmrEnviarCAN;
        private AsyncTaskTimerModel tmrOuvirCAN;
        private AsyncTaskTimerModel tmrProcessarCAN;

        /// <summary>
        /// Provedor para a identificação da porta
        /// </summary>
        public string _portName { get; set; } = "CAN-FD";

        // Buffer para armazenar dados incompletos do protocolo CAN-FD
        private StringBuilder SerialCANBuffer = new StringBuilder();
        /// <summary>
        /// This queue is the hand-off between the adapter's receive callback and the processing
        /// timer. Each item holds the low byte of the frame ID and a copy of the frame's data
        /// bytes.
        /// </summary>
        private ConcurrentQueue<(byte,byte[])> FramesRecebidos = new ConcurrentQueue<(byte, byte[])>();

        // Dicionário thread-safe para roteamento dos IDs da CAN até onde quer chegar, como um storage
        private readonly ConcurrentDictionary<byte, ICanMessageHandler> _roteadores = new ConcurrentDictionary<byte, ICanMessageHandler>();

        // Último ID enviado
        private byte? _ultimoIdEnviado = null;

        // Fila de mensagens enviadas no CAN
        private List<CanMessage> MensagensPendentes = new List<CanMessage>();

        /// <summary>
        /// Objeto para controle de thread da fila
        /// </summary>
        private readonly object _LockMensagens = new object();

        // Indica se há algum dispositivo CAN operante
        public bool Iniciado
        {
            get
            {
                // True when at least one device in SerialService.DispositivosCan also has an entry
                // in DispositivosMapeados with status Operante. It does not look at the connector.
                return SerialService.DispositivosCan.Any(d =>
                    SerialService.DispositivosMapeados.Any(x => x.Status == StatusModulo.Operante && x.Dispositivo == d)
                );
            }
        }

        // Debug
        private bool DebugMode = false;
        private void MostrarLog(string message, byte id)
        {
            // Output appears only when DebugMode is on, and even then only for IDs in the list
            // below. Messages for other IDs are dropped without output.
            if (DebugMode)
            {
                List<byte> DeveMostrar = new List<byte>() {
                    0x01
                };

                if (DeveMostrar.Contains(id))
                    System.Console.WriteLine($"[CAN] {message}");
            }
        }

        public void RegistrarHandler(byte endereco_rx, ICanMessageHandler handler)
        {
            // Indexer assignment, so registering a second handler for the same ID replaces the
            // first one.
            _roteadores[endereco_rx] = handler;
            MostrarLog($"Roteador registrado: {endereco_rx:X}", endereco_rx);
        }

        public bool Inicializar(SerialPort Porta = null)
        {
            // When the connector is already open, the method returns true at once without
            // recreating the timers.
            bool sucesso = Connector.IsOpen;

            // Se não tiver inicializado ainda, tentar inicializar
            if (!sucesso)
            {
                sucesso = Connector.Open((frame) =>
                {
                    // Only the first DataLen bytes are copied into a new array, so the queued data
                    // does not share the adapter's frame buffer. The ID is cast to byte, which
                    // keeps its low 8 bits, e.g. 0x123 becomes 0x23.
                    byte[] data = new byte[frame.DataLen];
                    Array.Copy(frame.Data, data, frame.DataLen);

                    // Adiciona ao buffer
                    FramesRecebidos.Enqueue(
                        ((byte)frame.ID, data)
                        );
                });
                
            }
            else { return true; } // Se tiver aberto, retornar true

            if (!sucesso)
            {
                MostrarLog("Erro ao iniciar o conversor CAN FD no canal " + Connector.Canal + ".", 0);
            }
            else
            {
                MostrarLog("Conversor CAN FD iniciado com sucesso no canal " + Connector.Canal + ".", 0);
            }


            // The send and process timers are disposed and recreated when Open succeeded or when
            // IsConnected is still false. IsConnected is then set to true.
            if (sucesso || !IsConnected)
            {
                tmrEnviarCAN?.Dispose();
                tmrEnviarCAN = new AsyncTaskTimerModel("tmrEnviarCAN", EnviarCAN, 5, null);
                tmrEnviarCAN.Start();

                tmrProcessarCAN?.Dispose();
                tmrProcessarCAN = new AsyncTaskTimerModel("tmrProcessarCAN", ProcessarCAN, 10, null);
                tmrProcessarCAN.Start();

                IsConnected = true;
            }


            return sucesso;
        }

        private async Task ProcessarCAN()
        {
            // Processa até 10 mensagens do buffer por ciclo
            int mensagensParaProcessar = Math.Min(FramesRecebidos.Count, 10);


            // The count is taken once before the loop, so at most 10 frames are handled per tick
            // even if more arrive meanwhile. Any leftovers wait for the next tick.
            for (int i = 0; i < mensagensParaProcessar; i++)
            {
                (byte, byte[]) _frame;

                if (FramesRecebidos.TryDequeue(out _frame))
                {
                    ProcessarFrameCAN(_frame);
                }
                else break;
            }

            // Cleanup runs after the frames on every processing tick, so requests answered in this
            // tick are removed right away.
            LimparMensagensAntigas();

        }


        private void ProcessarFrameCAN((byte,byte[]) frame)
        {
            byte Id = frame.Item1;
            byte[] data = frame.Item2;

            try
            {
                MostrarLog("Processando frame: " + BitConverter.ToString(data),Id);

                // Verifica se existe um roteador registrado para esse ID
                ICanMessageHandler? handler;
                // An unknown ID leaves handler null, which makes Dispositivo -1 below.
                _roteadores.TryGetValue(Id, out handler);

                // Busca a mensagem correspondente no buffer de mensagens pendentes
                T_Code Dispositivo = handler?.Dispositivo ?? (T_Code)(-1);

                // A frame shorter than two bytes throws here and ends in the catch below, where it
                // is only logged.
                byte fCodeRx = data[0]; // Primeiro byte do data é o código da resposta
                byte fCodeTx = data[1]; // Segundo byte do data é o código do comando
                string chave = GerarChaveMensagem(Dispositivo, Id, data);

                // Se não for para esperar, simplesmente criar uma msg nova e manda lá pro respectivo lado
                CanMessage mensagemParaResposta = null;

                // A pending message matches when it has been sent, is still unanswered, has IdRx
                // equal to this frame's ID, and has a second DataTx byte equal to the received
                // second byte. A one-byte DataTx is compared as 0. The first match in list order
                // wins.
                lock (_LockMensagens)
                {
                    // 1. Tenta encontrar a mensagem EXATA que estava pendente
                    mensagemParaResposta = MensagensPendentes.FirstOrDefault(
                        x => x.Enviado == true && x.Respondido == false &&
                        x.Dispositivo == x.Dispositivo && 
                        x.IdRx == Id && 
                        (x.DataTx.Length > 1 ? x.DataTx[1] : (byte)0) == data[1]
                    );
                }

                // 2. Se não achou (ex: EROR_RESET), cria uma sintética para processar
                if (mensagemParaResposta == null)
                {
                    // A frame with no matching request, such as an unsolicited event, gets a new
                    // message so the handler still receives it. That new message is not added to
                    // MensagensPendentes.
                    mensagemParaResposta = new CanMessage
                    {
                        Dispositivo = Dispositivo,
                        IdTx = Id,
                        IdRx = Id,          // Assume que a origem é o próprio remetente do evento de erro
                        funcCodeRx = fCodeRx,
                        DataRx = data,
                        ChaveInterna = chave
                    };
                }

                // 3. Atualiza os dados na mensagem (presente ou sintética)
                mensagemParaResposta.DataRx = data;
                // Setting Respondido lets LimparMensagensAntigas drop a matched request on the
                // next cleanup.
                mensagemParaResposta.Respondido = true;
                mensagemParaResposta.RespondidoEm = DateTime.Now;

                // 4. Envia para o processamento corrigido
                if (!((int)(handler?.Dispositivo ?? (T_Code)(-1)) == -1))
                {
                        // This is reached only when a handler is registered for the ID and its
                        // Dispositivo is not -1. Otherwise the frame is only logged.
                        handler.ProcessarMensagem(mensagemParaResposta);
                }
                else
                {
                    MostrarLog($"Roteador não registrado! ID_Num não tratado: 0x{Id:X2}, fCodeRx: 0x{fCodeRx:X2}, frame: {frame}", Id);
                }
            }
            catch (Exception e)
            {
                MostrarLog($"Erro ao processar frame! Frame: {frame}, Erro: {e.Message}", Id);
            }
        }

        /// <summary>
        /// Adiciona uma mensagem na fila, não atualiza o goal
        /// </summary>
        public void AdicionarMensagemNaFila(T_Code Dispositivo, byte idTx, byte idRx, byte funcCodeTx, byte funcCodeRx, byte[] payload = null, bool get = true)
        {
            // Requests are dropped without output while the connector is closed.
            if (!Connector.IsOpen) return;

            // DataTx is the command byte followed by the payload, e.g. funcCodeTx 0x31 with
            // payload {0x31, 0x02} order gives {0x31, 0x02} when the payload is {0x02}.
            var dados = new List<byte>
    {
        funcCodeTx   // sempre o primeiro byte comum
    };

            if (payload != null)
                dados.AddRange(payload);

            // Caso especial: MKS
            if (Dispositivo == T_Code.Mks)
            {
                // For Mks devices, a checksum over the ID and all bytes so far is appended as the
                // last byte.
                byte checksum = CalcularChecksum(idTx, dados.ToArray());
                dados.Add(checksum);
            }

            var _mensagem = new CanMessage()
            {
                Momento = DateTime.Now,
                Dispositivo = Dispositivo,
                IdTx = idTx,
                IdRx = idRx,
                funcCodeTx = funcCodeTx,
                funcCodeRx = funcCodeRx,
                DataTx = dados.ToArray(),
                ComResposta = get,
                ChaveInterna = GerarChaveMensagem(Dispositivo, idRx, dados.ToArray())
            };

            bool temMensagemIgual = false;

            lock (_LockMensagens)
            {
                // A request counts as a duplicate when an entry with the same IdTx, IdRx and
                // identical DataTx bytes is either still unsent or sent and still waiting for its
                // reply. Duplicates are not queued again.
                temMensagemIgual = MensagensPendentes.Any(x =>
                    ((!x.Enviado) || (x.ComResposta == true && x.Enviado == true && x.Respondido == false)) &&
                    x.IdTx == idTx && x.IdRx == idRx &&
                    x.DataTx.SequenceEqual(dados.ToArray())
                    );

                if (temMensagemIgual == false)
                {
                    MensagensPendentes.Add(_mensagem);
                    MostrarLog($"Mensagem adicionada na fila. ID: {_mensagem.IdTx}, Data: {FuncoesGlobais.ConverterComandoBytesParaTexto(_mensagem.DataTx)}", idTx);
                }
                else
                {
                    MostrarLog($"Mensagem já pendente e idêntica. ID: {_mensagem.IdTx}, Data: {FuncoesGlobais.ConverterComandoBytesParaTexto(_mensagem.DataTx)}", idTx);
                }
            }
        }

        /// <summary>
        /// Gerencia e obtem a mensagem no Buffer - CYCLIC SCAN
        /// </summary>
        /// <returns></returns>
        private CanMessage? ObterProximaMensagem()
        {
            List<CanMessage> mensagensNaoEnviadas;

            lock (_LockMensagens)
            {
                // A snapshot is copied under the lock, so the selection below runs without holding
                // it.
                mensagensNaoEnviadas = MensagensPendentes
                    .Where(x => x.Enviado == false)
                    .ToList();
            }

            if (!mensagensNaoEnviadas.Any()) return null;

            // Prioriza comandos sem resposta
            var comandosSemResposta = mensagensNaoEnviadas
                .Where(x => x.ComResposta == false)
                .ToList();

            // Messages that expect no reply are sent before any that do, whatever their age.
            var mensagensBase = comandosSemResposta.Any() ? comandosSemResposta : mensagensNaoEnviadas;

            // Lista os dispositivos disponíveis
            var idsDisponiveis = mensagensBase
                .Select(x => x.IdTx)
                .Distinct()
                .OrderBy(x => x)
                .ToList();

            byte proximoId;

            // Selection is round-robin over IDs in ascending order. With IDs {1, 3, 7} and 3 sent
            // last, the next ID is 7. After 7, or when the last ID has nothing waiting, it
            // restarts at 1. The oldest message by Momento for the chosen ID is returned.
            if (_ultimoIdEnviado == null || !idsDisponiveis.Contains(_ultimoIdEnviado.Value))
            {
                proximoId = idsDisponiveis.First();
            }
            else
            {
                int idx = idsDisponiveis.IndexOf(_ultimoIdEnviado.Value);
                proximoId = (idx + 1 < idsDisponiveis.Count) ? idsDisponiveis[idx + 1] : idsDisponiveis.First();
            }

            // Obtém a mensagem mais antiga
            return mensagensBase
                .Where(x => x.IdTx == proximoId)
                .OrderBy(x => x.Momento)
                .FirstOrDefault();
        }


        private async Task EnviarCAN()
        {
            if (!Connector.IsOpen) return;

            CanMessage? msg = ObterProximaMensagem();

            if (msg != null)
            {
                string frame = CriarFrame(msg);


                // Consecutive frames to the same ID get an extra 5 ms pause, and Mks frames wait a
                // further 10 ms.
                if (_ultimoIdEnviado.HasValue && msg.IdTx == _ultimoIdEnviado.Value)
                {
                    await Task.Delay(5);
                }

                // Se for a primeira MKS, pode dar delay sim
                if (msg.Dispositivo == T_Code.Mks)
                {
                    await Task.Delay(10);
                }

                // The text frame is used only for logging. The bytes actually sent are IdTx and
                // DataTx.
                if (!EnviarComando(frame, msg))
                {
                    MostrarLog("Erro ao enviar frame", msg.IdTx);
                }

                // Marca como enviada
                msg.Enviado = true;
                // The message is marked as sent whether or not Send succeeded, so it is not sent
                // again. The cleanup rules then decide when it leaves the list.
                msg.EnviadoEm = DateTime.Now;
                _ultimoIdEnviado = msg.IdTx;
            }
        }

        // Método criar frame
        private string CriarFrame(CanMessage msg)
        {
            // This builds a text form for logs. IdTx 0x12 with DataTx {0xA0, 0x01} gives
            // "t0122A001" followed by a carriage return. The length is written in decimal.
            string frame = $"t{msg.IdTx:X3}{msg.DataTx.Length}"; // Cabeçalho

            foreach (var dt in msg.DataTx)
                frame += dt.ToString("X2");

            frame += "\r";
            return frame;
        }

        /// <summary>
        /// Envia comando pelo CANFD
        /// </summary>
        /// <param name="comando"></param>
        /// <returns></returns>
        private bool EnviarComando(string comando, CanMessage msg = null)
        {
            if (Connector.IsOpen)
            {
                bool _enviado = Connector.Send(msg.IdTx, msg.DataTx);

                if (_enviado)
                {
                    MostrarLog("Frame enviado: " + comando, msg.IdTx);
                }
                else
                {
                    MostrarLog("Erro ao enviar frame: " + comando, msg.IdTx);
                }

                return _enviado;
            }

            return false;
        }

        /// <summary>
        /// Limpa mensagens antigas da fila
        /// </summary>
        private void LimparMensagensAntigas()
        {
            DateTime agora = DateTime.Now;

            lock (_LockMensagens)
            {
                // Removed are: sent messages that expect no reply, answered messages, messages
                // that have waited more than 1 s for a reply after being sent, and any message
                // queued more than 30 s ago.
                var mensagensParaRemover = MensagensPendentes.Where(x =>
                (x.ComResposta == false && x.Enviado == true) ||
                (x.ComResposta == true && x.Respondido == true) ||
                (x.ComResposta == true && x.Enviado == true && x.Respondido == false && x.EnviadoEm < agora.AddSeconds(-1)) ||
                x.Momento < agora.AddSeconds(-30)
                ).ToList();


                foreach (var msg in mensagensParaRemover)
                {
                    MensagensPendentes.Remove(msg);
                }
            }
        }

        public void Fechar()
        {
            tmrOuvirCAN?.Dispose();
            tmrEnviarCAN?.Dispose();
            tmrProcessarCAN?.Dispose();

            lock (_LockMensagens)
            {
                MensagensPendentes.Clear();
            }
            SerialCANBuffer.Clear();
            // The receive queue is replaced with a new one rather than drained.
            FramesRecebidos = new ConcurrentQueue<(byte, byte[])>();
            _roteadores.Clear();
            // Resetting the last ID makes the next round-robin pass start from the lowest ID.
            _ultimoIdEnviado = null;
            Connector.Close();
            IsConnected = false;
        }

        public void Dispose()
        {
            Fechar();
        }

        // Checksum das mensagens MKS: soma do ID e dos dados, truncada em um byte
        private byte CalcularChecksum(byte id, byte[] data)
        {
            // Example: id 0x01 with data {0xF0, 0x20} sums to 273, and 273 & 0xFF gives 0x11.
            int soma = id;

            foreach (var b in data)
                soma += b;

            return (byte)(soma & 0xFF);
        }

        // Gera a chave interna no formato ID_funcCode_subCode
        private string GerarChaveMensagem(T_Code Dispositivo, byte Id, byte[] data)
        {
            // Mks messages always use subCode 0, and other devices use the second data byte.
            // Example: Id 5 with data {0x31, 0x02} on a non-Mks device gives "5_49_2", with all
            // numbers in decimal. data[0] is read unconditionally, so empty data throws.
            byte subCode = 0;

            if (Dispositivo != T_Code.Mks && (data?.Length ?? 0) > 1)
            {
                subCode = data[1];
            }

            return $"{Id}_{data[0]}_{subCode}";
        }

    }
}
