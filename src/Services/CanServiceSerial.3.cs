/*
 * Drives a serial-attached CAN adapter that speaks a line-based ASCII protocol. PortaIsCan opens
 * the port and probes it with a version command, and Inicializar configures the bus rate and
 * starts three polling timers. OuvirCAN reads raw bytes and splits them at carriage returns into
 * the FramesRecebidos queue. ProcessarCAN drains that queue, decodes each frame and hands it to
 * the handler registered for its ID, then prunes old requests and checks link health. Outgoing
 * requests enter the Mensagens list through AdicionarMensagemNaFila, and EnviarCAN picks them
 * round-robin by ID under a token-bucket rate limit, with _lock serialising port writes and port
 * replacement and _LockMensagens guarding the shared request list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LanveVio.Models;
using LanveVio.Models.Enums;

namespace LanveVio.Services
{
    public class CanServiceSerial : ICanService, IDisposable
    {
        /// <summary>
        /// Name of the port currently in use. It is set when a port is probed, cleared by Fechar,
        /// and compared case-insensitively against the system port list by the health checks.
        /// </summary>
        public string _portName { get; set; }

        /// <summary>
        /// Guards _PortaCAN and every write to it. Monitor locks are reentrant, so code already
        /// holding it (PortaIsCan, Inicializar, Fechar, ReabrirPortaSegura) can still call
        /// EnviarComando.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Complete text lines, filled by OuvirCAN and drained by ProcessarCAN.
        /// </summary>
        private ConcurrentQueue<string> FramesRecebidos = new ConcurrentQueue<string>();
 
        public SerialPort _PortaCAN;

        public bool IsConnected { get; private set; }

        public bool Iniciado { get; private set; }

        /// <summary>
        /// UltimoTx, UltimoRx and UltimoErroCritico hold Stopwatch timestamps in seconds for
        /// outside readers. The private DateTime twins drive FreqTx, FreqRx and the idle checks.
        /// </summary>
        public double UltimoTx { get; set; } = 0;
        private DateTime _ultimoTx = DateTime.MinValue;
        public double FreqTx { get; set; } = 0;

        public double UltimoRx { get; set; } = 0;
        private DateTime _ultimoRx = DateTime.MinValue;
        public double FreqRx { get; set; } = 0;

        public int ErrosCriticos { get; set; } = 0;
        public double UltimoErroCritico { get; set; } = 0;
        private DateTime _ultimoErroCritico = DateTime.MinValue;

        /// <summary>
        /// Handler per low byte of the received ID. _roteadoresRegistrados records which addresses
        /// already have one, so only the first registration sticks.
        /// </summary>
        private readonly ConcurrentDictionary<byte, ICanMessageHandler> _roteadores = new ConcurrentDictionary<byte, ICanMessageHandler>();


        private readonly ConcurrentDictionary<byte, bool> _roteadoresRegistrados = new ConcurrentDictionary<byte, bool>();


        /// <summary>
        /// Holds the characters of a frame not yet ended by a carriage return, so a frame split
        /// across two reads is joined on the next OuvirCAN tick.
        /// </summary>
        private StringBuilder SerialCANBuffer = new StringBuilder();

        private int _baudRate;
        private int _bitRate;
        private string _canVersion;
        /// <summary>
        /// ID of the last frame sent. ObterProximaMensagem uses it to resume the round-robin after
        /// that ID; null restarts from the lowest ID.
        /// </summary>
        private byte? _ultimoIdEnviado = null;

        /// <summary>
        /// Outgoing requests and those awaiting a reply. Every access takes _LockMensagens because
        /// the send, receive and cleanup timers all touch the list.
        /// </summary>
        private List<CanMessage> Mensagens = new List<CanMessage>();
        private readonly object _LockMensagens = new object();

        /// <summary>
        /// Set from SerialPort event handlers on another thread, hence volatile.
        /// VerificaSaudeConexao consumes it and clears it.
        /// </summary>
        private volatile bool _precisaReabrir = false;

        private AsyncTaskTimerModel tmrEnviarCAN;
        private AsyncTaskTimerModel tmrOuvirCAN;
        private AsyncTaskTimerModel tmrProcessarCAN;

        private const double TARGET_FPS = 200;

        private bool DebugMode = false;

        // Configuração do token bucket: 1 token = 1 frame, refill gradual durante a janela de tempo
        private const double _capacity = 200;              // frames simultâneos aceitos (burst inicial)
        private const double _refillPerMs = 200.0 / 1000.0;        // 0.2 frames por ms = 200 frames/s
        /// <summary>
        /// Starts full so the first 200 frames can go out at once. RefillTokens adds 0.2 per
        /// elapsed millisecond, up to the capacity.
        /// </summary>
        private double _tokens = 200;
        private DateTime _lastRefill = DateTime.UtcNow;

        private void MostrarLog(string message, byte id)
        {
            // Only ID 0x11 is logged, and only when DebugMode is on.
            if (DebugMode && new List<byte> { 0x11 }.Contains(id))
            {
                Console.WriteLine($"[CAN] {message}");
            }
        }

        public bool PortaIsCan(SerialPort Porta)
        {

            // A null argument with an existing port re-checks that port. A closed port is
            // reopened, and a failure clears Iniciado; an open one is dropped if its name has left
            // the system port list. This branch never sets Iniciado true, so the result is
            // whatever earlier probing left.
            if (Porta == null && _PortaCAN != null)
            {
                var isOpen = _PortaCAN?.IsOpen ?? false;
                if (!isOpen)
                {
                    try
                    {
                        _PortaCAN?.Open();
                    }
                    catch
                    {
                        Iniciado = false;
                    }
                }
                else
                {
                    var ports = SerialPort.GetPortNames();

                    var existe = !string.IsNullOrEmpty(_portName) && ports.Contains(_portName, StringComparer.OrdinalIgnoreCase);

                    if (!existe)
                    {
                        Iniciado = false;
                    }
                }

            }
            else if (Porta != null)
            {
                // A given port is re-probed from scratch. It is closed, and a fresh SerialPort is
                // built on the same name at 115200 baud, 8 data bits, no parity and one stop bit,
                // with a carriage-return line ending.
                Iniciado = false;
                try
                {
                    Porta.Close();

                    _portName = Porta.PortName;
                    _baudRate = 115200;

                    lock (_lock)
                    {
                        _PortaCAN = new SerialPort(_portName, _baudRate, Parity.None, 8, StopBits.One)
                        {
                            NewLine = "\r",
                            ReadTimeout = 500,
                            WriteTimeout = 500,
                            DtrEnable = true,
                            RtsEnable = true
                        };

                        // Port errors, and break, carrier-detect or DSR changes, mark the link
                        // down and ask VerificaSaudeConexao to reopen it.
                        _PortaCAN.ErrorReceived += (s, e) => { IsConnected = false; _precisaReabrir = true; };
                        _PortaCAN.PinChanged += (s, e) =>
                        {
                            if (e.EventType == SerialPinChange.Break || e.EventType == SerialPinChange.CDChanged || e.EventType == SerialPinChange.DsrChanged)
                            {
                                IsConnected = false;
                                _precisaReabrir = true;
                            }
                        };

                        _PortaCAN.Open();

                        // Makes up to three tries: send the version command, wait 50 ms and read
                        // the reply. The port is accepted when the reply holds one of the known
                        // signature strings, and a match also records the port in
                        // SerialService.DispositivosMapeados.
                        for (var i = 0; i < 3; i++)
                        {
                            EnviarComando("V\r");

                            System.Threading.Thread.Sleep(50);

                            var retorno = SerialService.LerDadosDaPortaSerial(_PortaCAN, 20, 500);

                            _canVersion = Encoding.ASCII.GetString(retorno);

                            if (_canVersion.Contains("canable") || _canVersion.Contains("normaldotcom") || _canVersion.Contains("github"))
                            {
                                Iniciado = true;
                                SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel { Dispositivo = T_Code.Can, Endereco = _portName });
                                break;
                            }
                        }
                    }
                }
                catch { }
            }
            else
            {
                Iniciado = false;
            }

            // A failed probe that got as far as naming a port tears everything down through
            // Fechar, which also clears _portName.
            if (!Iniciado && !string.IsNullOrEmpty(_portName))
            {
                Fechar();
            }

            return Iniciado;
        }

        /// <summary>
        /// Only the first handler for an address is kept; later calls for the same address are
        /// silently ignored. The address is matched against the low byte of received IDs.
        /// </summary>
        public void RegistrarHandler(byte endereco_rx, ICanMessageHandler handler)
        {
            _roteadoresRegistrados.TryGetValue(endereco_rx, out bool registered);
            if (!registered)
            {
                _roteadoresRegistrados.TryAdd(endereco_rx, true);
                _roteadores.TryAdd(endereco_rx, handler);
                MostrarLog($"Roteador registrado: {endereco_rx:X}", endereco_rx);
            }
        }

        /// <summary>
        /// Returns false when no port has been probed. When already connected it returns true
        /// without reconfiguring. Otherwise it re-probes if needed, configures the adapter and
        /// restarts the timers.
        /// </summary>
        public bool Inicializar(int BitRate)
        {
            try
            {
                if (_PortaCAN == null)
                {
                    return false;
                }

                _bitRate = BitRate;


                if (!IsConnected)
                {
                    lock (_lock)
                    {
                        if (!Iniciado)
                        {
                            // Passing the current port re-probes it, which replaces _PortaCAN with
                            // a new instance on the same name.
                            if (!PortaIsCan(_PortaCAN))
                            {
                                IsConnected = false;
                                return false;
                            }
                        }

                        // Adapter setup order is: close the channel, send Z0, set the bit rate,
                        // then open the channel, with a 50 ms pause after each. The buffers are
                        // discarded afterwards so replies to these commands are not parsed as
                        // frames.
                        EnviarComando("C\r");
                        System.Threading.Thread.Sleep(50);
                        EnviarComando($"Z0\r");
                        System.Threading.Thread.Sleep(50);
                        EnviarComando($"{ComandoBitRate(_bitRate)}");
                        System.Threading.Thread.Sleep(50);
                        EnviarComando("O\r");
                        System.Threading.Thread.Sleep(50);


                        _PortaCAN.DiscardInBuffer();
                        _PortaCAN.DiscardOutBuffer();


                    }


                    // Timestamps restart at now. Left at DateTime.MinValue, the first health check
                    // would see years of silence and reopen the port at once.
                    _ultimoRx = DateTime.Now;
                    UltimoRx = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
                    _ultimoTx = DateTime.Now;
                    UltimoTx = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;

                    tmrOuvirCAN?.Dispose();
                    // Each timer is disposed before being replaced, so repeated Inicializar calls
                    // release the previous instance before creating a new one.
                    tmrOuvirCAN = new AsyncTaskTimerModel("tmrOuvirCAN", OuvirCAN, intervalo: 1);
                    tmrOuvirCAN.Start();

                    tmrEnviarCAN?.Dispose();
                    tmrEnviarCAN = new AsyncTaskTimerModel("tmrEnviarCAN", EnviarCAN, intervalo: 3);
                    tmrEnviarCAN.Start();

                    tmrProcessarCAN?.Dispose();
                    tmrProcessarCAN = new AsyncTaskTimerModel("tmrProcessarCAN", ProcessarCAN, intervalo: 5);
                    tmrProcessarCAN.Start();

                    IsConnected = true;
                }

                return IsConnected;

            }
            catch (Exception)
            {
                // Any failure drops the port reference and reports disconnection. A later
                // PortaIsCan call with a port is needed to rebuild it.
                lock (_lock)
                {
                    _PortaCAN = null;
                    IsConnected = false;
                }

                return false;
            }
        }

        /// <summary>
        /// Processa as mensagens da fila: trata o frame, aplica o limite de tempo e faz a limpeza
        /// de mensagens já concluídas ou expiradas (1s espera resposta / 30s sem resposta).
        /// </summary>
        private async Task ProcessarCAN()
        {
            string frame;
            var sw = Stopwatch.StartNew();
            int processed = 0;

            // Handles at most 256 frames or about 1 ms of work per tick. Elapsed ticks are
            // converted to microseconds and compared with 1000, so cleanup and the health check
            // still run each tick under heavy traffic.
            while (processed < 256 && FramesRecebidos.TryDequeue(out frame))
            {
                ProcessarFrameCAN(frame);
                processed++;

                // corta para permitir outros timers
                if ((sw.ElapsedTicks * 1_000_000.0 / Stopwatch.Frequency) > 1000)
                {
                    break;
                }
            }

            // Cleanup runs after dispatch, so requests answered in this tick are removed now.
            LimparMensagensAntigas();



            VerificaSaudeConexao();
        }

        private async Task OuvirCAN()
        {
            // Reads every byte currently buffered. Each byte becomes one character, so the frame
            // text must be single-byte ASCII.
            if ((_PortaCAN?.IsOpen ?? false) && (_PortaCAN?.BytesToRead ?? 0) > 0)
            {
                var tempBuffer = await SerialService.LerDadosDaPortaSerialAsync(_PortaCAN, _PortaCAN.BytesToRead, 500);

                foreach (var b in tempBuffer)
                {
                    char c = (char)b;
                    if (c == '\r')
                    {
                        var frame = SerialCANBuffer.ToString();
                        SerialCANBuffer.Clear();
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

                // FreqRx is the inverse of the gap between reads that returned data; for example,
                // reads 4 ms apart give 250.
                if (tempBuffer.Length > 0)
                {
                    var agora = DateTime.Now;

                    FreqRx = 1 / (agora - _ultimoRx).TotalSeconds;
                    _ultimoRx = agora;
                    UltimoRx = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
                }
            }
        }

        /// <summary>
        /// Processa um frame CAN individual. O ID numérico escolhe o handler (roteador), que recebe
        /// a mensagem pendente correspondente ou uma nova mensagem montada a partir do frame.
        /// </summary>
        private void ProcessarFrameCAN(string frame)
        {
            // Only lines starting with 't' are handled; adapter replies and other lines are
            // dropped. The layout is 't', three hex ID digits, one decimal length digit, then two
            // hex digits per byte. For example, t0112300A gives ID 0x011, length 2 and data {0x30,
            // 0x0A}.
            if (!frame.StartsWith("t")) return;

            try
            {
                if (frame.Length < 5) return;

                int c = int.Parse(frame.Substring(4, 1));

                byte[] data = new byte[c];

                // A zero-length frame is ignored, which also guarantees that data[0] exists for
                // GerarChaveMensagem.
                if (data == null || data.Length == 0) return;

                for (int i = 0; i < c; i++)
                {
                    data[i] = Convert.ToByte(frame.Substring(5 + i * 2, 2), 16);
                }

                // The ID is parsed from three hex digits, but routing uses only its low byte, so
                // 0x123 looks up handler 0x23.
                int _ID_Num = Convert.ToInt32(frame.Substring(1, 3), 16);

                MostrarLog($"Processando frame: {frame}", (byte)_ID_Num);

                bool roteadorEncontrado = _roteadores.TryGetValue((byte)_ID_Num, out var roteadorMessageHandler);

                // With no handler, dispositivo is -1 as a marker, and the frame is only logged
                // further down.
                T_Code dispositivo = roteadorEncontrado && roteadorMessageHandler != null ? roteadorMessageHandler.Dispositivo : (T_Code)(-1);

                byte _Func = data.Length > 0 ? data[0] : (byte)0;

                // byte[0] = COMANDO/função, byte[1] = ELEMENTO
                byte fCodeRx = _Func;
                byte fCodeComplementoRx = data.Length > 1 ? data[1] : (byte)0;

                string ChaveInterna = GerarChaveMensagem(dispositivo, (byte)_ID_Num, data);

                CanMessage canMessage = null;

                lock (_LockMensagens)
                {
                    // Matches a pending request by device, ID and the second data byte (the
                    // element). A missing second byte counts as element 0.
                    canMessage = Mensagens.FirstOrDefault(x => x.Enviado && !x.Respondido && x.Dispositivo == dispositivo && x.IdRx == _ID_Num && (x.DataTx.Length > 1 ? x.DataTx[1] : (byte)0) == fCodeComplementoRx);
                }

                // An unsolicited frame gets a fresh message built from it, with both IdTx and IdRx
                // set to the received ID.
                if (canMessage == null)
                {
                    canMessage = new CanMessage
                    {
                        Dispositivo = dispositivo,
                        IdTx = (byte)_ID_Num,
                        IdRx = (byte)_ID_Num,
                        funcCodeRx = fCodeRx,
                        DataRx = data,
                        ChaveInterna = ChaveInterna
                    };
                }

                // Marking the message answered lets LimparMensagensAntigas remove the matched
                // request on the same tick.
                canMessage.DataRx = data;

                canMessage.Respondido = true;
                canMessage.RespondidoEm = DateTime.Now;

                if (dispositivo == (T_Code)(-1))
                {
                    MostrarLog($"Roteador não registrado! ID_Num não tratado: 0x{_ID_Num:X2}, fCodeRx: 0x{fCodeRx:X2}, frame: {frame}", (byte)_ID_Num);
                }
                else
                {
                    roteadorMessageHandler.ProcessarMensagem(canMessage);
                }
            }
            catch (Exception ex)
            {
                // Parse errors, such as bad hex or a length digit larger than the data present,
                // are reported and the frame is dropped.
                Console.WriteLine($"[CAN] Erro ao processar frame: {ex.Message}");
            }
        }

        /// <summary>
        /// Gera a chave interna de correspondência da mensagem no formato "{Id}_{COMANDO}_{ELEMENTO}".
        /// Para dispositivos MKS o elemento é sempre 0.
        /// </summary>
        private string GerarChaveMensagem(T_Code Dispositivo, byte Id, byte[] data)
        {
            // For example, ID 0x11 with data {0x30, 0x02} gives 17_48_2, with numbers written in
            // decimal. data must hold at least one byte, which both callers ensure.
            byte b = 0;

            if (Dispositivo != T_Code.Mks && (data != null ? data.Length : 0) > 1)
            {
                b = data[1];
            }

            return $"{Id}_{data[0]}_{b}";
        }

        /// <summary>
        /// Adiciona uma mensagem na fila de envio, ignorando mensagens idênticas ainda pendentes.
        /// Para dispositivos MKS acrescenta o byte final de checksum.
        /// </summary>
        public void AdicionarMensagemNaFila(
            T_Code Dispositivo,
            byte idTx,
            byte idRx,
            byte funcCodeTx,
            byte funcCodeRx,
            byte[] payload = null,
            bool @get = true)
        {
            // Requests are dropped, not queued for later, while the port is not open.
            if (_PortaCAN?.IsOpen != true) return;

            var dados = new List<byte> { funcCodeTx };
            if (payload != null) dados.AddRange(payload);

            // MKS payloads end with a checksum over the ID and all preceding bytes. The checksum
            // is part of DataTx, so it also takes part in the duplicate check.
            if(Dispositivo == T_Code.Mks)
            {
                var checksum = CalcularChecksum(idTx, dados.ToArray());
                dados.Add(checksum);
            }

            // The key is built from the reply ID so it lines up with keys built from received
            // frames.
            var mensagem = new CanMessage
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

            var jaExiste = false;

            lock (_LockMensagens)
            {
                // A request counts as a duplicate only while an identical one (same IDs and bytes)
                // is unsent, or sent and still waiting for its reply. Once that one is answered or
                // expired, or is fire-and-forget and already sent, the same request can be queued
                // again.
                jaExiste = Mensagens.Any(x =>
                    ((!x.Enviado) || (x.ComResposta && x.Enviado && !x.Respondido)) 
                    && x.IdTx == idTx 
                    && x.IdRx == idRx 
                    && x.DataTx.SequenceEqual(dados.ToArray()));

                if (!jaExiste)
                {
                    Mensagens.Add(mensagem);
                    MostrarLog($"Mensagem adicionada na fila. ID: {mensagem.IdTx}, Data: {mensagem.DataTx.ConverterComandoBytesParaTexto()}", idTx);
                }
                else
                {
                    MostrarLog($"Mensagem já pendente e idêntica. ID: {mensagem.IdTx}, Data: {mensagem.DataTx.ConverterComandoBytesParaTexto()}", idTx);
                }
            }
        }

        /// <summary>
        /// Seleciona próxima mensagem para envio, priorizando IDs que não tiveram envio recente.
        /// Garante que pelo menos uma mensagem seja enviada em cada ID ao longo do tempo.
        /// </summary>
        private CanMessage ObterProximaMensagem()
        {
            List<CanMessage> todasNaoEnviadas;

            lock (_LockMensagens)
            {
                // Works on a snapshot taken under the lock. EnviarCAN marks the chosen message
                // sent afterwards, outside the lock.
                todasNaoEnviadas = Mensagens.Where(x => !x.Enviado).ToList();
            }

            if (!todasNaoEnviadas.Any()) return null;

            // Prioriza mensagens sem resposta (ComResposta == false)
            var naoUtilSet = todasNaoEnviadas.Where(x => !x.ComResposta).ToList();
            // While any fire-and-forget message is waiting, only those are eligible. Requests
            // expecting replies wait until none remain.
            var newestSet = naoUtilSet.Any() ? naoUtilSet : todasNaoEnviadas;

            // Busca IDs distintos disponíveis, ordenados
            var idsDisponiveis = newestSet.Select(x => x.IdTx).Distinct().OrderBy(x => x).ToList();

            // Seleciona próximo ID para rotação
            byte proximoId;
            // Round-robin over sorted IDs: with IDs {0x01, 0x05, 0x11} and 0x05 sent last, the
            // next is 0x11. After 0x11, or when the last ID has nothing pending, it restarts at
            // 0x01.
            if (_ultimoIdEnviado == null || !idsDisponiveis.Contains(_ultimoIdEnviado.Value))
            {
                proximoId = idsDisponiveis.First();
            }
            else
            {
                int indiceAtual = idsDisponiveis.IndexOf(_ultimoIdEnviado.Value);
                proximoId = indiceAtual + 1 < idsDisponiveis.Count
                    ? idsDisponiveis[indiceAtual + 1]
                    : idsDisponiveis.First();
            }

            // Busca primeira mensagem do ID selecionado
            var mensagemSelecionada = newestSet
                .Where(x => x.IdTx == proximoId)
                .OrderBy(x => x.Momento)
                .FirstOrDefault();

            // Within the chosen ID, the oldest message by Momento goes first.
            return mensagemSelecionada;
        }


        private async Task EnviarCAN()
        {
            if (_PortaCAN?.IsOpen != true) return;

            // contabiliza tokens proporcionais ao tempo passado (independente do delay do timer)
            RefillTokens();

            int sent = 0;

            // Envia até 8 mensagens por tick se houver tokens disponíveis
            while (_tokens >= 1 && sent < 8)
            {
                // Each pass re-reads the list, so a message marked sent below is excluded next
                // time. The loop stops on an empty list, a failed write, eight frames sent, or
                // fewer than one token left.
                var msg = ObterProximaMensagem();
                if (msg == null)
                {
                    break;
                }

                // A false return means the port is not open. The message stays unsent and is
                // retried on a later tick.
                if (!EnviarComando(CriarFrame(msg)))
                {
                    MostrarLog("Erro ao enviar frame", msg.IdTx);
                    break;
                }

                msg.Enviado = true;
                msg.EnviadoEm = DateTime.Now;
                _ultimoIdEnviado = msg.IdTx;

                _tokens -= 1;
                sent++;
            }

            // An idle tick yields briefly before returning.
            if (sent == 0) await Task.Delay(1);
        }

        private string CriarFrame(CanMessage msg)
        {
            // For example, IdTx 0x01 with DataTx {0xF1, 0x20, 0x12} becomes t0013F12012 followed
            // by a carriage return. The length is written as a decimal count.
            var frame = $"t{msg.IdTx:X3}{msg.DataTx.Length}";
            foreach (var b in msg.DataTx)
                frame += b.ToString("X2");
            return frame + "\r";
        }

        /// <summary>
        /// Every write goes through here under _lock and returns false only when there is no open
        /// port. Exceptions from Write, such as a timeout after the 500 ms write limit, reach the
        /// caller. FreqTx is the inverse of the time since the previous write.
        /// </summary>
        private bool EnviarComando(string comando)
        {
            lock (_lock)
            {
                if (_PortaCAN?.IsOpen ?? false)
                {
                    _PortaCAN.Write(comando);
                    var agora = DateTime.Now;

                    FreqTx = 1 / (agora - _ultimoTx).TotalSeconds;
                    _ultimoTx = agora;
                    UltimoTx = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
                    return true;
                }
                return false;
            }
        }

        private void LimparMensagensAntigas()
        {
            var agora = DateTime.Now;
            lock (_LockMensagens)
            {
                // Removes sent fire-and-forget messages, answered requests, and requests sent over
                // 1 s ago without a reply. Anything queued over 30 s ago is removed whatever its
                // state.
                var paraRemover = Mensagens.Where(x =>
                    ((!x.ComResposta && x.Enviado)
                    || (x.ComResposta && x.Respondido)
                    || (x.ComResposta && x.Enviado && !x.Respondido && x.EnviadoEm < agora.AddSeconds(-1)))
                    || x.Momento < agora.AddSeconds(-30)).ToList();

                foreach (var m in paraRemover)
                {
                    Mensagens.Remove(m);
                }
            }
        }

        private void VerificaSaudeConexao()
        {
            var agora = DateTime.Now;
            var ports = SerialPort.GetPortNames();
            var existe = !string.IsNullOrEmpty(_portName) && ports.Contains(_portName, StringComparer.OrdinalIgnoreCase);

            // A vanished or closed port marks the link down and starts a USB port scan in the
            // background. No reopen is tried in this case.
            if (!existe || _PortaCAN == null || !_PortaCAN.IsOpen)
            {
                IsConnected = false;
                Task.Run(() => SerialService.RealizarVarreduraPortasUSB());
                return;
            }

            // Reopen while IsConnected is true when both directions have been idle over 1 s or
            // nothing has been received for over 5 s, and in any case when a port error or pin
            // event set the flag (those events also clear IsConnected).
            bool precisaReabrir =
                IsConnected && ((agora - _ultimoTx).TotalSeconds > 1 && (agora - _ultimoRx).TotalSeconds > 1
                || (agora - _ultimoRx).TotalSeconds > 5)
                || _precisaReabrir;

            if (precisaReabrir)
            {
                // Every reopen counts as a critical error.
                ErrosCriticos++;
                _ultimoErroCritico = agora;
                UltimoErroCritico = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;

                _precisaReabrir = false;

                MostrarLog("Muito tempo sem receber novos dados, reiniciando conexao CAN...", 0x00);
                ReabrirPortaSegura();
            }

            // The counter clears once 10 minutes pass without a critical error.
            if ((agora - _ultimoErroCritico).TotalMinutes > 10)
            {
                ErrosCriticos = 0;
            }
        }

        /// <summary>
        /// Timers are disposed first, then the queues are emptied, then the adapter is told to
        /// close its channel before the port closes. The port's entry is removed from
        /// SerialService.DispositivosMapeados by name before _portName is cleared, since that
        /// lookup needs the name.
        /// </summary>
        public void Fechar()
        {
            tmrOuvirCAN?.Dispose();
            tmrEnviarCAN?.Dispose();
            tmrProcessarCAN?.Dispose();

            lock (_LockMensagens)
            {
                Mensagens.Clear();
            }

            SerialCANBuffer.Clear();
            // A new queue is assigned instead of draining the old one.
            FramesRecebidos = new ConcurrentQueue<string>();

            _ultimoIdEnviado = null;

            lock (_lock)
            {
                if (_PortaCAN?.IsOpen ?? false)
                {
                    EnviarComando("C\r");
                    _PortaCAN.Close();
                }
                _PortaCAN = null;
            }

            var Dispositivo = SerialService.DispositivosMapeados.FirstOrDefault(x => x.Endereco == this._portName);
            SerialService.DispositivosMapeados.Remove(Dispositivo);

            _portName = null;
            _canVersion = null;

            IsConnected = false;
        }

        public void Dispose()
        {
            Fechar();
        }

        /// <summary>
        /// Sums the ID and every data byte and keeps the low 8 bits. For example, ID 0x01 with
        /// {0xF1, 0x20} sums to 0x112, giving 0x12.
        /// </summary>
        private byte CalcularChecksum(byte id, byte[] data)
        {
            int sum = id;
            foreach (var b in data) sum += b;
            return (byte)(sum & 0xFF);
        }

        /// <summary>
        /// Tokens grow with real elapsed time regardless of tick rate: 15 ms since the last refill
        /// adds 3 tokens, capped at 200.
        /// </summary>
        private void RefillTokens()
        {
            var agora = DateTime.UtcNow;
            var deltaMs = (agora - _lastRefill).TotalMilliseconds;
            if (deltaMs > 0)
            {
                _tokens = Math.Min(_capacity, _tokens + deltaMs * _refillPerMs);
                _lastRefill = agora;
            }
        }

        /// <summary>
        /// Maps a rate in kbit/s to the adapter's S0 to S8 command. Unlisted rates fall back to the
        /// 500 command.
        /// </summary>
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
                default: return "S6\r"; // 500 kbps
            }
        }

        /// <summary>
        /// Reuses the same SerialPort object: close it (errors ignored), reopen it, discard buffers
        /// and repeat Inicializar's command sequence. Pending requests are dropped first, so
        /// replies that arrive later reach handlers as unsolicited messages.
        /// </summary>
        private void ReabrirPortaSegura()
        {
            MostrarLog("Reabrindo porta segura...", 0x00);

            tmrEnviarCAN?.Stop();
            tmrOuvirCAN?.Stop();
            tmrProcessarCAN?.Stop();

            lock (_LockMensagens)
            {
                Mensagens.Clear(); // Libera fila
            }

            lock (_lock)
            {
                try { _PortaCAN?.Close(); } catch { }

                try
                {
                    _PortaCAN?.Open();
                    _PortaCAN.DiscardInBuffer();
                    _PortaCAN.DiscardOutBuffer();

                    EnviarComando("C\r");
                    System.Threading.Thread.Sleep(50);
                    EnviarComando("Z0\r");
                    System.Threading.Thread.Sleep(50);
                    EnviarComando(ComandoBitRate(_bitRate));
                    System.Threading.Thread.Sleep(50);
                    EnviarComando("O\r");
                    System.Threading.Thread.Sleep(50);

                    _ultimoRx = DateTime.Now;
                    UltimoRx = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;

                    _ultimoTx = DateTime.Now;
                    UltimoTx = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
                }
                catch
                {
                    // On failure the timers stay stopped. Because IsConnected is false, a later
                    // Inicializar call, which runs setup only when disconnected, recreates them.
                    IsConnected = false;
                    return;
                }
            }

            // Volta normalmente com os timers ativos
            tmrEnviarCAN?.Start();
            tmrOuvirCAN?.Start();
            tmrProcessarCAN?.Start();
        }
    }
}
