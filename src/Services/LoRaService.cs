/*
 * Drives a LoRa radio module over a serial port, with all state held in static fields shared by
 * every instance. Incoming bytes are framed by tmrLeitura_Tick into configuration replies
 * (starting 0xC1) or data frames (starting 0xAA) and queued in _filaRx. tmrProcessamento_Tick then
 * dispatches them to ProcessarRespostaConfiguracao, which refreshes parametrosModel, or to
 * ProcessarMensagemLoRaCAN, which updates LeituraDadosOperacao per sender. Outgoing data is split
 * by EnviarDadosLoRa into framed packets queued in _filaTx, and tmrEnvio_Tick writes one packet
 * per tick through EnviarComando. VerificaPortaLoRa must run first: it starts the read and
 * processing timers, probes the module with a parameter request and, once a reply stamps
 * UltimaLeitura, registers the device and starts the send and ping timers.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    public class LoRaService
    {
        #region Propriedades
        /// <summary>
        /// Created by VerificaPortaLoRa and opened on demand by EnviarComando or Iniciado. It is
        /// set to null when the probe gets no reply or reopening fails, after which sending and
        /// Iniciado report false.
        /// </summary>
        public static SerialPort _PortaLoRa;
        /// <summary>
        /// Only ProcessarRespostaConfiguracao updates its fields and UltimaLeitura. The waiting
        /// methods compare UltimaLeitura with the time they sent a command to tell whether a reply
        /// arrived.
        /// </summary>
        private static LoRaParametrosModel parametrosModel { get; set; } = new LoRaParametrosModel();
        /// <summary>
        /// Holds packets built by EnviarDadosLoRa; tmrEnvio_Tick drains it one packet per tick.
        /// </summary>
        private static ConcurrentQueue<byte[]> _filaTx = new ConcurrentQueue<byte[]>();
        /// <summary>
        /// Holds complete frames from tmrLeitura_Tick; resposta is true for configuration replies
        /// and false for 0xAA data frames.
        /// </summary>
        private static readonly ConcurrentQueue<(bool resposta, byte[] buffer)> _filaRx = new ConcurrentQueue<(bool, byte[])>();
        /// <summary>
        /// Receive state is kept across ticks because a frame may arrive split over several reads:
        /// the bytes so far, whether a frame is open, its kind and, for configuration replies, the
        /// length taken from its third byte.
        /// </summary>
        private static List<byte> _bufferAtual = new List<byte>();
        private static bool _recebendo = false;
        private static TipoRecepcao _tipoAtual = TipoRecepcao.Nenhum;
        private static int _tamanhoEsperadoConfig = 0;

        /// <summary>
        /// ComandoRequisitarParametros sends the RespostaConfiguracao code, and tmrLeitura_Tick
        /// opens a configuration frame on that same byte.
        /// </summary>
        public static Dictionary<string,byte> CodigosFuncoes = new Dictionary<string,byte>()
        {            
            { "ComandoConfiguracao",0xC0 },
            { "RespostaConfiguracao",0xC1 },
            { "Mensagem", 0xE1 }            
        };
        /// <summary>
        /// This table and the ones below map a setting to its code, in the bit position
        /// ProcessarRespostaConfiguracao leaves it in: transmission mode at bit 6, baud rate in
        /// bits 7-5, air rate as 0-7 after shifting, packet size in bits 7-6, and WOR cycle and
        /// power in the low bits.
        /// </summary>
        public static Dictionary<string, byte> CodigosTipoTransmissao = new Dictionary<string, byte>()
        {
            { "Normal",0x00 },
            { "Fixed", 0x40 }
        };
        public static Dictionary<int, byte> CodigosBaudRates = new Dictionary<int, byte>()
        {
            { 1200 , 0x00 },
            { 2400 , 0x20 },
            { 4800 , 0x40 },
            { 9600 , 0x60 },
            { 19200 , 0x80 },
            { 38400, 0xA0 },
            { 57600 , 0xC0 },
            { 115200 , 0xE0 }
        };
        public static Dictionary<double, byte> CodigosAirRates = new Dictionary<double, byte>()
        {
            { 2.4, 0x00 },
            { 4.8, 0x01 },
            { 9.6, 0x02 },
            { 19.2, 0x03 },
            { 38.4, 0x04 },
            { 62.5, 0x05 },
        };
        public static Dictionary<int, byte> CodigosPacketSizes = new Dictionary<int, byte>()
        {
            { 200,0x00 },
            { 128,0x40 },
            { 64,0x80 },
            { 32, 0xC0 }
        };
        public static Dictionary<int, byte> CodigosWorCycles= new Dictionary<int, byte>()
        {
            { 500,0x00 },
            { 1000,0x01 },
            { 1500,0x02 },
            { 2000,0x03 },
            { 2500,0x04 },
            { 3000,0x05 },
            { 3500,0x06 },
            { 4000,0x07 }
        };
        public static Dictionary<int, byte> CodigosPowers = new Dictionary<int, byte>()
        {
            { 22,0x00 },
            { 17,0x01 },
            { 13,0x02 },
            { 10,0x03 }
        };

        private static AsyncTaskTimerModel tmrLeitura;
        private static AsyncTaskTimerModel tmrProcessamento;
        private static List<LoRaMensagemModel> MensagensRecebidas = new List<LoRaMensagemModel>();
        /// <summary>
        /// Incremented by EnviarComando once the port is open, before the write, whether or not the
        /// write succeeds.
        /// </summary>
        public static int MensagensEnviadas { get; set; } = 0;

        public LoRaParametrosModel parametros => parametrosModel;
        /// <summary>
        /// Returns the oldest message that is unread and newer than UltimaLeituraMensagem and marks
        /// it read, so the next get moves on to the following one; returns null when none
        /// qualifies.
        /// </summary>
        public LoRaMensagemModel MensagemPendente {
            get 
            {                
                if (MensagensRecebidas.Any(x => !x.Lido && x.Momento > UltimaLeituraMensagem))
                {
                    var Mensagem = MensagensRecebidas.OrderBy(x => x.Momento).Where(x => !x.Lido && x.Momento > UltimaLeituraMensagem).FirstOrDefault();
                    Mensagem.Lido = true;
                    return Mensagem;
                }
                return null;
            }
        }

        /// <summary>
        /// Set to one minute before the instance was created; MensagemPendente skips messages at or
        /// before this cutoff.
        /// </summary>
        private DateTime UltimaLeituraMensagem = DateTime.Now.AddMinutes(-1);

        public static bool Iniciado
        {
            get
            {
                // On the AgroMonitor side the port is held here: a closed port is reopened, and a
                // failed open nulls it so later reads return false without retrying. Elsewhere the
                // state comes from the LoRa service in the current operation's sensor device data,
                // and is false if any link in that chain is null.
                if (Variaveis.IsAgroMonitor)
                {
                    if (_PortaLoRa != null && !_PortaLoRa.IsOpen)
                        try { _PortaLoRa.Open(); } catch (Exception ex) { Console.WriteLine(ex.Message); _PortaLoRa = null; }

                    return _PortaLoRa != null && _PortaLoRa.IsOpen;
                }  
                else                
                    return Variaveis.OperacaoEmAndamento.DispSen?.Dados?.loRaService?.Iniciado ?? false;                
            }
        }

        /// <summary>
        /// Probes porta for a LoRa module; returns whether it answered and the port is open.
        /// </summary>
        public static async Task<bool> VerificaPortaLoRa(SerialPort porta)
        {
            #region Definicoes	       
            // The read and processing timers start before the probe because the reply only updates
            // parametrosModel after tmrLeitura_Tick frames it and tmrProcessamento_Tick dispatches
            // it. The IsRunning checks keep a second probe from starting duplicate timers.
            if (!(tmrLeitura?.IsRunning ?? false))
            {
                tmrLeitura = new AsyncTaskTimerModel("tmrLeitura_LoRa", tmrLeitura_Tick, 5, null, 60000);
                tmrLeitura.Start();
            }
            if (!(tmrProcessamento?.IsRunning ?? false))
            {
                tmrProcessamento = new AsyncTaskTimerModel("tmrProcessamento_LoRa", tmrProcessamento_Tick, 10, null, 60000);
                tmrProcessamento.Start();
            }
            // The caller's port is closed and replaced by a new SerialPort at 9600 baud with the
            // same name. It is not opened here; EnviarComando opens it on the first send.
            porta.Close();
            _PortaLoRa = new SerialPort();
            _PortaLoRa.BaudRate = 9600;
            _PortaLoRa.PortName = porta.PortName;
            #endregion

            #region Verificação do módulo LoRa
            byte[] comando = ComandoRequisitarParametros();
            var Inicio = DateTime.Now;
            // If the write fails, the probe ends without waiting.
            if (!EnviarComando(comando))
            {
                porta.Close();
                return false;
            }
            // The wait can end either because a reply landed or because its own limit passed, so
            // the condition is checked again to tell the two apart.
            await FuncoesGlobais.AguardarCondicaoAsync(() => parametrosModel.UltimaLeitura > Inicio);
            if (parametrosModel.UltimaLeitura > Inicio)
            {
                DefinirDispositivo();
                return Iniciado;
            }

            // No reply arrived, so the port is closed and dropped, and Iniciado and EnviarComando
            // then report false.
            _PortaLoRa.Close();
            _PortaLoRa = null;
            #endregion

            return false;
        }
        /// <summary>
        /// Adds the port to the mapped devices with its error flag taken from Iniciado, then starts
        /// the send and ping timers.
        /// </summary>
        private static void DefinirDispositivo()
        {
            SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel
            {
                Endereco = _PortaLoRa.PortName,
                Dispositivo = T_Code.Lra,
                Erro = !Iniciado,
                Versao = "220"
            });
            IniciarRotinas();
        }
        /// <summary>
        /// Disposing the old timers first keeps repeated calls from leaving two send timers
        /// draining _filaTx or two ping loops running.
        /// </summary>
        public static void IniciarRotinas()
        {
            PararRotinas();

            tmrEnvio = new AsyncTaskTimerModel("tmrEnvio", tmrEnvio_Tick, 50, null, 60000);
            tmrEnvio.Start();

            tmrPing = new AsyncTaskTimerModel("tmrPing", tmrPing_Tick, VariaveisEquipamento.TempoEntrePingsConexao, null, 60000);
            tmrPing.Start();
        }
        public static void PararRotinas()
        {
            tmrEnvio?.Dispose();
            tmrPing?.Dispose();
        }
        #endregion

        #region Rotinas automaticas
        /// <summary>
        /// Reads every byte the port has buffered through a frame-assembly state machine. Bytes
        /// outside a frame that are neither 0xC1 nor 0xAA are dropped, so reading falls back into
        /// step at the next start byte.
        /// </summary>
        private static async Task tmrLeitura_Tick()
        {
            // Processa o que chegou
            while (_PortaLoRa?.BytesToRead > 0)
            {
                byte b = (byte)_PortaLoRa.ReadByte();

                if (!_recebendo)
                {
                    if (b == CodigosFuncoes["RespostaConfiguracao"])
                    {
                        _recebendo = true;
                        _bufferAtual.Clear();
                        _bufferAtual.Add(b);
                        _tipoAtual = TipoRecepcao.Config;
                        _inicioRecepcao = DateTime.Now;
                    }
                    else if (b == 0xAA)
                    {
                        _recebendo = true;
                        _bufferAtual.Clear();
                        _bufferAtual.Add(b);
                        _tipoAtual = TipoRecepcao.Mensagem;
                        _inicioRecepcao = DateTime.Now;
                    }
                }
                else
                {
                    _bufferAtual.Add(b);

                    if (_tipoAtual == TipoRecepcao.Config)
                    {
                        // Captura o tamanho esperado após o segundo byte
                        if (_bufferAtual.Count == 3)
                        {
                            // A configuration reply is the code, one byte, then the data length at
                            // index 2. The frame is complete at 3 + length bytes, so a 6-byte
                            // reply totals 9 bytes.
                            _tamanhoEsperadoConfig = _bufferAtual[2];
                        }
                        else if (_bufferAtual.Count == 3 + _tamanhoEsperadoConfig)
                        {
                            var resultado = (resposta: true, buffer: _bufferAtual.ToArray());
                            _filaRx.Enqueue(resultado);

                            _bufferAtual.Clear();
                            _recebendo = false;
                            _tipoAtual = TipoRecepcao.Nenhum;
                        }
                    }
                    else if (_tipoAtual == TipoRecepcao.Mensagem)
                    {
                        // A message frame ends once length + 6 bytes are in, the length being the
                        // second byte, so a 0x55 inside the payload or checksum does not end it.
                        // ProcessarMensagemLoRaCAN then checks the end byte and checksum.
                        if (_bufferAtual.Count == _bufferAtual[1] + 6)
                        {
                            var resultado = (resposta: false, buffer: _bufferAtual.ToArray());
                            _filaRx.Enqueue(resultado);

                            _bufferAtual.Clear();
                            _recebendo = false;
                            _tipoAtual = TipoRecepcao.Nenhum;
                        }
                    }
                }

                // Timeout opcional para limpar se travar
                if (_recebendo && (DateTime.Now - _inicioRecepcao).TotalMilliseconds > 500)
                {
                    // The timeout is only checked while bytes are being read. A stalled partial
                    // frame is therefore discarded when the next byte arrives more than 500 ms
                    // after the frame began, and that byte is discarded with it.
                    _bufferAtual.Clear();
                    _recebendo = false;
                    _tipoAtual = TipoRecepcao.Nenhum;
                }
            }
        }
        /// <summary>
        /// Runs on its own timer, so parsing and model updates happen apart from byte reading;
        /// frames are handled in the order they were queued.
        /// </summary>
        private static async Task tmrProcessamento_Tick()
        {
            while (_filaRx.TryDequeue(out var item))
            {
                if (item.resposta)
                {
                    ProcessarRespostaConfiguracao(item.buffer);
                }
                else
                {
                    ProcessarMensagemLoRaCAN(item.buffer);
                }
            }
        }
        /// <summary>
        /// Sends at most one queued packet per tick, spacing out the chunks EnviarDadosLoRa
        /// produced; a failed send is not requeued.
        /// </summary>
        private static async Task tmrEnvio_Tick()
        {
            if (_filaTx.TryDequeue(out var buf))
            {
                EnviarComando(buf);
            }
        }
        #endregion

        #region Recebimento LoRa
        /// <summary>
        /// Decodes a configuration reply laid out as code, two bytes, length, a skipped byte at
        /// index 3, the address, then the four parameter bytes. Only lengths 6 and 11 are accepted.
        /// </summary>
        private static void ProcessarRespostaConfiguracao(byte[] buffer)
        {
            Console.WriteLine("Dados de parametrizacao recebidos do modulo: " + FuncoesGlobais.ConverterComandoBytesParaTexto(buffer));
            int length = buffer[2];
            if (length != 6 && length != 11)
            {
                Console.WriteLine("Número de bytes de dados não esperado.");
                return;
            }

            var data = buffer;
            byte moduleAddress = data[4];

            byte paramsByte1 = data[5];
            // Baud rate keeps bits 7-5 in place, matching CodigosBaudRates, and air rate takes
            // bits 4-2 shifted down, matching CodigosAirRates. For example, 0x66 gives 0x60 (9600
            // in the table) and 0x01 (4.8).
            byte baudRate = (byte)(paramsByte1 & (1 << 7) | (paramsByte1 & (1 << 6)) | (paramsByte1 & (1 << 5)));
            byte airRate = (byte)((paramsByte1 & (1 << 4)) >> 2 | (paramsByte1 & (1 << 3)) >> 2 | (paramsByte1 & (1 << 2)) >> 2);

            byte paramsByte2 = data[6];
            // Packet size stays in bits 7-6 and power in bits 1-0, the positions used by
            // CodigosPacketSizes and CodigosPowers.
            byte packetSize = (byte)(paramsByte2 & 0b11000000);
            byte power = (byte)(paramsByte2 & 0b11);

            byte channel = data[7];

            byte tranModeWor = data[8];
            // Transmission mode is bit 6 (0x40 is Fixed in CodigosTipoTransmissao), and the WOR
            // cycle is bits 2-0.
            byte tranMode = (byte)(tranModeWor & 0b01000000);
            byte worCycle = (byte)(tranModeWor & 0b111);

            if (parametrosModel == null)
            {
                parametrosModel = new LoRaParametrosModel();
            }

            parametrosModel.address = moduleAddress;
            parametrosModel.baudRate = baudRate;
            parametrosModel.airRate = airRate;
            parametrosModel.packetSize = packetSize;
            parametrosModel.power = power;
            parametrosModel.channel = channel;
            parametrosModel.tranMode = tranMode;
            parametrosModel.worCycle = worCycle;
            // Written after the fields, so a waiter that sees the new time also finds the new
            // values.
            parametrosModel.UltimaLeitura = DateTime.Now;            
            Console.WriteLine("Parâmetros atualizados com sucesso.");
        }
        /// <summary>
        /// Validates a 0xAA data frame laid out as start, payload length, sender, a fourth byte,
        /// payload, checksum and 0x55. The frame is dropped silently on a length, checksum or
        /// end-byte mismatch, or if the payload is under two bytes.
        /// </summary>
        private static void ProcessarMensagemLoRaCAN(byte[] mensagem)
        {
            if (mensagem.Length < 6)
                return;

            byte payloadLength = mensagem[1];
            if (mensagem.Length != payloadLength + 6)
                return;

            byte remetente = mensagem[2];
            byte canId = mensagem[3];
            byte[] payload = mensagem.Skip(4).Take(payloadLength).ToArray();
            byte verif = mensagem[4 + payloadLength];
            byte fim = mensagem[5 + payloadLength];

            // The checksum is the payload byte sum mod 256, as EnviarDadosLoRa computes it. For
            // example, payload 01 FF 02 sums to 258, so the frame must carry 0x02.
            if (verif != (payload.Sum(x => x) % 256))
                return;

            if (fim != 0x55)
                return;

            if(payload.Length < 2)
                return;

            // Payload byte 0 selects the field, and the value bytes start at index 2.
            CanMessagePosicaoDados tipo = (CanMessagePosicaoDados)payload[0];            
            byte dados = payload[1];

            // Keeps one record per sender address, created on its first frame. RecebidoEm is
            // refreshed on every valid frame, including kinds that store nothing.
            var item = LeituraDadosOperacao.FirstOrDefault(x => x.EnderecoCarro == remetente);
            if(item == null) 
            {
                item = new LoRaProtocoloTransmissaoModel() { EnderecoCarro = remetente, Coordenadas = new LoRaProtocoloTransmissaoCoordenadasModel() };
                LeituraDadosOperacao.Add(item);
            }
            item.RecebidoEm = DateTime.Now;

            switch ((LoRaEspService.DadosLoRaParse)tipo)
            {
                case LoRaEspService.DadosLoRaParse.GpsLatitude:
                    item.Coordenadas.Latitude = LoRaSerializer.DescompactarCoordenada(payload.Skip(2).ToArray());
                    break;

                case LoRaEspService.DadosLoRaParse.GpsLongitude:
                    item.Coordenadas.Longitude = LoRaSerializer.DescompactarCoordenada(payload.Skip(2).ToArray());                    
                    break;

                case LoRaEspService.DadosLoRaParse.GpsGerais:
                    double altitude = LoRaSerializer.DescompactarDecimal(payload, 2);
                    double velocidade = LoRaSerializer.DescompactarDecimal(payload, 4);
                    double angulo = LoRaSerializer.DescompactarDecimal(payload, 6);
                    // Only the angle is stored; altitude and speed are decoded but discarded.
                    item.Coordenadas.Orientacao = angulo;
                    break;

                case LoRaEspService.DadosLoRaParse.DadosControle:
                    break;
            }            
        }

        /// <summary>
        /// Sends the parameter request and waits for ProcessarRespostaConfiguracao to stamp
        /// UltimaLeitura. The flag is false on timeout or a failed send, and the returned model is
        /// the shared instance either way.
        /// </summary>
        public async Task<(bool, LoRaParametrosModel)> RequisitarParametrosModuloAsync()
        {
            byte[] command = ComandoRequisitarParametros();
            var inicio = DateTime.Now;

            EnviarComando(command);

            await FuncoesGlobais.AguardarCondicaoAsync(() => parametrosModel.UltimaLeitura > inicio);
            return (parametrosModel.UltimaLeitura > inicio, parametrosModel);
        }
        /// <summary>
        /// The caller's object becomes the shared model before the command is built, since
        /// ComandoConfigurarModulo reads from parametrosModel, and a later 0xC1 reply overwrites
        /// that same object's fields. On timeout null is returned, yet the caller's object remains
        /// the shared model.
        /// </summary>
        public async Task<(bool,LoRaParametrosModel)> ConfigurarModuloAsync(LoRaParametrosModel Parametros)
        {
            parametrosModel = Parametros;
            byte[] command = ComandoConfigurarModulo();

            Console.WriteLine("Comando de configuracao do LoRa enviado: " + FuncoesGlobais.ConverterComandoBytesParaTexto(command));
            var inicio = DateTime.Now;

            EnviarComando(command);

            await FuncoesGlobais.AguardarCondicaoAsync(() => parametrosModel.UltimaLeitura > inicio);
            if (parametrosModel.UltimaLeitura > inicio)
            {
                return (true, parametrosModel);
            }
            return (false, null);
        }
        #endregion

        #region Enviar LoRa        
        /// <summary>
        /// Splits bytes into chunks of at most the packet size minus 10 minus the 6 fixed fields,
        /// wraps each chunk in a frame and queues it for tmrEnvio_Tick. The returned list holds the
        /// same arrays that were queued. For example, code 0x00 gives 200 - 10 - 6 = 184, so 400
        /// bytes become packets of 193, 193 and 41 bytes. Empty input queues nothing.
        /// </summary>
        public static List<byte[]> EnviarDadosLoRa(byte[] bytes, byte targetAddress)
        {            
            List<byte[]> Buffers = new List<byte[]>();

            byte TargetLevel = 0x00;
            byte TargetChannel = parametrosModel.channel;
            byte SourceAddress = parametrosModel.address;
            var TamanhoMaximoBuffer = CodigosPacketSizes.FirstOrDefault(x => x.Value == parametrosModel.packetSize).Key - 10;
            int cabecalhoMaximoBuffer = 6; // campos fixos
            int payloadMaxBuffer = TamanhoMaximoBuffer - cabecalhoMaximoBuffer;
            
            int offset = 0;
            while (offset < bytes.Length)
            {
                int chunkSize = Math.Min(payloadMaxBuffer, bytes.Length - offset);
                var chunk = new byte[chunkSize];
                Array.Copy(bytes, offset, chunk, 0, chunkSize);

                byte checksum = (byte)(chunk.Sum(b => b) % 256);
                byte startOfMessage = 0xAA;
                byte endOfMessage = 0x55;
                byte payloadLength = (byte)chunk.Length;

                // Vai armazenar os bytes totais como um cabeçalho + conteúdo 
                byte[] packet = new byte[7 + chunkSize + 1 + 1];
                // The first three bytes carry target level, address and channel. The frame
                // ProcessarMensagemLoRaCAN parses follows: 0xAA, length, source, target, chunk,
                // checksum, 0x55.
                packet[0] = TargetLevel;
                packet[1] = targetAddress;
                packet[2] = TargetChannel;
                packet[3] = startOfMessage;
                packet[4] = payloadLength;
                packet[5] = SourceAddress;
                packet[6] = targetAddress;
                Array.Copy(chunk, 0, packet, 7, chunkSize);
                packet[7 + chunkSize] = checksum;
                packet[8 + chunkSize] = endOfMessage;

                // Armazena o conteúdo a ser transmitido na fila
                Buffers.Add(packet);

                offset += payloadMaxBuffer;
            }

            foreach (var b in Buffers)
            {
                _filaTx.Enqueue(b);
            }

            return Buffers;
        }
        /// <summary>
        /// Opens the port on demand and returns the result of SerialService.EnviarDadosPortaSerial.
        /// A null port, a port that stays closed or any exception yields false.
        /// </summary>
        private static bool EnviarComando(byte[] Comando)
        {
            try
            {
                if (_PortaLoRa != null)
                {
                    if (!_PortaLoRa.IsOpen)
                        _PortaLoRa.Open();

                    if (_PortaLoRa.IsOpen)
                    {
                        Console.WriteLine($"Dados enviados LoRa: {Comando.Length}");
                        MensagensEnviadas++;
                        return SerialService.EnviarDadosPortaSerial(_PortaLoRa, Comando, 0, Comando.Length, false);
                    }
                }
            }
            catch(Exception)
            {

            }
            return false;
        }
        #endregion

        #region Metodos complementares
        /// <summary>
        /// Nine bytes: code 0xC0, 0x00, length 6, 0x00, then the address and the four combined
        /// parameter bytes, in the positions ProcessarRespostaConfiguracao reads at indices 4-8.
        /// </summary>
        private static byte[] ComandoConfigurarModulo()
        {
            return new byte[] { CodigosFuncoes["ComandoConfiguracao"], 0x00, 0x06, 0x00, parametrosModel.address, parametrosModel.baudAndAirRate, parametrosModel.packetSizeAndPower, parametrosModel.channel, parametrosModel.tranModeAndWorCycle};
        }
        /// <summary>
        /// Starts with 0xC1 and carries 0x0B as its length byte; the reply is accepted when its
        /// length byte is 6 or 11.
        /// </summary>
        public static byte[] ComandoRequisitarParametros()
        {
            return new byte[] { CodigosFuncoes["RespostaConfiguracao"], 0x00, 0x0B };
        }
        #endregion

        #region Envio de Dados
        public static readonly object _dadosOperacaoLock = new object();
        private static AsyncTaskTimerModel tmrEnvio;
        private static AsyncTaskTimerModel tmrPing;
        private static DateTime _inicioRecepcao;
        /// <summary>
        /// Holds the latest decoded position per sender, filled by ProcessarMensagemLoRaCAN.
        /// </summary>
        public static List<LoRaProtocoloTransmissaoModel> LeituraDadosOperacao = new List<LoRaProtocoloTransmissaoModel>();
        /// <summary>
        /// On the AgroMonitor side, sends the latest GPS fix to every connected equipment except
        /// the module's own address. Elsewhere, while no operation is running, sends GPS and
        /// control data to the base.
        /// </summary>
        public static async Task tmrPing_Tick()
        {
            if (Variaveis.IsAgroMonitor)
            {
                var EnderecoBase = Variaveis.ConexaoLoRa.parametros.address;
                foreach (var Equipamento in AgroMonitor.VariaveisMonitoramento.EquipamentosConectados.Where(x => x.Key != EnderecoBase))
                {
                    EnviarDadosPosicao(Equipamento.Key);
                }
            }
            else
            {
                if (!(Variaveis.OperacaoEmAndamento.Iniciado))
                {                    
                    Console.WriteLine("Enviando ping de comunicação para a base...");
                    EnviarDadosParaBase();
                }
            }
        }
        /// <summary>
        /// Serializes the operation's GPS data into several messages and the control state into
        /// one, each passed to EnviarDadosLoRaViaCAN of Variaveis.LoraService. Does nothing on the
        /// AgroMonitor side or before the module is up.
        /// </summary>
        public static void EnviarDadosParaBase()
        {
            if (Iniciado && !Variaveis.IsAgroMonitor)
            {
                OperacaoSensoriamentoLogModel SensoriamentoAtual = Variaveis.OperacaoEmAndamento.Sensoriamento;
                List<byte[]> Mensagens = LoRaSerializer.SerializeGPS(SensoriamentoAtual.Gps);
                foreach (var Msg in Mensagens)
                {
                    Variaveis.LoraService?.EnviarDadosLoRaViaCAN(Msg);
                }

                Variaveis.LoraService?.EnviarDadosLoRaViaCAN(LoRaSerializer.SerializeControleAtual(SensoriamentoAtual.Controle));
            }
        }
        /// <summary>
        /// Each serialized GPS message is chunked and queued on its own, so one call can queue
        /// several packets for the destination.
        /// </summary>
        private static void EnviarDadosPosicao(byte EnderecoDestinatario)
        {
            if (Iniciado && Variaveis.IsAgroMonitor)
            {
                List<byte[]> Mensagens = LoRaSerializer.SerializeGPS(GPSService.UltimaLeitura);
                foreach (var Msg in Mensagens)
                {
                    EnviarDadosLoRa(Msg, EnderecoDestinatario);
                }
            }
        }
        /// <summary>
        /// Queues one serialized control command for the destination, only on the AgroMonitor side
        /// with the module up.
        /// </summary>
        public static void EnviarDadosComandoControle(OperacaoControleBaseModel Controle, byte EnderecoDestinatario)
        {
            if (Iniciado && Variaveis.IsAgroMonitor)
            {
                var comandoSerializado = LoRaSerializer.SerializeComandoControle(Controle);
                EnviarDadosLoRa(comandoSerializado, EnderecoDestinatario);
            }
        }
        #endregion

        /// <summary>
        /// The kind of frame tmrLeitura_Tick is assembling, which decides how the frame's end is
        /// found.
        /// </summary>
        private enum TipoRecepcao
        {
            Nenhum = 0,
            Config = 1,
            Mensagem = 2
        }
    }
}
