/*
 * Turns module settings and live operation data into byte payloads for a LoRa module reached over
 * CAN, and returns or queues them. LoRaEspService builds the two configuration frames, asks the
 * module for its parameters and waits for the reply, and throttles telemetry to the base with
 * timestamps it keeps itself. LoRaSerializer has two formats: long host-byte-order records with
 * matching readers, and compact frames of at most 8 bytes. Each compact frame starts with a type
 * code and the module index. Telemetry flows from EnviarDadosParaBase through the Serialize*
 * methods into EnviarDadosLoRaViaCAN. That method splits off those two header bytes and queues the
 * rest.
 */
using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    public class LoRaEspService
    {
        /// <summary>
        /// Frame type codes: CanPrefix writes one as the first byte of every compact frame, and
        /// EnviarDadosLoRaViaCAN casts that byte back to CanMessagePosicaoDados, so each value here
        /// also serves as a CAN message id.
        /// </summary>
        public enum DadosLoRaParse
        {
            DadosLivre = 102,
            GpsQualidade = 103,
            GpsLatitude = 104,
            GpsLongitude = 105,
            GpsGerais = 106,
            ComandoControle = 107,
            DadosControle = 108,
            DadosOperacao = 109,
            DadosSensores = 110,
            DadosPulverizador = 111
        }
        public enum LoRaCaracteresEspeciais
        {
            BeginMsg = 0xAA,
            BreakLine = 0xBB,
            EndMsg = 0x55
        }

        public string ID { get; set; }
        public int ID_Num { get; set; }
        public S_Code Componente { get; set; }
        public bool Conectado { get; set; } = false;
        public bool Configurado { get; set; } = false;
        /// <summary>
        /// EnviarDadosParaBase sends nothing unless both flags are true; RedefinirParametros clears
        /// Configurado, which pauses telemetry while a new configuration is pending.
        /// </summary>
        public bool Iniciado { get { return Conectado && Configurado; } }
        public double FrequenciaEnvioDadosBase { get; set; } = 0.2; //Atualizado lentamente sempre que receber uma mensagem do unidade base
        /// <summary>
        /// Converts the frequency in Hz to a period in milliseconds: the default 0.2 Hz gives 1 /
        /// 0.2 * 1000 = 5000 ms; a frequency of 0 yields positive infinity.
        /// </summary>
        public double TempoEnvioDadosBase { get { return 1 / FrequenciaEnvioDadosBase * 1000; } }
        /// <summary>
        /// Segundos de timestamp
        /// </summary>
        public double UltimoRxDados { get; set; } = 0.0;
        /// <summary>
        /// UTC twin of UltimoRxDados and the one the send gates measure from; starting at MinValue
        /// makes the first gap enormous, so EnviarDadosParaBase stays silent until a reception is
        /// stored here.
        /// </summary>
        public DateTime _ultimoRxDados { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Segundos de timestamp
        /// </summary>
        public double UltimoTxDados { get; set; } = 0.0;
        /// <summary>
        /// Set to UtcNow by EnviarDadosLoRaViaCAN; the MinValue start lets the first
        /// transmit-interval check pass at once.
        /// </summary>
        public DateTime _ultimoTxDados { get; set; } = DateTime.MinValue;
        public List<FuncoesPinout> Funcoes { get; set; }
        /// <summary>
        /// ParametrosSet holds the values to write to the module, while ParametrosGet holds what
        /// the module last reported, with UltimaLeitura being the stamp RequisitarParametrosModulo
        /// polls.
        /// </summary>
        public LoRaParametrosModel ParametrosSet { get; set; } = new LoRaParametrosModel();
        public LoRaParametrosModel ParametrosGet { get; set; } = new LoRaParametrosModel();
        public List<LoRaMensagemModel> MensagensRecebidasAvulsas { get; set; } = new List<LoRaMensagemModel>();
        /// <summary>
        /// Returns two frames addressed to ID_Num: Config1 carries the pin protocol for this
        /// component's pins, and Config2 carries six bytes: base address, own address, baud/air
        /// rate, packet size/power, channel, and transmission mode/WOR cycle.
        /// </summary>
        public List<(int resId, CanMessagePosicaoDados msgId, byte[] payload)> ProtocoloConfiguracao(PinoutDataModel Pinout, bool conectar)
        {

            List<byte> parametrosPinout = new List<byte>();
            PinoutDataModel PinoutLoRa = Pinout.Clone();
            PinoutLoRa.Pinos = PinoutLoRa.Pinos.Where(x => x.ComponenteID == this.ID).ToList();
            // With no pins whose ComponenteID equals ID, Config1 goes out with an empty payload.
            if (PinoutLoRa.Pinos.Count > 0)
            {
                byte[] protocoloPinout = PinoutModel.PinoProtocolo(PinoutLoRa, Funcoes, false);
                parametrosPinout.AddRange(protocoloPinout);
            }
            List<byte> parametrosConfigure = new List<byte>();
            // Falls back to address 1 when no base parameters are known.
            parametrosConfigure.Add(Variaveis.LoraBaseParametros?.address ?? 1);
            parametrosConfigure.Add(this.ParametrosSet.address);
            parametrosConfigure.Add(this.ParametrosSet.baudAndAirRate);
            parametrosConfigure.Add(this.ParametrosSet.packetSizeAndPower);
            parametrosConfigure.Add(this.ParametrosSet.channel);
            parametrosConfigure.Add(this.ParametrosSet.tranModeAndWorCycle);
            return new List<(int resId, CanMessagePosicaoDados msgId, byte[] payload)>()
            {
                (this.ID_Num, CanMessagePosicaoDados.Config1, parametrosPinout.ToArray()) ,
                (this.ID_Num, CanMessagePosicaoDados.Config2, parametrosConfigure.ToArray())
            };
        }
        /// <summary>
        /// Sends a request, then checks every 10 ms for up to 2000 ms whether
        /// ParametrosGet.UltimaLeitura is newer than the start; returns the flag and ParametrosGet,
        /// which is the previous reading when the flag is false.
        /// </summary>
        public async Task<(bool atualizado, LoRaParametrosModel parametros)> RequisitarParametrosModulo()
        {
            DateTime Inicio = DateTime.Now;
            bool Atualizado = false;
            // If DispSen or Dados is null no request goes out, and the loop simply runs until the
            // 2000 ms timeout.
            Variaveis.OperacaoEmAndamento.DispSen?.Dados?.RequisitarDadosModulo(Variaveis.ID_Num_sLRA, CanMessagePosicaoDados.Command1, CanMessagePosicaoDados.Dados1);
            while (!Atualizado && Inicio.AddMilliseconds(2000) > DateTime.Now)
            {
                await Task.Delay(10);
                // Both sides use DateTime.Now, so the comparison only holds if UltimaLeitura is
                // stamped in local time as well.
                Atualizado = ParametrosGet.UltimaLeitura > Inicio;
            }
            return (Atualizado, ParametrosGet);
        }
        /// <summary>
        /// Stores a clone of the requested parameters, resends configuration and waits for
        /// Configurado to turn true; sucesso is the flag's value when the wait ends, paired with
        /// the latest reported parameters.
        /// </summary>
        public async Task<(bool sucesso, LoRaParametrosModel parametrosAtuais)> RedefinirParametros(LoRaParametrosModel parametros)
        {
            ParametrosSet = parametros.Clone();
            // Cleared before sending so a true left from an earlier configuration cannot end the
            // wait early.
            Configurado = false;
            DateTime Inicio = DateTime.Now;
            Variaveis.OperacaoEmAndamento.DispSen?.EnviarProtocolosConfiguracao(true);
            await FuncoesGlobais.AguardarCondicaoAsync(() => Configurado, 2000, 100);
            return (Configurado, ParametrosGet);
        }
        /// <summary>
        /// Frame layout is [type code][index][data], at most 8 bytes in total, leaving up to 6 data
        /// bytes. For example a latitude frame 104, index, six coordinate bytes is queued as
        /// message 104 with a 6-byte payload. Arrays shorter than two bytes make the indexing
        /// throw. True means only that the size checks passed: when DispSen is null nothing is
        /// queued, yet the timestamps still advance.
        /// </summary>
        public bool EnviarDadosLoRaViaCAN(byte[] payload)
        {
            if (payload == null) return false;
            if (payload.Length > 8) return false;
            var msgId = (CanMessagePosicaoDados)payload[0];
            byte endidx = payload[1];
            Variaveis.OperacaoEmAndamento.DispSen?.AdicionarMensagemFila(endidx, msgId, msgId, payload.Skip(2).ToArray());
            // Keeps two clocks: a monotonic Stopwatch reading in seconds and a UTC DateTime, the
            // latter read by the send gates.
            UltimoTxDados = (double)System.Diagnostics.Stopwatch.GetTimestamp() / System.Diagnostics.Stopwatch.Frequency;
            _ultimoTxDados = DateTime.UtcNow;
            return true;
        }
        /// <summary>
        /// Sends only when started, at least TempoEnvioDadosBase ms after the last transmit, and
        /// with the last reception between 1000 ms and TempoEntrePingsConexao minus 2000 ms ago;
        /// all intervals are milliseconds. With a 10000 ms ping interval and the default 5000 ms
        /// period, a send happens only if the base was heard 1000–8000 ms ago and nothing left in
        /// the last 5000 ms. Each cycle then queues eight frames via Variaveis.LoraService in this
        /// order: four GPS, one operation, two sensor, one current-control.
        /// </summary>
        public void EnviarDadosParaBase()
        {
            if (!Iniciado) return;
            DateTime agora = DateTime.UtcNow;
            int tempoEsperadoTxUs = (int)TempoEnvioDadosBase;
            int tempoEntrePingsUs = VariaveisEquipamento.TempoEntrePingsConexao;
            int ToleranciaPingMs = 1000;
            int ToleranciaConfia = 2 * 1000;
            double tempoDesdeUltTxUs = (agora - _ultimoTxDados).TotalMilliseconds;
            double tempoDesdeUltRxUs = (agora - _ultimoRxDados).TotalMilliseconds;

            //Proteções - Evitar enviar se estiver muito ociupado ou as informações forem muito próximas
            if (tempoDesdeUltTxUs < tempoEsperadoTxUs) return;
            // Keeps transmissions out of the first second after a reception from the base.
            if (tempoDesdeUltRxUs < ToleranciaPingMs) return;
            // Stops sending when the base has been silent for longer than the ping interval minus
            // 2000 ms.
            if (tempoDesdeUltRxUs > (tempoEntrePingsUs - ToleranciaConfia)) return;
            if (tempoDesdeUltRxUs > (tempoEntrePingsUs + 2 * 1000)) return;

            //Envio dos dados
            var operacaoAtual = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura;
            //1. GPS Qualidade - Nivel 2 - Causa impacto muito baixo
            foreach (var dadoGps in LoRaSerializer.SerializeGPS(operacaoAtual.Gps))
                Variaveis.LoraService?.EnviarDadosLoRaViaCAN(dadoGps);
            //2. Dados de operacação - Nivel 10 - Atualmente Movimento + Manobras
            foreach (var dadosOperacao in LoRaSerializer.SerializeOperacao(operacaoAtual))
                Variaveis.LoraService?.EnviarDadosLoRaViaCAN(dadosOperacao);
            //3. Dados Sensores - Nivel 15 - Sensores importantes para averiguação
            foreach (var dadoSensores in LoRaSerializer.SerializeSensores(operacaoAtual))
                Variaveis.LoraService?.EnviarDadosLoRaViaCAN(dadoSensores);
            //4. Controle Atual - Controle Atual para dar noção de manobras para realizar
            Variaveis.LoraService?.EnviarDadosLoRaViaCAN(LoRaSerializer.SerializeControleAtual(operacaoAtual.Controle));
        }
    }

    /// <summary>
    /// Two formats live here: full records with Deserialize* readers whose hard-coded offsets must
    /// match the writers field for field, and compact frames for the CAN path.
    /// </summary>
    public class LoRaSerializer
    {
        /// <summary>
        /// Layout: 8 bytes DateTime.ToBinary, 1 address, 8 CodigoFalha, 3×8 coordinates, 11×8
        /// sensors, 1+1 statuses, 4 idxRuaAtual, 8+8 percentages, 4 TempoOperacao, then a 4-byte
        /// length and UTF-8 text. The fixed part is 155 bytes, so the text starts at byte 159. The
        /// reader assumes these widths, so a field type change must be mirrored there.
        /// </summary>
        public static byte[] SerializeLoRaProtocoloTransmissaoModel(LoRaProtocoloTransmissaoModel model)
        {
            var bytes = new List<byte>();
            // 1. DateTime
            bytes.AddRange(BitConverter.GetBytes((model.Momento).ToBinary()));
            // 2. byte
            bytes.Add(model.EnderecoCarro);
            // 3. ulong
            bytes.AddRange(BitConverter.GetBytes(model.CodigoFalha));
            // 4. doubles
            bytes.AddRange(BitConverter.GetBytes(model.Coordenadas.Latitude));
            bytes.AddRange(BitConverter.GetBytes(model.Coordenadas.Longitude));
            bytes.AddRange(BitConverter.GetBytes(model.Coordenadas.Orientacao));
            // 5. Sensores (11 doubles)
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.PercentualBateria));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.PercentualReservatorio));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.PressaoLinha));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.DistanciaPercorrida));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.OrientacaoCaminho));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.Velocidade));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.ErvasIdentificadas));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.TemperaturaMotores));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.TemperaturaCampo));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.HerbicidaConsumido));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.HerbicidaPorErva));
            // 6. Operação
            bytes.Add((byte)model.Operacao.statusOperacao);  // enum -> 1 byte
            bytes.Add((byte)model.Operacao.statusCarro);     // enum -> 1 byte
            bytes.AddRange(BitConverter.GetBytes(model.Operacao.idxRuaAtual));
            bytes.AddRange(BitConverter.GetBytes(model.Operacao.PercentualOperacao));
            bytes.AddRange(BitConverter.GetBytes(model.Operacao.PercentualRua));
            bytes.AddRange(BitConverter.GetBytes(model.Operacao.TempoOperacao));
            // string com prefixo de comprimento
            byte[] tempo = Encoding.UTF8.GetBytes(model.Operacao.TempoEstimado);
            // Length prefix tells the reader how many text bytes follow; a null TempoEstimado
            // makes GetBytes throw.
            bytes.AddRange(BitConverter.GetBytes(tempo.Length));
            bytes.AddRange(tempo);
            return bytes.ToArray();
        }

        /// <summary>
        /// Reads the writer's layout back with fixed offsets: coordinates start at 17, sensors at
        /// 41, the status block at 129, and the length at 155. A short array makes BitConverter
        /// throw instead of returning a partial model.
        /// </summary>
        public static LoRaProtocoloTransmissaoModel DeserializeLoRaProtocoloTransmissaoModel(byte[] bytes)
        {
            var model = new LoRaProtocoloTransmissaoModel();
            int offset = 0;
            model.Momento = DateTime.FromBinary(BitConverter.ToInt64(bytes, offset)); offset += 8;
            model.EnderecoCarro = bytes[offset]; offset += 1;
            model.CodigoFalha = BitConverter.ToUInt64(bytes, offset); offset += 8;
            model.Coordenadas = new LoRaProtocoloTransmissaoCoordenadasModel
            {
                Latitude = BitConverter.ToDouble(bytes, offset),
                Longitude = BitConverter.ToDouble(bytes, offset + 8),
                Orientacao = BitConverter.ToDouble(bytes, offset + 16)
            };
            offset += 24;
            model.Sensores = new LoRaProtocoloTransmissaoSensoresModel
            {
                PercentualBateria = BitConverter.ToDouble(bytes, offset),
                PercentualReservatorio = BitConverter.ToDouble(bytes, offset + 8),
                PressaoLinha = BitConverter.ToDouble(bytes, offset + 16),
                DistanciaPercorrida = BitConverter.ToDouble(bytes, offset + 24),
                OrientacaoCaminho = BitConverter.ToDouble(bytes, offset + 32),
                Velocidade = BitConverter.ToDouble(bytes, offset + 40),
                ErvasIdentificadas = BitConverter.ToDouble(bytes, offset + 48),
                TemperaturaMotores = BitConverter.ToDouble(bytes, offset + 56),
                TemperaturaCampo = BitConverter.ToDouble(bytes, offset + 64),
                HerbicidaConsumido = BitConverter.ToDouble(bytes, offset + 72),
                HerbicidaPorErva = BitConverter.ToDouble(bytes, offset + 80)
            };
            offset += 88;
            model.Operacao = new LoRaProtocoloTransmissaoOperacaoModel
            {
                statusOperacao = (StatusOperacao)bytes[offset],
                statusCarro = (StatusCarroMapa)bytes[offset + 1],
                idxRuaAtual = BitConverter.ToInt32(bytes, offset + 2),
                PercentualOperacao = BitConverter.ToDouble(bytes, offset + 2 + 4),
                PercentualRua = BitConverter.ToDouble(bytes, offset + 2 + 4 + 8),
                TempoOperacao = BitConverter.ToInt32(bytes, offset + 2 + 4 + 8 + 8)
            };
            // Skips the 26-byte status block: 1+1 enums, 4-byte int, two 8-byte doubles, 4-byte
            // int.
            offset += 2 + 4 + 8 + 8 + 4;
            int len = BitConverter.ToInt32(bytes, offset); offset += 4;
            model.Operacao.TempoEstimado = Encoding.UTF8.GetString(bytes, offset, len);
            return model;
        }
        /// <summary>
        /// Produces 33 bytes: 8 for the timestamp, 1 address, then latitude, longitude and
        /// OrientacaoReal as 8-byte doubles.
        /// </summary>
        public static byte[] SerializeGPSModel(byte Endereco, GPSModel model)
        {
            var bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes((model.Momento).ToBinary()));
            bytes.Add(Endereco);
            bytes.AddRange(BitConverter.GetBytes(model.Latitude));
            bytes.AddRange(BitConverter.GetBytes(model.Longitude));
            bytes.AddRange(BitConverter.GetBytes(model.OrientacaoReal));
            return bytes.ToArray();
        }

        public static (byte, GPSModel) DeserializeGPSModel(byte[] bytes)
        {
            var model = new GPSModel();
            int offset = 0;
            model.Momento = DateTime.FromBinary(BitConverter.ToInt64(bytes, offset)); offset += 8;
            byte Endereco = bytes[offset]; offset += 1;
            model.Latitude = BitConverter.ToDouble(bytes, offset);
            model.Longitude = BitConverter.ToDouble(bytes, offset + 8);
            // The third double, written from OrientacaoReal, is read back into CursoVerdadeiro.
            model.CursoVerdadeiro = BitConverter.ToDouble(bytes, offset + 16);
            return (Endereco, model);
        }
        /// <summary>
        /// Produces 37 bytes: 8 timestamp, 4 Tecla, 4 Dispositivo, 8 speed setpoint, 8 angle, 1
        /// Emergencia, 4 movement type; DeserializeControleModel reads the same offsets.
        /// </summary>
        public static byte[] SerializeControleModel(OperacaoComandoBaseModel model)
        {
            var bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes(model.Momento.ToBinary()));
            bytes.AddRange(BitConverter.GetBytes((int)model.Tecla));
            bytes.AddRange(BitConverter.GetBytes((int)model.Dispositivo));

            // Null setpoints are written as 0, so the reader cannot tell null from zero.
            bytes.AddRange(BitConverter.GetBytes(model.Controle.PercentualVelocidadeSP ?? 0));
            bytes.AddRange(BitConverter.GetBytes(model.Controle.AnguloSP ?? 0));
            bytes.AddRange(BitConverter.GetBytes(model.Emergencia));
            // .Value throws InvalidOperationException when TipoMovimentoDirecional is null.
            bytes.AddRange(BitConverter.GetBytes((int)model.Controle.TipoMovimentoDirecional.Value));

            return bytes.ToArray();
        }
        public static OperacaoComandoBaseModel DeserializeControleModel(byte[] bytes)
        {
            var model = new OperacaoComandoBaseModel();
            int offset = 0;
            model.Momento = DateTime.FromBinary(BitConverter.ToInt64(bytes, offset)); offset += 8;
            model.Tecla = (BotoesJoystick)BitConverter.ToInt32(bytes, offset); offset += 4;
            model.Dispositivo = (T_Code)BitConverter.ToInt32(bytes, offset); offset += 4;
            model.Controle.PercentualVelocidadeSP = BitConverter.ToDouble(bytes, offset); offset += 8;
            model.Controle.AnguloSP = BitConverter.ToDouble(bytes, offset); offset += 8;
            model.Emergencia = BitConverter.ToBoolean(bytes, offset); offset += 1;
            model.Controle.TipoMovimentoDirecional = (TipoMovimentoDirecional)BitConverter.ToInt32(bytes, offset); offset += 4;
            return model;
        }
        /// <summary>
        /// Two-byte header: the frame type code, then Variaveis.ID_Num_sLRA as the index
        /// EnviarDadosLoRaViaCAN passes on.
        /// </summary>
        public static List<byte> CanPrefix(LoRaEspService.DadosLoRaParse dado)
        {
            return new List<byte>() { ((byte)dado), Variaveis.ID_Num_sLRA };
        }
        /// <summary>
        /// Builds four frames: quality at 7 bytes (2 header, 3 single bytes, 2-byte precision),
        /// latitude and longitude at 8 (2 header, 6 coordinate), and general at 8 (2 header, three
        /// 2-byte values); all fit the 8-byte limit. The list returns latitude, longitude, quality,
        /// general, which is also the order they are queued.
        /// </summary>
        public static List<byte[]> SerializeGPS(GPSModel Gps)
        {
            //GPS Qualidade [ID0] [Qualidade GPS] [N_Sat] [PrecisaoHoz(%.1f)] 
            List<byte> gpsQualidade = new List<byte>();
            gpsQualidade.AddRange(CanPrefix(LoRaEspService.DadosLoRaParse.GpsQualidade));
            // Inicializado is sent as a 0/1 flag; fix quality and satellite count are cast to one
            // byte each.
            gpsQualidade.Add((byte)(Gps.Inicializado ? 1 : 0));
            gpsQualidade.Add((byte)Gps.QualidadeFix);
            gpsQualidade.Add((byte)Gps.NumeroSatelites);
            gpsQualidade.AddRange(CompactarDecimal(Gps.PrecisaoHorizontal));
            //GPS Latitude [ID1] [(0,int)Decimal(%.7f)]
            List<byte> gpsLatitude = new List<byte>();
            gpsLatitude.AddRange(CanPrefix(LoRaEspService.DadosLoRaParse.GpsLatitude));
            gpsLatitude.AddRange(CompactarCoordenada(Gps.Latitude));
            //GPS Longitude [ID2] [(1,int)Decimal(%.7f)]
            List<byte> gpsLongitude = new List<byte>();
            gpsLongitude.AddRange(CanPrefix(LoRaEspService.DadosLoRaParse.GpsLongitude));
            gpsLongitude.AddRange(CompactarCoordenada(Gps.Longitude));
            //GPS Gerais [ID3] [Altitude(%.1f)] [Velocidade(%.1f)] [COG]
            List<byte> gpsGerais = new List<byte>();
            gpsGerais.AddRange(CanPrefix(LoRaEspService.DadosLoRaParse.GpsGerais));
            gpsGerais.AddRange(CompactarDecimal(Gps.Altitude));
            gpsGerais.AddRange(CompactarDecimal(Gps.Velocidade));
            gpsGerais.AddRange(CompactarDecimal(Gps.OrientacaoReal));
            //Lista
            return new List<byte[]>() { gpsLatitude.ToArray(), gpsLongitude.ToArray(), gpsQualidade.ToArray(), gpsGerais.ToArray() };
        }
        /// <summary>
        /// Packs 8 bytes: header 107, then Tecla, speed setpoint, movement type, angle,
        /// Dispositivo, emergency flag. Each .Value throws on null, and byte casts drop any
        /// fractional part.
        /// </summary>
        public static byte[] SerializeComandoControle(OperacaoComandoBaseModel Controle)
        {
            //Comando Controle [ID4] [TeclasBotoesJoystick] [PercentualVelocidadeSP] [TipoMovimentoDirecional] [Angulo(ZF)] [Destravar?(A)] [Emergencia?(A)]
            List<byte> comando = new List<byte>();
            comando.AddRange(CanPrefix(LoRaEspService.DadosLoRaParse.ComandoControle));
            comando.Add((byte)Controle.Tecla);
            comando.Add((byte)Controle.Controle.PercentualVelocidadeSP.Value);
            comando.Add((byte)Controle.Controle.TipoMovimentoDirecional.Value);
            comando.Add((byte)Controle.Controle.AnguloSP.Value);
            comando.Add((byte)Controle.Dispositivo);
            comando.Add((byte)(Controle.Emergencia ? 1 : 0));

            return comando.ToArray();
        }
        public static byte[] SerializeControleAtual(OperacaoControleModel Controle)
        {
            //Dados Atuais Controle [ID5] [Direcao] [PercentualVelocidadeSP] [TipoMovimento] [Angulo]
            List<byte> comandoControle = new List<byte>();
            comandoControle.AddRange(CanPrefix(LoRaEspService.DadosLoRaParse.DadosControle));
            comandoControle.Add((byte)Controle.Direcao);
            comandoControle.Add((byte)Controle.PercentualVelocidadeSP);
            comandoControle.Add((byte)Controle.TipoMovimento);
            comandoControle.Add((byte)Controle.Angulo);
            // Pads the frame to 7 bytes: 2 header plus 5 data.
            comandoControle.Add((byte)0);
            return comandoControle.ToArray();
        }
        /// <summary>
        /// One 7-byte frame; each percentage goes through Convert.ToInt32, which rounds to nearest
        /// with ties to even, so 73.6 becomes 74 and 42.5 becomes 42.
        /// </summary>
        public static List<byte[]> SerializeOperacao(OperacaoSensoriamentoLogModel sensoriamento)
        {
            //Dados Operação [ID6] [StatusOperacao(Enum)] [StatusCarro(Enum)] [PercentualRua] [IdxRuaAtual]
            List<byte> _dadosOperacao = new List<byte>();
            _dadosOperacao.AddRange(CanPrefix(LoRaEspService.DadosLoRaParse.DadosOperacao));
            _dadosOperacao.Add((byte)sensoriamento.StatusOperacao);
            _dadosOperacao.Add((byte)sensoriamento.Trajetoria.StatusCarro);
            _dadosOperacao.Add((byte)Convert.ToInt32(sensoriamento.Trajetoria.PercentualOperacao));
            _dadosOperacao.Add((byte)Convert.ToInt32(sensoriamento.Trajetoria.PercentualRuaAtual));
            _dadosOperacao.Add((byte)sensoriamento.Trajetoria.IdxRuaAtual);
            return new List<byte[]>() { _dadosOperacao.ToArray() };
        }
        public static List<byte[]> SerializeSensores(OperacaoSensoriamentoLogModel sensoriamento)
        {
            //[ID7] [Bateria(0-100%)] [TemperaturaMotores(Celsius)] [TemperaturaCampo(Celsius)] [AnguloCaminho(Celsius)] [Velocidade(Celsius)]
            List<byte> _dadosSensores = new List<byte>();
            _dadosSensores.AddRange(CanPrefix(LoRaEspService.DadosLoRaParse.DadosSensores));
            // Values are rounded, then cast to byte, which in the default unchecked context keeps
            // the low 8 bits, so 300 becomes 44; NaN makes Convert.ToInt32 throw.
            _dadosSensores.Add((byte)Convert.ToInt32(sensoriamento.Bateria.PercentualBateria));
            _dadosSensores.Add((byte)Convert.ToInt32(sensoriamento.Movimentacao.TemperaturaMedia));
            _dadosSensores.Add((byte)Convert.ToInt32(sensoriamento.Movimentacao.TemperaturaMedia));
            _dadosSensores.Add((byte)Convert.ToInt32(sensoriamento.Trajetoria.AnguloCaminho));
            _dadosSensores.Add((byte)Convert.ToInt32(sensoriamento.Movimentacao.VelocidadeMedia));

            //[ID8] [NivelHerbicida(0-100%)] [PercentualErvasTerreno(0-100%)] [PressaoLinha(BAR)] [HerbicidaConsumido(%100PorErva/m)] [HerbicidaPorErva(%100)]
            List<byte> _dadosPulverizacao = new List<byte>();
            _dadosPulverizacao.AddRange(CanPrefix(LoRaEspService.DadosLoRaParse.DadosPulverizador));
            _dadosPulverizacao.Add((byte)Convert.ToInt32(sensoriamento.Atuador.PercentualReservatorio));
            _dadosPulverizacao.Add((byte)Convert.ToInt32(sensoriamento.Atuador.PressaoLinha));
            _dadosPulverizacao.Add((byte)Convert.ToInt32(0));
            _dadosPulverizacao.Add((byte)Convert.ToInt32(sensoriamento.Atuador.HerbicidaConsumido));
            _dadosPulverizacao.Add((byte)Convert.ToInt32(sensoriamento.Atuador.HerbicidaPorErva));
            _dadosPulverizacao.Add((byte)Convert.ToInt32(sensoriamento.Atuador.PercentualErvasTerreno));

            //Lista
            return new List<byte[]>() { _dadosSensores.ToArray(), _dadosPulverizacao.ToArray() };
        }
        /// <summary>
        /// Rounds to the nearest integer (ties to even, 12.6 → 13, 2.5 → 2) and stores it in 2
        /// bytes, so the field holds 0–65535 and any fraction is lost.
        /// </summary>
        private static byte[] CompactarDecimal(double precisaoCm)
        {
            ushort c = (ushort)Math.Round(precisaoCm);
            return BitConverter.GetBytes(c);
        }
        /// <summary>
        /// Inverse of CompactarDecimal: reads 2 bytes at offset and returns the whole number
        /// unscaled.
        /// </summary>
        public static double DescompactarDecimal(byte[] payload, int offset)
        {
            ushort c = BitConverter.ToUInt16(payload, offset);
            return (double)c;
        }
        /// <summary>
        /// Scales degrees by 1e7 and truncates toward zero, keeping 1e-7° resolution. For example,
        /// -23.5 becomes -235000000. Even ±180° (±1.8e9) fits in 48 bits.
        /// </summary>
        private static byte[] CompactarCoordenada(double valor)
        {
            long c = (long)(valor * 1e7); // 48 bits efetivos
            byte[] bytes = BitConverter.GetBytes(c);
            // On a little-endian host the first six bytes are the low 48 bits, holding magnitude
            // and sign for any valid coordinate.
            return bytes.Take(6).ToArray(); // mantém apenas os 48 bits úteis
        }
        /// <summary>
        /// Reads the first six bytes of the array given, so callers must pass the data without the
        /// 2-byte frame header.
        /// </summary>
        public static double DescompactarCoordenada(byte[] payload)
        {
            if (payload.Length < 6)
                throw new ArgumentException("Payload deve ter pelo menos 6 bytes");

            // reconstrói 8 bytes com extensão de sinal
            byte[] full = new byte[8];
            Array.Copy(payload, 0, full, 0, 6);

            // extensão de sinal no bit 47
            bool negativo = (payload[5] & 0x80) != 0;
            // Bit 47 is the sign bit of the 48-bit value; filling the top two bytes with 0xFF for
            // negatives restores the original long, so -235000000 comes back as -23.5 after
            // dividing by 1e7.
            full[6] = (byte)(negativo ? 0xFF : 0x00);
            full[7] = (byte)(negativo ? 0xFF : 0x00);

            long c = BitConverter.ToInt64(full, 0);
            return c / 1e7;
        }
    }
}
