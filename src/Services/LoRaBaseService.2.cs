/*
 * Drives a LoRa radio module over a serial port. It probes a port by asking for the module's
 * parameters, turns incoming frames into per-sender rover state, and queues outgoing position and
 * control data as framed packets. All state is static and shared. Reception runs in two stages:
 * tmrLeitura_Tick builds frames from bytes onto _filaRx, and tmrProcessamento_Tick passes each
 * frame to the configuration parser or the message parser. For sending, EnviarDadosLoRa splits
 * data into packets on _filaTx, and tmrEnvio_Tick writes them one at a time. VerificaPortaLoRa
 * must run first, because it starts the receive timers and sets _PortaLoRa, and on a reply it also
 * starts the send and ping timers.
 */
using LanveVio.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows.Forms;
using static LanveVio.Models.Enums;
using static AgroMonitor.VariaveisMonitoramento;

namespace LanveVio.Services
{
    public class LoRaBaseService
    {
        #region Propriedades
        /// <summary>
        /// Starts one minute before static initialisation. MensagemPendente never returns a message
        /// stamped at or before this value.
        /// </summary>
        private static DateTime UltimaLeituraMensagem = DateTime.Now.AddMinutes(-1);
        #endregion
        #region Variáveis
        // Fila de transmissão
        private static ConcurrentQueue<byte[]> _filaTx = new ConcurrentQueue<byte[]>();


        // Fila de recepção
        private static readonly ConcurrentQueue<(bool isConfig, byte[] data)> _filaRx = new ConcurrentQueue<(bool, byte[])>();



        // estados
        private static List<byte> _bufferAtual = new List<byte>();
        /// <summary>
        /// Framer state: _recebendo is true while a frame has been started and is not yet complete
        /// or timed out.
        /// </summary>
        private static bool _recebendo = false;
        private static TipoRecepcao _tipoAtual = TipoRecepcao.Nenhum;
        /// <summary>
        /// Data length read from the third byte of a configuration reply. It is set at byte 3 of
        /// each reply, before it is first compared, so a value left over from the last frame is
        /// never used.
        /// </summary>
        private static int _tamanhoEsperadoConfig = 0;

        // códigos de comando
        public static Dictionary<string, byte> CodigosFuncoes = new Dictionary<string, byte>
        {
            { "ComandoConfiguracao", 0xC0 },
            { "RespostaConfiguracao", 0xC1 },
            { "Mensagem", 0xE1 }
        };

        /// <summary>
        /// Values already sit at their bit positions in the combined register bytes. For example,
        /// "Fixed" is bit 6 (0x40), the same bit ProcessarRespostaConfiguracao masks out with
        /// 0b01000000.
        /// </summary>
        public static Dictionary<string, byte> CodigosTipoTransmissao = new Dictionary<string, byte>
        {
            { "Normal", 0x00 },
            { "Fixed", 0x40 }
        };

        // --- MAPAS DE PARÂMETROS COM OS BITS JÁ SETADOS ---
        public static Dictionary<int, byte> CodigosBaudRates = new Dictionary<int, byte>
        {
            { 1200, 0x00 }, { 2400, 0x20 }, { 4800, 0x40 }, { 9600, 0x60 },
            { 19200, 0x80 }, { 38400, 0xA0 }, { 57600, 0xC0 }, { 115200, 0xE0 }
        };

        /// <summary>
        /// Unlike the other maps, these values are plain codes 0 to 5, not shifted into place. The
        /// reply parser shifts the air-rate field down by 2 before storing it.
        /// </summary>
        public static Dictionary<double, byte> CodigosAirRates = new Dictionary<double, byte>
        {
            { 2.4, 0x00 }, { 4.8, 0x01 }, { 9.6, 0x02 }, { 19.2, 0x03 },
            { 38.4, 0x04 }, { 62.5, 0x05 }
        };

        /// <summary>
        /// Top two bits of the packet-size/power byte, matching the 0b11000000 mask in the reply
        /// parser. EnviarDadosLoRa looks the key up by this value to size its chunks.
        /// </summary>
        public static Dictionary<int, byte> CodigosPacketSizes = new Dictionary<int, byte>
        {
            { 200, 0x00 },
            { 128, 0x40 },
            { 64, 0x80 },
            { 32, 0xC0 }
        };

        /// <summary>
        /// Low three bits of the transmission-mode/WOR byte, matching the 0b00000111 mask in the
        /// reply parser.
        /// </summary>
        public static Dictionary<int, byte> CodigosWorCycles = new Dictionary<int, byte>
        {
            { 500, 0x00 }, { 1000, 0x01 }, { 1500, 0x02 }, { 2000, 0x03 },
            { 2500, 0x04 }, { 3000, 0x05 }, { 3500, 0x06 }, { 4000, 0x07 }
        };

        /// <summary>
        /// Low two bits of the packet-size/power byte, matching the 0b00000011 mask in the reply
        /// parser.
        /// </summary>
        public static Dictionary<int, byte> CodigosPowers = new Dictionary<int, byte>
        {
            { 22, 0x00 }, // 22dBm
            { 17, 0x01 }, // 17dBm
            { 13, 0x02 }, // 13dBm
            { 10, 0x03 }  // 10dBm
        };
        #endregion
        #region Objetos
        /// <summary>
        /// Filled only by DadosLivre frames in ProcessarMensagemLoRaCAN, and read through
        /// MensagemPendente.
        /// </summary>
        static List<LoRaMensagemModel> MensagensRecebidas = new List<LoRaMensagemModel>();
        public static LoRaMensagemModel MensagemPendente
        {
            get
            {
                // Reading this property has a side effect: it marks the oldest unread message
                // newer than UltimaLeituraMensagem as read. Each read therefore returns the next
                // message in time order, and null once none are left.
                if (MensagensRecebidas.Any(x => !x.Lido && x.Momento > UltimaLeituraMensagem))
                {
                    LoRaMensagemModel opMensagemPendente = MensagensRecebidas.OrderBy(x => x.Momento).Where(x => !x.Lido && x.Momento > UltimaLeituraMensagem).FirstOrDefault();
                    opMensagemPendente.Lido = true;
                    return opMensagemPendente;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Replaced by VerificaPortaLoRa. It is set to null when Iniciado fails to open it, and
        /// after that every send path stays inactive until a new probe.
        /// </summary>
        public static SerialPort _PortaLoRa;
        private static AsyncTaskTimerModel tmrLeitura;
        private static AsyncTaskTimerModel tmrProcessamento;
        private static AsyncTaskTimerModel tmrEnvio;
        private static AsyncTaskTimerModel tmrPing;
        /// <summary>
        /// Reading this also tries to open a closed port. If opening throws, the port reference is
        /// dropped, so later reads return false without trying again.
        /// </summary>
        public static bool Iniciado 
        { 
            get 
            { 
                if(_PortaLoRa != null && !_PortaLoRa.IsOpen)
                {
                    try
                    {
                        _PortaLoRa.Open();
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.Message);
                        _PortaLoRa = null;
                    }   
                }
                return _PortaLoRa != null && _PortaLoRa.IsOpen; 
            } 
        }
        /// <summary>
        /// Defaults used until a configuration reply overwrites the fields. EnviarDadosLoRa reads
        /// channel, address and packetSize from here. With packetSize 32 each packet carries at
        /// most 32 - 10 - 6 = 16 data bytes.
        /// </summary>
        public static LoRaParametrosModel parametrosModel { get; set; } = new LoRaParametrosModel()
        {
            address = 1,
            channel = 0x41,
            tranMode = CodigosTipoTransmissao["Fixed"],
            baudRate = CodigosBaudRates[9600],
            airRate = CodigosAirRates[2.4],
            packetSize = CodigosPacketSizes[32],
            worCycle = CodigosWorCycles[2000],
            power = CodigosPowers[22]
        };
        /// <summary>
        /// Counts commands that reached an open port. It is raised before the write, so it also
        /// counts writes that then fail.
        /// </summary>
        public static int MensagensEnviadas { get; set; } = 0;
        #endregion

        #region Metodos Base
        private static DateTime _inicioRecepcao;
        /// <summary>
        /// The receive timers must be running before the request goes out, because UltimaLeitura is
        /// set only by ProcessarRespostaConfiguracao, which runs from tmrProcessamento. The given
        /// port is closed and a new 9600-baud SerialPort is made with the same name. EnviarComando
        /// opens it. The condition is checked again after the wait, since the wait can return
        /// without a reply.
        /// </summary>
        public static async Task<bool> VerificaPortaLoRa(SerialPort porta)
        {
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
            porta.Close();
            _PortaLoRa = new SerialPort();
            _PortaLoRa.BaudRate = 9600;
            _PortaLoRa.PortName = porta.PortName;
            byte[] arrComando = ComandoRequisitarParametros();
            DateTime inicio = DateTime.Now;

            if (!EnviarComando(arrComando))
            {
                _PortaLoRa.Close();
                return false;
            }
            else
            {
                await FuncoesGlobais.AguardarCondicaoAsync(() => parametrosModel.UltimaLeitura > inicio);
                if (parametrosModel.UltimaLeitura > inicio)
                {
                    // A reply arrived after inicio, so the module answers on this port. The port
                    // is registered and the send and ping routines start.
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
        }

        /// <summary>
        /// Adds one DispositivosMapeados entry each time it is called.
        /// </summary>
        private static void DefinirDispositivo()
        {
            SerialService.DispositivosMapeados.Add(new LanveVio.Models.DispositivoDetalhesModel()
            {
                Dispositivo = LanveVio.Models.Enums.T_Code.Lra,
                Endereco = _PortaLoRa.PortName,
                Versao = "220"
            });

            IniciarRotinas();
        }
        #endregion

        #region Timers
        /// <summary>
        /// Stops any existing send and ping timers first, so calling this again does not leave two
        /// sets running. The receive timers are not touched.
        /// </summary>
        public static void IniciarRotinas()
        {
            PararRotinas();

            tmrEnvio = new AsyncTaskTimerModel("tmrEnvio", tmrEnvio_Tick, 50);
            tmrEnvio.Start();

            tmrPing = new AsyncTaskTimerModel("tmrPing", tmrPing_Tick, VariaveisEquipamento.TempoEntrePingsConexao);
            tmrPing.Start();
        }

        public static void PararRotinas()
        {
            tmrEnvio?.Dispose();
            tmrPing?.Dispose();
        }

        /// <summary>
        /// Byte-wise framer. Config replies start with the response code and are length-delimited.
        /// Messages start with 0xAA and end after 6 + their length byte bytes. Any other byte seen
        /// while idle is dropped.
        /// </summary>
        private static async Task tmrLeitura_Tick()
        {
            // Reads every byte that is waiting on each tick. Framer state lives in static fields,
            // so a frame can span several ticks.
            while (_PortaLoRa?.IsOpen == true && _PortaLoRa?.BytesToRead > 0)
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
                        // A configuration reply is C1, a byte, a length, then that many data
                        // bytes. For example, a length byte of 6 completes the frame at 9 bytes. A
                        // length byte of 0 never completes and is dropped by the 500 ms timeout.
                        if (_bufferAtual.Count == 3)
                        {
                            _tamanhoEsperadoConfig = _bufferAtual[2];
                        }
                        else if (_bufferAtual.Count == 3 + _tamanhoEsperadoConfig)
                        {
                            _filaRx.Enqueue((true, _bufferAtual.ToArray()));
                            _bufferAtual.Clear();
                            _recebendo = false;
                            _tipoAtual = TipoRecepcao.Nenhum;
                        }
                    }
                    else if (_tipoAtual == TipoRecepcao.Mensagem)
                    {
                        // The frame ends once 6 + length bytes have arrived, so a 0x55 inside the
                        // payload does not end it. ProcessarMensagemLoRaCAN then checks the end byte.
                        if (_bufferAtual.Count == 6 + _bufferAtual[1])
                        {
                            _filaRx.Enqueue((false, _bufferAtual.ToArray()));
                            _bufferAtual.Clear();
                            _recebendo = false;
                            _tipoAtual = TipoRecepcao.Nenhum;
                        }
                    }
                }

                // This runs only after a byte is handled, so a stale partial frame is dropped only
                // when a later byte arrives. The byte that triggers the timeout is dropped with
                // it.
                if (_recebendo && (DateTime.Now - _inicioRecepcao).TotalMilliseconds > 500)
                {
                    _bufferAtual.Clear();
                    _recebendo = false;
                    _tipoAtual = TipoRecepcao.Nenhum;
                }
            }
        }

        private static async Task tmrProcessamento_Tick()
        {
            while (_filaRx.TryDequeue(out var item))
            {
                if (item.isConfig)
                    ProcessarRespostaConfiguracao(item.data);
                else
                    ProcessarMensagemLoRaCAN(item.data);
            }
        }

        /// <summary>
        /// Sends at most one packet per tick and then pauses 100 before the tick ends. The send
        /// result is ignored, so a packet that fails to send is not queued again.
        /// </summary>
        private static async Task tmrEnvio_Tick() // Envio continuo
        {
            if (_filaTx.TryDequeue(out byte[] buffer))
            {
                EnviarComando(buffer);
                await Task.Delay(100);
            }
        }

        private static void ProcessarRespostaConfiguracao(byte[] buffer)
        {
            Console.WriteLine("Dados de parametrizacao recebidos do modulo: " + FuncoesGlobais.ConverterComandoBytesParaTexto(buffer));
            // The framer has already made sure the buffer holds 3 + length bytes, so for either
            // accepted length, indices 4 to 8 exist.
            int length = buffer[2];
            if (length != 6 && length != 11)
            {
                Console.WriteLine("Número de bytes de dados não esperado.");
                return;
            }

            byte[] args = buffer;

            byte address = args[4];

            byte baudAndAirRate = args[5];
            // Each field is masked in place, except air rate, so the stored values match the code
            // maps. For example, 0x62 gives baud bits 0x60 (9600) and air rate 0.
            byte baudRateBits = (byte)(baudAndAirRate & 0b11100000);
            byte airRateBits = (byte)((baudAndAirRate & 0b00011100) >> 2);

            byte packetSizeAndPower = args[6];
            byte packetSizeBits = (byte)(packetSizeAndPower & 0b11000000);
            byte powerBits = (byte)(packetSizeAndPower & 0b00000011);

            byte channel = args[7];

            byte tranModeAndWorCycle = args[8];
            byte tranModeBits = (byte)(tranModeAndWorCycle & 0b01000000);
            byte worCycleBits = (byte)(tranModeAndWorCycle & 0b00000111);

            if (parametrosModel == null)
            {
                parametrosModel = new LoRaParametrosModel();
            }
            parametrosModel.address = address;
            parametrosModel.baudRate = baudRateBits;
            parametrosModel.airRate = airRateBits;
            parametrosModel.packetSize = packetSizeBits;
            parametrosModel.power = powerBits;
            parametrosModel.channel = channel;
            parametrosModel.tranMode = tranModeBits;
            parametrosModel.worCycle = worCycleBits;
            // The fields are written before the stamp, because VerificaPortaLoRa and the two Async
            // methods wait for UltimaLeitura to move past their start time.
            parametrosModel.UltimaLeitura = DateTime.Now;
            Console.WriteLine("Parâmetros atualizados com sucesso.");
        }

        private static void ProcessarMensagemLoRaCAN(byte[] mensagem)
        {
            if (mensagem.Length < 6)
            {
                return;
            }

            // Layout: [0] 0xAA, [1] length L, [2] sender, [3] destination, [4..3+L] data, [4+L]
            // checksum, [5+L] 0x55. For L = 3 the checksum is at index 7 and the end byte at index
            // 8.
            int tamanhoTotal = (int)mensagem[1];

            if (!(mensagem.Length == 6 + tamanhoTotal))
            {
                return;
            }

            byte remetente = mensagem[2];
            byte destinatario = mensagem[3];
            byte[] dadosRecebidos = mensagem.Skip(4).Take(tamanhoTotal).ToArray();
            byte checksum = mensagem[4 + tamanhoTotal];
            byte fimMsg = mensagem[5 + tamanhoTotal];
            // The checksum is the sum of the data bytes modulo 256. For example, data 0x10, 0xF5
            // sums to 0x105, so the checksum is 0x05.
            if (!(checksum == dadosRecebidos.Sum(x => (int)x) % 256))
            {
                return;
            }
            if (!(fimMsg == 85)) //final da mensagem do LoRa
            {
                return;
            }

            // Data byte 0 picks the field group. Payloads shorter than 2 bytes are dropped before
            // any sender record is created.
            if (!(dadosRecebidos.Length < 2))
            {
                CanMessagePosicaoDados codigo = (CanMessagePosicaoDados)dadosRecebidos[0];
                byte status = dadosRecebidos[1];
                Console.WriteLine($"Dados LoRa recebidos do rover {codigo} ({(LoRaEspService.DadosLoRaParse)codigo}) {string.Join(" ", dadosRecebidos)}");

                // One record is kept per sender address and created on first contact. The list is
                // changed here under _dadosOperacaoLock.
                LoRaProtocoloTransmissaoModel Operacao;
                lock (_dadosOperacaoLock)
                {
                    Operacao = LeituraDadosOperacao.FirstOrDefault(x => x.EnderecoCarro == remetente);
                    if (Operacao == null)
                    {
                        Operacao = new LoRaProtocoloTransmissaoModel()
                        {
                            EnderecoCarro = remetente,
                            Coordenadas = new LoRaProtocoloTransmissaoCoordenadasModel(),
                            CodigoFalha = 0,
                            Momento = DateTime.Now,
                            Operacao = new LoRaProtocoloTransmissaoOperacaoModel(),
                            Sensores = new LoRaProtocoloTransmissaoSensoresModel(),
                            RecebidoEm = DateTime.Now
                        };
                        LeituraDadosOperacao.Add(Operacao);
                    }
                }
                Operacao.RecebidoEm = DateTime.Now;

                switch (codigo)
                {
                    case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.GpsLatitude:
                        // The coordinate bytes are everything after the code and status bytes.
                        double lat = LoRaSerializer.DescompactarCoordenada(dadosRecebidos.Skip(2).ToArray());
                        Operacao.Coordenadas.Latitude = lat;
                        break;
                    case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.GpsLongitude:
                        double lon = LoRaSerializer.DescompactarCoordenada(dadosRecebidos.Skip(2).ToArray());
                        Operacao.Coordenadas.Longitude = lon;
                        break;
                    case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.GpsGerais:
                        if (dadosRecebidos.Length < 8)
                        {
                            break;
                        }
                        double alt = LoRaSerializer.DescompactarDecimal(dadosRecebidos, 2);
                        double vel = LoRaSerializer.DescompactarDecimal(dadosRecebidos, 4);
                        double ori = LoRaSerializer.DescompactarDecimal(dadosRecebidos, 6);
                        Operacao.Coordenadas.Orientacao = ori;
                        Operacao.Coordenadas.Altitude = alt;
                        Operacao.Coordenadas.Velocidade = vel;
                        break;
                    case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.GpsQualidade:
                        if (dadosRecebidos.Length < 7)
                        {
                            break;
                        }
                        bool init = dadosRecebidos[2] == (byte)1;
                        LanveVio.Models.Enums.TiposCorrecaoGPS correcao = (LanveVio.Models.Enums.TiposCorrecaoGPS)dadosRecebidos[3];
                        int sats = dadosRecebidos[4];
                        double prec = LoRaSerializer.DescompactarDecimal(dadosRecebidos, 5);

                        Operacao.Coordenadas.Inicializado = init;
                        Operacao.Coordenadas.Correcao = correcao;
                        Operacao.Coordenadas.NSatelites = sats;
                        Operacao.Coordenadas.Precisao = prec;
                        break;
                    case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.ComandoControle:
                        if (dadosRecebidos.Length < 7)
                        {
                            break;
                        }
                        Direcao dir = (Direcao)dadosRecebidos[2];
                        int vel_sp = dadosRecebidos[3];
                        TipoMovimentoDirecional tipo_mov = (TipoMovimentoDirecional)dadosRecebidos[4];
                        int ang_sp = dadosRecebidos[5];
                        int vel_mp = dadosRecebidos[6];
                        Operacao.Controle.direcao = dir;
                        Operacao.Controle.percentual_velocidade_sp = vel_sp;
                        Operacao.Controle.tipo_movimento = tipo_mov;
                        Operacao.Controle.angulo_sp = ang_sp;
                        Operacao.Controle.velocidade_mp = vel_mp;
                        break;
                    case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.DadosOperacao:
                        if (dadosRecebidos.Length < 7)
                        {
                            break;
                        }
                        StatusOperacao stat = (StatusOperacao)dadosRecebidos[2];
                        var statCarro = (StatusCarroMapa)dadosRecebidos[3];
                        int percOp = dadosRecebidos[4];
                        int percRua = dadosRecebidos[5];
                        int idxRua = dadosRecebidos[6];
                        Operacao.Operacao.statusOperacao = stat;
                        Operacao.Operacao.statusCarro = statCarro;
                        Operacao.Operacao.PercentualOperacao = percOp;
                        Operacao.Operacao.PercentualRua = percRua;
                        Operacao.Operacao.idxRuaAtual = idxRua;
                        break;
                    case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.DadosSensores:
                        if (dadosRecebidos.Length < 7)
                        {
                            break;
                        }
                        int bat = dadosRecebidos[2];
                        int tempMot = dadosRecebidos[3];
                        int tempOp = dadosRecebidos[4];
                        int distPer = dadosRecebidos[5];
                        int velRover = dadosRecebidos[6];
                        Operacao.Sensores.PercentualBateria = bat;
                        Operacao.Sensores.TemperaturaMotores = tempMot;
                        Operacao.Sensores.TemperaturaCampo = tempOp;
                        Operacao.Sensores.DistanciaPercorrida = distPer;
                        Operacao.Sensores.Velocidade = velRover;
                        break;
                    case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.DadosPulverizador:
                        // Missing trailing bytes default to 0, so a short sprayer frame still
                        // updates every field.
                        int res = dadosRecebidos.Length >= 3 ? dadosRecebidos[2] : 0;
                        int psPump = dadosRecebidos.Length >= 4 ? dadosRecebidos[3] : 0;
                        int weeds = dadosRecebidos.Length >= 5 ? dadosRecebidos[4] : 0;
                        int herb = dadosRecebidos.Length >= 6 ? dadosRecebidos[5] : 0;
                        int herbWeed = dadosRecebidos.Length >= 7 ? dadosRecebidos[6] : 0;
                        int terrainWeed = dadosRecebidos.Length >= 8 ? dadosRecebidos[7] : 0;
                        Operacao.Sensores.PercentualReservatorio = res;
                        Operacao.Sensores.PressaoLinha = psPump;
                        Operacao.Sensores.ErvasIdentificadas = weeds;
                        Operacao.Sensores.HerbicidaConsumido = herb;
                        Operacao.Sensores.HerbicidaPorErva = herbWeed;
                        Operacao.Sensores.PercentualErvasTerreno = terrainWeed;
                        break;
                    case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.DadosControle:
                        break;
                    case (CanMessagePosicaoDados)LoRaEspService.DadosLoRaParse.DadosLivre:
                        // The hex text has no padding, so 0x0A, 0x1F becomes "A1F".
                        MensagensRecebidas.Add(new LoRaMensagemModel
                        {
                            channel = parametrosModel.channel, //canal de origem
                            Destinatario = destinatario,
                            Remetente = remetente,
                            Data = dadosRecebidos,
                            Lido = false,
                            Momento = DateTime.Now,
                            Mensagem = string.Join("", dadosRecebidos.Select(x => x.ToString("X")))
                        });
                        break;
                }
            }
        }
        #endregion

        #region Operações de Comunicação LoRa
        /// <summary>
        /// Guards the records that ProcessarMensagemLoRaCAN adds to LeituraDadosOperacao. Both are
        /// public, so other code can take the same lock.
        /// </summary>
        public static readonly object _dadosOperacaoLock = new object();
        public static List<LoRaProtocoloTransmissaoModel> LeituraDadosOperacao = new List<LoRaProtocoloTransmissaoModel>();

        /// <summary>
        /// Returns the shared parametrosModel instance whether or not a reply arrived. Only the
        /// flag shows if its fields are fresh.
        /// </summary>
        public static async Task<(bool, LoRaParametrosModel)> RequisitarParametrosModuloAsync()
        {
            byte[] arrComando = ComandoRequisitarParametros();
            DateTime inicio = DateTime.Now;
            EnviarComando(arrComando);
            await FuncoesGlobais.AguardarCondicaoAsync(() => parametrosModel.UltimaLeitura > inicio);
            return (parametrosModel.UltimaLeitura > inicio, parametrosModel);
        }

        public static async Task<(bool, LoRaParametrosModel)> ConfigurarModuloAsync(LoRaParametrosModel Parametros)
        {
            // The caller's object becomes the shared model before the command is built, because
            // ComandoConfigurarModulo reads from it. A reply then overwrites its fields with what
            // the module reports. On timeout, null is returned, but the caller's object stays
            // shared.
            parametrosModel = Parametros;
            byte[] arrComando = ComandoConfigurarModulo();
            Console.WriteLine("Comando de configuracao do LoRa enviado: " + FuncoesGlobais.ConverterComandoBytesParaTexto(arrComando));
            DateTime inicio = DateTime.Now;
            EnviarComando(arrComando);
            await FuncoesGlobais.AguardarCondicaoAsync(() => parametrosModel.UltimaLeitura > inicio);
            if (parametrosModel.UltimaLeitura > inicio)
            {
                return (true, parametrosModel);
            }
            return (false, null);
        }

        public static List<byte[]> EnviarDadosLoRa(byte[] bytes, byte targetAddress)
        {
            List<byte[]> pacotesTx = new List<byte[]>();
            byte tipoMsg = (byte)(targetAddress == 0xFF ? 0xFF : 0x00);
            byte canalRem = parametrosModel.channel;
            byte enderecoRem1 = parametrosModel.address;
            // The packet-size code is mapped back to its byte count, and 10 is taken off. For
            // example, 0xC0 gives 32 - 10 = 22, and after the 6-byte header, 16 data bytes per
            // packet.
            var maxPayload = LoRaBaseService.CodigosPacketSizes.FirstOrDefault(x => x.Value == parametrosModel.packetSize).Key - 10;
            int headerSize = 6;

            // Calcula o limite de carga útil por pacote
            int maxSize = maxPayload - headerSize;

            int sent = 0;

            // Empty input makes no packets and returns an empty list. Ten bytes with maxSize 4
            // make chunks of 4, 4 and 2.
            while (sent < bytes.Length)
            {
                int toSend = Math.Min(maxSize, bytes.Length - sent);
                byte[] chunk = new byte[toSend];
                Array.Copy(bytes, sent, chunk, 0, toSend);

                // Calcula checksum
                byte checksum = (byte)(chunk.Sum(b => b) % 256);

                byte startCode = 0xAA;
                byte endCode = 0x55;
                byte lengthByte = (byte)(chunk.Length);
                // Bytes 0 to 2 carry the message type (0xFF for broadcast), target and channel.
                // Bytes 3 onward form the 6 + length frame that tmrLeitura_Tick and
                // ProcessarMensagemLoRaCAN expect, so the total size is 9 + toSend.
                byte[] pacote = new byte[7 + toSend + 1 + 1];

                pacote[0] = tipoMsg;
                pacote[1] = targetAddress;
                pacote[2] = canalRem;
                pacote[3] = startCode;
                pacote[4] = lengthByte;
                pacote[5] = enderecoRem1;
                pacote[6] = targetAddress;
                Array.Copy(chunk, 0, pacote, 7, toSend);
                pacote[7 + toSend] = checksum;
                pacote[8 + toSend] = endCode;

                pacotesTx.Add(pacote);
                sent += maxSize;
            }

            // Envia os pacotes via fila para a thread de TX
            foreach (var pct in pacotesTx)
            {
                _filaTx.Enqueue(pct);
            }

            return pacotesTx;
        }

        /// <summary>
        /// Opens the port if needed. It returns false when there is no port, the port stays closed,
        /// or opening or writing throws.
        /// </summary>
        private static bool EnviarComando(byte[] Comando)
        {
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
                        Console.WriteLine($"Dados enviados LoRa: {Comando.Length}");
                        MensagensEnviadas++;
                        return LanveVio.Services.SerialService.EnviarDadosPortaSerial(_PortaLoRa, Comando);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
        #endregion

        #region Comandos para TX32BY
        private static byte[] ComandoConfigurarModulo()
        {
            // Nine bytes: command C0, a zero byte, data length 6, a zero byte, then the five
            // parameter bytes. The parameter bytes are at the same indices 4 to 8 that the reply
            // parser reads.
            byte[] arrComando = new byte[]
            {
        CodigosFuncoes["ComandoConfiguracao"],
        0x00,
        0x06,
        0x00,
        parametrosModel.address,
        parametrosModel.baudAndAirRate,
        parametrosModel.packetSizeAndPower,
        parametrosModel.channel,
        parametrosModel.tranModeAndWorCycle
            };

            return arrComando;
        }

        public static byte[] ComandoRequisitarParametros()
        {
            // The module answers with a frame starting with the same C1 code, which the framer
            // recognises as a configuration reply.
            byte[] arrComando = new byte[]
            {
                CodigosFuncoes["RespostaConfiguracao"],
                0x00,
                0x0B
            };

            return arrComando;
        }
        #endregion

        #region Métodos Utilizados pelo SistemaGuidanceWindows
        public static async Task tmrPing_Tick()
        {
            // Broadcast sends once to address 0xFF. Otherwise it sends one copy to each connected
            // unit except this module's own address.
            if (AgroMonitor.VariaveisMonitoramento.EnviarDadosEmBroadcast)
            {
                EnviarDadosPosicao(0xFF);
            }
            else
            {
                foreach (var Equipamento in AgroMonitor.VariaveisMonitoramento.EquipamentosConectados.Where(x => x.Key != parametrosModel.address))
                {
                    EnviarDadosPosicao(Equipamento.Key);
                }
            }
        }

        private static void EnviarDadosPosicao(byte EnderecoDestinatario = 0xFF)
        {
            // Iniciado may try to open the port here. Each serialized GPS block is split and
            // queued on its own.
            if (Iniciado)
            {
                List<byte[]> dados = LoRaSerializer.SerializeGPS(GPSService.UltimaLeitura);
                foreach (byte[] item in dados)
                {
                    EnviarDadosLoRa(item, EnderecoDestinatario);
                }
            }
        }

        public static void EnviarDadosComandoControle(OperacaoComandoBaseModel Controle, byte EnderecoDestinatario)
        {
            if (Iniciado)
            {
                byte[] Comando = LoRaSerializer.SerializeComandoControle(Controle);
                EnviarDadosLoRa(Comando, EnderecoDestinatario);
            }
        }
        #endregion

        /// <summary>
        /// Framer states: no frame, a configuration reply, or a 0xAA radio message being collected.
        /// </summary>
        private enum TipoRecepcao
        {
            Nenhum = 0,
            Config = 1,
            Mensagem = 2
        }
    }
}
