using LanveVio.Models;
using static LanveVio.Models.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;


namespace LanveVio.Services
{

    /// <summary>
    /// Serviço de comunicação serial com dispositivos no barramento CAN via protocolo SLCAN.
    /// </summary>
    /// <remarks>
    /// Utiliza comandos SLCAN (Serial Line CAN) para enviar e receber mensagens CAN
    /// através de uma porta serial. Implementa mecanismos de controle de fluxo,
    /// retry controlado, timeout de resposta e monitoramento de saúde da conexão.
    /// </remarks>
    public class CanServiceSerial : ICanService, IDisposable
    {
        #region Propriedades
        public SerialPort _PortaCAN;
        public string _portName { get; set; } 
        public bool IsConnected { get; private set; } = false;
        /// <summary>
        /// This is true when any mapped device is one of the CAN devices.
        /// </summary>
        public bool Iniciado { get => (SerialService.DispositivosMapeados.Any(x => SerialService.DispositivosCan.Contains(x.Dispositivo))); }
        private object _lock = new object();
        private ConcurrentQueue<string> FramesRecebidos = new ConcurrentQueue<string>();
        private StringBuilder SerialCANBuffer = new StringBuilder();
        private readonly ConcurrentDictionary<byte, ICanMessageHandler> _roteadores = new ConcurrentDictionary<byte, ICanMessageHandler>();
        private readonly ConcurrentDictionary<byte, bool> _roteadoresRegistrados = new ConcurrentDictionary<byte, bool>();
        private byte? _ultimoIdEnviado = null;
        private List<CanMessage> Mensagens = new List<CanMessage>();
        private readonly object _LockMensagens = new object();
        private DateTime UltimoTx = DateTime.MinValue;
        private DateTime UltimoRx = DateTime.MinValue;
        private int _baudRate;
        private int _bitRate;
        private bool DebugMode = false; 
        private AsyncTaskTimerModel tmrEnviarCAN;
        private AsyncTaskTimerModel tmrOuvirCAN;
        private AsyncTaskTimerModel tmrProcessarCAN;

        private const double TARGET_FPS = 200;

        // Controle de fluxo CAN
        private double _tokens = _capacity;
        private const double _capacity = 200;      // burst máximo
        private const double _refillPerMs = 0.2;     // ~200 msg/s
        private DateTime _lastRefill = DateTime.UtcNow;

        /// <summary>
        /// Mostra no console as mensagens sobre o canal CAN, caso o modo de depuração esteja habilitado
        /// </summary>
        /// <param name="message">Mensagem a ser apresentada na tela</param>
        private void MostrarLog(string message, byte id)
        {
            if (DebugMode)
            {
                // In debug mode, only messages for id 18 are printed.
                if (new List<byte> {
                18
                }.Contains(id))
                {
                    Console.WriteLine($"[CAN] {message}");
                }
            }
        }




        #endregion

        #region Mensagens CAN
        /// <summary>
        /// Registra um handler para processar mensagens CAN de um endereço específico
        /// </summary>
        /// <param name="endereco_rx">ID CAN do endereço</param>
        /// <param name="handler">Handler que processa as mensagens recebidas</param>
        public void RegistrarHandler(byte endereco_rx, ICanMessageHandler handler)
        {

            // The first handler registered for an address wins. Later registrations for the same
            // address are ignored.
            _roteadoresRegistrados.TryGetValue(endereco_rx, out bool exist);

            if (!exist)
            {
                _roteadoresRegistrados.TryAdd(endereco_rx, true);
                _roteadores.TryAdd(endereco_rx, handler);
                MostrarLog($"Roteador registrado: {endereco_rx:X}", endereco_rx);
            }
        }

        #endregion




        #region Inicializacao_da_Porta

        bool ICanService.Inicializar(SerialPort Porta) => Inicializar(Porta);
        /// <summary>
        /// Tenta inicializar a comunicação serial SLCAN, enviando comandos iniciais
        /// e disparando a thread de escuta.
        /// </summary>
        public bool Inicializar(SerialPort Porta = null, int BitRate = 250)
        {
            try
            {

                _bitRate = BitRate;

                if (Porta == null && _PortaCAN == null)
                {
                    return false;
                }

                // The port passed in is closed first so that this instance can open the same port
                // name itself.
                Porta?.Close();

                if ((Porta != null && _PortaCAN == null) || IsConnected == false)
                {
                    lock (_lock)
                    {
                        _portName = Porta?.PortName ?? _portName;
                        _baudRate = 115200;
                        try { _PortaCAN?.Dispose(); } catch { }
                        _PortaCAN = new SerialPort(_portName, _baudRate, Parity.None, 8, StopBits.One)
                        {
                            NewLine = "\r",
                            ReadTimeout = 500,
                            WriteTimeout = 500,
                            DtrEnable = true,
                            RtsEnable = true
                        };
                        _PortaCAN.Open();
                  
                        // A serial error or a line change marks the link down and reopens the port
                        // with the same setup sequence.
                        _PortaCAN.ErrorReceived += (s, e) =>
                        {
                            IsConnected = false;
                            ReabrirPortaSegura();
                        };

                        _PortaCAN.PinChanged += (s, e) =>
                        {
                            if (e.EventType == SerialPinChange.Break || e.EventType == SerialPinChange.CDChanged || e.EventType == SerialPinChange.DsrChanged)
                            {
                                IsConnected = false;
                                ReabrirPortaSegura();
                            }
                        };

                        // SLCAN sequence: close the channel, turn timestamps off, set the bit rate
                        // while closed, then open. The 50 ms pauses give the adapter time to act
                        // on each command.
                        EnviarComando("C\r");
                        Thread.Sleep(50);
                        EnviarComando("Z0\r");
                        Thread.Sleep(50);
                        EnviarComando(ComandoBitRate(_bitRate));
                        Thread.Sleep(50);
                        EnviarComando("O\r");
                        Thread.Sleep(50);
                        // Replies to the setup commands are discarded here so they are not read as
                        // frames.
                        _PortaCAN.DiscardInBuffer();
                        _PortaCAN.DiscardOutBuffer();

                    }

                    UltimoRx = DateTime.Now;
                    UltimoTx = DateTime.Now;

                    // Existing timers are disposed before new ones are made, so repeated
                    // initialisation leaves only one loop of each kind.
                    tmrOuvirCAN?.Dispose();
                    tmrOuvirCAN = new AsyncTaskTimerModel("tmrOuvirCAN", OuvirCAN, 1, null, 60000);
                    tmrOuvirCAN.Start();
                    tmrEnviarCAN?.Dispose();
                    tmrEnviarCAN = new AsyncTaskTimerModel("tmrEnviarCAN", EnviarCAN, 3, null, 60000);
                    tmrEnviarCAN.Start();
                    tmrProcessarCAN?.Dispose();
                    tmrProcessarCAN = new AsyncTaskTimerModel("tmrProcessarCAN", ProcessarCAN, 5, null, 60000);
                    tmrProcessarCAN.Start();

                    IsConnected = true;
                }

                lock (_lock)
                {
                    // Reabre a porta se estiver fechada
                    if (_PortaCAN != null && !_PortaCAN.IsOpen)
                    {
                        _PortaCAN.Open();
                    }
                }

                return IsConnected;
            }
            catch (Exception)
            {
                lock (_lock) { try { _PortaCAN?.Dispose(); } catch { } _PortaCAN = null; }
                return false;
            }
        }

        /// <summary>
        /// Processa os frames recebidos processando e roteando os dados para o handler correto.
        /// </summary>
        private async Task ProcessarCAN()
        {
            string frame;

            Stopwatch sw = Stopwatch.StartNew();
            int processed = 0;

            // Each call handles at most 256 frames or about 1 ms of work, whichever comes first.
            // Frames left over stay queued for the next call.
            while (processed < 256 && FramesRecebidos.TryDequeue(out frame))
            {
                ProcessarFrameCAN(frame);
                processed++;

                // Stopwatch ticks are converted to microseconds here, so 1000 means 1 ms.
                if (sw.ElapsedTicks * (1_000_000.0 / Stopwatch.Frequency) > 1000)
                    break;
            }

            LimparMensagensAntigas();
            VerificaSaudeConexao();
        }

        /// <summary>
        /// Lê dados da porta serial, monta frames SLCAN e os envia para processamento.
        /// </summary>
        /// <remarks>
        /// Frames SLCAN começam com 't' e terminam com '\r'.
        /// Formato: tIIIDL[DATA]\r onde III é o ID em hex (3 dígitos), D é o tamanho.
        /// </remarks>
        private async Task OuvirCAN()
        {
            if ((_PortaCAN?.IsOpen ?? false) && (_PortaCAN?.BytesToRead ?? 0) > 0)
            {
                byte[] tempBuffer = await SerialService.LerDadosDaPortaSerialAsync(_PortaCAN, _PortaCAN.BytesToRead, 500);

                // SerialCANBuffer persists between calls, so a frame split across two reads is
                // joined before its '\r' arrives.
                foreach (byte b in tempBuffer)
                {
                    char c = (char)b;

                    if (c == '\r')
                    {
                        string frame = SerialCANBuffer.ToString();
                        SerialCANBuffer.Clear();
                        // Empty lines are skipped so they never reach the frame parser.
                        if (!string.IsNullOrWhiteSpace(frame))
                        {
                            FramesRecebidos.Enqueue(frame);
                        }
                    }
                    else
                    {
                        SerialCANBuffer.Append(c);
                    }
                }

                if (tempBuffer.Length > 0)
                {
                    UltimoRx = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Processa um frame SLCAN recebido e roteia para o handler apropriado.
        /// </summary>
        /// <param name="frame">Frame no formato SLCAN: tIIIDL[DATA]</param>
        private void ProcessarFrameCAN(string frame)
        {
            if (!frame.StartsWith("t")) return;

            // Malformed hex, a bad length digit or a frame shorter than its length digit claims
            // throws here. The exception is logged and the frame is discarded.
            try
            {
                if (frame.Length < 5) return;

                // Parse ID (posições 1-3, 3 dígitos hex)
                int id = Convert.ToInt32(frame.Substring(1, 3), 16);
                // The single digit after the 3-digit ID is the data length, and each data byte
                // follows as two hex digits.
                int c = int.Parse(frame.Substring(4, 1));

                byte[] data = new byte[c];

                // Frames with no data bytes are dropped before routing.
                if (data == null || data.Length == 0) return;

                for (int i = 0; i < c; i++)
                {
                    data[i] = Convert.ToByte(frame.Substring(5 + (i * 2), 2), 16);
                }

                MostrarLog($"Processando frame: {frame}", (byte)id);

                // Buscar roteador pelo ID EM DECIMAL
                _roteadores.TryGetValue((byte)id, out var roteador);

                // The value -1 marks that no handler is registered for this ID.
                T_Code dispositivo = roteador?.Dispositivo ?? (T_Code)(-1);

                byte funcCodeRx = data.Length > 0 ? data[0] : (byte)0;
                byte subFuncRx = data.Length > 1 ? data[1] : (byte)0;


                string chaveInterna = GerarChaveMensagem(dispositivo, (byte)id, data);

  

                CanMessage mensagem = null;

                lock (_LockMensagens)
                {
                    // A reply is paired with a pending request by device, receive ID and the
                    // second data byte.
                    mensagem = Mensagens.FirstOrDefault(x =>
                        x.Enviado &&
                        !x.Respondido &&
                        x.Dispositivo == dispositivo &&
                        x.IdRx == id &&
                        (x.DataTx.Length > 1 ? x.DataTx[1] : (byte)0) == subFuncRx);
                }

                // Unsolicited frames get a new CanMessage that is delivered to the handler but
                // never added to Mensagens.
                if (mensagem == null)
                {
                    mensagem = new CanMessage
                    {
                        Dispositivo = dispositivo,
                        IdTx = (byte)id,
                        IdRx = (byte)id,
                        funcCodeRx = funcCodeRx,
                        DataRx = data,
                        ChaveInterna = chaveInterna
                    };
                }

      
                mensagem.DataRx = data;
                mensagem.Respondido = true;
                mensagem.RespondidoEm = DateTime.Now;

                if ((roteador?.Dispositivo ?? (T_Code)(-1)) != (T_Code)(-1))
                {
                    roteador.ProcessarMensagem(mensagem);
                }
                else
                {
                    MostrarLog($"Roteador não registrado! ID_Num não tratado: 0x{id:X2}, fCodeRx: 0x{funcCodeRx:X2}, frame: {frame}", (byte)id);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[CAN] Erro ao processar frame: {ex.Message}");
            }
        }

        /// <summary>
        /// Adiciona uma mensagem CAN na fila de envio, caso não exista uma idêntica pendente
        /// </summary>
        public void AdicionarMensagemNaFila(T_Code Dispositivo, byte idTx, byte idRx, byte funcCodeTx, byte funcCodeRx, byte[] payload = null, bool get = true)
        {
            if (_PortaCAN?.IsOpen != true) return;

            // Monta o conteúdo principal da mensagem CAN: function code + dados (payload)
            List<byte> dados = new List<byte> { funcCodeTx };
            if (payload != null)
                dados.AddRange(payload);


            // Mks frames carry a trailing checksum. The checksum is part of DataTx, so it also
            // takes part in the duplicate check.
            if(Dispositivo == T_Code.Mks)
            {
                byte checksum = CalcularChecksum(idTx, dados.ToArray());
                dados.Add(checksum);
            }

            CanMessage mensagem = new CanMessage
            {
                Momento = DateTime.Now,
                Dispositivo = Dispositivo,
                IdTx = idTx,
                IdRx = idRx,
                funcCodeTx = funcCodeTx,
                funcCodeRx = funcCodeRx,
                DataTx = dados.ToArray(),
                ComResposta = get,
                ChaveInterna = GerarChaveMensagem(Dispositivo, idRx, dados.ToArray()),
            };

            bool jaExiste = false;

            lock (_LockMensagens)
            {
                // Verifica se já existe uma mensagem igual (ainda pendente)
                jaExiste = Mensagens.Any(x =>
                    (!x.Enviado || (x.ComResposta && x.Enviado && !x.Respondido)) &&
                    x.IdTx == idTx &&
                    x.IdRx == idRx &&
                    x.DataTx.SequenceEqual(dados.ToArray()));

                if (!jaExiste)
                {
                    Mensagens.Add(mensagem);
                    MostrarLog($"Mensagem adicionada na fila. ID: {mensagem.IdTx}, Data: {FuncoesGlobais.ConverterComandoBytesParaTexto(mensagem.DataTx)}", idTx);
                }
            }
            if(jaExiste)
                MostrarLog($"Mensagem já pendente e idêntica. ID: {mensagem.IdTx}, Data: {FuncoesGlobais.ConverterComandoBytesParaTexto(mensagem.DataTx)}", idTx);
        }

        /// <summary>
        /// Obtém a próxima mensagem a enviar, priorizando mensagens sem resposta
        /// e alternando entre diferentes dispositivos.
        /// </summary>
        private CanMessage ObterProximaMensagem()
        {
            byte proximoId;
            List<CanMessage> pendentes;

            lock (_LockMensagens)
            {
                pendentes = Mensagens.Where(x => !x.Enviado).ToList();
            }

            if (!pendentes.Any())
            {
                return null;
            }

            // Prioriza mensagens sem resposta
            var semResposta = pendentes.Where(x => !x.ComResposta).ToList();
            var candidatas = semResposta.Any() ? semResposta : pendentes;

            var ids = candidatas.Select(x => x.IdTx).Distinct().OrderBy(x => x).ToList();

            // Turns rotate over the distinct IdTx values in ascending order. Example: ids {3, 7,
            // 9}. After 7 the next is 9, after 9 it wraps to 3, and after an id no longer pending
            // (say 5) it restarts at 3.
            if (_ultimoIdEnviado == null || !ids.Contains(_ultimoIdEnviado.Value))
            {
                proximoId = ids.First(); // começa pelo menor ID
            }
            else
            {
                int indice = ids.IndexOf(_ultimoIdEnviado.Value);
                proximoId = indice + 1 < ids.Count ? ids[indice + 1] : ids.First(); // avança sequencialmente ou volta para o começo
            }

            // Within the chosen device, the oldest message by Momento goes first.
            return candidatas
                .Where(x => x.IdTx == proximoId)
                .OrderBy(x => x.Momento)
                .FirstOrDefault();
        }

        
        private async Task EnviarCAN()
        {
            if (_PortaCAN?.IsOpen != true)
                return;

            RefillTokens();

            int sent = 0;

            // Each call sends at most 8 frames and one per token. The rest stay queued for later
            // calls.
            while (_tokens >= 1 && sent < 8)
            {
                var msg = ObterProximaMensagem();
                if (msg == null)
                {
                    break;
                }

                if (!EnviarComando(CriarFrame(msg)))
                {
                    MostrarLog($"Erro ao enviar frame", msg.IdTx);
                    break;
                }

                // A message is marked sent only after the write succeeds. A failed write ends the
                // batch and leaves the message pending for the next call.
                msg.Enviado = true;
                msg.EnviadoEm = DateTime.Now;
                _ultimoIdEnviado = msg.IdTx;

                _tokens -= 1;
                sent++;
            }

            if (sent == 0) await Task.Delay(1);
        }

        /// <summary>
        /// Monta o frame SLCAN a partir de uma mensagem CAN.
        /// </summary>
        private string CriarFrame(CanMessage msg)
        {
            // SLCAN formato: tIIIDL[DATA]\r
            // t = transmissão standard frame
            // III = ID em hex (3 dígitos)
            // D = tamanho (1 dígito)
            // DATA = bytes em hex

            string frame = $"t{msg.IdTx:X3}{msg.DataTx.Length}";

            // Example: IdTx 0x12 with DataTx {0x01, 0xA0} gives "t012201A0\r". The length is a
            // single digit, so DataTx must hold at most 8 bytes.
            foreach (byte b in msg.DataTx)
            {
                frame += b.ToString("X2");
            }

            frame += "\r"; // Terminador SLCAN

            return frame;
        }

        /// <summary>
        /// Envia uma string diretamente pela porta serial.
        /// </summary>
        private bool EnviarComando(string comando)
        {
            lock (_lock)
            {
                if (_PortaCAN?.IsOpen ?? false)
                {
                    _PortaCAN.Write(comando);
                    UltimoTx = DateTime.Now;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Remove da lista as mensagens concluídas, as que aguardam resposta há mais de 1 segundo
        /// e as criadas há mais de 30 segundos.
        /// </summary>
        private void LimparMensagensAntigas()
        {
            var agora = DateTime.Now;

            lock (_LockMensagens)
            {
                // A message stays queued only while it is unsent, or while it expects a reply that
                // has not come and was sent less than 1 s ago. Every other message is removed:
                // fire-and-forget ones once sent, and reply-expecting ones once answered or after
                // 1 s without an answer. Any message created more than 30 s ago is removed
                // regardless.
                var paraRemover = Mensagens.Where(x =>
                    !((x.ComResposta || !x.Enviado) && (!x.ComResposta || !x.Respondido) && (!x.ComResposta || !x.Enviado || x.Respondido || x.EnviadoEm >= agora.AddSeconds(-1))) ||
                    x.Momento < agora.AddSeconds(-30)
                ).ToList();

                foreach (var mensagem in paraRemover)
                {
                    Mensagens.Remove(mensagem);
                }
            }
        }


        /// <summary>
        /// Verifica se a porta serial está funcionando corretamente.
        /// </summary>
        /// <remarks>
        /// Como não há ACK no CAN, verificamos apenas se o timestamp
        /// de última recepção não está muito antigo e se a porta está aberta.
        /// Se a porta não existe mais, tenta reconectar.
        /// </remarks>
        private void VerificaSaudeConexao()
        {
            var agora = DateTime.Now;
            string[] portasDisponiveis = SerialPort.GetPortNames();

            bool porta_CAN_existe = !string.IsNullOrEmpty(_portName) &&
                                    portasDisponiveis.Contains(_portName, StringComparer.OrdinalIgnoreCase);

            // When the port name has vanished from the system or the port is closed, a USB port
            // scan runs in the background. No reopen is attempted here.
            if (!porta_CAN_existe || _PortaCAN == null || !_PortaCAN.IsOpen)
            {
                IsConnected = false;

                Task.Run(() => SerialService.RealizarVarreduraPortasUSB());
                return;
            }
            else if (IsConnected)
            {
                // Ten seconds without sending or without receiving counts as a stalled link.
                bool muito_tempo_sem_transmitir = (agora - UltimoTx).TotalSeconds > 10;
                bool muito_tempo_sem_receber = (agora - UltimoRx).TotalSeconds > 10;

                if (muito_tempo_sem_transmitir || muito_tempo_sem_receber)
                {
                    // The timestamps are reset before reopening, so the next check does not
                    // trigger another reopen right away.
                    UltimoRx = agora;
                    UltimoTx = agora;
                    MostrarLog($"Muito tempo sem receber novos dados, reiniciando conexao CAN...", 0);
                    ReabrirPortaSegura();
                }
            }
      
        }

        /// <summary>
        /// Fecha a porta serial e para as threads.
        /// </summary>
        public void Fechar()
        {
        
            // Timers are disposed before the port is closed so that no loop writes to a closing
            // port.
            tmrOuvirCAN?.Dispose();
            tmrEnviarCAN?.Dispose();
            tmrProcessarCAN?.Dispose();

            lock (_LockMensagens)
            {
                Mensagens.Clear();
            }

            SerialCANBuffer.Clear();
            FramesRecebidos = new ConcurrentQueue<string>();
            _ultimoIdEnviado = null;

            if (_PortaCAN?.IsOpen ?? false)
            {
                // The CAN channel is closed on the adapter before the serial port is closed.
                EnviarComando("C\r");
                _PortaCAN.Close();
                _PortaCAN = null;
            }

            IsConnected = false;
        }

        /// <summary>
        /// Libera os recursos utilizados pela serial CAN e finaliza as threads.
        /// </summary>
        public void Dispose()
        {
            Fechar();
        }

        /// <summary>
        /// Calcula o checksum linear para o protocolo MKS.
        /// </summary>
        /// <remarks>
        /// Checksum = (ID + soma de todos os bytes de dados) % 256
        /// </remarks>
        private byte CalcularChecksum(byte id, byte[] data)
        {
            // The sum runs in int and is reduced at the end. Example: id 0xF0 with data {0x20,
            // 0x10} gives 0x120, which becomes 0x20.
            int soma = id;

            foreach (byte b in data)
                soma += b;

            return (byte)(soma % 256);
        }

        private string GerarChaveMensagem(T_Code Dispositivo, byte Id, byte[] data)
        {
            byte subFunc = 0;

            // Mks keys never include the subfunction. Example: id 18 with data {3, 5} gives
            // "18_3_5", but "18_3_0" for Mks. data must hold at least one byte.
            if (Dispositivo != T_Code.Mks && (data != null ? data.Length : 0) > 1)
            {
                subFunc = data[1];
            }

            // Chave para as demais famílias considera subfunção
            return $"{Id}_{data[0]}_{subFunc}";
        }

        /// <summary>
        /// Atualiza os tokens do token bucket com base no tempo decorrido desde a última atualização.
        /// Implementa o algoritmo de token bucket para controle de taxa.
        /// </summary>
        /// <remarks>
        /// O bucket é preenchido a uma taxa constante (_refillPerMs = 0.2 tokens/ms)
        /// até o máximo de _capacity (200 tokens).
        /// </remarks>
        private void RefillTokens()
        {
            DateTime now = DateTime.UtcNow;
            double elapsedMs = (now - _lastRefill).TotalMilliseconds;

            if (elapsedMs > 0)
            {
                // At 0.2 tokens per ms, 50 ms of idle time adds 10 tokens. The bucket never
                // exceeds 200, so a burst after a long pause is limited to 200 frames.
                _tokens = Math.Min(_capacity, _tokens + (elapsedMs * _refillPerMs));
                _lastRefill = now;
            }
        }

        private string ComandoBitRate(int rate)
        {
            switch (rate)
            {
                case 10: return "S0\r";
                case 20: return "S1\r";
                case 50: return "S2\r";
                case 100: return "S3\r";
                case 125: return "S4\r";
                case 250: return "S5\r";
                case 500: return "S6\r";
                case 800: return "S7\r";
                case 1000: return "S8\r";
                // Rates not in the table fall back to S6, which is 500 kbps.
                default: return "S6\r"; // 500kbps padrão
            }
        }

        private void ReabrirPortaSegura()
        {
            // Timers are stopped first so that no loop touches the port while it is closed and
            // reopened.
            tmrEnviarCAN?.Stop();
            tmrOuvirCAN?.Stop();
            tmrProcessarCAN?.Stop();

            // All queued and pending messages are dropped on reopen. Callers must queue them
            // again.
            lock (_LockMensagens)
            {
                Mensagens.Clear();
            }

            lock (_lock)
            {
                try
                {
                    _PortaCAN?.Close();
                }
                catch { }

                try
                {
                    _PortaCAN?.Open();

                    _PortaCAN.DiscardInBuffer();
                    _PortaCAN.DiscardOutBuffer();

                    EnviarComando("C\r");
                    Thread.Sleep(50);
                    EnviarComando("Z0\r");
                    Thread.Sleep(50);
                    EnviarComando(ComandoBitRate(_bitRate));
                    Thread.Sleep(50);
                    EnviarComando("O\r");
                    Thread.Sleep(50);
                    IsConnected = true;
                }
                catch
                {
                    // On failure the timers stay stopped until Inicializar runs again.
                    IsConnected = false;
                    return;
                }
            }

            tmrEnviarCAN?.Start();
            tmrOuvirCAN?.Start();
            tmrProcessarCAN?.Start();
        }
        #endregion
    }
}
