/*
 * Manages a CAN bus as static shared state. The connector's receive callback queues incoming
 * frames, and a processing timer drains them, matches each to a sent pending message, marks it
 * answered and passes it to the handler registered for its id. Callers queue outgoing messages,
 * identical ones still in flight are dropped, and a sending timer sends one unsent message per
 * tick, rotating across transmit ids. RegistrarHandler and InicializarCanal must run before
 * traffic flows, and Fechar stops the timers, clears every buffer and closes the connector. The
 * pending list is shared by the timer callbacks and callers and guarded by _LockMensagens.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    public class CanService : IDisposable
    {
        #region Dispositivo CAN
        /// <summary>
        /// Single connector shared by the whole class; every open check, send and close goes
        /// through it.
        /// </summary>
        public static WaveshareCANFDService.WaveshareCANFDService Connector = new WaveshareCANFDService.WaveshareCANFDService(0);
        #endregion

        #region Variáveis Globais
        public static string _portName = "CAN-FD";

        // Timers
        private static Models.AsyncTaskTimerModel tmrEnviarCAN;
        private static Models.AsyncTaskTimerModel tmrOuvirCAN;
        private static Models.AsyncTaskTimerModel tmrProcessarCAN;

        // Seleção do dispositivo
        public static bool IsConnected { get; private set; }
        /// <summary>
        /// True when some device in SerialService.DispositivosCan has a mapped entry that is
        /// connected; it does not read IsConnected.
        /// </summary>
        public static bool Iniciado => SerialService.DispositivosCan.Any(d => SerialService.DispositivosMapeados.Any(x => x.Conectado && x.Dispositivo == d));

        // Buffers
        private static StringBuilder SerialCANBuffer = new StringBuilder();
        /// <summary>
        /// Filled by the receive callback and drained by ProcessarCAN; only the low 8 bits of each
        /// frame ID are kept by the byte cast.
        /// </summary>
        private static ConcurrentQueue<(byte id, byte[] data)> FramesRecebidos = new ConcurrentQueue<(byte, byte[])>();

        // Roteadores
        private static readonly ConcurrentDictionary<byte, ICanMessageHandler> _roteadores = new ConcurrentDictionary<byte, ICanMessageHandler>();

        /// <summary>
        /// Drives the id rotation in ObterProximaMensagem and the extra delay in EnviarCAN; reset
        /// to null by Fechar.
        /// </summary>
        private static byte? _ultimoIdEnviado = null;
        /// <summary>
        /// Messages stay here until LimparMensagensAntigas removes them; every read or write takes
        /// _LockMensagens.
        /// </summary>
        private static List<CanMessage> MensagensPendentes = new List<CanMessage>();

        // Sincronização e Debug
        private static readonly object _LockMensagens = new object();
        private static bool DebugMode = false;
        #endregion

        #region Funções CAN
        private static void MostrarLog(string message, byte id)
        {
            // Prints only with DebugMode on and only for id 0x01, so calls that pass id 0, such as
            // the channel start messages, never print.
            if (DebugMode && new List<byte> { 0x01 }.Contains(id)) // Exibe logs apenas se DebugMode for ativado
            {
                Console.WriteLine($"[CAN] {message}");
            }
        }

        public static void RegistrarHandler(byte endereco_rx, ICanMessageHandler handler)
        {
            // Overwrites any earlier handler for the same address, so the last registration wins.
            _roteadores[endereco_rx] = handler;
            MostrarLog($"Roteador registrado: {endereco_rx:X}", endereco_rx);
        }

        public static bool InicializarCanal()
        {
            // When the connector is already open the method returns true at once and leaves the
            // running timers untouched.
            bool success = Connector.IsOpen; // Evita reconectar se já estiver conectado
            if (!success)
            {
                // The callback copies only the first DataLen bytes into a new array, so each
                // queued frame has its real length.
                success = Connector.Open(frame =>
                {
                    // Processa o frame recebido diretamente do SDK
                    var data = new byte[frame.DataLen]; Array.Copy(frame.Data, data, frame.DataLen);
                    FramesRecebidos.Enqueue(((byte)frame.ID, data));
                });
            }
            else
                return true;

            if (!success)
                MostrarLog($"Erro ao iniciar o conversor CAN FD no canal {Connector.Canal}.", 0);
            else
                MostrarLog($"Conversor CAN FD iniciado com sucesso no canal {Connector.Canal}.", 0);

            // Also true on a first call whose open failed: the timers start and IsConnected
            // becomes true while the send timer returns early because the connector is closed.
            if (success || !IsConnected)
            {
                // Disposing the old timer first keeps two timers from running the same callback
                // after a repeated start.
                tmrEnviarCAN?.Dispose();
                tmrEnviarCAN = new Models.AsyncTaskTimerModel("tmrEnviarCAN", EnviarCAN, interval: 5, timeout: 60000);
                tmrEnviarCAN.Start();

                tmrProcessarCAN?.Dispose();
                tmrProcessarCAN = new Models.AsyncTaskTimerModel("tmrProcessarCAN", ProcessarCAN, interval: 10, timeout: 60000);
                tmrProcessarCAN.Start();

                IsConnected = true;
            }

            return success;
        }

        private static async Task ProcessarCAN()
        {
            // Limitar o número de mensagens processadas por ciclo
            int mensagensParaProcessar = Math.Min(FramesRecebidos.Count, 10);

            for (int i = 0; i < mensagensParaProcessar; i++)
            {
                if (FramesRecebidos.TryDequeue(out (byte id, byte[] data) frame))
                {
                    ProcessarFrameCAN(frame);
                }
                else
                {
                    break; // Sair do loop se não houver mais mensagens
                }
            }

            // Pruning runs on every tick, even when no frame arrived, so timed-out requests are
            // removed.
            LimparMensagensAntigas();
        }

        private static void ProcessarFrameCAN((byte id, byte[] data) frame)
        {
            byte id = frame.id;
            byte[] data = frame.data;

            try
            {
                MostrarLog($"Processando frame: {BitConverter.ToString(data)}", id);
                _roteadores.TryGetValue(id, out ICanMessageHandler _roteador);
                // Without a registered handler the device becomes the cast of -1, which then
                // matches no pending message sent for a real device.
                var Dispositivo = (Models.Enums.T_Code)(_roteador != null ? (int)_roteador.Dispositivo : -1);
                // A frame shorter than two bytes throws here and is only logged by the catch
                // below.
                var funcCodeRx = data[0];
                var subCommand = data[1];
                var chaveInterna = GerarChaveMensagem(Dispositivo, id, data);

                // Procurar mensagem pendente correspondente
                CanMessage msg = null;

                lock (_LockMensagens)
                {
                    // Matches on the second sent byte. For a non-Mks message DataTx {0x30, 0x05},
                    // a reply {0x30, 0x05, ...} on the same rx id matches because both second
                    // bytes are 0x05, while funcCodeRx is not compared.
                    msg = MensagensPendentes.FirstOrDefault(x => x.Enviado &&
                                                                 !x.Respondido &&
                                                                 x.Dispositivo == Dispositivo &&
                                                                 x.IdRx == id &&
                                                                 x.DataTx.Length > 1 &&
                                                                 x.DataTx[1] == data[1]);
                }

                if (msg == null)
                {
                    // An unsolicited frame gets a fresh message that is handed to the handler but
                    // never added to the pending list.
                    msg = new CanMessage()
                    {
                        Dispositivo = Dispositivo,
                        IdTx = id,
                        IdRx = id,
                        funcCodeRx = funcCodeRx,
                        DataRx = data,
                        ChaveInterna = chaveInterna
                    };
                }

                // Atualizar informações da mensagem
                msg.DataRx = data;
                msg.Respondido = true;
                msg.RespondidoEm = DateTime.Now;

                if ((_roteador != null ? (int)_roteador.Dispositivo : -1) != -1)
                {
                    _roteador.ProcessarMensagem(msg);
                }
                else
                {
                    MostrarLog($"Roteador não registrado! ID_Num não tratado: 0x{id:X2}, fCodeRx: 0x{funcCodeRx:X2}, frame: {frame}", id);
                }
            }
            catch (Exception ex)
            {
                MostrarLog($"Erro ao processar frame! Frame: {frame}, Erro: {ex.Message}", id);
            }
        }

        /// <summary>
        /// Ignored while the connector is closed. The sent bytes are funcCodeTx, then the payload,
        /// then a checksum for Mks devices.
        /// </summary>
        public static void AdicionarMensagemNaFila(Models.Enums.T_Code Dispositivo, byte idTx, byte idRx, byte funcCodeTx, byte funcCodeRx, byte[] payload = null, bool get = true)
        {
            if (!Connector.IsOpen)
                return;

            // Construir a mensagem
            var dados = new List<byte> { funcCodeTx };
            if (payload != null) dados.AddRange(payload);

            if (Dispositivo == Models.Enums.T_Code.Mks)
            {
                // Example: idTx 0x01 and data {0x30, 0x05} give 0x01 + 0x30 + 0x05 = 0x36,
                // appended as the last byte.
                byte checksum = CalcularChecksum(idTx, dados.ToArray());
                dados.Add(checksum);
            }

            var msg = new CanMessage()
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

            // Verificar duplicatas utilizando bloqueio para evitar condições de corrida
            bool jaExiste = false;
            lock (_LockMensagens)
            {
                // A duplicate is one that is still unsent, or sent and awaiting a reply, with the
                // same tx and rx ids and identical bytes; once it is answered, or sent without
                // needing a reply, an identical message can be queued again.
                jaExiste = MensagensPendentes.Any(x =>
                                // Ou a mensagem não foi enviada
                                (!x.Enviado ||
                                // Ou a mensagem requer uma resposta, mas ainda não foi respondida
                                (x.ComResposta && x.Enviado && !x.Respondido)) &&
                                // E têm os mesmos IDs
                                (x.IdTx == idTx && x.IdRx == idRx) &&
                                // Se ambos têm o mesmo conteúdo
                                x.DataTx.SequenceEqual(dados.ToArray()));
                // Se a mensagem não existir na fila, adiciona
                if (!jaExiste)
                {
                    MensagensPendentes.Add(msg);
                    MostrarLog($"Mensagem adicionada na fila. ID: {msg.IdTx}, Data: {Models.FuncoesGlobais.ConverterComandoBytesParaTexto(msg.DataTx)}", idTx);
                }
                else
                {
                    MostrarLog($"Mensagem já pendente e idêntica. ID: {msg.IdTx}, Data: {Models.FuncoesGlobais.ConverterComandoBytesParaTexto(msg.DataTx)}", idTx);
                }
            } // Fim do lock
        }

        /// <summary>
        /// Picks one unsent message, preferring those needing no reply, rotating through tx ids and
        /// taking the oldest by Momento within the chosen id.
        /// </summary>
        private static CanMessage ObterProximaMensagem()
        {
            byte proximoId;

            List<CanMessage> pendentes;

            // Criar uma cópia da lista de mensagens pendentes para evitar bloqueio prolongado
            lock (_LockMensagens)
            {
                // Copying under the lock lets the selection below run without holding it.
                pendentes = MensagensPendentes
                            .Where(x => !x.Enviado)
                            .ToList();
            }

            if (!pendentes.Any())
                return null;

            // Filtrar mensagens que não requerem resposta
            var mensagensSemResposta = pendentes
                .Where(x => !x.ComResposta)
                .ToList();

            // Usa apenas mensagens sem resposta, se houver alguma
            var mensagensParaEnviar = mensagensSemResposta.Any() ? mensagensSemResposta : pendentes;

            // Lógica de seleção por ID
            var idsDisponiveis = mensagensParaEnviar
                .Select(x => x.IdTx)
                .Distinct()
                .OrderBy(x => x)
                .ToList();

            // Round robin over sorted ids. With ids {1, 3, 7}: last 3 gives 7, last 7 wraps to 1,
            // and last 5, which is absent, restarts at 1.
            if (!_ultimoIdEnviado.HasValue || !idsDisponiveis.Contains(_ultimoIdEnviado.Value))
            {
                proximoId = idsDisponiveis.First();
            }
            else
            {
                var index = idsDisponiveis.IndexOf(_ultimoIdEnviado.Value);
                proximoId = (index + 1 < idsDisponiveis.Count) ? idsDisponiveis[index + 1] : idsDisponiveis.First();
            }

            return mensagensParaEnviar
                .Where(x => x.IdTx == proximoId)
                .OrderBy(x => x.Momento)
                .FirstOrDefault();
        }

        /// <summary>
        /// Sends at most one message per tick, waiting extra time when the same id repeats or the
        /// device is Mks.
        /// </summary>
        private static async Task EnviarCAN()
        {
            if (!Connector.IsOpen)
                return;

            var msg = ObterProximaMensagem();

            if (msg != null)
            {
                string frame = CriarFrame(msg);

                // Verificar se é o mesmo ID que foi enviado anteriormente
                if (_ultimoIdEnviado.HasValue && msg.IdTx == _ultimoIdEnviado.Value)
                {
                    await Task.Delay(5);
                }

                // Delay adicional para dispositivos que precisam de mais tempo entre comandos
                if (msg.Dispositivo == Models.Enums.T_Code.Mks)
                {
                    await Task.Delay(10);
                }

                if (!EnviarComando(frame, msg))
                {
                    MostrarLog("Erro ao enviar frame", msg.IdTx);
                }

                // Marked sent even when the send failed, so it is never retried; it is pruned on
                // the next cleanup, or after the 1 s timeout if it needs a reply.
                msg.Enviado = true;
                msg.EnviadoEm = DateTime.Now;
                _ultimoIdEnviado = msg.IdTx;
            }
        }

        /// <summary>
        /// The text is used only in log lines. Example: IdTx 0x01 and DataTx {0x30, 0x05} give
        /// "t0012" + "3005" + carriage return, with the length written in decimal.
        /// </summary>
        private static string CriarFrame(CanMessage msg)
        {
            // Construir o frame: t[ID(3 dígitos)][Data Length][Data (hex)]
            string frame = $"t{msg.IdTx:X3}{msg.DataTx.Length}";
            foreach (byte b in msg.DataTx)
                frame += b.ToString("X2");

            frame += "\r";
            return frame;
        }

        private static bool EnviarComando(string comando, CanMessage msg = null)
        {
            if (Connector.IsOpen)
            {
                // The bytes sent come from msg, and the text command only appears in the log.
                var success = Connector.Send(msg.IdTx, msg.DataTx);

                if (success)
                {
                    MostrarLog($"Frame enviado: {comando}", msg.IdTx);
                }
                else
                {
                    MostrarLog($"Erro ao enviar frame: {comando}", msg.IdTx);
                }

                return success;
            }
            else return false;
        }

        /// <summary>
        /// Removes no-reply messages once sent, reply messages once answered, and reply messages
        /// still unanswered more than one second after EnviadoEm; one sent 1.2 s ago with no answer
        /// goes on this pass.
        /// </summary>
        private static void LimparMensagensAntigas()
        {
            // Limpa mensagens respondidas ou com tempo excedido
            var agora = DateTime.Now;

            lock (_LockMensagens)
            {
                // Criar uma lista para armazenar as mensagens a serem removidas
                List<CanMessage> mensagensParaRemover = MensagensPendentes
                    .Where(x => (!x.ComResposta && x.Enviado) || 
                                (x.ComResposta && x.Respondido) || 
                                (x.ComResposta && x.Enviado && !x.Respondido && x.EnviadoEm < agora.AddSeconds(-1))) // Tempo limite de 1s
                    .ToList();

                // Iterar sobre a lista e remover as mensagens da lista original
                foreach (var msg in mensagensParaRemover)
                {
                    MensagensPendentes.Remove(msg);
                }
            }
        }
        #endregion

        #region Metodo de Fechamento
        /// <summary>
        /// Stops the timers before clearing shared state so no callback runs against half-cleared
        /// lists, then closes the connector. Handlers are cleared too, so RegistrarHandler must run
        /// again after reopening.
        /// </summary>
        public static void Fechar()
        {
            tmrOuvirCAN?.Dispose();
            tmrEnviarCAN?.Dispose();
            tmrProcessarCAN?.Dispose();

            lock (_LockMensagens)
            {
                MensagensPendentes.Clear();
            }
            SerialCANBuffer.Clear();
            // The queue is replaced rather than drained, which also drops frames still waiting.
            FramesRecebidos = new ConcurrentQueue<(byte, byte[])>();
            _roteadores.Clear();
            _ultimoIdEnviado = null;

            Connector.Close();
            // With IsConnected false, the next InicializarCanal restarts the timers.
            IsConnected = false;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The instance Dispose tears down the static state shared by every caller.
        /// </summary>
        public void Dispose()
        {
            Fechar();
        }
        #endregion

        #region Métodos Auxiliares
        /// <summary>
        /// Low 8 bits of the sum of id and data. Example: id 0x01 and {0xFF, 0x02} sum to 0x102,
        /// giving 0x02.
        /// </summary>
        private static byte CalcularChecksum(byte id, byte[] data)
        {
            int chk = id;
            foreach (byte b in data)
                chk += b;
            return (byte)(chk & 0xFF);
        }

        /// <summary>
        /// Builds "id_firstByte_subCommand" in decimal. Non-Mks id 0x10 with {0x30, 0x05} gives
        /// "16_48_5", while Mks always uses subcommand 0, as do one-byte data. Null or empty data
        /// throws at data[0].
        /// </summary>
        private static string GerarChaveMensagem(Models.Enums.T_Code Dispositivo, byte Id, byte[] data)
        {
            byte subCommand = 0;

            if (Dispositivo != Models.Enums.T_Code.Mks && (data?.Length ?? 0) > 1)
            {
                subCommand = data[1];
            }

            return $"{Id}_{data[0]}_{subCommand}";
        }
        #endregion
    }
}
