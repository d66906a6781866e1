/*
 * Exchanges CAN frames through a WaveshareCANFDService connector. Inicializar opens the connector
 * with a callback that queues received frames, and starts two timers: EnviarCAN sends queued
 * messages and ProcessarCAN drains received frames. Callers queue requests with
 * AdicionarMensagemNaFila, and EnviarCAN takes them in turn by transmit ID within a token budget.
 * ProcessarFrameCAN matches each reply to a sent request and passes it to the handler registered
 * for that ID. Each processing tick also prunes finished messages, and after two seconds with
 * neither sending nor receiving it closes and reopens the connector.
 */
using LanveVio.Models;
using LanveVio.Models.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;


namespace LanveVio.Services
{
    internal class CanServiceWaveshare : ICanService, IDisposable
    {
        public WaveshareCANFDService Connector = new WaveshareCANFDService();

        public string _portName { get; set; } = "CAN-FD";

        private int _bitRate;

        private StringBuilder SerialCANBuffer = new StringBuilder();

        /// <summary>
        /// Filled by the connector's receive callback and emptied by ProcessarCAN; once more than
        /// 4096 frames are waiting, the callback drops the oldest ones.
        /// </summary>
        readonly ConcurrentQueue<(uint id, byte[] data)> FramesRecebidos = new ConcurrentQueue<(uint id, byte[] data)>();

        /// <summary>
        /// Keyed by the low byte of the received CAN ID. _roteadoresRegistrados marks IDs already
        /// taken, so the first handler registered for an ID is kept and later ones are ignored.
        /// </summary>
        readonly ConcurrentDictionary<byte, ICanMessageHandler> _roteadores = new ConcurrentDictionary<byte, ICanMessageHandler>();
        readonly ConcurrentDictionary<byte, bool> _roteadoresRegistrados = new ConcurrentDictionary<byte, bool>();

        /// <summary>
        /// Round-robin position: ObterProximaMensagem continues after this transmit ID, and Fechar
        /// resets it to null so the next round starts at the lowest ID.
        /// </summary>
        private byte? _ultimoIdEnviado = null;

        /// <summary>
        /// Every read and change of this list takes _LockMensagens, because callers add to it while
        /// both timers read and prune it.
        /// </summary>
        private List<CanMessage> MensagensPendentes = new List<CanMessage>();
        private readonly object _LockMensagens = new object();

        AsyncTaskTimerModel tmrEnviarCAN;
        AsyncTaskTimerModel tmrProcessarCAN;

        private bool DebugMode = false;

        /// <summary>
        /// UltimoTx and UltimoRx are Stopwatch times in seconds; the private DateTime fields beside
        /// them feed the frequency and two-second health calculations.
        /// </summary>
        public double UltimoTx { get; set; } = 0;
        private DateTime _ultimoTx = DateTime.MinValue;
        public double FreqTx { get; set; } = 0;

        public double UltimoRx { get; set; } = 0;
        private DateTime _ultimoRx = DateTime.MinValue;
        public double FreqRx { get; set; } = 0;

        public bool IsConnected { get; private set; } = false;

        /// <summary>
        /// Counts forced reconnections; VerificaSaudeConexao sets it back to 0 once ten minutes
        /// pass without another one.
        /// </summary>
        public int ErrosCriticos { get; set; } = 0;
        public double UltimoErroCritico { get; set; } = 0;
        private DateTime _ultimoErroCritico = DateTime.MinValue;

        private readonly ConcurrentDictionary<byte, DateTime> _cooldownPorId = new ConcurrentDictionary<byte, DateTime>();
        static readonly TimeSpan COOLDOWN_MKS = TimeSpan.FromMilliseconds(6);

        const double TARGET_FPS = 200.0;          // seu "FPS do CAN"
        /// <summary>
        /// Token bucket for sending: at most 200 tokens, refilled at 0.2 per millisecond, with one
        /// token spent per frame, so 10 idle ms add 2 tokens.
        /// </summary>
        const double _capacity = 200.0;           // um segundo de burst
        const double _refillPerMs = 0.2;         // 200/s = 0.2 tokens/ms

        double _tokens = _capacity;
        DateTime _lastRefill = DateTime.UtcNow;

        public bool Iniciado => SerialService.DispositivosMapeados.Any(x => SerialService.DispositivosCan.Contains(x.Dispositivo));

        private void MostrarLog(string message, byte id)
        {
            if (DebugMode)
            {
                Console.WriteLine("[CAN] " + message);
            }
        }

        public bool PortaIsCan(SerialPort Porta = null)
        {
            return true; // Sempre retorna true para a interface Waveshare
        }

        public void RegistrarHandler(byte endereco_rx, ICanMessageHandler handler)
        {
            _roteadoresRegistrados.TryGetValue(endereco_rx, out var roteadorExistente);

            if (!roteadorExistente)
            {
                _roteadoresRegistrados.TryAdd(endereco_rx, true);

                _roteadores.TryAdd(endereco_rx, handler);

                MostrarLog("Roteador registrado: " + endereco_rx.ToString("X"), endereco_rx);
            }
        }

        public bool Inicializar(int BitRate)
        {
            _bitRate = BitRate;

            // If the connector is already open, the method returns true at once and leaves the
            // running timers and counters as they are.
            bool ret = Connector.IsOpen;

            if (!ret)
            {
                ret = Connector.Open((WaveshareCANFDService.VCI_CAN_OBJ[] frames) =>
                {
                    try
                    {
                        var agora = DateTime.Now;
                        for (int i = 0; i < frames.Length; i++)
                        {
                            var f = frames[i];
                            int dlc = f.DataLen;
                            if (dlc < 0) dlc = 0;
                            // The copy keeps at most 8 data bytes, so a frame reporting a length
                            // of 12 contributes only its first 8.
                            if (dlc > 8) dlc = 8;                       // clamp por segurança

                            var payload = dlc > 0 ? f.Data.Take(dlc).ToArray() : Array.Empty<byte>();
                            FramesRecebidos.Enqueue((f.ID, payload));

                            // trava de segurança contra acúmulo infinito
                            while (FramesRecebidos.Count > 4096 && FramesRecebidos.TryDequeue(out _)) { }
                        }

                        _ultimoRx = agora;
                        UltimoRx = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
                    }
                    catch (Exception ex)
                    {
                        MostrarLog("[CAN] ERRO no callback consumidor: " + ex.Message, 0);
                    }
                }, _bitRate, 0.8);
            }
            else
                return true;

            if (!ret)
                MostrarLog($"Erro ao iniciar o conversor CAN FD no canal {Connector.Canal}.", 0);
            else
                MostrarLog($"Conversor CAN FD iniciado com sucesso no canal {Connector.Canal}.", 0);

            // Runs after a successful open, and also after a failed one while IsConnected is still
            // false, so the timers start either way and the health check can retry the open.
            // Setting both last-activity times to now gives the two-second timeout a fresh start,
            // so a reconnect is not judged dead at once.
            if (ret || !IsConnected)
            {
                _ultimoRx = DateTime.Now;
                UltimoRx = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;

                _ultimoTx = DateTime.Now;
                UltimoTx = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;

                tmrEnviarCAN?.Dispose();
                tmrEnviarCAN = new AsyncTaskTimerModel("tmrEnviarCAN", EnviarCAN, 3, null, 60 * 1000);
                tmrEnviarCAN.Start();

                tmrProcessarCAN?.Dispose();
                tmrProcessarCAN = new AsyncTaskTimerModel("tmrProcessarCAN", ProcessarCAN, 5, null, 60 * 1000);
                tmrProcessarCAN.Start();

                IsConnected = true;
            }

            return ret;
        }

        /// <summary>
        /// Each tick handles at most 256 frames or about 1 ms of work, whichever comes first;
        /// leftover frames wait for the next tick, and pruning and the health check follow every
        /// tick.
        /// </summary>
        private async Task ProcessarCAN()
        {
            var sw = Stopwatch.StartNew();
            int processed = 0;
            // Agora você tem um buffer ordenado de frames
            while (processed < 256 && FramesRecebidos.TryDequeue(out var frame))
            {
                var agora = DateTime.Now;

                // This measures the gap since the previous dequeue or receive callback, not
                // between frame arrivals: two frames dequeued 0.1 ms apart give 10000.
                FreqRx = 1.0 / (agora - _ultimoRx).TotalSeconds;

                _ultimoRx = agora;

                UltimoRx = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;

                ProcessarFrameCAN(frame);

                processed++;
                // ElapsedTicks times one million over Frequency gives microseconds, so the loop
                // stops once more than 1000 µs have passed.
                if (sw.ElapsedTicks * (1_000_000.0 / Stopwatch.Frequency) > 1000) break; // 1ms guard
            }

            LimparMensagensAntigas();

            VerificaSaudeConexao();
        }

        private void ProcessarFrameCAN((uint id, byte[] data) frame)
        {
            var id = frame.id;
            var data = frame.data;
            if (data == null || data.Length == 0) return;

            try
            {
                MostrarLog("Processando frame: " + BitConverter.ToString(data), (byte)id);

                // The CAN ID is cut to its low byte for lookups, so a frame with ID 0x123 is
                // routed as 0x23. With no handler the device becomes -1, which also marks the
                // frame as unroutable further down.
                _roteadores.TryGetValue((byte)id, out var handler);

                var Dispositivo = (T_Code)(handler != null ? (int)handler.Dispositivo : -1);

                var fCodeRx = data[0];
                var fParamRx = data.Length > 1 ? data[1] : (byte)0;
                var chave = GerarChaveMensagem(Dispositivo, (byte)id, data);

                CanMessage msgEncontrada = null;

                // Procura mensagem pendente
                lock (_LockMensagens)
                    msgEncontrada = MensagensPendentes.FirstOrDefault(x =>
                        x.Enviado && !x.Respondido &&
                        x.Dispositivo == Dispositivo &&
                        x.IdRx == id && (x.DataTx.Length > 1 ? x.DataTx[1] : (byte)0) == fParamRx
                    );

                // Se não encontrou, cria uma nova mensagem "respondida"
                if (msgEncontrada == null)
                {
                    // An unmatched frame becomes a standalone message that goes to the handler but
                    // is never added to MensagensPendentes.
                    msgEncontrada = new CanMessage
                    {
                        Dispositivo = Dispositivo,
                        IdTx = (byte)id,
                        IdRx = (byte)id,
                        funcCodeRx = fCodeRx,
                        DataRx = data,
                        ChaveInterna = chave
                    };
                }

                // Atualiza os dados da mensagem encontrada/criada
                msgEncontrada.DataRx = data;
                msgEncontrada.Respondido = true;
                msgEncontrada.RespondidoEm = DateTime.Now;

                // Processa resposta para o dispositivo, se roteador registrado
                if ((handler != null ? (int)handler.Dispositivo : -1) != -1)
                {
                    handler.ProcessarMensagem(msgEncontrada);
                }
                else
                {
                    MostrarLog($"Roteador não registrado! ID_Num não tratado: 0x{id:X2}, fCodeRx: 0x{fCodeRx:X2}, frame: {frame}", (byte)id);
                }
            }
            catch (Exception ex)
            {
                MostrarLog($"Erro ao processar frame! Frame: {frame}, Erro: {ex.Message}", (byte)id);
                return;
            }
        }

        public void AdicionarMensagemNaFila(T_Code Dispositivo, byte idTx, byte idRx, byte funcCodeTx, byte funcCodeRx, byte[] payload = null, bool get = true)
        {
            // Nothing is queued while the connector is closed, and the caller gets no signal of
            // that.
            if (!Connector.IsOpen) return;

            var dados = new List<byte> { funcCodeTx };

            if (payload != null)
                dados.AddRange(payload);

            // MKS End Motors need checksum
            if (Dispositivo == T_Code.Mks)
            {
                // The transmit ID plus every data byte, kept to the low 8 bits: ID 0x01 with data
                // {0xF1, 0x20} sums to 0x112 and gives 0x12.
                var checksum = CalcularChecksum(idTx, dados.ToArray());
                dados.Add(checksum);
            }

            // Cria a mensagem para comparação
            var novaMsg = new CanMessage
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

            var msgDuplicada = false;

            lock (_LockMensagens)
            {
                // Verifica se já existe uma mensagem idêntica (mesmos parâmetros e não processada ainda)
                msgDuplicada = MensagensPendentes.Any(x =>
                    (!x.Enviado || (x.ComResposta && x.Enviado && !x.Respondido)) &&
                    x.IdTx == idTx &&
                    x.IdRx == idRx &&
                    x.DataTx.SequenceEqual(dados.ToArray())
                );

                if (!msgDuplicada)
                {
                    MensagensPendentes.Add(novaMsg);
                    MostrarLog($"Mensagem adicionada na fila. ID: {novaMsg.IdTx}, Data: {LanveVio.Models.FuncoesGlobais.ConverterComandoBytesParaTexto(novaMsg.DataTx)}", idTx);
                }
                else
                {
                    MostrarLog($"Mensagem já pendente e idêntica. ID: {novaMsg.IdTx}, Data: {LanveVio.Models.FuncoesGlobais.ConverterComandoBytesParaTexto(novaMsg.DataTx)}", idTx);
                }
            }
        }

        /// <summary>
        /// Snapshots unsent messages under the lock, prefers those that expect no reply, picks the
        /// next transmit ID after the last one sent with wrap-around, and returns that ID's oldest
        /// message. With IDs {1, 3, 7}, a last ID of 3 gives 7, 7 gives 1, and 5, which is not in
        /// the list, gives 1.
        /// </summary>
        private CanMessage ObterProximaMensagem()
        {
            CanMessage proximaMsg = null;

            List<CanMessage> pendentes;
            lock (_LockMensagens)
            {
                pendentes = MensagensPendentes.Where(x => !x.Enviado).ToList();
            }

            if (pendentes.Any())
            {
                var naoGet = pendentes.Where(x => !x.ComResposta).ToList();
                var origemPesquisa = naoGet.Any() ? naoGet : pendentes;

                var idsOrdenados = origemPesquisa.Select(x => x.IdTx).Distinct().OrderBy(x => x).ToList();

                byte proximoId;
                if (!_ultimoIdEnviado.HasValue || !idsOrdenados.Contains(_ultimoIdEnviado.Value))
                {
                    proximoId = idsOrdenados.First();
                }
                else
                {
                    var idx = idsOrdenados.IndexOf(_ultimoIdEnviado.Value);
                    proximoId = (idx + 1 < idsOrdenados.Count) ? idsOrdenados[idx + 1] : idsOrdenados.First();
                }

                var msgDoId = origemPesquisa.Where(x => x.IdTx == proximoId).OrderBy(x => x.Momento).FirstOrDefault();

                proximaMsg = msgDoId;
            }

            return proximaMsg;
        }

        private bool PodeEnviarAgora(CanMessage m)
        {
            // Only Mks messages are spaced: a true result reserves the next 6 ms for that ID, so a
            // call 4 ms later returns false and one 6 ms later returns true.
            if (m.Dispositivo != T_Code.Mks) return true;

            var now = DateTime.UtcNow;
            var prox = _cooldownPorId.GetOrAdd(m.IdTx, DateTime.MinValue);
            if (now < prox) return false;

            _cooldownPorId[m.IdTx] = now + COOLDOWN_MKS;
            return true;
        }

        private async Task EnviarCAN()
        {
            if (!Connector.IsOpen) return;

            // repõe tokens no início da rajada
            RefillTokens();

            // At most 8 messages go out per call, and only while a whole token is left. A failed
            // send stops the burst and leaves the message unsent, so it is tried again on a later
            // tick.
            int sent = 0;

            // drena enquanto tiver token e frames na fila
            while (_tokens >= 1.0 && sent < 8)
            {
                // como o rate é alto ( > 100 FPS), pegamos a próxima mensagem sem anti-ID repetido
                // para não ter lag e perder comandos
                CanMessage msg = ObterProximaMensagem();

                // Se não temos mais comandos para enviar, sair
                if (msg == null)
                    break;

                if(!EnviarComando(CriarFrame(msg), msg))
                {
                    MostrarLog($"Erro ao enviar frame", msg.IdTx);
                    break; // comando não foi enviado, interromper rajada nesse ciclo
                }                      

                // comando foi enviado
                msg.Enviado = true;
                msg.EnviadoEm = DateTime.Now;
                _ultimoIdEnviado = msg.IdTx;

                _tokens -= 1.0;
                sent++;
            }

            // se não mandou nada, ceda a CPU um pouco para não girar demais
            if (sent == 0) await Task.Delay(1);
        }
        /// <summary>
        /// The text form is used only in log lines, while the connector gets IdTx and DataTx
        /// directly. IdTx 0x01 with DataTx {0x30, 0x31} gives "t00123031" followed by a carriage
        /// return.
        /// </summary>
        private string CriarFrame(CanMessage msg)
        {
            // gerar string pois a função SerialService.EnviarComando não tem overload para receber CanMessage
            var txColado = $"t{msg.IdTx:X3}{msg.DataTx.Length}";
            foreach (var d in msg.DataTx)
                txColado += d.ToString("X2");
            txColado += "\r";

            return txColado;
        }

        private bool EnviarComando(string comando, CanMessage msg = null)
        {
            if (Connector.IsOpen)
            {
                bool ret = Connector.Send(msg.IdTx, msg.DataTx);

                if (ret)
                {
                    MostrarLog("Frame enviado: " + comando, msg.IdTx);

                    var agora = DateTime.Now;

                    FreqTx = 1.0 / (agora - _ultimoTx).TotalSeconds;

                    _ultimoTx = agora;

                    UltimoTx = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
                }
                else
                    MostrarLog("Erro ao enviar frame: " + comando, msg.IdTx);

                return ret;
            }

            return false;
        }

        private void LimparMensagensAntigas()
        {
            var agora = DateTime.Now;

            lock (_LockMensagens)
            {
                // A message still waiting for its reply 2 s after sending is removed, and a late
                // reply then goes through as an unmatched frame. Any message older than 30 s is
                // removed, whether sent or not.
                var mensagensRemover = MensagensPendentes
                    .Where(x =>
                        // Mensagens processadas (com ou sem resposta) são removidas imediatamente
                        (!x.ComResposta && x.Enviado) || (x.ComResposta && x.Respondido) ||
                        // Com resposta pendente: removida após 2s enviada
                        (x.ComResposta && x.Enviado && !x.Respondido && x.EnviadoEm < agora.AddSeconds(-2)) ||
                        // Timeout geral de 30s desde o momento de criação
                        x.Momento < agora.AddSeconds(-30)
                    )
                    .ToList();

                foreach (var msg in mensagensRemover)
                {
                    MensagensPendentes.Remove(msg);
                }
            }
        }

        private void VerificaSaudeConexao()
        {
            var agora = DateTime.Now;

            bool sendTimeout = (agora - _ultimoTx).TotalSeconds > 2;
            bool recvTimeout = (agora - _ultimoRx).TotalSeconds > 2;

            // Both directions idle for more than 2 s count as a dead link: the connector is closed
            // and reopened at the stored bit rate, and any exception from either step is ignored.
            if (IsConnected && sendTimeout && recvTimeout)
            {
                ErrosCriticos++;

                _ultimoErroCritico = agora;
                UltimoErroCritico = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;

                MostrarLog("Muito tempo sem receber novos dados, reiniciando conexao CAN...", 0);

                try
                {
                    Connector.Close();
                }
                catch { }

                try
                {
                    // Reconnects at the bit rate from the last call.
                    Inicializar(_bitRate);
                }
                catch { }
            }

            // Before any critical error, _ultimoErroCritico is DateTime.MinValue, so this test is
            // true and the counter stays 0.
            if ((agora - _ultimoErroCritico).TotalMinutes > 10)
            {
                ErrosCriticos = 0;
            }
        }

        public void Fechar()
        {
            // Both the send and the processing timers are disposed here.
            tmrEnviarCAN?.Dispose();
            tmrProcessarCAN?.Dispose();

            // Queues, handlers and the round-robin position are all cleared, so handlers must be
            // registered again, and because IsConnected becomes false, the next Inicializar
            // restarts the timers.
            lock (_LockMensagens)
            {
                MensagensPendentes.Clear();
            }

            SerialCANBuffer.Clear();
            while (FramesRecebidos.Count > 0)
            {
                FramesRecebidos.TryDequeue(out _);
            }

            _roteadores.Clear();
            _roteadoresRegistrados.Clear();

            _ultimoIdEnviado = null;

            Connector.Close();
            IsConnected = false;
        }

        public void Dispose()
        {
            Fechar();
        }

        private byte CalcularChecksum(byte id, byte[] data)
        {
            int sum = id;
            foreach (byte b in data)
                sum += b;
            return (byte)(sum & 0xFF);
        }

        /// <summary>
        /// Bytes are written in decimal: ID 5 with data {0x30, 0x02} gives "5_48_2", or "5_48" for
        /// Mks, and empty data gives "5_empty".
        /// </summary>
        private string GerarChaveMensagem(T_Code Dispositivo, byte Id, byte[] data)
        {
            if (data == null || data.Length == 0)
                return $"{Id}_empty";
            if (Dispositivo == T_Code.Mks)
                return $"{Id}_{data[0]}";
            var funcParam = data.Length > 1 ? data[1] : (byte)0;
            return $"{Id}_{data[0]}_{funcParam}";
        }

        private void RefillTokens()
        {
            var now = DateTime.UtcNow;
            var dtMs = (now - _lastRefill).TotalMilliseconds;
            // Tokens grow with the milliseconds since the last refill, capped at 200, so 3 tokens
            // plus 25 ms gives 8; if the clock reads the same time or earlier, nothing changes.
            if (dtMs > 0)
            {
                _tokens = Math.Min(_capacity, _tokens + dtMs * _refillPerMs);
                _lastRefill = now;
            }
        }
    }
}
