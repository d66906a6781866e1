/*
 * Turns the NMEA stream of a serial GNSS receiver into shared static GPSModel readings and pushes
 * position and heading to the running operation, RedisService and MQTT map topics.
 * AtualizarPortaCOM binds the port, hooks PortaGPS_DataReceived and configures the receiver in the
 * background. Each received line is routed by prefix to a parser that copies the fields it will
 * overwrite into PenultimaLeitura, then updates UltimaLeitura. Position parsers end in
 * AtualizarCoordenadasGPS, which keeps a short reading window, derives movement heading, adds
 * trajectory distance, publishes, and restarts NTRIP when corrections stop. NTRIP or MQTT
 * correction bytes go raw into the same port.
 */
using LanveVio.Models;
using LanveVio.Models.Enums;
using MqttService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static LanveVio.Models.Variaveis;

namespace LanveVio.Services
{
    public class GPSService
    {
        /// <summary>
        /// Single receiver port shared by every method here; it is null until AtualizarPortaCOM
        /// runs, and Iniciado sets it back to null when reopening it fails.
        /// </summary>
        public static SerialPort PortaGPS = null;
        /// <summary>
        /// Current reading, updated field by field in place by each parser rather than replaced, so
        /// any code holding this reference sees each change as soon as it is made.
        /// </summary>
        public static GPSModel UltimaLeitura = new GPSModel();
        /// <summary>
        /// Each parser copies only the fields it is about to overwrite from UltimaLeitura into
        /// here, so every field is one update behind but fields may come from different sentence
        /// types.
        /// </summary>
        public static GPSModel PenultimaLeitura = new GPSModel();
        /// <summary>
        /// Sliding window of cloned readings, trimmed in AtualizarCoordenadasGPS to
        /// TaxaAmostragemHz entries (5 at the default), which is about one second of fixes at the
        /// configured output rate.
        /// </summary>
        public static List<GPSModel> UltimasLeituras = new List<GPSModel>();
        /// <summary>
        /// Grows by one serialized snapshot per DataReceived event and is handed whole to
        /// VariaveisOperacao.RegistrarLogDispositivo after each one.
        /// </summary>
        public static List<string> Logs = new List<string>();
        /// <summary>
        /// Drives both the NMEA output period sent in ConfigurarModuloRover and the length of
        /// UltimasLeituras; changing it later resizes the window, but the receiver keeps the old
        /// period until ConfigurarModulo runs again.
        /// </summary>
        public static int TaxaAmostragemHz { get; set; } = 5;
        /// <summary>
        /// When true, ProcessarGNTHS turns the receiver's true heading around by 180 degrees before
        /// storing it as OrientacaoReal.
        /// </summary>
        private static bool InverterHeading = true;
        /// <summary>
        /// Seconds; sent to the receiver as its RTK timeout and reused by AtualizaDadosRedis, which
        /// reports rtk as true only for a correction age from 0 up to below this value.
        /// </summary>
        private static int rtk_timeout = 60;
        /// <summary>
        /// Seconds without a correction write after which AtualizarCoordenadasGPS tears down and
        /// restarts the NTRIP loop.
        /// </summary>
        private static int TempoMin_Ntrip = 10;
        /// <summary>
        /// Re-entry guard: while it is true, AplicarCorrecaoRTK_Ntrip returns at once, so a second
        /// loop is not started on top of a running one.
        /// </summary>
        static bool LoopRTK_Ntrip = false;
        /// <summary>
        /// Generation counter; each NTRIP loop captures it on entry and stops iterating once
        /// AtualizarCoordenadasGPS has incremented it.
        /// </summary>
        static int GeracaoNtrip = 0;
        /// <summary>
        /// Latest NTRIP connection, kept so the restart path can close it and end a pending read
        /// that would otherwise keep the old loop waiting.
        /// </summary>
        static System.Net.Sockets.TcpClient ClienteNtrip = null;
        /// <summary>
        /// Master switch for NTRIP; both loops in AplicarCorrecaoRTK_Ntrip check it, and
        /// AtualizarCoordenadasGPS copies it into each reading as Ntrip_ativado.
        /// </summary>
        public static bool CorrecaoRTK_Ntrip = false;
        /// <summary>
        /// Starts at MinValue, so with NTRIP enabled the first AtualizarCoordenadasGPS call finds
        /// corrections overdue, unless bytes were already written, and schedules a reconnect.
        /// </summary>
        public static DateTime UltimoEnvioCorrecaoRTK = DateTime.MinValue;

        /// <summary>
        /// Built once from the equipment's frontal and lateral offsets; ProcessarGNGGA uses it to
        /// shift the antenna position by the current heading once an ENU origin is set.
        /// </summary>
        public static GeoLeverArm LeverArm = new GeoLeverArm(LanveVio.Models.VariaveisEquipamento.LeverArmFrontal, LanveVio.Models.VariaveisEquipamento.LeverArmLateral, false,false);

        /// <summary>
        /// Holds the unterminated tail of serial data between DataReceived events, so a sentence
        /// split across two reads is parsed only once it is complete.
        /// </summary>
        private static StringBuilder _buffer = new StringBuilder();
        /// <summary>
        /// Parsers that first replace '.' with ',' parse with this format, which reads ',' as the
        /// decimal point whatever the machine culture is.
        /// </summary>
        private static readonly NumberFormatInfo _formatoDecimalVirgula = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

        /// <summary>
        /// The getter has a side effect: a port that exists but is closed is reopened here, and a
        /// failed open discards the port (PortaGPS becomes null), so later reads return false until
        /// AtualizarPortaCOM supplies a new one.
        /// </summary>
        public static bool Iniciado
        {
            get
            {
                if( PortaGPS != null && !PortaGPS.IsOpen)
                {
                    try
                    {
                        PortaGPS.Open();
                    }
                    catch
                    {
                        PortaGPS = null;
                    }
                }
                return PortaGPS != null && PortaGPS.IsOpen;
            }
        }

        /// <summary>
        /// Copies name and baud rate from the caller's port onto the single PortaGPS instance
        /// (created on the first call, closed and reused after), then closes the caller's port so
        /// the name is free for PortaGPS to open.
        /// </summary>
        public static void AtualizarPortaCOM(SerialPort Porta)
        {
            if (PortaGPS == null)
            {
                PortaGPS = new SerialPort();
            }
            else
            {
                if (PortaGPS.IsOpen)
                {
                    PortaGPS.Close();
                }
            }
            PortaGPS.BaudRate = Porta.BaudRate;
            PortaGPS.PortName = Porta.PortName;
            // Two-second timeouts apply to the blocking calls on this port, including the
            // configuration and correction writes done elsewhere in this class.
            PortaGPS.ReadTimeout = 2000;
            PortaGPS.WriteTimeout = 2000;
            // Removing before adding keeps exactly one subscription however many times the port is
            // reconfigured; removing a handler that was never added has no effect.
            PortaGPS.DataReceived -= new SerialDataReceivedEventHandler(PortaGPS_DataReceived);
            PortaGPS.DataReceived += new SerialDataReceivedEventHandler(PortaGPS_DataReceived);
            Porta.Close();

            // Reading Iniciado is what opens the port here; device registration, configuration and
            // NTRIP only start if that open succeeds.
            if (Iniciado)
            {
                DefinirDispositivo();
                // Not awaited: the 14 commands with 1 s gaps after a 2 s pause take about 16 s,
                // and incoming sentences keep being parsed meanwhile.
                Task.Run(async () => await ConfigurarModulo());

                // NTRIP starts from here only on non-AgroMonitor builds with the switch already
                // on; if the switch is turned on later, the watchdog in AtualizarCoordenadasGPS
                // starts the loop.
                if (!Variaveis.IsAgroMonitor && CorrecaoRTK_Ntrip)
                {
                    Task.Run(async () => await AplicarCorrecaoRTK_Ntrip());
                }
            }
        }

        /// <summary>
        /// Adds the GPS entry, keyed by the port name with version "1", to
        /// SerialService.DispositivosMapeados; Iniciado is read again first, which may reopen the
        /// port.
        /// </summary>
        private static void DefinirDispositivo()
        {
            if (GPSService.Iniciado)
                SerialService.DispositivosMapeados.Add(new LanveVio.Models.DispositivoDetalhesModel() { Dispositivo = LanveVio.Models.Enums.T_Code.Gps, Endereco = GPSService.PortaGPS.PortName, Versao = "1" });
        }

        /// <summary>
        /// The receiver is always set up as a rover with fixed arguments: NMEA output on com3,
        /// entrada port com2, antenna baseline 130 with tolerance 5.
        /// </summary>
        public static async Task ConfigurarModulo()
        {
            Console.WriteLine("Iniciando configuração do módulo GPS...");

            // Sempre rover no Lanvevio (definições fixas)
            await ConfigurarModuloRover("com3", "com2", 130, 5);
        }

        /// <summary>
        /// Sends a fixed command script to the receiver, one ASCII line at a time; ConfigurarModulo
        /// overrides the default arguments.
        /// </summary>
        private static async Task ConfigurarModuloRover(string porta_usb = "com3", string porta_entrada = "com2", int comprimento_antena = 100, int tolerancia_antena = 5)
        {
            // Output period in seconds with one decimal: 5 Hz gives 1/5 = "0.2", 3 Hz gives 0.333
            // rounded to "0.3"; the Replace keeps '.' on machines whose culture writes ','.
            string freq = (1.0 / TaxaAmostragemHz).ToString("0.0").Replace(",", ".");
            string[] comandos = {
                // Velocidade padrão dos canais seriais
                "config com1 115200\r\n",    // USB para PC
                $"config {porta_usb} 115200\r\n",
                $"config {porta_entrada} 115200\r\n",

                // Desativa mensagens não utilizadas
                "unlog com1\r\n",
                "unlog com2\r\n",
                "unlog com3\r\n",

                // Modo Rover UAV (para aplicações aéreas ou dinâmicas)
                "mode rover uav\r\n",

                // Desativa repetição da posição mais longa que 60 segundos
                $"config rtk timeout {rtk_timeout}\r\n",
                $"config dgps timeout 60\r\n",

                // Heading com comprimento fixo da linha de base entre as antenas
                "config heading fixlength\r\n",
                $"config heading length {comprimento_antena} {tolerancia_antena}\r\n",
            
                // Exporta a posição como NMEA pelo canal USB na taxa de amostragem
                $"gngga {porta_usb} {freq}\r\n",

                // Exporta o Heading verdadeiro como NMEA na taxa de amostragem
                $"gpths {porta_usb} {freq}\r\n",

                // Salva as configurações na memória não volátil
                "saveconfig\r\n"
            };

            await Task.Delay(2000); // Espera estabilização antes de enviar comandos

            // Each command goes out as ASCII bytes followed by a 1 s wait; with PortaGPS null the
            // ?. operator skips the write and the wait still happens.
            foreach (var comando in comandos)
            {
                byte[] bytesComando = System.Text.Encoding.ASCII.GetBytes(comando);
                PortaGPS?.Write(bytesComando, 0, bytesComando.Length);
                await Task.Delay(1000);
            }
        }


        /// <summary>
        /// Base-station script: fixes its own position for tempo_fixacao under the given base ID,
        /// then emits RTCM 1006, 1033 and four MSM4 messages on porta_saida with periods 10, 30 and
        /// 1, plus GGA on the USB port.
        /// </summary>
        private static async Task ConfigurarModuloBase(string porta_usb = "com3", string porta_saida = "com2", int tempo_fixacao = 60)
        {
            string base_id = "957";
            string distancia_min = "0";

            string[] comandos =
            {
                // Portas
                $"config {porta_usb} 115200\r\n",
                $"config {porta_saida} 115200\r\n",

                // Desativa logs indesejados
                "unlog com1\r\n",
                "unlog com2\r\n",
                "unlog com3\r\n",

                // Modo base estacionária
                $"mode base {base_id} time {tempo_fixacao} {distancia_min}\r\n",

                // RTCM bruto e compatível com NTRIP
                "RTCM1006 " + porta_saida + " 10\r\n",
                "RTCM1033 " + porta_saida + " 30\r\n",
                "RTCM1074 " + porta_saida + " 1\r\n",    // GPS MSM4
                "RTCM1124 " + porta_saida + " 1\r\n",    // Beidou MSM4
                "RTCM1094 " + porta_saida + " 1\r\n",    // Galileo MSM4
                "RTCM1084 " + porta_saida + " 1\r\n",    // GLONASS MSM4

                // NMEA apenas para controle inicial (USB)
                $"gngga {porta_usb} 1\r\n",

                // Salvar tudo
                "saveconfig\r\n"
            };

            await Task.Delay(2000); // Espera estabilização

            // Half-second gaps here, against 1 s between commands in the rover script.
            foreach (var cmd in comandos)
            {
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(cmd);
                PortaGPS.Write(bytes, 0, bytes.Length);
                await Task.Delay(500); // Espera entre comandos
            }
        }





        /// <summary>
        /// Runs on the serial port's event thread for every chunk of received text; chunks are not
        /// aligned to sentence boundaries.
        /// </summary>
        private static void PortaGPS_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                if (!PortaGPS.IsOpen)
                    return;

                // ReadExisting returns whatever is buffered, possibly half a sentence, so it is
                // appended to the tail kept from the previous event before splitting.
                string newData = PortaGPS.ReadExisting();
                _buffer.Append(newData);

                // Everything before the last '\n' is complete: the buffer "$GNGGA,...*47\r\n$GNT"
                // splits into the full sentence (its '\r' removed by Trim) and "$GNT", which is
                // held back.
                string[] sentences = _buffer.ToString().Split('\n');

                for (int i = 0; i < sentences.Length - 1; i++)
                {
                    string s = sentences[i].Trim();
                    if (s.Length > 0)
                    {
                        // Per-sentence try, so a malformed line (for example one with too few
                        // fields) is logged and the remaining lines of the chunk are still parsed.
                        try
                        {
                            ProcessarDadosNMEA(s);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Erro ao processar sentença NMEA: " + ex.Message);
                        }
                    }
                }
                // Split always returns at least one element, so this branch always runs; when the
                // chunk ended with '\n' the kept tail is an empty string.
                if(sentences.Length > 0)
                {
                    // Mantém a última sentença incompleta no buffer
                    _buffer.Clear();
                    _buffer.Append(sentences[sentences.Length - 1]);
                }

                // One log entry per event, not per sentence: a clone of the state after all lines
                // of the chunk, stamped with the current time.
                GPSModel ultimaLeitura = UltimaLeitura.Clone();
                ultimaLeitura.Momento = DateTime.Now;

                GPSService.Logs.Add(JsonConvert.SerializeObject(ultimaLeitura));
                VariaveisOperacao.RegistrarLogDispositivo(GPSService.Logs, T_Code.Gps);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao processar dados da porta serial: " + ex.Message);
            }
        }


        /// <summary>
        /// From PortaGPS_DataReceived it gets one trimmed line, so the split on '\n' yields a
        /// single element; besides dispatching, it stamps when the receiver last answered.
        /// </summary>
        private static void ProcessarDadosNMEA(string nmeaData)
        {
            DateTime timestamp = DateTime.Now;
            string[] sentencas = nmeaData.Split('\n');
            foreach (var sentenca in sentencas)
            {
                if (string.IsNullOrWhiteSpace(sentenca)) continue;

                string s = sentenca.Trim();

                // Agrupar por prefixo geral GP/GN/GL/GA/GB
                if (s.StartsWith("$GPGGA"))
                {
                    // GPS-only GGA uses the simpler parser, which sets no fix quality and applies
                    // no lever arm; both GGA paths then run the full update pipeline.
                    ProcessarGPGGA(s);
                    AtualizarCoordenadasGPS();
                }
                else if (s.StartsWith("$GNGGA") || s.StartsWith("$GLGGA"))
                {
                    ProcessarGNGGA(s);
                    AtualizarCoordenadasGPS();
                }
                else if (s.StartsWith("$GNRMC"))
                {
                    // $GNRMC goes to the short parser that keeps only magnetic variation; RMC from
                    // other talkers reaches ProcessarGxRMC through the fallback below.
                    ProcessarGNRMC(s);
                }
                else if (s.StartsWith("$GNVTG") || s.StartsWith("$GPVTG"))
                {
                    // VTG from GN and GP talkers supplies true course and speed in km/h.
                    ProcessarGNVTG(s);
                }
                else if (s.StartsWith("$GPGSV") || s.StartsWith("$GLGSV") || s.StartsWith("$GBGSV") || s.StartsWith("$GAGSV"))
                {
                    // Satellites in view are grouped per two-letter talker (GP, GL, GB, GA); the
                    // GN talker is not listed and falls through to the unknown-sentence log.
                    ProcessarGSV(s);
                }
                else if (s.StartsWith("$GNTHS") || s.StartsWith("$GPTHS") || s.StartsWith("$GATHS"))
                {
                    // True-heading sentences from GN, GP and GA talkers update OrientacaoReal.
                    ProcessarGNTHS(s);
                }
                else
                {
                    // Ignora sentenças GLL
                    if (s.Length > 6 && s[3] == 'G' && s[4] == 'L' && s[5] == 'L') continue;

                    // GPGSA = 7 chars: $GP GSA — posição 3 é 'G', 4 é 'S', 5 é 'A'
                    if (s.Length > 6 && s[3] == 'G' && s[4] == 'S' && s[5] == 'A')
                    {
                        // Characters 3 to 5 are the sentence type after '$' and the two-letter
                        // talker, so GSA from any talker, such as $GLGSA, lands here.
                        ProcessarGxGSA(s);
                    }
                    // GPRMC = GP RMC — posição 3 é 'R', 4 é 'M', 5 é 'C'
                    else if (s.Length > 6 && s[3] == 'R' && s[4] == 'M' && s[5] == 'C')
                    {
                        ProcessarGxRMC(s);
                    }
                    else
                    {
                        // Anything unmatched, including GN-talker GSV, is only written to the
                        // console.
                        Console.WriteLine("Sentença desconhecida: " + s);
                    }
                }
            }
            // The previous answer time is shifted first, so
            // PenultimaLeitura.UltimoComandoRespondido holds the time of the line before this one.
            PenultimaLeitura.UltimoComandoRespondido = UltimaLeitura.UltimoComandoRespondido;
            UltimaLeitura.UltimoComandoRespondido = timestamp;
        }
        /// <summary>
        /// Handles $GPGGA only; fields 2 to 9 are indexed directly, so a sentence with fewer than
        /// ten fields throws and is reported by the caller's per-sentence catch.
        /// </summary>
        private static void ProcessarGPGGA(string sentenca)
        {
            var partes = sentenca.Split(',');


            // The fields overwritten below are copied first, so PenultimaLeitura holds the
            // previous GGA position.
            PenultimaLeitura.Momento = UltimaLeitura.Momento;
            PenultimaLeitura.TimestampPos = UltimaLeitura.TimestampPos.Clone();
            PenultimaLeitura.Latitude = UltimaLeitura.Latitude;
            PenultimaLeitura.Longitude = UltimaLeitura.Longitude;
            PenultimaLeitura.Altitude = UltimaLeitura.Altitude;
            PenultimaLeitura.PrecisaoHorizontal = UltimaLeitura.PrecisaoHorizontal;
            PenultimaLeitura.DataHora = UltimaLeitura.DataHora;
            PenultimaLeitura.NumeroSatelites = UltimaLeitura.NumeroSatelites;

            // Monotonic seconds from Stopwatch, unaffected by changes to the wall clock.
            UltimaLeitura.TimestampPos.valor = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
            UltimaLeitura.Momento = DateTime.Now;

            // LATITUDE
            if (partes[2] != "" && partes[3] != "")
            {// Latitude vinda como DDMM.MMMMM
                // An empty latitude or hemisphere leaves the previous latitude in place instead of
                // zeroing it; longitude below behaves the same way.
                UltimaLeitura.Latitude = GPSUtils.ConvertToDecimalDegrees(partes[2], partes[3], 2); 
            }

            // LONGITUDE
            if (partes[4] != "" && partes[5] != "")
            {// Longitude vinda como DDDMM.MMMMM
                UltimaLeitura.Longitude = GPSUtils.ConvertToDecimalDegrees(partes[4], partes[5], 3);
            }

            // Número de satélites
            UltimaLeitura.NumeroSatelites = int.TryParse(partes[7], out int numSatelites) ? numSatelites : 0;

            //HDOP
            UltimaLeitura.PrecisaoHorizontal = double.TryParse(partes[8], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double hDOP) ? hDOP : 0.0;

            // Altitude (elemento 9)
            UltimaLeitura.Altitude = double.TryParse(partes[9], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double altitude) ? altitude : 0.0;

        }

        /// <summary>
        /// Full GGA parser for GN and GL talkers: missing trailing fields get defaults, the values
        /// replace UltimaLeitura's position block and, once an RTK fixed solution has been seen,
        /// the position is shifted by the lever arm.
        /// </summary>
        private static void ProcessarGNGGA(string sentenca)
        {
            var ci = System.Globalization.CultureInfo.InvariantCulture;

            var parts = sentenca.Split(',');

            // Defaults apply only when a field is absent; an empty field is passed on as empty, so
            // an empty HDOP becomes 0 through TryParse instead of the 99.9 fallback.
            string time = parts.Length > 1 ? parts[1] : "";
            string latStr = parts.Length > 2 ? parts[2] : "";
            string latDir = parts.Length > 3 ? parts[3] : "";
            string lonStr = parts.Length > 4 ? parts[4] : "";
            string lonDir = parts.Length > 5 ? parts[5] : "";
            string fixToken = parts.Length > 6 ? parts[6] : "0";
            string numSatToken = parts.Length > 7 ? parts[7] : "0";
            string hdopToken = parts.Length > 8 ? parts[8] : "99.9"; // fallback
            string altMslToken = parts.Length > 9 ? parts[9] : "0";
            string geoidSepToken = parts.Length > 11 ? parts[11] : "0";
            string correctionAgeToken = parts.Length > 13 ? parts[13] : "";
            string baseIdToken = parts.Length > 14 ? parts[14] : "";

            // 1) Latitude de NMEA (ddmm.mmmm,N/S) -> decimal
            double latDeg = 0.0;
            // Two degree digits, then minutes: "2300.5000","S" gives 23 + 0.5/60 = 23.008333,
            // negated to -23.008333; a malformed value makes double.Parse throw and the whole
            // sentence is dropped.
            if (!string.IsNullOrEmpty(latStr))
            {
                double latVal = double.Parse(latStr.Substring(0, 2), ci);
                double latMin = double.Parse(latStr.Substring(2), ci);
                latDeg = latVal + (latMin / 60.0);
                if (latDir.Equals("S", StringComparison.OrdinalIgnoreCase)) latDeg *= -1;
            }

            // 2) Longitude de NMEA (dddmm.mmmm,E/W) -> decimal
            double lonDeg = 0.0;
            // Three degree digits: "04730.0000","W" gives 47 + 30/60 = 47.5, negated to -47.5.
            if (!string.IsNullOrEmpty(lonStr))
            {
                double lonVal = double.Parse(lonStr.Substring(0, 3), ci);
                double lonMin = double.Parse(lonStr.Substring(3), ci);
                lonDeg = lonVal + (lonMin / 60.0);
                if (lonDir.Equals("W", StringComparison.OrdinalIgnoreCase)) lonDeg *= -1;
            }

            // 3) Ondulação geoidal e altitude elipsoidal
            double UndulationGeoidal = 0.0;
            double.TryParse(geoidSepToken.ToString(), NumberStyles.Float, ci, out UndulationGeoidal);
            double.TryParse(altMslToken.ToString(), NumberStyles.Float, ci, out double alturaMSL);

            // Ellipsoidal height is MSL height plus geoid separation, e.g. 800.0 + (-5.5) = 794.5;
            // a part that fails to parse counts as 0.
            double altElipsoidal = UndulationGeoidal + alturaMSL;

            // 4) HDOP
            double.TryParse(hdopToken, NumberStyles.Float, ci, out double hdopValue);

            // 5) Número de satélites
            int.TryParse(numSatToken, out int numSat);

            // 6) Fix quality
            int.TryParse(fixToken, out int fixQuality);

            // 7) Idade da correção
            double idadeCorrecao = -1;
            // Stays -1 when the age field is blank; a non-blank value that fails to parse is set
            // to 0 by TryParse, which AtualizaDadosRedis then reports as a valid RTK age.
            if (!string.IsNullOrWhiteSpace(correctionAgeToken))
                double.TryParse(correctionAgeToken, NumberStyles.Float, ci, out idadeCorrecao);

            // Every field written below is copied first, so PenultimaLeitura holds the previous
            // GGA state, including the raw antenna coordinates in LatitudeAnt and LongitudeAnt.
            PenultimaLeitura.TimestampPos = UltimaLeitura.TimestampPos.Clone();
            PenultimaLeitura.Momento = UltimaLeitura.Momento;
            PenultimaLeitura.LatitudeAnt = UltimaLeitura.LatitudeAnt;
            PenultimaLeitura.Latitude = UltimaLeitura.Latitude;
            PenultimaLeitura.LongitudeAnt = UltimaLeitura.LongitudeAnt;
            PenultimaLeitura.Longitude = UltimaLeitura.Longitude;
            PenultimaLeitura.Altitude = UltimaLeitura.Altitude;
            PenultimaLeitura.AltitudeElipsoidal = UltimaLeitura.AltitudeElipsoidal;
            PenultimaLeitura.PrecisaoHorizontal = UltimaLeitura.PrecisaoHorizontal;
            PenultimaLeitura.NumeroSatelites = UltimaLeitura.NumeroSatelites;
            PenultimaLeitura.QualidadeFix = UltimaLeitura.QualidadeFix;
            PenultimaLeitura.DataHora = UltimaLeitura.DataHora;
            PenultimaLeitura.IdadeCorrecao = UltimaLeitura.IdadeCorrecao;
            PenultimaLeitura.BaseID = UltimaLeitura.BaseID;


            UltimaLeitura.TimestampPos.valor = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
            UltimaLeitura.Momento = DateTime.Now;
            // The Ant fields keep the raw antenna position; Latitude and Longitude may be replaced
            // by the lever-arm result further down.
            UltimaLeitura.LatitudeAnt = latDeg;
            UltimaLeitura.Latitude = latDeg;
            UltimaLeitura.LongitudeAnt = lonDeg;
            UltimaLeitura.Longitude = lonDeg;
            UltimaLeitura.Altitude = alturaMSL;
            UltimaLeitura.AltitudeElipsoidal = altElipsoidal;
            UltimaLeitura.PrecisaoHorizontal = hdopValue;
            UltimaLeitura.NumeroSatelites = numSat;
            // The GGA fix-quality number is cast straight to the enum, so the enum's numeric
            // values are read as the GGA quality codes.
            UltimaLeitura.QualidadeFix = (TiposCorrecaoGPS)fixQuality;
            UltimaLeitura.IdadeCorrecao = idadeCorrecao;
            UltimaLeitura.BaseID = baseIdToken;

            // hhmmss.sss no GGA => DateTime
            // Formato: hhmmss.sss
            if (!string.IsNullOrEmpty(time) && time.Length >= 6)
            {
                // "123456.78" gives 12 h 34 min, 56 s and 780 ms; the date comes from the system's
                // UTC date, not the sentence, so a fix near UTC midnight can land on the
                // neighbouring day when the two clocks disagree.
                int hh = int.Parse(time.Substring(0, 2), ci);
                int mm = int.Parse(time.Substring(2, 2), ci);
                string sss = time.Substring(4); // "00.000"
                double sec = double.Parse(sss, ci);
                TimeSpan tsGPS = new TimeSpan(0, hh, mm, (int)Math.Floor(sec), (int)Math.Round((sec - Math.Floor(sec)) * 1000));

                var nowU = DateTime.UtcNow.Date;
                UltimaLeitura.DataHora = nowU.Add(tsGPS).ToLocalTime();
            }

            // The ENU origin latches on the first RTK fixed solution and is not cleared anywhere
            // in this class; from then on every GGA position is shifted by the lever arm using the
            // last stored heading from THS.
            if(!UltimaLeitura.EnuOriginSet && UltimaLeitura.QualidadeFix == TiposCorrecaoGPS.RTKFixo)
            {
                UltimaLeitura.Lat0 = latDeg;
                UltimaLeitura.Lon0 = lonDeg;
                UltimaLeitura.EnuOriginSet = true;
            }

            if(UltimaLeitura.EnuOriginSet)
            {
                var (lat, lon) = LeverArm.FixLeverArmLatLon_Fast( latDeg, lonDeg, UltimaLeitura.OrientacaoReal);
                UltimaLeitura.Latitude = lat;
                UltimaLeitura.Longitude = lon;
            }
        }

        /// <summary>
        /// Only magnetic variation is stored from $GNRMC; the other fields are parsed into locals
        /// only, the E/W sign of the variation is not applied here, and fewer than 11 fields make
        /// the indexing throw.
        /// </summary>
        private static void ProcessarGNRMC(string sentenca)
        {
            var partes = sentenca.Split(',');
            //Latitude e Logitude são ignorados por serem processados pelo GPGGA
            string UTC = partes[1].Replace(".", ",");
            string Validade = partes[2].Replace(".", ",");
            string latitude = partes[3].Replace(".", ",");
            string latHemisferio = partes[4].Replace(".", ",");
            string longitude = partes[5].Replace(".", ",");
            string lonHemisferio = partes[6].Replace(".", ",");
            string velocidade_nos = partes[7].Replace(".", ",");
            string Azimute = partes[8].Replace(".", ",");
            string Data = partes[9].Replace(".", ",");
            string VariacaoMagnetica = partes[10].Replace(".", ",");
            // Parsed with a comma as decimal separator; if that fails the variation is set to 0.
            double.TryParse(VariacaoMagnetica, NumberStyles.Float, _formatoDecimalVirgula, out double VariacaoMagneticaCoversao);

            // Momento moves forward for every sentence type, so it records when the last sentence
            // of any kind was parsed.
            PenultimaLeitura.Momento = UltimaLeitura.Momento;
            PenultimaLeitura.VariacaoMagnetica = UltimaLeitura.VariacaoMagnetica;

            UltimaLeitura.Momento = DateTime.Now;
            UltimaLeitura.VariacaoMagnetica = VariacaoMagneticaCoversao;

        }


        /// <summary>
        /// Fields 1 and 7 are true course in degrees and speed in km/h; at least eight fields are
        /// needed or the indexing throws.
        /// </summary>
        private static void ProcessarGNVTG(string sentenca)
        {
            var partes = sentenca.Split(',');
            string cursoVerdadeiroStr = partes[1].Replace(".", ","); ;
            string status = partes[2].Replace(".", ",");
            string cursoMagneticoStr = partes[5].Replace(".", ",");
            string velKmh = partes[7].Replace(".", ",");

            PenultimaLeitura.Momento = UltimaLeitura.Momento;
            PenultimaLeitura.CursoVerdadeiro = UltimaLeitura.CursoVerdadeiro;
            PenultimaLeitura.Velocidade = UltimaLeitura.Velocidade;

            UltimaLeitura.Momento = DateTime.Now;
            // '.' was already swapped for ',', so parsing uses a comma as decimal separator; if
            // parsing fails the value is 0.
            double.TryParse(cursoVerdadeiroStr, NumberStyles.Float, _formatoDecimalVirgula, out double cursoVerdadeiro);
            UltimaLeitura.CursoVerdadeiro = cursoVerdadeiro;
            double.TryParse(velKmh, NumberStyles.Float, _formatoDecimalVirgula, out double velocidadeKmh);
            // Velocidade is in km/h when set here and in knots when set by ProcessarGxRMC,
            // depending on which sentence arrived last.
            UltimaLeitura.Velocidade = velocidadeKmh;
        }

        /// <summary>
        /// Builds UltimaLeitura.SatelitesEmVista as a two-level index: one entry per talker
        /// (characters 1-2, e.g. "GP"), and under it one entry per sentence number holding that
        /// sentence's satellites.
        /// </summary>
        private static void ProcessarGSV(string sentenca)
        {
            var partes = sentenca.Split(',');
            string tipoSistema = sentenca.Substring(1,2);
            string TotalSentencas = partes[1];
            string SentencaAtual = partes[2];
            string SatelitesEmVista = partes[3];

            int.TryParse(SentencaAtual, out int sentAtual);
            int.TryParse(TotalSentencas, out int sentTotal);
            int.TryParse(SatelitesEmVista, out int quantidadeSatelites);

            PenultimaLeitura.Momento = UltimaLeitura.Momento;
            // A new list with the same elements, so systems added to UltimaLeitura afterwards do
            // not appear in PenultimaLeitura's list.
            PenultimaLeitura.SatelitesEmVista = new List<GPSSatelitesEmVistaModel>(UltimaLeitura.SatelitesEmVista);

            UltimaLeitura.Momento = DateTime.Now;

            // System and sentence entries are created the first time they are seen and then kept;
            // the total-sentence and in-view counts come from that first occurrence only.
            if (!UltimaLeitura.SatelitesEmVista.Any(x=>x.TipoSistema == tipoSistema))
            {
                UltimaLeitura.SatelitesEmVista.Add(new GPSSatelitesEmVistaModel()
                {
                    TipoSistema = tipoSistema,
                    Sentencas = new List<GPSSatelitesEmVistaSentencaModel>()
                });
            }
            

            var sistemaSatelites = UltimaLeitura.SatelitesEmVista.First(x => x.TipoSistema == tipoSistema);
           
            if (!sistemaSatelites.Sentencas.Any(x=>x.SentencaAtual==sentAtual))
            {
                sistemaSatelites.Sentencas.Add(new GPSSatelitesEmVistaSentencaModel()
                {
                    SentencaAtual = sentAtual,
                    SentencasTotal = sentTotal,
                    QuantidadeSatelites = quantidadeSatelites,
                    Dados = new List<GPSSatelitesEmVistaDadosModel>()
                });
            }
            var satelites = sistemaSatelites.Sentencas.First(x => x.SentencaAtual == sentAtual);
            // The satellite data of a repeated sentence number replaces the earlier data instead
            // of accumulating.
            satelites.Dados = new List<GPSSatelitesEmVistaDadosModel>();
            // Itera de 4 em 4: PRN, Elevação, Azimute, SNR
            for (int i = 4; i < partes.Length; i += 4)
            {
                // Fields come in groups of four from index 4: a sentence with four satellites has
                // 20 fields (indexes 0-19) and fills groups at 4, 8, 12 and 16; an incomplete
                // trailing group is dropped.
                if (i + 3 < partes.Length) // Garante que todos os valores existem
                {
                    string prn = partes[i].Replace(".", ",");
                    string elevacao = partes[i + 1].Replace(".", ",");
                    string azimute = partes[i + 2].Replace(".", ",");
                    string snr = partes[i + 3].Replace(".", ",");

                    // Converte para número, tentando interpreta-los e obter os números racionais, trasformando em 0,0 caso não seja possivel
                    double.TryParse(elevacao, NumberStyles.Float, _formatoDecimalVirgula, out double elevacaoDouble);
                    double.TryParse(azimute, NumberStyles.Float, _formatoDecimalVirgula, out double azimuteDouble);
                    double.TryParse(snr, NumberStyles.Float, _formatoDecimalVirgula, out double snrDouble);

                    satelites.Dados.Add(new GPSSatelitesEmVistaDadosModel()
                    {
                        PRN = prn,
                        Elevacao = elevacaoDouble,
                        Azimute = azimuteDouble,
                        QualidadeSinal = snrDouble
                    });
                }
            }
        }

        /// <summary>
        /// Parses a line such as "$GNTHS,123.45,A*hh": field 1 is the heading and field 2 the
        /// indicator before '*'.
        /// </summary>
        private static void ProcessarGNTHS(string sentenca)
        {
            // Remover prefixo '$'
            string dados = sentenca.TrimStart('$');

            // Separar os campos
            string[] campos = dados.Split(',');

            // Fewer than two fields means there is no heading field at all.
            if (campos.Length < 2)
            {
                Console.WriteLine("Sentença incompleta.");
                return;
            }

            // Valor do heading
            if(campos.Length > 2)
                if (string.IsNullOrEmpty(campos[1]))
                    return; // Retorna se não houver heading
            // Everything from parsing to the state update sits inside this try, so any failure
            // leaves the stored orientation and its timestamp untouched.
            try
            {
                
                // Parsing uses the invariant culture, so '.' is read as the decimal separator.
                double headingValue = double.Parse(campos[1], NumberStyles.Float, CultureInfo.InvariantCulture);

                // Indicador: separar '*' caso esteja junto
                string indicadorCampo = campos[2].Split('*')[0];
                // Expects the '*' checksum attached to field 2; without it this index throws and
                // the sentence is skipped through the catch below.
                string indicador = campos[2].Split('*')[1];

                // TimestampOri tracks orientation updates apart from TimestampPos, so heading and
                // position rates are reported separately.
                PenultimaLeitura.TimestampOri = UltimaLeitura.TimestampOri.Clone();
                PenultimaLeitura.Momento = UltimaLeitura.Momento;
                PenultimaLeitura.OrientacaoReal = UltimaLeitura.OrientacaoReal;
                PenultimaLeitura.TipoOrientacao = UltimaLeitura.TipoOrientacao;

                UltimaLeitura.TimestampOri.valor = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
                UltimaLeitura.Momento = DateTime.Now;
                // With InverterHeading, e.g. 10 degrees becomes 10 - 180 = -170 before
                // GPSUtils.NormalizarAngulo; the car angle is then derived again at once, without
                // waiting for the next position.
                UltimaLeitura.OrientacaoReal = InverterHeading ? GPSUtils.NormalizarAngulo(headingValue - 180) : headingValue;
                UltimaLeitura.TipoOrientacao = indicadorCampo;
                DefinirAnguloCarro();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao processar a sentença: " + ex.Message);
            }
        }

        // SENTENÇA $GNGLL 
        private static void ProcessarGNGLL(string sentenca)
        {
            // GLL parser: position is taken only when status is A and the mode is not N; time and
            // fix mode are updated regardless of validity, and the common update pipeline runs at
            // the end.
            var partes = sentenca.Split(',');
            // 1) Validar formato mínimo
            if (partes.Length < 7)
                return;

            // 2) Extrair campos principais
            string latStr = partes[1];  // Latitude em DDmm.mmmmm
            string NS = partes[2];  // N ou S
            string lonStr = partes[3];  // Longitude em DDDmm.mmmmm
            string EW = partes[4];  // E ou W
            string timeStr = partes[5];  // hhmmss.sss
            string statusStr = partes[6];  // A=válido, V=inválido
            // The mode indicator is the last field, so the '*' checksum is split off it.
            string qualStr = partes.Length > 7 ? partes[7].Split('*')[0] : "";

            bool ehValido = (statusStr == "A") && (qualStr != "N");

            // 3) Atualiza Latitude/Longitude se válido
            if (ehValido && !string.IsNullOrWhiteSpace(latStr) && !string.IsNullOrWhiteSpace(lonStr))
            {
                double latDeg = GPSUtils.DmmToDecimal(latStr, 2);
                double lonDeg = GPSUtils.DmmToDecimal(lonStr, 3);
                if (!double.IsInfinity(latDeg) && !double.IsNaN(latDeg) && !double.IsInfinity(lonDeg) && !double.IsNaN(lonDeg))
                {
                    if (NS == "S") latDeg = -latDeg;
                    if (EW == "W") lonDeg = -lonDeg;

                    PenultimaLeitura.Latitude = UltimaLeitura.Latitude;
                    PenultimaLeitura.Longitude = UltimaLeitura.Longitude;

                    UltimaLeitura.Latitude = latDeg;
                    UltimaLeitura.Longitude = lonDeg;
                }
            }

            // 4) Converte hhmmss.sss em DateTime (UTC->local)
            if (!string.IsNullOrEmpty(timeStr) && timeStr.Length >= 6)
            {
                string hh = timeStr.Substring(0, 2);
                string mm = timeStr.Substring(2, 2);
                string secs = timeStr.Substring(4);
                // "123456.00" becomes "12:34:56.00" and matches the first pattern, a value without
                // a fraction matches the second, and otherwise DataHora is left unchanged.
                if (TimeSpan.TryParseExact(hh + ":" + mm + ":" + secs, "hh\\:mm\\:ss\\.ff", CultureInfo.InvariantCulture, out TimeSpan tsGPS) ||
                    TimeSpan.TryParseExact(hh + ":" + mm + ":" + secs, "hh\\:mm\\:ss", CultureInfo.InvariantCulture, out tsGPS))
                {
                    UltimaLeitura.DataHora = DateTime.UtcNow.Date.Add(tsGPS).ToLocalTime();
                }
            }

            // 5) Modo de Qualidade RTK
            if(!string.IsNullOrEmpty(qualStr))
            {
                // Mode letters map to fix types; any letter not listed becomes SemCorrecao.
                if (qualStr == "R") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.RTKFixo;
                else if (qualStr == "F") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.RTKFlutuante;
                else if (qualStr == "D") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.DGPS;
                else if (qualStr == "E") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.DeadReckoing;
                else if (qualStr == "A") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.Autonomo;
                else if (qualStr == "N") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.SemCorrecao;
                else UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.SemCorrecao;
            }

            AtualizarCoordenadasGPS();
        }

        // SENTENÇAS $GNGSA $GPGSA $GLGSA
        private static void ProcessarGxGSA(string sentenca)
        {
            // Exemplo:
            // $GNGSA,A,3,04,05,...,PDOP,HDOP,VDOP*hh
            // [0] $GNGSA
            // [1] modo (A=auto, M=manual)
            // [2] fixDimension (1=no fix,2=2D,3=3D)
            // [3..14] PRNs (12 slots)
            // [15] PDOP
            // [16] HDOP
            // [17] VDOP*checksum

            var partes = sentenca.Split(',');
            // Fields 0 to 16 must exist (up to PDOP and HDOP); VDOP in field 17 is optional and
            // has its checksum removed.
            if (partes.Length < 17)
                return; // Estrutura incompleta

            string constellation = partes[1]; // "A", "M", etc.
            var fixDim = (TiposDimensaoCorrecaoGPS)GPSUtils.ParseInt(partes[2]);

            // Conta satélites usados no cálculo: PRN em partes[3..14]
            int usedCount = 0;
            // Non-blank PRN slots 3 to 14 are counted; because GGA overwrites NumeroSatelites on
            // each fix, the Math.Max below only lets GSA raise it, e.g. 18 from GGA and 9 from
            // GPGSA stays 18.
            for (int i = 3; i <= 14 && i < partes.Length; i++)
            {
                if (!string.IsNullOrWhiteSpace(partes[i]))
                    usedCount++;
            }

            // Lê PDOP, HDOP, VDOP
            double pdop = GPSUtils.ParseDouble(partes[15]);
            double hdop = GPSUtils.ParseDouble(partes[16]);
            double vdop = (partes.Length > 17)
                ? GPSUtils.ParseDouble(partes[17].Split('*')[0])
                : double.NaN;

            // HDOP, PDOP and VDOP keep their previous values when GPSUtils.ParseDouble yields NaN
            // or infinity.
            if (!double.IsInfinity(hdop) && !double.IsNaN(hdop))
                UltimaLeitura.PrecisaoHorizontal = hdop;

            // Como GSA pode repetir por constelação, pegue o maior nº de satélites
            if (usedCount > 0)
                UltimaLeitura.NumeroSatelites = Math.Max(UltimaLeitura.NumeroSatelites, usedCount);

            UltimaLeitura.PDOP = (!double.IsInfinity(pdop) && !double.IsNaN(pdop)) ? pdop : UltimaLeitura.PDOP;
            UltimaLeitura.VDOP = (!double.IsInfinity(vdop) && !double.IsNaN(vdop)) ? vdop : UltimaLeitura.VDOP;

            // Fix dimension is written from every GSA, so with several constellations the last
            // sentence's value wins.
            UltimaLeitura.FixDimensao = fixDim;

        }

        // SENTENÇAS $GNRMC $GPRMC $GLRMC
        private static void ProcessarGxRMC(string sentenca)
        {
            string sentencaInteira = sentenca;
            var partes = sentencaInteira.Split(',');
            // Needs at least 12 fields, up to the E/W of the magnetic variation; the mode
            // indicator in field 12 is optional.
            if (partes.Length < 12)
                return;

            string timeStr = partes[1];  // hhmmss.sss
            string status = partes[2]; // A=ativo, V=void
            string latStr = partes[3];  // ddmm.mmmmm
            string NS = partes[4];  // N/S
            string lonStr = partes[5];  // dddmm.mmmmm
            string EW = partes[6];  // E/W
            string spdStr = partes[7];  // Velocidade em nós
            string trackStr = partes[8];  // Rumo verdadeiro (graus)
            string dateStr = partes[9];  // ddmmyy
            string magnStr = partes[10]; // Variação magnética (graus)
            string magnEW = partes[11]; // E/W para variação magnética
            string modeStr = (partes.Length > 12) ? partes[12].Split('*')[0].Trim() : "";

            // When field 12 is empty, field 13 is read instead, with anything from '*' onward
            // removed.
            if (modeStr.Length == 0 && partes.Length > 13)
            {
                // Se modeStr está vazio, examine o 13º campo
                string extra = partes[13];
                int aster = extra.IndexOf('*');
                modeStr = (aster >= 0 ? extra.Substring(0, aster) : extra).Trim();
            }

            // Position is accepted only with status A and minimum lengths of 4 and 5 characters
            // (ddmm and dddmm); the other fields below are applied even when the status is not A.
            bool ehValido = (status == "A");

            ///////////////////////////////////////////////////
            // 1) Converter Latitude 
            if (ehValido && !string.IsNullOrWhiteSpace(latStr) && !string.IsNullOrWhiteSpace(lonStr))
            {
                if (latStr.Length >= 4 && lonStr.Length >= 5)
                {
                    double latDeg = GPSUtils.DmmToDecimal(latStr, 2);
                    double lonDeg = GPSUtils.DmmToDecimal(lonStr, 3);

                    if (!double.IsNaN(latDeg) && !double.IsInfinity(latDeg) &&
                        !double.IsNaN(lonDeg) && !double.IsInfinity(lonDeg))
                    {
                        if (NS == "S") latDeg = -latDeg;
                        if (EW == "W") lonDeg = -lonDeg;

                        PenultimaLeitura.Latitude = UltimaLeitura.Latitude;
                        PenultimaLeitura.Longitude = UltimaLeitura.Longitude;

                        UltimaLeitura.Latitude = latDeg;
                        UltimaLeitura.Longitude = lonDeg;
                    }
                }
            }

            // 2) Velocidade em nós
            if (double.TryParse(spdStr, NumberStyles.Float, CultureInfo.InvariantCulture, out double spd))
            {
                // Speed is stored in knots, unconverted.
                UltimaLeitura.Velocidade = spd;
            }

            // 3) Converter Azimute
            if (double.TryParse(trackStr, NumberStyles.Float, CultureInfo.InvariantCulture, out double headTrue))
                UltimaLeitura.CursoVerdadeiro = headTrue;

            // 4) Converter data e hora
            DateTime? dtAtualizado = null;
            // Whole seconds only, the fraction after the sixth time character is ignored; a
            // two-digit year yy becomes 2000 + yy.
            if (!string.IsNullOrEmpty(timeStr) && timeStr.Length >= 6 && !string.IsNullOrEmpty(dateStr) && dateStr.Length == 6)
            {
                // hora
                string hh = timeStr.Substring(0, 2);
                string mm = timeStr.Substring(2, 2);
                string ss = timeStr.Substring(4, 2);
                // data
                string dd = dateStr.Substring(0, 2);
                string mo = dateStr.Substring(2, 2);
                string yy = dateStr.Substring(4, 2);

                // Converta yy para yyyy (por ex. "25" => 2025)
                int fullYear = 2000 + int.Parse(yy, CultureInfo.InvariantCulture);

                if (int.TryParse(dd, out int dayVal)
                 && int.TryParse(mo, out int moVal)
                 && int.TryParse(hh, out int hVal)
                 && int.TryParse(mm, out int miVal)
                 && int.TryParse(ss, out int sVal))
                {
                    try
                    {
                        // An impossible date such as month 13 throws in the constructor and is
                        // swallowed, leaving DataHora unchanged.
                        dtAtualizado = new DateTime(fullYear, moVal, dayVal, hVal, miVal, sVal, DateTimeKind.Utc);
                    }
                    catch { /* ignora erro */ }
                }
            }
            if (dtAtualizado.HasValue)
            {
                UltimaLeitura.DataHora = dtAtualizado.Value.ToLocalTime();
            }

            // 5) Converter variação magnética
            if(double.TryParse(magnStr, NumberStyles.Float, CultureInfo.InvariantCulture, out double magnVal))
            {
                // Aplicar para W negativo
                if (magnEW == "W")
                    magnVal = -magnVal;
                // West variation is stored as negative: "3.1","W" becomes -3.1.
                UltimaLeitura.VariacaoMagnetica = magnVal;
            }

            // 6) Caso haja modeStr (NMEA 2.3 / 4.1), converter Qualidade da solução
            if (!string.IsNullOrEmpty(modeStr))
            {
                // R = RTK fixed, F = RTK float, D = DGPS, E=DR, A=autonomo, N=no fix
                if (modeStr == "R") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.RTKFixo;
                else if (modeStr == "F") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.RTKFlutuante;
                else if (modeStr == "D") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.DGPS;
                else if (modeStr == "E") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.DeadReckoing;
                else if (modeStr == "A") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.Autonomo;
                else if (modeStr == "N") UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.SemCorrecao;
                else UltimaLeitura.QualidadeFix = TiposCorrecaoGPS.SemCorrecao;
            }

            // Unlike ProcessarGNRMC, this runs the update pipeline, so RMC from GP or GL talkers
            // adds a new window entry.
            AtualizarCoordenadasGPS();
        }

        /// <summary>
        /// Long-running correction loop: connects to the caster, checks the first response line,
        /// then streams every received byte into the GPS port until disabled, offline or superseded
        /// by a newer generation.
        /// </summary>
        private static async Task AplicarCorrecaoRTK_Ntrip()
        {
            // Returns without doing anything when the port is not open, a loop is already marked
            // running, or there is no internet.
            if (!Iniciado || LoopRTK_Ntrip || !APIService.HasInternet)
                return;

            LoopRTK_Ntrip = true;
            // Captured generation: AtualizarCoordenadasGPS increments GeracaoNtrip on restart,
            // which ends this loop at its next condition check.
            int geracao = GeracaoNtrip;

            // PARÂMETROS DE CONEXÃO
            string host = "gps-ntrip.ibge.gov.br";
            int port = 2101;
            string mountpoint = "EESC0";
            string username = "NTRIP_USERNAME_PLACEHOLDER";
            string password = "NTRIP_PASSWORD_PLACEHOLDER";

            // CONEXÃO COM O NTRIP
            while (CorrecaoRTK_Ntrip && APIService.HasInternet && geracao == GeracaoNtrip)
            {
                try
                {
                    // montagem da request
                    string credentials = string.IsNullOrEmpty(username) ? "" :
                        Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(username + ":" + password));
                    // NTRIP request for the mountpoint in HTTP/1.0 form; the Basic Authorization
                    // header, carrying base64 of "username:password", is added only when a
                    // username is set.
                    string request =
                        $"GET /{mountpoint} HTTP/1.0\r\n" +
                        $"User-Agent: NTRIP Client/2.0\r\n" +
                        $"Accept: */*\r\n" +
                        $"Connection: keep-alive\r\n" +
                        (!string.IsNullOrEmpty(credentials) ? $"Authorization: Basic {credentials}\r\n" : "") +
                        "\r\n";

                    // Each iteration opens a fresh connection; the using blocks dispose client,
                    // stream and writer when the iteration ends or throws.
                    using (var client = new System.Net.Sockets.TcpClient(host, port))
                    using (var stream = client.GetStream())
                    using (var writer = new System.IO.StreamWriter(stream, System.Text.Encoding.ASCII))
                    {
                        // Stored so the watchdog in AtualizarCoordenadasGPS can close this socket
                        // from another thread.
                        ClienteNtrip = client;
                        writer.Write(request);
                        writer.Flush();

                        using (var reader = new System.IO.StreamReader(stream, System.Text.Encoding.ASCII))
                        {
                            // Only the status line is read; NTRIP 1 casters answer "ICY 200 OK"
                            // and HTTP servers "HTTP/1.x 200 OK", and both contain "200 OK".
                            string response = await reader.ReadLineAsync();
                            if (!CorrecaoRTK_Ntrip) break;
                            if (!(response ?? "").Contains("200 OK"))
                            {
                                // A rejected handshake waits 5 s and then leaves the outer loop,
                                // not just this connection, so a retry depends on the watchdog.
                                Console.WriteLine("Falha na conexão com NTRIP: " + response);
                                await Task.Delay(5000);
                                break;
                            }

                            Console.WriteLine("Conexão bem-sucedida ao mountpoint!");
                            byte[] buffer = new byte[1024 * 4];
                            int bytesRead;
                            // Bytes are forwarded unchanged in chunks of up to 4096; a read
                            // returning 0 means the server closed the connection.
                            while (CorrecaoRTK_Ntrip && (bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                if (PortaGPS?.IsOpen == true)
                                {
                                    PortaGPS.Write(buffer, 0, bytesRead);
                                    // The watchdog compares this timestamp against TempoMin_Ntrip;
                                    // bytes that arrive while the port is closed are dropped and
                                    // do not refresh it.
                                    UltimoEnvioCorrecaoRTK = DateTime.Now;
                                }
                            }
                        }
                        // Reached after the server closes the stream or the switch is turned off;
                        // the while condition then decides whether to reconnect.
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro na conexão RTK: " + ex.Message);
                    // Socket errors, including those caused by the watchdog closing ClienteNtrip,
                    // wait 5 s before the loop condition is checked again.
                    await Task.Delay(5000);
                }
            }
            // Only the loop of the current generation releases the guard, so an outdated loop that
            // ends late does not clear the flag of a newer one.
            if (geracao == GeracaoNtrip)
                LoopRTK_Ntrip = false;
        }
        /// <summary>
        /// Second correction path: writes the first bytesRead bytes of correcao into the port and
        /// refreshes the watchdog timestamp; the data is dropped when the port is not open.
        /// </summary>
        public static void AplicarCorrecaoRTK_Mqtt(byte[] correcao, int bytesRead)
        {
            if (PortaGPS?.IsOpen == true)
            {
                PortaGPS.Write(correcao, 0, bytesRead);
                UltimoEnvioCorrecaoRTK = DateTime.Now;
            }
        }

        /// <summary>
        /// Runs on the serial event thread after each position update, before the next line is
        /// parsed; its steps run in order because later ones read what earlier ones set.
        /// </summary>
        public static void AtualizarCoordenadasGPS()
        {
            PenultimaLeitura.Ntrip_ativado = UltimaLeitura.Ntrip_ativado;
            PenultimaLeitura.Heartbeat = UltimaLeitura.Heartbeat;
            PenultimaLeitura.LeverArmFrontal = UltimaLeitura.LeverArmFrontal;
            PenultimaLeitura.LeverArmLateral = UltimaLeitura.LeverArmLateral;

            UltimaLeitura.Ntrip_ativado = CorrecaoRTK_Ntrip;
            // Heartbeat counts from 0 to 9 and wraps: 9 becomes (9 + 1) % 10 = 0.
            UltimaLeitura.Heartbeat = (UltimaLeitura.Heartbeat + 1) % 10;
            UltimaLeitura.LeverArmFrontal = Models.VariaveisEquipamento.LeverArmFrontal;
            UltimaLeitura.LeverArmLateral = Models.VariaveisEquipamento.LeverArmLateral;

            // On AgroMonitor only the status fields above are refreshed; the window, headings,
            // Redis, trajectory, map and NTRIP watchdog below are skipped.
            if (Models.Variaveis.IsAgroMonitor)
            {
            }
            else
            {
                UltimasLeituras.Add(UltimaLeitura.Clone());
                // The oldest entry is removed once the count exceeds TaxaAmostragemHz, so at 5 Hz
                // the window holds 5 readings.
                if (UltimasLeituras.Count > TaxaAmostragemHz)
                    UltimasLeituras.Remove(UltimasLeituras.First());

                ////DADOS IMPORTANTES ONDE JÁ ESTAO SETADOS OS PRINCIPAIS DADOS: COORDENADAS E ORIENTAÇÃO DO CARRO
                DefinirOrientacaoMovimento();

                // Runs after DefinirOrientacaoMovimento, so theta carries the car angle set there.
                AtualizaDadosRedis();

                // Only while an operation runs is each reading appended to its GPS trajectory and
                // the step length added to the current corridor.
                if (Variaveis.OperacaoEmAndamento.Iniciado)
                {
                    var trajetoria = Variaveis.OperacaoEmAndamento.Trajetoria;
                    var corredorSelecionado = trajetoria?.CorredorAtual;
                    var gpsTrajetoria = Variaveis.OperacaoEmAndamento.GPSTrajetoria;
                    var posAtual = UltimaLeitura.Clone();
                    gpsTrajetoria.Add(posAtual);

                    // Acumula a distância percorrida desde a posição anterior
                    if (gpsTrajetoria.Count > 1)
                    {
                        int lastIndex = gpsTrajetoria.Count - 1;
                        int prevIndex = gpsTrajetoria.Count - 2;

                        // Length of the last step, between the two newest trajectory points; when
                        // a corridor is selected it goes into the total, and into the in-corridor
                        // distance only while CorredorAtual.Dentro is true.
                        double DistanciaPercorrida = GPSUtils.DistanciaEntrePontos(gpsTrajetoria[lastIndex], gpsTrajetoria[prevIndex]);

                        //Caso exista corredores
                        if(corredorSelecionado != null)
                        {
                            // Atualiza distância percorrida dentro e fora do corredor
                            corredorSelecionado.DistanciaPercorridaTotal += DistanciaPercorrida;

                            if (trajetoria.CorredorAtual.Dentro)
                            {
                                corredorSelecionado.DistanciaPercorridaCorredor += DistanciaPercorrida;
                            }
                        }
                    }
                }

                // Atualiza os dados da operação atual
                // Atualiza Timestamp GPS e Angular
                Models.Variaveis.OperacaoEmAndamento.Trajetoria?.LoopAtualizaDados();

                // Atualiza os pontos da traetoria atual
                AtualizarTrajetoriaDinamica();

                //Atualiza o Mapa Local caso esteja instanciado
                int ID_Trator =  Convert.ToInt32(Variaveis.LoraService?.ParametrosGet?.address ?? Variaveis.LoraService?.ParametrosSet?.address ?? 0);
                // The tractor ID is the LoRa address from ParametrosGet, else from ParametrosSet,
                // else 0; EmFoco is true only while an operation runs.
                EnviarCoordenadasParaMapa(UltimaLeitura.Latitude, UltimaLeitura.Longitude,
                     UltimaLeitura.AnguloCarroDefinido, Models.Variaveis.OperacaoEmAndamento.Iniciado, ID_Trator);
                //Atualiza o Mapa do Modulo-Base casoo esteja instanciado
                if (Variaveis.LoraService?.Iniciado ?? false)
                {
                    // While the LoRa link is up, the base station's last known position is also
                    // sent to the map, never in focus.
                    byte ID_Base = Variaveis.LoraBaseParametros.address;
                    EnviarCoordenadasParaMapa(Models.VariaveisOperacao.PosicaoBase.Latitude, Models.VariaveisOperacao.PosicaoBase.Longitude,
                     Models.VariaveisOperacao.PosicaoBase.OrientacaoReal, false, ID_Base);
                }

                // Inicializado records whether the port was open at this update; reading Iniciado
                // may try to reopen it.
                PenultimaLeitura.Inicializado = UltimaLeitura.Inicializado;
                UltimaLeitura.Inicializado = Iniciado;

                // NTRIP watchdog: with corrections enabled and none written for more than
                // TempoMin_Ntrip (10 s), the connection is recycled; the MinValue start makes this
                // fire on the first update.
                if (CorrecaoRTK_Ntrip && UltimoEnvioCorrecaoRTK.AddSeconds(TempoMin_Ntrip) < DateTime.Now)
                {
                    // Resetting the timestamp here keeps restarts at least 10 s apart while no
                    // corrections arrive.
                    UltimoEnvioCorrecaoRTK = DateTime.Now;
                    // Clearing the flag lets AplicarCorrecaoRTK_Ntrip pass its re-entry guard; a
                    // loop still running sees a newer generation and ends once its connection is
                    // closed.
                    GeracaoNtrip++;
                    ClienteNtrip?.Close();
                    LoopRTK_Ntrip = false;
                    // Reinicia a correção RTK caso não tenha recebido correção por muito tempo
                    Task.Run(async () =>
                    {
                        await Task.Delay(5000);
                        await AplicarCorrecaoRTK_Ntrip();
                    });
                }
            }
        }


        /// <summary>
        /// Publishes one map marker as JSON; the orientation is turned by 180 degrees through
        /// GPSUtils.NormalizarAngulo before sending.
        /// </summary>
        public static void EnviarCoordenadasParaMapa(double Latitude, double Longitude, double Orientacao, bool EmFoco, int ID)
        {
            var Coordenadas = new { Latitude , Longitude , Orientacao = GPSUtils.NormalizarAngulo(Orientacao - 180) , ID = ID, EmFoco = EmFoco };
            // Not awaited: the topic lookup with First runs inside the task, so a missing topic
            // faults that task, not the caller.
            Task.Run(async () => await Variaveis.MqttServiceLocal.PublishAsync(Variaveis.MqttServiceLocal.Topicos.First(x => x.Topico == MapasVariaveisModel.TopicoCoordenadasGPS), JsonConvert.SerializeObject(Coordenadas), false));
        }

        /// <summary>
        /// Publishes the dynamic trajectory as a JSON array of latitude/longitude pairs, and
        /// publishes nothing when there are no points.
        /// </summary>
        public static void AtualizarTrajetoriaDinamica()
        {
            if (Variaveis.OperacaoEmAndamento.Trajetoria?._TrajetoriaDinamica?.Any() == true)
            {
                var Trajetoria = OperacaoEmAndamento.Trajetoria.TrajetoriaDinamica.Select(x => new { Latitude = x.Latitude, Longitude = x.Longitude }).ToArray();
                Task.Run(async () => await Variaveis.MqttServiceLocal.PublishAsync(Variaveis.MqttServiceLocal.Topicos.First(x => x.Topico == MapasVariaveisModel.TopicoTrajetoriaDinamica), JsonConvert.SerializeObject(Trajetoria), false));
            }
        }

        /// <summary>
        /// Joins the names into one text such as [A,B] and serializes that text, so the payload is
        /// a quoted JSON string, not a JSON array; the last publish argument is true here, where
        /// the other publishes pass false.
        /// </summary>
        public static void AtualizarRuasSelecionadas(List<string> RuasSelecionadas)
        {
            Task.Run(async () => await Variaveis.MqttServiceLocal.PublishAsync(Variaveis.MqttServiceLocal.Topicos.First(x => x.Topico == MapasVariaveisModel.TopicoSelecaoRuasMapa), JsonConvert.SerializeObject("[" + string.Join(",", RuasSelecionadas.ToArray()) + "]"), true));
        }

        /// <summary>
        /// Define a orientação e a distância percorrida com base nos pontos de GPS recebidos.
        /// </summary>
        private static void DefinirOrientacaoMovimento()
        {

            // With fewer than two readings in the window, heading and distance come straight from
            // the previous reading to the current one.
            if (UltimasLeituras.Count < 2)
            {
                double orientacao = GPSUtils.CalcularOrientacao(PenultimaLeitura, UltimaLeitura);
                double distancia = GPSUtils.DistanciaEntrePontos(PenultimaLeitura, UltimaLeitura);

                PenultimaLeitura.OrientacaoMovimento = UltimaLeitura.OrientacaoMovimento;
                PenultimaLeitura.Distancia = UltimaLeitura.Distancia;
                UltimaLeitura.OrientacaoMovimento = orientacao;
                UltimaLeitura.Distancia = distancia;
            }
            else
            {
                double orientacao;

                // 1) Acumula os vetores de cada segmento, ponderando pela distância
                double sumE = 0.0;  // Componente Leste
                double sumN = 0.0;  // Componente Norte
                double sumDist = 0.0;

                // Weighted vector mean: each segment adds its direction scaled by its length, e.g.
                // 1 m at 0 degrees and 3 m at 90 give sumE = 1, sumN = 3 and atan2(3, 1) = 71.6
                // degrees, so short jittery steps barely move the result.
                for (int i = 0; i < UltimasLeituras.Count - 1; i++)
                {
                    var Prev = UltimasLeituras[i];
                    var curr = UltimasLeituras[i + 1];
                    // Orientacao[i->i+1]
                    double ang = GPSUtils.CalcularOrientacao(Prev, curr);
                    // Distância[i->i+1]
                    double d = GPSUtils.DistanciaEntrePontos(Prev, curr);

                    if (d <= 0.0) continue; // Ignora distâncias zero

                    // Converte ângulo para radianos
                    double rad = ang * Math.PI / 180.0;
                    // 0 = Leste / 90 = Norte
                    sumE += Math.Cos(rad) * d;
                    sumN += Math.Sin(rad) * d;
                    sumDist += d;
                }

                // With no movement in the whole window, the measured heading OrientacaoReal is
                // used instead.
                if (sumDist <= 0.0)
                {
                    // Se, por algum motivo, a soma das distâncias é zero, não conseguimos calcular
                    orientacao = UltimaLeitura.OrientacaoReal;
                }
                else
                {
                    // 2) Calcula ângulo médio ponderado (0=L, +90=N, -90=S, 180=Oeste)
                    double angMedio = Math.Atan2(sumN, sumE) * 180.0 / Math.PI;
                    orientacao = GPSUtils.NormalizarAngulo(angMedio);
                    
                }

                var inicio = UltimasLeituras.First();
                var fim = UltimasLeituras.Last();
                // Distancia is the straight line from the oldest to the newest reading of the
                // window, not the summed path.
                double distanciaLinear = GPSUtils.DistanciaEntrePontos(inicio, fim);


                PenultimaLeitura.OrientacaoMovimento = UltimaLeitura.OrientacaoMovimento;
                PenultimaLeitura.Distancia = UltimaLeitura.Distancia;
                UltimaLeitura.OrientacaoMovimento = orientacao;
                UltimaLeitura.Distancia = distanciaLinear;
                
            }
            // The car angle is derived again after every movement update.
            DefinirAnguloCarro();
        }
        /// <summary>
        /// Define o ângulo do carro com base na orientação do GPS e outros dados.
        /// </summary>
        public static void DefinirAnguloCarro()
        {
            // Source priority: simulation or an open GPS port use OrientacaoReal, otherwise a
            // running IMU's RotacaoCorrigida, otherwise movement heading; so the IMU counts only
            // while the GPS port is not open.
            double semBussola = 0;
            bool imuIniciado = OperacaoEmAndamento.Parametros.DadosLeitura?.IMU?.Iniciado == true;
            // Reading Iniciado may try to reopen the port.
            bool gpsIniciado = Iniciado;
            // Simulação de dados caso o agente esteja nessa traetória específica
            if (OperacaoEmAndamento.Simulando)
            {
                semBussola = UltimaLeitura.OrientacaoReal;
            }
            else if (gpsIniciado)
            {
                var angGps = UltimaLeitura.OrientacaoReal;
                semBussola = angGps;
            }
            else if (imuIniciado)
            {
                semBussola = OperacaoEmAndamento.Parametros.DadosLeitura.IMU.RotacaoCorrigida;
            }
            else
            {
                // Ajusta ângulo da tela baseado no GPS e no deslocamento
                semBussola = UltimaLeitura.OrientacaoMovimento;
            }
            UltimaLeitura.AnguloCarroDefinido = semBussola;

        }

        /// <summary>
        /// Blends dual-antenna heading with movement heading: the more the window moved or the
        /// higher the speed percentage, the more weight movement gets, with a floor on heading
        /// weight that grows with that confidence; a previous result enables low-pass smoothing.
        /// </summary>
        public static double FundirHeadingComMovimento(double headingDeg, double angMovDeg, double distLinearJanela, double velPercent = 0.0, bool rtkFix = true, double angFundidoAnterior = double.NaN, double alfaLowPass = 0.25)
        {
            // === Parâmetros tunáveis (sem hardware) ===
            const double distMinReal = 0.030;   // 3 cm: abaixo disso, "imóvel"
            // Trace: window 0.14 m, speed 0, RTK fixed: ramp (0.14-0.03)/0.22 = 0.5, Smoothstep
            // 0.5, heading weight 1 - 0.5 = 0.5, above the floor 0.15, so an even mix. At 0.30 m
            // confidence is 1, so heading weight 0 is raised to the floor 0.3; without RTK fixed
            // confidence is 0.8 and the weight becomes max(0.2, 0.24) = 0.24.
            const double distMaxReal = 0.250;   // 25 cm: acima disso = 100% movimento

            // Piso mínimo de confiança
            const double confMinStop = 0.30;    // 30%

            // Redução adicional quando não é RTK Fixed (DGPS/Autônomo)
            const double penalidadeNaoFixed = 0.8;

            // 1) fração de movimento real conforme a distância linear da janela
            double fracaoMovReal = Smoothstep(0.0, 1.0, SafeDiv(distLinearJanela, distMinReal, distMaxReal));

            // 2) confiança por velocidade
            double confV = velPercent / 100.0;

            // 3) Limitar confiança no GPS
            // Desenvolvimento = velocidade e a prória distância ajudam em confiar no gps
            double conf_gpsDominante = Math.Max(fracaoMovReal, confV);

            // 4) penalidade quando não é RTK Fix
            if (!rtkFix) conf_gpsDominante *= penalidadeNaoFixed;

            // Converter em Confiança no IMU obtido da Bussola ao fazer as operações
            double confIMU = 1 - conf_gpsDominante;

            // 5) Piso mínimo de confiança, proporcional à confiança do GPS
            double pesoPiso = confMinStop * conf_gpsDominante;

            // Todo piso superior é repassado pro IMU, que é o pior onde não há confiança no GPS
            if (confIMU < pesoPiso) confIMU = pesoPiso;

            // Limita com base na confiança mínima e máxima que o GPS tem permissão de atuar sem influenciar diretmente da bussola
            if (confIMU > 1.0) confIMU = 1.0;

            // 6) Fuse HEADING com vetor médio (média circular) considerando a confiança do GPS e do IMU
            double angFundido = MixAngles(headingDeg, angMovDeg, confIMU); // wA aplica em "heading"

            // 7) Low-pass para suavizar o resultado final
            if (!double.IsNaN(angFundidoAnterior) && alfaLowPass > 0)
            {
                // SmoothAngleDeg moves from the previous fused angle by a fraction alfaLowPass
                // (default 0.25) of the shortest turn toward the new one.
                angFundido = SmoothAngleDeg(angFundidoAnterior, angFundido, alfaLowPass);
            }
            else
            {
                // Without a previous value, the raw mix, which MixAngles returns in -180..180, is
                // mapped to 0..360.
                angFundido = NormalizarAngulo360(angFundido);
            }
            return angFundido;
        }

        // ===== utilidades =====
        static double SafeDiv(double v, double lo, double hi)
        {
            // Linear ramp clamped to 0..1, e.g. v = 0.14 between 0.03 and 0.25 gives 0.5; a
            // degenerate range turns into a step at hi.
            if (hi <= lo) return (v >= hi) ? 1.0 : 0.0;
            var x = (v - lo) / (hi - lo);
            if (x < 0) x = 0; else if (x > 1) x = 1;
            return x;
        }

        static double Smoothstep(double a, double b, double x)
        {
            // a and b are not used; x is clamped and eased with 3x^2 - 2x^3, so 0.25 gives 0.15625
            // and 0.5 stays 0.5.
            x = FuncoesMatematicas.Clamp(x, 0.0, 1.0); return x * x * (3.0 - 2.0 * x);
        }


        // Combina dois angulos por peso
        static double MixAngles(double aDeg, double bDeg, double pesoA)
        {
            // converte pra radianos
            double aRAD = aDeg * Math.PI / 180.0;
            // Averaging as unit vectors avoids the wrap at 0/360: 350 and 10 with weight 0.5 give
            // x = 0.985, y = 0 and thus 0 degrees, where a plain average would give 180.
            double bRAD = bDeg * Math.PI / 180.0;

            // Cálcula a nova fração e nova bussola apartir do peso
            double x = Math.Cos(aRAD) * pesoA + Math.Cos(bRAD) * (1.0 - pesoA);
            double y = Math.Sin(aRAD) * pesoA + Math.Sin(bRAD) * (1.0 - pesoA);

            // Converter pra graus
            return Math.Atan2(y, x) * 180.0 / Math.PI;
        }

        static double SmoothAngleDeg(double atualDeg, double novoDeg, double alfa)
        {
            // desembrulha para [-180,180], aplica EMA e volta para [0,360)
            double delta = NormalizarAngulo(novoDeg - atualDeg);
            // Example: current 350, new 10, alfa 0.25: the delta -340 normalizes to 20, so the
            // result is 350 + 5 = 355.
            double shalf = NormalizarAngulo360(atualDeg + alfa * delta);
            return shalf;
        }

        // normaliza o angulo em graus para -180 a +180
        static double NormalizarAngulo(double angDeg)
        {
            // Maps into [-180, 180): 190 gives (370 % 360) - 180 = -170, and -200 gives -20 + 360
            // = 340, minus 180 = 160, since C#'s remainder keeps the sign.
            angDeg = (angDeg + 180.0) % 360.0;
            if (angDeg < 0) angDeg += 360.0;
            return angDeg - 180.0;
        }

        // Normalizar angulo em graus para 0 a 360 
        static double NormalizarAngulo360(double angDeg)
        {
            // Maps into [0, 360): -30 % 360 is -30 in C#, shifted to 330.
            angDeg %= 360.0;
            if (angDeg < 0) angDeg += 360.0;
            return angDeg;
        }

        /// <summary>
        /// Writes the chosen reading into the GPS sensor hash; rtk is true only for a correction
        /// age in [0, rtk_timeout), so -1 (no age) gives false and 2.0 gives true.
        /// </summary>
        public static void AtualizaDadosRedis()
        {
            // In simulation the oldest queued reading is published instead of the live one;
            // historicoPosicao must then hold at least one entry, since Peek on an empty queue
            // throws.
            var gps = OperacaoEmAndamento.Simulando ? historicoPosicao.Peek() : UltimaLeitura;
            // publica no hash do sensor GPS
            RedisService.AtualizarCampos(RedisService.ModKey(T_Code.Gps), new (string, object)[]
            {
                ("conectado",    Iniciado),
                ("freq_base",    TaxaAmostragemHz),   // Hz base do sensor
                ("lat",          gps.Latitude),                 // graus decimais
                ("lon",          gps.Longitude),                // graus decimais
                ("theta",        gps.AnguloCarroDefinido),                 // graus
                ("fix",          (int)gps.QualidadeFix),        // 4: RTK fixo
                ("rtk",          gps.IdadeCorrecao >= 0 && gps.IdadeCorrecao < rtk_timeout),            // NTRIP ok?
                ("hAcc",         gps.PrecisaoCm),                  // acurácia horizontal
                ("nSatelites",   gps.NumeroSatelites),          //Numero de satelites da ultima atualizacao

                ("freq.posicao",       gps.TimestampPos.frequencia),             // frequencia de atualizacao das posicoes
                ("freq.orientacao",       gps.TimestampOri.frequencia),             // frequencia de atualizacao das orientacoes
                ("latency.posicao",       gps.TimestampPos.dt),                    // latencia em segundos das posicoes
                ("latency.orientacao",       gps.TimestampOri.dt),                    // latencia em segundos das orientacoes
                ("timestamp.posicao",       gps.TimestampPos.valor),                     // timestamp da ultima atualizacao das posicoes
                ("timestamp.orientacao",       gps.TimestampOri.valor),                     // timestamp da ultima atualizacao das orientacoes
                ("age",          gps.IdadeCorrecao),                   // latência de correção RTK RTCM (s)
                ("heartbeat",    gps.Heartbeat)                  // batimento cardíaco
            });
        }

        /// <summary>
        /// FIFO of cloned readings; its front, returned by Peek, is the oldest, and
        /// AtualizaDadosRedis uses it as a delayed position in simulation.
        /// </summary>
        public static Queue<GPSModel> historicoPosicao = new Queue<GPSModel>();
        /// <summary>
        /// With errosConsiderar 3 the queue settles at three entries and Peek returns the one
        /// enqueued two calls earlier; values 0 and 1 both keep only the newest entry.
        /// </summary>
        public static void AtualizarAtrasoPosicoes(int errosConsiderar=0)
        {
            historicoPosicao.Enqueue(UltimaLeitura.Clone());
            // The queue holds a copy of UltimaLeitura each time; with
            // errosConsiderar 0 only the newest entry is kept, otherwise up to errosConsiderar
            // entries remain so Peek returns a reading that many updates old.
            while (historicoPosicao.Count > 1 && (historicoPosicao.Count > errosConsiderar || errosConsiderar == 0))
                historicoPosicao.Dequeue();
        }
    }
}
