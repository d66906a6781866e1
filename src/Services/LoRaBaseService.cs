/*
 * Drives a serial LoRa module: it reads its configuration, sends it settings, and exchanges framed
 * position and control payloads with other nodes. A fast read timer parses incoming bytes into
 * configuration or message frames and queues them in _filaRx. A second timer drains that queue,
 * updating parametrosModel or the per-sender LeituraDadosOperacao list. Outgoing payloads are
 * split into frames and queued in _filaTx, and a send timer writes one frame per tick.
 * VerificaPortaLoRa must run first: it starts the read and processing timers, opens the port and
 * waits for the module's configuration reply, and only on success starts the send and ping timers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using LanveVio.Models;
using AgroMonitor;

namespace LanveVio.Services
{
    public class LoRaBaseService
    {
        /// <summary>
        /// The reader starts a configuration frame on the RespostaConfiguracao code, and
        /// ComandoConfiguracao is the first byte of the configuration command.
        /// </summary>
        public static Dictionary<string, byte> CodigosFuncoes = new Dictionary<string, byte>
        {
            { "ComandoConfiguracao", 0xC0 },
            { "RespostaConfiguracao", 0xC1 },
            { "Mensagem", 0xE1 },
        };
        /// <summary>
        /// The Fixed code 0x40 is the same bit that ProcessarRespostaConfiguracao masks out of the
        /// transmission-mode byte, so a read-back value can be found among these values.
        /// </summary>
        public static Dictionary<string, byte> CodigosTipoTransmissao = new Dictionary<string, byte>
        {
            { "Normal", 0x00 },
            { "Fixed", 0x40 },
        };
        /// <summary>
        /// The codes fill only the top three bits, the same bits masked with 0b11100000 when a
        /// reply is parsed, so read-back baud rates match these values without shifting.
        /// </summary>
        public static Dictionary<int, byte> CodigosBaudRates = new Dictionary<int, byte>
        {
            { 1200, 0x00 },
            { 2400, 0x20 },
            { 4800, 0x40 },
            { 9600, 0x60 },
            { 19200, 0x80 },
            { 38400, 0xA0 },
            { 57600, 0xC0 },
            { 115200, 0xE0 }
        };
        /// <summary>
        /// Unlike the baud codes, these are plain 3-bit numbers: the parser shifts the speed byte
        /// right by two before storing the air rate, so it compares with these values.
        /// </summary>
        public static Dictionary<double, byte> CodigosAirRates = new Dictionary<double, byte>
        {
            { 2.4, 0 },
            { 4.8, 1 },
            { 9.6, 2 },
            { 19.2, 3 },
            { 38.4, 4 },
            { 62.5, 5 }
        };
        /// <summary>
        /// Codes use the top two bits, as masked with 0b11000000 on reply. EnviarDadosLoRa maps the
        /// stored code back to its size key to work out how large a chunk may be.
        /// </summary>
        public static Dictionary<int, byte> CodigosPacketSizes = new Dictionary<int, byte>
        {
            { 200, 0x0 },
            { 128, 0x40 },
            { 64, 0x80 },
            { 32, 0xC0 }
        };
        /// <summary>
        /// Values fit the low three bits that the parser keeps from the transmission-mode byte.
        /// </summary>
        public static Dictionary<int, byte> CodigosWorCycles = new Dictionary<int, byte>
        {
            { 500, 0 },
            { 1000, 1 },
            { 1500, 2 },
            { 2000, 3 },
            { 2500, 4 },
            { 3000, 5 },
            { 3500, 6 },
            { 4000, 7 },
        };
        /// <summary>
        /// Values fit the low two bits that the parser keeps from the options byte.
        /// </summary>
        public static Dictionary<int, byte> CodigosPowers = new Dictionary<int, byte>
        {
            { 22, 0 },
            { 17, 1 },
            { 13, 2 },
            { 10, 3 },
        };
        /// <summary>
        /// The shared port. Iniciado sets it to null when reopening fails, and every reader and
        /// sender checks for null before use.
        /// </summary>
        public static SerialPort _PortaLoRa;
        /// <summary>
        /// MensagemPendente returns only messages stamped after this time; it starts one minute in
        /// the past.
        /// </summary>
        private static DateTime UltimaLeituraMensagem = DateTime.Now.AddMinutes(-1);
        /// <summary>
        /// Filled by EnviarDadosLoRa and drained one frame at a time by tmrEnvio_Tick.
        /// </summary>
        private static ConcurrentQueue<byte[]> _filaTx = new ConcurrentQueue<byte[]>();
        /// <summary>
        /// Filled by tmrLeitura_Tick with complete frames, flagged as configuration or message, and
        /// drained by tmrProcessamento_Tick.
        /// </summary>
        private static readonly ConcurrentQueue<(bool EhConfiguracao, byte[] buffer)> _filaRx = new();
        /// <summary>
        /// These fields hold the frame reader's state between ticks: the bytes so far, whether a
        /// frame is open, its kind and, for configuration frames, the data length taken from its
        /// third byte.
        /// </summary>
        private static List<byte> _bufferAtual = new();
        private static bool _recebendo = false;
        private static TipoRecepcao _tipoAtual = TipoRecepcao.Nenhum;
        private enum TipoRecepcao { Nenhum, Config, Mensagem }
        private static int _tamanhoEsperadoConfig = 0;

        /// <summary>
        /// Holds encoded codes from the tables above, not raw rates or sizes, so send and parse
        /// code can compare them directly with the reply bits.
        /// </summary>
        public static LoRaParametrosModel parametrosModel { get; set; } = new()
        {
            address = 1,
            channel = 23,
            tranMode = CodigosTipoTransmissao["Fixed"],
            baudRate = CodigosBaudRates[9600],
            airRate = CodigosAirRates[2.4],
            packetSize = CodigosPacketSizes[200],
            worCycle = CodigosWorCycles[4000],
            power = CodigosPowers[22],
        };
        private static List<LoRaMensagemModel> MensagensRecebidas = new List<LoRaMensagemModel>();
        public static int MensagensEnviadas { get; set; } = 0;
        /// <summary>
        /// Guards only lookups and additions on LeituraDadosOperacao.
        /// </summary>
        public static readonly object _dadosOperacaoLock = new object();
        public static List<LoRaProtocoloTransmissaoModel> LeituraDadosOperacao = new List<LoRaProtocoloTransmissaoModel>();
        private static AsyncTaskTimerModel tmrLeitura;
        private static AsyncTaskTimerModel tmrProcessamento;
        /// <summary>
        /// Start time of the frame being read, used for the 500 ms discard check.
        /// </summary>
        private static DateTime _inicioRecepcao;
        private static AsyncTaskTimerModel tmrEnvio;
        private static AsyncTaskTimerModel tmrPing;

        public static bool Iniciado
        {
            get
            {
                // Reading this property may reopen a closed port, and a failed open drops the port
                // by setting it to null.
                if (_PortaLoRa != null && !_PortaLoRa.IsOpen)
                {
                    try
                    {
                        _PortaLoRa.Open();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        _PortaLoRa = null;
                    }
                }
                return _PortaLoRa != null && _PortaLoRa.IsOpen;
            }
        }
        public static LoRaMensagemModel MensagemPendente
        {
            get
            {
                // Picks the earliest unread message newer than UltimaLeituraMensagem and marks it
                // read, so each call hands out a given message only once.
                if (MensagensRecebidas.Any(x => !x.Lido && x.Momento > UltimaLeituraMensagem))
                {
                    var mensagem = MensagensRecebidas
                                   .OrderBy(x => x.Momento)
                                   .Where(x => !x.Lido && x.Momento > UltimaLeituraMensagem)
                                   .FirstOrDefault();
                    mensagem.Lido = true;
                    return mensagem;
                }
                return null;
            }
        }

        public static async Task<bool> VerificaPortaLoRa(SerialPort porta)
        {
            // The read and processing timers must already be running before the request is sent,
            // or the reply is never parsed, UltimaLeitura never moves and the wait below always
            // fails.
            if (!(tmrLeitura?.IsRunning ?? false))
            {
                tmrLeitura = new AsyncTaskTimerModel("tmrLeitura_LoRa", tmrLeitura_Tick, 5);
                tmrLeitura.Start();
            }
            if (!(tmrProcessamento?.IsRunning ?? false))
            {
                tmrProcessamento = new AsyncTaskTimerModel("tmrProcessamento_LoRa", tmrProcessamento_Tick, 10);
                tmrProcessamento.Start();
            }

            // The given port is closed and a new SerialPort at 9600 baud is made for the same
            // name; EnviarComando opens it when sending.
            porta.Close();
            _PortaLoRa = new SerialPort();
            _PortaLoRa.BaudRate = 9600;
            _PortaLoRa.PortName = porta.PortName;

            //Pede para o módulo parametrizar
            byte[] comando = ComandoRequisitarParametros();
            var inicio = DateTime.Now;
            // Envia o comando
            var result = EnviarComando(comando);
            // Aguarda um número máximo de 1000 ms para receber os dados e tratar
            if (result)
            {
                // ProcessarRespostaConfiguracao sets UltimaLeitura when a valid reply is parsed,
                // so a time later than inicio proves this module answered this request.
                await FuncoesGlobais.AguardarCondicaoAsync(() => parametrosModel.UltimaLeitura > inicio);
                if (parametrosModel.UltimaLeitura > inicio)
                {
                    // Only a confirmed module is registered and gets the send and ping timers.
                    DefinirDispositivo();
                    return Iniciado;
                }
                else
                {
                    _PortaLoRa.Close();
                    _PortaLoRa = null;
                    return false;
                }
            }
            else
            {
                porta.Close();
                return false;
            }
        }

        private static void DefinirDispositivo()
        {
            // Adiciona o dispositivo à lista de dispositivos mapeados
            SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel()
            {
                Dispositivo = Enums.T_Code.Lra,
                Endereco = _PortaLoRa.PortName,
                Versao = "220"
            });
            // Starting the routines here ties the send and ping timers to a successful port check.
            IniciarRotinas();
        }

        public static void IniciarRotinas()
        {
            // Disposing the old timers first keeps repeated calls from leaving two send or ping
            // timers running.
            PararRotinas();
            // Configura o evento de envio
            tmrEnvio = new AsyncTaskTimerModel("tmrEnvio", tmrEnvio_Tick, 50);
            tmrEnvio.Start();
            //Inicia a rotina de ping
            tmrPing = new AsyncTaskTimerModel("tmrPing", tmrPing_Tick, VariaveisEquipamento.TempoEntrePingsConexao);
            tmrPing.Start();
        }
        public static void PararRotinas()
        {
            tmrEnvio?.Dispose();
            tmrPing?.Dispose();
        }

        /// <summary>
        /// Task para fazer a leitura da Serial do LoRa
        /// </summary>
        private static async Task tmrLeitura_Tick()
        {
            // Drains all bytes now buffered. A frame can span many ticks because its state lives
            // in static fields.
            while (_PortaLoRa?.IsOpen == true && _PortaLoRa?.BytesToRead > 0)
            {
                byte b = (byte)_PortaLoRa.ReadByte();
                // While idle, bytes other than the two start markers are dropped, which lets the
                // reader resynchronise after noise.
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
                        // leu CMD recebido, tamanho
                        if (_bufferAtual.Count == 3)
                        {
                            _tamanhoEsperadoConfig = _bufferAtual[2];
                        }
                        else if (_bufferAtual.Count == 3 + _tamanhoEsperadoConfig)//soma 3 (function/cmd/length) ao tamanho dos dados
                        {
                            _filaRx.Enqueue((true, _bufferAtual.ToArray()));
                            _bufferAtual.Clear();
                            _recebendo = false;
                            _tipoAtual = TipoRecepcao.Nenhum;
                        }
                    }
                    else if (_tipoAtual == TipoRecepcao.Mensagem)
                    {
                        // A message frame ends once length + 6 bytes are in, the length being the
                        // second byte. ProcessarMensagemLoRaCAN then checks the end byte and
                        // checksum.
                        if (_bufferAtual.Count >= 2 && _bufferAtual.Count == _bufferAtual[1] + 6)
                        {
                            _filaRx.Enqueue((false, _bufferAtual.ToArray()));
                            _bufferAtual.Clear();
                            _recebendo = false;
                            _tipoAtual = TipoRecepcao.Nenhum;
                        }
                    }
                }
                //Timeout de recepção do pacote. Caso seja portal com chunk cortado
                if (_recebendo && (DateTime.Now - _inicioRecepcao).TotalMilliseconds > 500)
                {
                    _bufferAtual.Clear();
                    _recebendo = false;
                    _tipoAtual = TipoRecepcao.Nenhum;
                }
            }
        }

        /// <summary>
        /// Task para processar os dados da fila da Rx
        /// </summary>
        private static async Task tmrProcessamento_Tick()
        {
            // Frames are handled in arrival order, and each tick empties the whole queue.
            while (_filaRx.TryDequeue(out var pacote))
            {
                if (pacote.EhConfiguracao)
                    ProcessarRespostaConfiguracao(pacote.buffer);
                else
                    ProcessarMensagemLoRaCAN(pacote.buffer);
            }
        }

        private static async Task tmrEnvio_Tick()
        {
            // Dequeues only one frame per tick, leaving the rest for later ticks.
            if (_filaTx.TryDequeue(out var buffer))
            {
                EnviarComando(buffer);
            }
        }

        private static void ProcessarRespostaConfiguracao(byte[] buffer)
        {
            Console.WriteLine($"Dados de parametrizacao recebidos do modulo: {FuncoesGlobais.ConverterComandoBytesParaTexto(buffer)}");
            //Validação do tamanho
            var length = buffer[2];
            // Only 6- or 11-byte payloads are parsed, and the same fixed offsets 4 to 8 are read
            // for both.
            if (length != 6 && length != 11)
            {
                Console.WriteLine("Número de bytes de dados não esperado.");
                return;
            }
            // ADDL
            byte address = buffer[4];
            // Speed
            byte speed = buffer[5];
            // Baud bits are kept in place and air-rate bits are shifted down, matching how
            // CodigosBaudRates and CodigosAirRates encode each one.
            byte baudRate = (byte)(speed & 0b11100000); // primeiros 3 bits
            byte airRate = (byte)((speed & 0b00011100) >> 2); // próximos 3 bits
            // Options
            byte options = buffer[6];
            byte packetSize = (byte)(options & 0b11000000);
            byte power = (byte)(options & 0b00000011);
            // Channel
            byte channel = buffer[7];
            // TranMode
            byte tranModeAndWorCycle = buffer[8];
            byte tranMode = (byte)(tranModeAndWorCycle & 0b01000000);
            byte worCycle = (byte)(tranModeAndWorCycle & 0b00000111);

            // A caller can set parametrosModel to null, so a fresh model is made rather than
            // failing here.
            if(parametrosModel == null)
            {
                parametrosModel = new LoRaParametrosModel();
            }

            parametrosModel.address = address;
            parametrosModel.baudRate = baudRate;
            parametrosModel.airRate = airRate;
            parametrosModel.packetSize = packetSize;
            parametrosModel.power = power;
            parametrosModel.channel = channel;
            parametrosModel.tranMode = tranMode;
            parametrosModel.worCycle = worCycle;
            // Setting this stamp is what ends the waits in VerificaPortaLoRa,
            // RequisitarParametrosModuloAsync and ConfigurarModuloAsync.
            parametrosModel.UltimaLeitura = DateTime.Now;

            Console.WriteLine("Parâmetros atualizados com sucesso.");
        }

        private static void ProcessarMensagemLoRaCAN(byte[] mensagem)
        {
            // Tamanho minimo da mensagem = target + tamanho + remetente + secao + remetente mensagem + point(xor + 0x55)
            if (mensagem.Length < 6) return;
            // IGNORAR
            byte length = mensagem[1];
            // IGNORAR
            if (mensagem.Length != (length + 6)) return;
            // The byte after the length is treated as the sender and keys the entry in
            // LeituraDadosOperacao.
            byte sender = mensagem[2];
            // IGNORAR
            byte section = mensagem[3];
            // Data runs from offset 4 for length bytes; the checksum and end byte follow it.
            byte[] data = mensagem.Skip(4).Take(length).ToArray();
            byte xor = mensagem[4 + length];
            byte end = mensagem[5 + length];
            // IGNORAR
            if (xor != (byte)(data.Sum(x => x) % 0x100)) return;
            // IGNORAR
            if (end != 0x55) return;
            // IGNORAR
            if (data.Length < 2) return;

            // The first data byte selects which field is carried, and coordinate values are
            // decoded from the third data byte onward.
            var parametros = (CanMessagePosicaoDados)data[0];
            var dado = data[1];

            // One entry is kept per sender address and created on its first valid message. The
            // list is changed here under _dadosOperacaoLock.
            LoRaProtocoloTransmissaoModel dadoCA;
            lock (_dadosOperacaoLock)
            {
                dadoCA = LeituraDadosOperacao.FirstOrDefault(x => x.EnderecoCarro == sender);
 
                if (dadoCA == null)
                {
                    dadoCA = new LoRaProtocoloTransmissaoModel
                    {
                        EnderecoCarro = sender,
                        Coordenadas = new LoRaProtocoloTransmissaoCoordenadasModel()
                    };
                    LeituraDadosOperacao.Add(dadoCA);
                }
            }

            // The entry's fields below are written after the lock is released.
            dadoCA.RecebidoEm = DateTime.Now;
            switch (parametros)
            {
                case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.GpsLatitude:
                    dadoCA.Coordenadas.Latitude = LoRaSerializer.DescompactarCoordenada(data.Skip(2).ToArray());                    
                    break;
                case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.GpsLongitude:
                    dadoCA.Coordenadas.Longitude = LoRaSerializer.DescompactarCoordenada(data.Skip(2).ToArray());
                    break;
                case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.GpsGerais:
                    // Three values are decoded at offsets 2, 4 and 6, but only the orientation is
                    // stored on the entry.
                    var precisaoHorizontal = LoRaSerializer.DescompactarDecimal(data, 2);
                    var precisaoVertical = LoRaSerializer.DescompactarDecimal(data, 4);
                    var orientacao = LoRaSerializer.DescompactarDecimal(data, 6);
                    dadoCA.Coordenadas.Orientacao = orientacao;
                    break;
                case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.DadosControle:
                    //IGNORAR
                    break;
                default:
                    break;
            }


        }

        /// <summary>
        /// Returns true only if a configuration reply was parsed after this request; the shared
        /// model is returned either way.
        /// </summary>
        public static async Task<(bool, LoRaParametrosModel)> RequisitarParametrosModuloAsync()
        {
            byte[] command = ComandoRequisitarParametros();
            var inicio = DateTime.Now;
            EnviarComando(command);
            await FuncoesGlobais.AguardarCondicaoAsync(() => parametrosModel.UltimaLeitura > inicio);
            return (parametrosModel.UltimaLeitura > inicio, parametrosModel);
        }
        public static async Task<(bool, LoRaParametrosModel)> ConfigurarModuloAsync(LoRaParametrosModel Parametros)
        {
            // The new settings must be in parametrosModel before ComandoConfigurarModulo runs,
            // because it builds the bytes from that shared model.
            parametrosModel = Parametros;
            byte[] command = ComandoConfigurarModulo();
            Console.WriteLine($"Comando de configuracao do LoRa enviado: {FuncoesGlobais.ConverterComandoBytesParaTexto(command)}");
            var inicio = DateTime.Now;
            EnviarComando(command);
            // Success means the module answered with a configuration reply, whose parsed values
            // then overwrite the fields of the model passed in.
            await FuncoesGlobais.AguardarCondicaoAsync(() => parametrosModel.UltimaLeitura > inicio);
            if (parametrosModel.UltimaLeitura > inicio)
            {
                return (true, parametrosModel);
            }
            // On timeout parametrosModel still refers to the caller's settings even though null is
            // returned.
            return (false, null);
        }

        public static List<byte[]> EnviarDadosLoRa(byte[] bytes, byte targetAddress)
        {
            List<byte[]> mensagens = new List<byte[]>();
            byte startSingle = 0x00;
            byte section = parametrosModel.channel;
            byte messageSender = parametrosModel.address;
            // For example, packet code 0x0 maps to 200, giving 190 here and a chunk limit of 184
            // after the six framing bytes. A 400-byte payload then becomes chunks of 184, 184 and
            // 32.
            int packageSize = CodigosPacketSizes.FirstOrDefault(x => x.Value == parametrosModel.packetSize).Key - 10;
            // dados extras para envio via LoRa
            int dadosExtras = 6;

            int maxSize = packageSize - dadosExtras;
            // Empty input yields no frames, so nothing is queued and an empty list is returned.
            for (int i = 0; i < bytes.Length; i += maxSize) //maxsize sempre
            {
                int chunkSize = Math.Min(maxSize, bytes.Length - i);
                byte[] chunk = new byte[chunkSize];
                Array.Copy(bytes, i, chunk, 0, chunkSize);

                byte xor = (byte)(chunk.Sum(b => b) % 0x100);
                byte start = 0xAA;
                byte end = 0x55;
                byte length = (byte)chunk.Length;

                // Each frame is the chunk plus nine bytes. From the 0xAA start onward it is length
                // plus six bytes long, the layout tmrLeitura_Tick expects.
                byte[] fullBuffer = new byte[7 + chunkSize + 1 + 1];

                //Parâmetros da mensagem LoRa             
                fullBuffer[0] = startSingle;
                fullBuffer[1] = targetAddress;
                fullBuffer[2] = section;

                //target (3) + start(1) + tamanho(1) + remetente(1) + destinatário(1) + dados(CHUNK) + chk (1) + end(1)
                fullBuffer[3] = start;              //start byte
                fullBuffer[4] = length;            //tamanho dos dados
                fullBuffer[5] = messageSender;     //quem está enviando
                fullBuffer[6] = targetAddress;     //pra quem está enviando
                
                Array.Copy(chunk, 0, fullBuffer, 7, chunkSize);
                fullBuffer[7 + chunkSize] = xor;
                fullBuffer[8 + chunkSize] = end;

                mensagens.Add(fullBuffer);
            }
            // Frames are queued in chunk order and sent later by tmrEnvio_Tick, and the returned
            // list holds the same arrays.
            foreach (var msg in mensagens)
            {
                _filaTx.Enqueue(msg);
            }
            return mensagens;
        }
        /// <summary>
        /// Envia comando para a porta serial.
        /// </summary>
        /// <param name="Comando"></param>
        /// <returns></returns>
        private static bool EnviarComando(byte[] Comando)
        {
            // Any exception during open or send is swallowed and reported as false.
            try
            {
                if (_PortaLoRa != null)
                {
                    if (!_PortaLoRa.IsOpen)
                    {
                        _PortaLoRa.Open();
                    }
                    if (_PortaLoRa.IsOpen)
                    {
                        Console.WriteLine(string.Format("Dados enviados LoRa: {0}", Comando.Length));
                        // The counter is incremented before the send, so it also counts attempts
                        // whose send returns false.
                        MensagensEnviadas++;
                        return SerialService.EnviarDadosPortaSerial(_PortaLoRa, Comando, 0, Comando.Length);
                    }
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Monta o comando para configurar o módulo.
        /// </summary>
        /// <returns></returns>
        private static byte[] ComandoConfigurarModulo()
        {
            // Nine bytes in all. The speed, options and transmission-mode bytes come from combined
            // properties of parametrosModel rather than from the separate fields.
            return new byte[]
            {
            CodigosFuncoes["ComandoConfiguracao"], // Código função
            0x00, // Tamanho do comando em bytes
            0x06, // Função
            0x00, // Endereço do próprio dispositivo   
            parametrosModel.address, //AddH
            parametrosModel.baudAndAirRate, //Speed
            parametrosModel.packetSizeAndPower, //Options
            parametrosModel.channel, //Channel
            parametrosModel.tranModeAndWorCycle, //TranMode
            };
        }
        /// <summary>
        /// Monta o comando para requisitar os parametros do módulo.
        /// </summary>
        /// <returns></returns>
        public static byte[] ComandoRequisitarParametros()
        {
            // Begins with the same code byte that tmrLeitura_Tick treats as the start of a
            // configuration reply.
            return new byte[]
            {
                CodigosFuncoes["RespostaConfiguracao"], // Código função
                0x00, // Tamanho do comando em bytes
                0x0B, // Função
            };
        }
        public static async Task tmrPing_Tick()
        {
            // Sends this unit's position to every connected unit except the one whose key equals
            // this module's own address.
            foreach (var Equipamento in VariaveisMonitoramento.EquipamentosConectados.Where(x => x.Key != parametrosModel.address))
            {
                EnviarDadosPosicao(Equipamento.Key);
            }
        }

        private static void EnviarDadosPosicao(byte EnderecoDestinatario)
        {
            // Iniciado may try to reopen the port, and nothing is queued while it is closed.
            if (Iniciado)
            {
                //Envia a posição atual
                var dados = LoRaSerializer.SerializeGPS(GPSService.UltimaLeitura);
                // The serializer may return several payloads, and each one is split into frames
                // and queued on its own.
                foreach (var dado in dados)
                {
                    EnviarDadosLoRa(dado, EnderecoDestinatario);
                }
            }
        }
        public static void EnviarDadosComandoControle(OperacaoControleBaseModel Controle, byte EnderecoDestinatario)
        {
            // Sends nothing unless the port is open or can be reopened.
            if (Iniciado)
            {
                var dados = LoRaSerializer.SerializeComandoControle(Controle);
                EnviarDadosLoRa(dados, EnderecoDestinatario);
            }
        }
    }
}
