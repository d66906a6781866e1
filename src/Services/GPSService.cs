/*
 * Reads position and heading from a GPS receiver over a serial port, keeps the newest and previous
 * readings in shared static state, and publishes positions for the map over MQTT.
 * AtualizarPortaCOM opens the port and starts a polling timer. Once the port is open, it also
 * sends the receiver its output setup and starts a background loop that streams RTK correction
 * bytes from an NTRIP caster into the same port. The timer feeds PortaGPS_DataReceived, which
 * splits the byte stream into NMEA lines and routes each line to a parser by its prefix; each
 * parser copies the fields it will change from UltimaLeitura into PenultimaLeitura before
 * overwriting them. GGA sentences go on to AtualizarCoordenadasGPS, which extends the operation's
 * trajectory, derives the movement heading and the car angle, and sends the map updates.
 * CalcularAnguloUnificado is a separate weighted blend of headings that stands apart from that
 * path.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    /// <summary>
    /// All members are static, so the port, the readings, the log list and the parse buffer are
    /// shared by the timer callback, the RTK task and any caller.
    /// </summary>
    public class GPSService
    {
        /// <summary>
        /// Shared port written by both the configuration task and the RTK loop and read by the
        /// timer; Iniciado sets it back to null when opening fails.
        /// </summary>
        public static SerialPort PortaGPS = null;
        /// <summary>
        /// Reading built up from incoming sentences; each parser updates only its own fields, so
        /// the object mixes values from the latest GGA, VTG, RMC, GSV and THS sentences.
        /// </summary>
        public static GPSModel UltimaLeitura = new GPSModel();
        /// <summary>
        /// Holds the values UltimaLeitura had before the latest update of each field;
        /// DefinirAnguloCarroGPS compares it with UltimaLeitura when the trajectory is empty.
        /// </summary>
        public static GPSModel PenultimaLeitura = new GPSModel();
        /// <summary>
        /// One JSON snapshot of UltimaLeitura is appended each time the receive handler completes,
        /// and the list is then passed to VariaveisOperacao.RegistrarLogDispositivo.
        /// </summary>
        public static List<string> Logs = new List<string>();
        /// <summary>
        /// Output rate sent to the receiver by ConfigurarModulo as a period in seconds: 5 Hz
        /// becomes 0.2.
        /// </summary>
        public static int TaxaAmostragemHz { get; set; } = 5;
        /// <summary>
        /// Set by the first run of AplicarCorrecaoRTK and never cleared, so at most one correction
        /// loop runs however often the port is reconfigured.
        /// </summary>
        private static bool LoopRTK = false;
        /// <summary>
        /// When false, the correction loop stays connected to the caster but drops the bytes
        /// instead of writing them to the receiver.
        /// </summary>
        public static bool CorrecaoRTK = true;
        /// <summary>
        /// Time of the last correction block written to the port; stays at MinValue until the first
        /// one.
        /// </summary>
        public static DateTime UltimoEnvioCorrecaoRTK = DateTime.MinValue;
        public static double PrecisaoMinimaCm { get; set; } = 100;
        // Caster NTRIP das correções RTK; o endereço pode vir da variável de ambiente NTRIP_HOST.
        public static string NtripHost { get; set; } = Environment.GetEnvironmentVariable("NTRIP_HOST") ?? "gps-ntrip.ibge.gov.br";
        /// <summary>
        /// Port, mountpoint and credentials used to build the request in AplicarCorrecaoRTK; an
        /// empty user name leaves out the Authorization header.
        /// </summary>
        public static int NtripPorta { get; set; } = 2101;
        public static string NtripMountpoint { get; set; } = "EESC0";
        public static string NtripUsuario { get; set; } = "YOUR_NTRIP_USERNAME";
        public static string NtripSenha { get; set; } = "YOUR_NTRIP_PASSWORD";
        /// <summary>
        /// Holds the unfinished tail of the serial stream between timer ticks, so a sentence split
        /// across two reads is joined before parsing.
        /// </summary>
        private static StringBuilder _buffer = new StringBuilder();
        /// <summary>
        /// Comma decimal format paired with the dot-to-comma replacements in the parsers; for
        /// example "12.5" becomes "12,5" and parses to 12.5.
        /// </summary>
        private static readonly NumberFormatInfo _formatoDecimalVirgula = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };
        /// <summary>
        /// Polling timer, started once by AtualizarPortaCOM.
        /// </summary>
        private static AsyncTaskTimerModel tmrLeitura;

        //Definições gerais
        public static bool Iniciado
        {
            // Reading this property has a side effect: a closed port is opened, and a port that
            // fails to open is set to null, so later reads return false until AtualizarPortaCOM
            // sets a new one.
            get
            {
                if (PortaGPS != null)
                {
                    if (!PortaGPS.IsOpen)
                    {
                        try { PortaGPS.Open(); }
                        catch { PortaGPS = null; }
                    }
                    if (PortaGPS != null)
                    {
                        return PortaGPS.IsOpen;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Takes the baud rate and name from a port found elsewhere, closes that port, and reuses
        /// the single shared SerialPort; the shared port is closed first if it is open, so its
        /// settings can be changed.
        /// </summary>
        public static void AtualizarPortaCOM(SerialPort Porta)
        {
            if (PortaGPS == null)
            {
                PortaGPS = new SerialPort();
            }
            else
            {
                if (PortaGPS.IsOpen) { PortaGPS.Close(); }
            }

            PortaGPS.BaudRate = Porta.BaudRate;
            PortaGPS.PortName = Porta.PortName;
            // Reads and writes give up after two seconds instead of blocking the timer or the
            // correction loop.
            PortaGPS.ReadTimeout = 2000;
            PortaGPS.WriteTimeout = 2000;
            // The port is read by a timer that calls the receive handler when bytes wait, as the
            // CAN and LoRa services read theirs (Mono never raises DataReceived). Only one timer
            // runs, so calling this method again never parses each line twice.
            if (!(tmrLeitura?.IsRunning ?? false))
            {
                // Passes null for the event arguments; the handler never reads them.
                tmrLeitura = new AsyncTaskTimerModel("tmrLeitura_GPS", async () => { if (PortaGPS?.IsOpen == true && PortaGPS.BytesToRead > 0) PortaGPS_DataReceived(PortaGPS, null); }, 20);
                tmrLeitura.Start();
            }
            // The caller's port is closed before Iniciado tries to open the shared one, which uses
            // the same port name.
            Porta.Close();

            // Iniciado opens the port here; setup happens only if that succeeds.
            if (Iniciado)
            {
                DefinirDispositivo();
                // Both tasks are started without awaiting, so this method returns at once;
                // configuration waits two seconds while corrections may already be writing to the
                // port.
                Task.Run(async () => { await ConfigurarModulo(); });
                Task.Run(async () => { await AplicarCorrecaoRTK(); });
            }
        }
        /// <summary>
        /// Records the receiver in the mapped devices list under its port name; each call made
        /// while the port is open adds an entry.
        /// </summary>
        private static void DefinirDispositivo()
        {
            if (Iniciado)
            {
                SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel()
                {
                    Dispositivo = T_Code.Gps,
                    Endereco = PortaGPS.PortName,
                    Versao = "1"
                });
            }
        }
        private static async Task ConfigurarModulo()
        {
            // Period in seconds with one decimal: 1.0 / 5 = 0.2 gives "0.2". Replace turns a comma
            // from the current culture back into a dot.
            string freq = (1.0 / TaxaAmostragemHz).ToString("0.0").Replace(",", ".");
            // First stops all scheduled output, then restarts only GGA and THS at the chosen
            // period; each command ends with CR LF.
            string[] comandos = new[]
            {
                "unlog\r\n",// Parar qualquer mensagem automática
                "unlog\r\ngngga " + freq + "\r\ngpths " + freq + "\r\n" // Use gngga para todos os constelações (GPS + GLONASS)
            };
            // Gives the receiver time after the port opens before commands are sent.
            await Task.Delay(2000);
            foreach (var comando in comandos)
            {
                var bytesComando = Encoding.ASCII.GetBytes(comando);
                PortaGPS.Write(bytesComando, 0, bytesComando.Length);
                // Pause so each command is handled before the next one arrives.
                await Task.Delay(1000);
            }
        }
        /// <summary>
        /// Called by the polling timer on its thread. Everything before the last newline is parsed,
        /// and the remainder waits in _buffer for the next call.
        /// </summary>
        private static void PortaGPS_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // The port may have closed between the timer's check and this call.
                if (!PortaGPS.IsOpen) { return; }
                string data = PortaGPS.ReadExisting();
                _buffer.Append(data);

                // Example: buffer "A\r\nB\r\nC" splits into "A\r", "B\r" and "C"; A and B are
                // parsed after Trim removes the CR, and "C" is kept.
                string[] linhas = _buffer.ToString().Split('\n');
                for (int i = 0; i < linhas.Length - 1; i++)
                {
                    string linha = linhas[i].Trim();
                    if (linha.Length > 0)
                    {
                        try { ProcessarDadosNMEA(linha); }
                        catch (Exception exLinha) { Console.WriteLine("Erro ao processar linha NMEA: " + exLinha.Message); }
                    }
                }

                // Split always returns at least one element; when the data ended with a newline,
                // the last element is empty and the buffer is cleared.
                if (linhas.Length > 0)
                {
                    _buffer.Clear();
                    _buffer.Append(linhas[linhas.Length - 1]);
                }
                // A snapshot is logged on every call, even when no complete sentence arrived, and
                // is timestamped with the local time of the call.
                GPSModel vGPS = UltimaLeitura.Clone();
                vGPS.Momento = DateTime.Now;
                Logs.Add(JsonConvert.SerializeObject(vGPS));

                VariaveisOperacao.RegistrarLogDispositivo(Logs, T_Code.Gps, ".json", 300);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao processar dados da porta serial: " + ex.Message);
            }
        }
        /// <summary>
        /// Receives one trimmed line, so the split yields a single message. The prefix picks the
        /// parser, and only GGA sentences trigger the position and map update.
        /// </summary>
        private static void ProcessarDadosNMEA(string nmeaData)
        {
            // Separar as mensagens NMEA recebidas
            string[] messages = nmeaData.Split('\n'); // Isso já lida com mensagens adicionais

            // Processar cada mensagem NMEA individualmente
            foreach (var message in messages)
            {
                if (string.IsNullOrWhiteSpace(message)) continue;
                var msg = message.Trim();

                // Verificar o tipo de sentença NMEA e chamar a função apropriada
                if (msg.StartsWith("$GPGGA"))
                {
                    ProcessarGPGGA(msg);
                    AtualizarCoordenadasGPS();
                }
                else if (msg.StartsWith("$GNGGA"))
                {
                    ProcessarGNGGA(msg);
                    AtualizarCoordenadasGPS();
                }
                else if (msg.StartsWith("$GNRMC"))
                {
                    ProcessarGNRMC(msg);
                }
                else if (msg.StartsWith("$GNVTG") || msg.StartsWith("$GPVTG"))
                {
                    ProcessarGNVTG(msg);
                }
                else if (msg.StartsWith("$GPGSV") || msg.StartsWith("$GLGSV") || msg.StartsWith("$GBGSV") || msg.StartsWith("$GAGSV"))
                {
                    ProcessarGSV(msg);
                }
                else if (msg.StartsWith("$GNTHS") || msg.StartsWith("$GPTHS"))
                {
                    ProcessarGNTHS(msg);
                }
                else
                {
                    Console.WriteLine("Sentença desconhecida: " + msg);
                }
            }
            // After a line is handled without an exception, including unknown sentences, this
            // marks when the receiver last answered and keeps the previous mark in
            // PenultimaLeitura.
            PenultimaLeitura.UltimoComandoRespondido = UltimaLeitura.UltimoComandoRespondido;
            UltimaLeitura.UltimoComandoRespondido = DateTime.Now;
        }
        /// <summary>
        /// GGA parser that converts coordinates with GPSUtils.ConvertToDecimalDegrees. Unlike
        /// ProcessarGNGGA, it does not set QualidadeFix or Momento. Empty position fields keep the
        /// previous coordinates, while unparsable satellites, HDOP and altitude become 0.
        /// </summary>
        private static void ProcessarGPGGA(string sentenca)
        {
            // Indexing needs at least ten fields; a shorter sentence throws and is reported by the
            // caller's per-line catch.
            string[] dados = sentenca.Split(',');
            PenultimaLeitura.Latitude = UltimaLeitura.Latitude;
            PenultimaLeitura.Longitude = UltimaLeitura.Longitude;
            PenultimaLeitura.Altitude = UltimaLeitura.Altitude;
            PenultimaLeitura.PrecisaoHorizontal = UltimaLeitura.PrecisaoHorizontal;
            PenultimaLeitura.DataHora = UltimaLeitura.DataHora;
            PenultimaLeitura.NumeroSatelites.valor = UltimaLeitura.NumeroSatelites.valor;

            // Latitude
            if (dados[2] != "" && dados[3] != "")
            {
                UltimaLeitura.Latitude = GPSUtils.ConvertToDecimalDegrees(dados[2], dados[3], 2);
            }

            // Longitude
            if (dados[4] != "" && dados[5] != "")
            {
                UltimaLeitura.Longitude = GPSUtils.ConvertToDecimalDegrees(dados[4], dados[5], 3);
            }

            // Número de satélites
            UltimaLeitura.NumeroSatelites.valor = int.TryParse(dados[7], out int satelites) ? satelites : 0;

            // Precisão horizontal (HDOP)
            UltimaLeitura.PrecisaoHorizontal = double.TryParse(dados[8], NumberStyles.Float, CultureInfo.InvariantCulture, out double precisao) ? precisao : 0;

            // Altitude (m)
            UltimaLeitura.Altitude = double.TryParse(dados[9], NumberStyles.Float, CultureInfo.InvariantCulture, out double altitude) ? altitude : 0;
        }
        private static void ProcessarGNGGA(string sentenca)
        {
            // Quebrar a sentença NMEA em partes
            string[] dados = sentenca.Split(',');

            // Dados do GGA
            string hora = dados[1].Replace(".", ",");
            // Dots become commas here, and the numbers below are parsed with a format whose
            // decimal separator is a comma, so the result does not depend on the current culture.
            string latitudeStr = dados[2].Replace(".", ",");
            string latitudeDir = dados[3].Replace(".", ",");
            string longitudeStr = dados[4].Replace(".", ",");
            string longitudeDir = dados[5].Replace(".", ",");
            string fixQuality = dados[6].Replace(".", ",");
            string satellites = dados[7].Replace(".", ",");
            string hdop = dados[8].Replace(".", ",");
            string altitude = dados[9].Replace(".", ",");

            // Convertendo latitude para graus decimais
            double latitudeDecimal = UltimaLeitura.Latitude;
            // If the field is empty, latitude and longitude keep the previous values.
            if (!string.IsNullOrEmpty(latitudeStr))
            {
                // Latitude is ddmm.mmmm, so the first two characters are degrees. Example:
                // "2330.6000" becomes 23 + 30.6/60 = 23.51, negated for S.
                double graus = double.Parse(latitudeStr.Substring(0, 2));
                double minutos = double.Parse(latitudeStr.Substring(2), NumberStyles.Float, _formatoDecimalVirgula) / 60.0;
                latitudeDecimal = graus + minutos;
                if (latitudeDir == "S") latitudeDecimal *= -1;
            }

            // Convertendo longitude para graus decimais
            double longitudeDecimal = UltimaLeitura.Longitude;
            if (!string.IsNullOrEmpty(longitudeStr))
            {
                // Longitude has three degree digits: "04700.0000" gives 47 + 0/60 = 47, negated
                // for W.
                double graus = double.Parse(longitudeStr.Substring(0, 3));
                double minutos = double.Parse(longitudeStr.Substring(3), NumberStyles.Float, _formatoDecimalVirgula) / 60.0;
                longitudeDecimal = graus + minutos;
                if (longitudeDir == "W") longitudeDecimal *= -1;
            }

            // Processamento HDOp e Altitude 
            double.TryParse(altitude, NumberStyles.Float, _formatoDecimalVirgula, out double novaAltitude);
            double.TryParse(hdop, NumberStyles.Float, _formatoDecimalVirgula, out double novaPrecisaoHorizontal);
            int.TryParse(satellites, out int novaNumeroSatelites);
            int.TryParse(fixQuality, out int novoFixQuality);

            // Atualizar objeto gps
            PenultimaLeitura.Momento = UltimaLeitura.Momento;
            PenultimaLeitura.Latitude = UltimaLeitura.Latitude;
            PenultimaLeitura.Longitude = UltimaLeitura.Longitude;
            PenultimaLeitura.Altitude = UltimaLeitura.Altitude;
            PenultimaLeitura.PrecisaoHorizontal = UltimaLeitura.PrecisaoHorizontal;
            PenultimaLeitura.NumeroSatelites.valor = UltimaLeitura.NumeroSatelites.valor;
            PenultimaLeitura.QualidadeFix = UltimaLeitura.QualidadeFix;
            PenultimaLeitura.DataHora = UltimaLeitura.DataHora;

            UltimaLeitura.Momento = DateTime.Now;
            UltimaLeitura.Latitude = latitudeDecimal;
            UltimaLeitura.Longitude = longitudeDecimal;
            UltimaLeitura.Altitude = novaAltitude;
            UltimaLeitura.PrecisaoHorizontal = novaPrecisaoHorizontal;
            UltimaLeitura.NumeroSatelites.valor = novaNumeroSatelites;
            // The GGA fix quality number is cast to the enum unchanged; CalcularAnguloUnificado
            // branches on these values.
            UltimaLeitura.QualidadeFix = (TiposCorrecaoGPS)novoFixQuality;

            // Only the time of day comes from the sentence; the date is today's UTC date. Example:
            // "123519.00" gives 12:35:19 UTC today. An empty time field keeps the previous
            // DataHora.
            if (!string.IsNullOrEmpty(hora) && TimeSpan.TryParseExact(hora.Substring(0, 6), "hhmmss", CultureInfo.InvariantCulture, out TimeSpan gpsTime))
            {
                DateTime gpsDataHora = DateTime.UtcNow.Date.Add(gpsTime);
                UltimaLeitura.DataHora = gpsDataHora;
            }
        }
        /// <summary>
        /// Stores only the magnetic variation and Momento. The sentence needs at least eleven
        /// fields, or indexing throws to the caller's catch.
        /// </summary>
        private static void ProcessarGNRMC(string sentenca)
        {
            // Quebrar a sentença NMEA em partes
            string[] dados = sentenca.Split(',');
            string hora = dados[1].Replace(".", ",");
            string status = dados[2].Replace(".", ",");
            string latitudeStr = dados[3].Replace(".", ",");
            string latitudeDir = dados[4].Replace(".", ",");
            string longitudeStr = dados[5].Replace(".", ",");
            string longitudeDir = dados[6].Replace(".", ",");
            string velocidade = dados[7].Replace(".", ",");
            string cursoVerdadeiro = dados[8].Replace(".", ",");
            string dataStr = dados[9].Replace(".", ",");
            string variacaoMagnetica = dados[10].Replace(".", ",");

            // An empty variation field stores 0.
            double.TryParse(variacaoMagnetica, NumberStyles.Float, _formatoDecimalVirgula, out double novoVariacaoMagnetica);

            PenultimaLeitura.Momento = UltimaLeitura.Momento;
            PenultimaLeitura.VariacaoMagnetica = UltimaLeitura.VariacaoMagnetica;

            UltimaLeitura.Momento = DateTime.Now;
            UltimaLeitura.VariacaoMagnetica = novoVariacaoMagnetica;
        }
        /// <summary>
        /// Stores true course from field 1 and speed from field 7, so Velocidade is in km/h; an
        /// empty field stores 0.
        /// </summary>
        private static void ProcessarGNVTG(string sentenca)
        {
            // Quebrar a sentença NMEA em partes
            string[] dados = sentenca.Split(',');
            string cursoVerdadeiro = dados[1].Replace(".", ",");
            string cursoMagnetico = dados[2].Replace(".", ",");  // Ignorado para foco em curso verdadeiro
            string velocidadeNos = dados[5].Replace(".", ",");   // Velocidade em nós
            string velocidadeKmH = dados[7].Replace(".", ",");   // Velocidade em km/h

            PenultimaLeitura.Momento = UltimaLeitura.Momento;
            PenultimaLeitura.CursoVerdadeiro = UltimaLeitura.CursoVerdadeiro;
            PenultimaLeitura.Velocidade = UltimaLeitura.Velocidade;

            UltimaLeitura.Momento = DateTime.Now;

            // Processamento de Curso Verdadeiro e Velocidade
            double.TryParse(cursoVerdadeiro, NumberStyles.Float, _formatoDecimalVirgula, out double novoCursoVerdadeiro);
            UltimaLeitura.CursoVerdadeiro = novoCursoVerdadeiro;
            double.TryParse(velocidadeKmH, NumberStyles.Float, _formatoDecimalVirgula, out double nova_velocidade);
            UltimaLeitura.Velocidade = nova_velocidade;
        }
        /// <summary>
        /// Keeps one entry per satellite system and, inside it, one entry per sentence number. Each
        /// time the same sentence number arrives again, that entry's satellite list is replaced, so
        /// repeated cycles do not grow the lists.
        /// </summary>
        private static void ProcessarGSV(string sentenca)
        {
            // Dividir a sentença Nmea em campos individuais
            string[] dados = sentenca.Split(',');

            // Identificar o tipo de sistema com base no código da sentença (exemplo: GP, GL, GB, GA)
            string tipoSistema = sentenca.Substring(1, 2);  // Pega o tipo de sistema, como GP, GL, etc.

            // Informações comuns a todas as sentenças GSV
            string numeroSentencas = dados[1];
            string sentAtual = dados[2];
            string numMsg = dados[3];

            // Atualizar objeto gps
            PenultimaLeitura.Momento = UltimaLeitura.Momento;
            // A new collection built from the current system entries is stored before this
            // sentence is applied.
            PenultimaLeitura.SatelitesEmVista = new(UltimaLeitura.SatelitesEmVista);

            UltimaLeitura.Momento = DateTime.Now;

            //Processar Sentença atual
            int.TryParse(sentAtual, out int sentAtualInt);
            int.TryParse(numeroSentencas, out int nSentenatInt);
            int.TryParse(numMsg, out int nMsgInt);

            // The first sentence from a system creates its entry; for example "$GLGSV" gives the
            // key "GL".
            if (!UltimaLeitura.SatelitesEmVista.Any(x => x.TipoSistema == tipoSistema))
            {
                //Adicionar lista de sistemas de telitais em vista
                UltimaLeitura.SatelitesEmVista.Add(new GPSSatelitesEmVistaModel()
                {
                    TipoSistema = tipoSistema,
                    Sentencas = new()
                });
            }

            var SatVistaAtual = UltimaLeitura.SatelitesEmVista.First(x => x.TipoSistema == tipoSistema);

            //Definir main sentença listada
            if (!SatVistaAtual.Sentencas.Any(x => x.SentencaAtual == sentAtualInt))
            {
                // The total sentence count and satellite count are set only when the entry is
                // created; later cycles do not refresh them.
                SatVistaAtual.Sentencas.Add(new GPSSatelitesEmVistaSentencaModel()
                {
                    SentencaAtual = sentAtualInt,
                    SentencasTotal = nSentenatInt,
                    QuantidadeSatelites = nMsgInt,
                    Dados = new(),
                });
            }

            var Sentenca = SatVistaAtual.Sentencas.First(x => x.SentencaAtual == sentAtualInt);

            Sentenca.Dados = new List<GPSSatelitesEmVistaDadosModel>();
            // Processar os dados do satélite
            for (int i = 4; i < dados.Length; i += 4)
            {
                if (i + 3 < dados.Length)
                {
                    // Identificação do satélite (PRN)
                    string prn = dados[i].Replace(".", ",");

                    // Elevação (graus)
                    string elevacao = dados[i + 1].Replace(".", ",");
                    double.TryParse(elevacao, NumberStyles.Float, _formatoDecimalVirgula, out double novoElevacao);

                    // Azimute (graus)
                    string azimute = dados[i + 2].Replace(".", ",");
                    double.TryParse(azimute, NumberStyles.Float, _formatoDecimalVirgula, out double novoAzimute);

                    // Qualidade do Sinal (SNR)
                    string snr = dados[i + 3].Replace(".", ",");
                    double.TryParse(snr, NumberStyles.Float, _formatoDecimalVirgula, out double novaSnr);

                    Sentenca.Dados.Add(new GPSSatelitesEmVistaDadosModel()
                    {
                        PRN = prn,
                        Elevacao = novoElevacao,
                        Azimute = novoAzimute,
                        QualidadeSinal = novaSnr,
                    });
                }
            }
        }
        /// <summary>
        /// Reads the heading from a THS sentence, then recomputes the car angle, so heading updates
        /// do not wait for a GGA sentence.
        /// </summary>
        private static void ProcessarGNTHS(string sentenca)
        {
            // Quebrar a sentença GNTHS em partes
            string[] dados = sentenca.TrimStart('$').Split(',');

            // Garantir que a sentença tenha o formato correto
            if (dados.Length < 2)
            {
                Console.WriteLine("Sentença incompleta.");
                return;
            }

            // Ignorar sentença sem valor de orientação
            if (dados.Length > 2 && string.IsNullOrEmpty(dados[1]))
            {
                return;
            }
            try
            {
                // Tentar converter o valor de THS
                double orientacaoReal = double.Parse(dados[1].Replace(".", ","), NumberStyles.Float, _formatoDecimalVirgula);

                // Tipo de orientação antes do asterisco
                string tipoOrientacao = dados[2].Split('*')[0];

                // Checksum após o asterisco
                string posicionamento = dados[2].Split('*')[1];

                // Atualizar objeto gps
                PenultimaLeitura.Momento = UltimaLeitura.Momento;
                PenultimaLeitura.OrientacaoReal = UltimaLeitura.OrientacaoReal;
                PenultimaLeitura.TipoOrientacao = UltimaLeitura.TipoOrientacao;

                UltimaLeitura.Momento = DateTime.Now;
                UltimaLeitura.OrientacaoReal = orientacaoReal;
                UltimaLeitura.TipoOrientacao = tipoOrientacao;

                DefinirAnguloCarro();
            }
            catch (Exception ex)
            {
                // Imprimir a exceção para depuração
                Console.WriteLine("Erro ao processar a sentença: " + ex.Message);
            }
        }
        /// <summary>
        /// Runs forever as a background task: connects to the caster, sends an NTRIP request and
        /// copies every received byte to the receiver's serial port. After a failed reply or any
        /// exception, it waits five seconds and reconnects.
        /// </summary>
        private static async Task AplicarCorrecaoRTK()
        {
            if (LoopRTK) return;
            LoopRTK = true;

            while (true)
            {
                try
                {
                    // Basic credentials are user:password encoded in Base64.
                    string credentials = string.IsNullOrEmpty(NtripUsuario) ? "" : Convert.ToBase64String(Encoding.ASCII.GetBytes($"{NtripUsuario}:{NtripSenha}"));
                    // HTTP/1.0-style request as used by NTRIP version 1 casters, ended by an empty
                    // line.
                    string request = $"GET /{NtripMountpoint} HTTP/1.0\r\n" +
                                     $"User-Agent: NTRIP Client/2.0\r\n" +
                                     $"Accept: */*\r\nConnection: keep-alive\r\n" +
                                     (!string.IsNullOrEmpty(credentials) ? $"Authorization: Basic {credentials}\r\n" : "") + "\r\n";

                    using (TcpClient client = new TcpClient(NtripHost, NtripPorta))
                    using (NetworkStream stream = client.GetStream())
                    using (StreamWriter writer = new StreamWriter(stream, Encoding.ASCII))
                    {
                        writer.Write(request);
                        writer.Flush(); // Garantir que os dados são enviados
                        using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
                        {
                            // Only the status line is checked; a version 1 caster answers "ICY 200
                            // OK", which also contains "200 OK". A closed connection returns null,
                            // which throws and takes the retry path.
                            string response = await reader.ReadLineAsync();
                            if (response.Contains("200 OK"))
                            {
                                Console.WriteLine("Conexão bem-sucedida ao mountpoint!");
                                byte[] buffer = new byte[4096];
                                int bytesRead;
                                // Reads until the caster closes the connection, then leaves the
                                // using blocks and reconnects at once, without the five-second
                                // pause.
                                while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0) // Loop contínuo de leitura
                                {
                                    if (CorrecaoRTK)
                                    {
                                        // Written to the same port that the timer reads from and
                                        // ConfigurarModulo writes to.
                                        PortaGPS.Write(buffer, 0, bytesRead);
                                        UltimoEnvioCorrecaoRTK = DateTime.Now;
                                    }
                                }
                            }
                            else
                            {
                                Console.WriteLine($"Falha na conexão: {response}");
                                await Task.Delay(5000);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro na conexão RTK: " + ex.Message);
                    await Task.Delay(5000);
                }
            }
        }

        //Funções utilizadas
        public static void AtualizarCoordenadasGPS()
        {
            // In monitor mode, only the position is published, tagged with the LoRa base address;
            // no trajectory, angle or base update is done.
            if (Variaveis.IsAgroMonitor)
            {
                EnviarCoordenadasParaMapa(UltimaLeitura.Latitude, UltimaLeitura.Longitude, UltimaLeitura.AnguloCarroDefinido, false, LoRaBaseService.parametrosModel.address);
            }
            else
            {
                //coletar
                if (Variaveis.OperacaoEmAndamento.Iniciado)
                {
                    var Trajetoria = Variaveis.OperacaoEmAndamento.Trajetoria;
                    var CorredorTrajetoria = Trajetoria?.CorredorAtual;
                    var Gps = Variaveis.OperacaoEmAndamento.GPSTrajetoria;
                    var UltimaGPS = UltimaLeitura.Clone();
                    // Each GGA sentence during an operation appends one point to the trajectory.
                    Gps.Add(UltimaGPS);

                    if (Gps.Count > 1)
                    {
                        int iUltimaGPS = (Gps.Count - 1);
                        int iPenultimaGPS = (Gps.Count - 2);

                        // The distance between the two newest points is added to the corridor's
                        // total distance, and also to the inside-corridor distance while the
                        // vehicle is inside it; with fewer than two points, nothing is added.
                        var d = GPSUtils.DistanciaEntrePontos(Gps[iUltimaGPS], Gps[iPenultimaGPS]);
                        if (CorredorTrajetoria != null)
                        {
                            CorredorTrajetoria.DistanciaPercorridaTotal += d;
                            if (Trajetoria.CorredorAtual.Dentro)
                            {
                                CorredorTrajetoria.DistanciaPercorridaCorredor += d;
                            }
                        }
                    }
                }

                // The car angle is computed before publishing, so the map gets the heading from
                // this reading.
                DefinirAnguloCarroGPS();
                Variaveis.OperacaoEmAndamento.Trajetoria?.LoopAtualizaDados();
                AtualizarTrajetoriaDinamica();

                // The map marker ID is the LoRa address when one is set, otherwise 0.
                int index = Convert.ToInt32(Variaveis.LoraService?.ParametrosSet?.address ?? 0);
                EnviarCoordenadasParaMapa(UltimaLeitura.Latitude, UltimaLeitura.Longitude, UltimaLeitura.AnguloCarroDefinido, Variaveis.OperacaoEmAndamento.Iniciado, index);
                // The base station's position is sent too, as an unfocused marker with its own
                // address.
                if (VariaveisOperacao.PosicaoBase != null && Variaveis.LoraBaseParametros != null)
                {
                    byte address = Variaveis.LoraBaseParametros.address;
                    EnviarCoordenadasParaMapa(
                        VariaveisOperacao.PosicaoBase.Latitude,
                        VariaveisOperacao.PosicaoBase.Longitude,
                        VariaveisOperacao.PosicaoBase.OrientacaoReal,
                        false,
                        address);
                }

                // Inicializado records whether the port was open at this update; reading Iniciado
                // may also try to open it.
                PenultimaLeitura.Inicializado = UltimaLeitura.Inicializado;
                UltimaLeitura.Inicializado = Iniciado;
            }
        }
        /// <summary>
        /// Publishes one marker as JSON on the coordinates topic without waiting, with the
        /// orientation shifted by 180 degrees before normalizing. Publish errors stay inside the
        /// unawaited task and never reach the caller.
        /// </summary>
        public static void EnviarCoordenadasParaMapa(double Latitude, double Longitude, double Orientacao, bool EmFoco, int ID)
        {
            var Coordenadas = new { Latitude, Longitude, Orientacao = GPSUtils.NormalizarAngulo(Orientacao - 180), ID, EmFoco };
            Task.Run(async () =>
            {
                await Variaveis.MqttService.PublishAsync(Variaveis.MqttService.Topicos
                    .First(x => x.Topico == MapasVariaveisModel.TopicoCoordenadasGPS),
                    JsonConvert.SerializeObject(Coordenadas), false);
            });
        }
        public static void AtualizarTrajetoriaDinamica()
        {
            // Publishes only when the dynamic trajectory has points; each point is sent as
            // latitude and longitude only.
            if (Variaveis.OperacaoEmAndamento.Trajetoria?._TrajetoriaDinamica?.Any() == true)
            {
                var Trajetoria = Variaveis.OperacaoEmAndamento.Trajetoria.TrajetoriaDinamica.Select(x => new { x.Latitude, x.Longitude }).ToArray();
                Task.Run(async () =>
                {
                    await Variaveis.MqttService.PublishAsync(Variaveis.MqttService.Topicos
                        .First(x => x.Topico == MapasVariaveisModel.TopicoTrajetoriaDinamica),
                        JsonConvert.SerializeObject(Trajetoria), false);
                });
            }
        }
        /// <summary>
        /// The names are joined into one text such as "[a,b]", and that text is then serialized, so
        /// the payload is a JSON string, not a JSON array. This publish passes true as its last
        /// argument, where the other publishes pass false.
        /// </summary>
        public static void AtualizarRuasSelecionadas(List<string> RuasSelecionadas)
        {
            Task.Run(async () =>
            {
                await Variaveis.MqttService.PublishAsync(Variaveis.MqttService.Topicos
                    .First(x => x.Topico == MapasVariaveisModel.TopicoSelecaoRuasMapa),
                    JsonConvert.SerializeObject("[" + string.Join(",", RuasSelecionadas.ToArray()) + "]"), true);
            });
        }
        /// <summary>
        /// With an empty trajectory, heading and distance come from PenultimaLeitura to
        /// UltimaLeitura; otherwise they come from the newest trajectory points. Any exception
        /// resets both to 0.
        /// </summary>
        private static void DefinirAnguloCarroGPS() //Lê infomações do GPS e calcula o ângulo de movimento e distância percorridas
        {
            // With two readings there is one pair, so the average below is that pair's heading.
            var NumLeituras = 2;
            double AnguloMovimentoDecimal = 0;
            double distancia = 0;

            try
            {
                var GPSTrajetoria = Variaveis.OperacaoEmAndamento.GPSTrajetoria;
                if (GPSTrajetoria == null || GPSTrajetoria.Count == 0)
                {
                    //Calcula direção e distância entre a penúltima e a última leitura
                    AnguloMovimentoDecimal = GPSUtils.CalcularOrientacao(PenultimaLeitura, UltimaLeitura);
                    distancia = GPSUtils.DistanciaEntrePontos(PenultimaLeitura, UltimaLeitura);
                }
                else
                {
                    // Pega os últimos N registros em ordem cronológica
                    List<GPSModel> ultimosRegistros = new List<GPSModel>(GPSTrajetoria.OrderByDescending(x => x.DataHora).Take(Math.Min(NumLeituras, GPSTrajetoria.Count)));
                    // With only one stored point, UltimaLeitura is put in front; after Reverse,
                    // the order is that point followed by UltimaLeitura.
                    if (ultimosRegistros.Count == 1)
                    {
                        ultimosRegistros.Insert(0, UltimaLeitura);
                    }
                    ultimosRegistros.Reverse();

                    // Inicializar variáveis
                    double somaOrientacao = 0;

                    for (int i = 0; i < ultimosRegistros.Count - 1; i++)
                    {
                        // Calcular direção
                        somaOrientacao += GPSUtils.CalcularOrientacao(ultimosRegistros[i], ultimosRegistros[i + 1]);

                        // Calcular distância
                        distancia += GPSUtils.DistanciaEntrePontos(ultimosRegistros[i], ultimosRegistros[i + 1]);
                    }

                    // Direção média
                    double mediaOrientacao = (somaOrientacao / (ultimosRegistros.Count - 1));
                    // A NaN average becomes 0.
                    AnguloMovimentoDecimal = double.IsNaN(mediaOrientacao) ? 0 : mediaOrientacao;
                }
            }
            catch
            {
                AnguloMovimentoDecimal = 0;
                distancia = 0;
            }


            // Atualiza última e penúltima leitura
            PenultimaLeitura.OrientacaoMovimento = UltimaLeitura.OrientacaoMovimento;
            PenultimaLeitura.Distancia = UltimaLeitura.Distancia;

            UltimaLeitura.OrientacaoMovimento = AnguloMovimentoDecimal;
            UltimaLeitura.Distancia = distancia;

            // The car angle is recomputed from the new movement values.
            DefinirAnguloCarro();
        }
        /// <summary>
        /// Chooses one source by priority: simulation uses the movement heading, an open GPS port
        /// uses the receiver's THS heading, a started IMU uses its corrected rotation, and
        /// otherwise the movement heading is kept.
        /// </summary>
        public static void DefinirAnguloCarro() //Com base na precisão do GPS e aux de IMUs define o melhor ângulo
        {
            var anguloDefinido = 0.0;
            var IMUIniciado = Variaveis.OperacaoEmAndamento.Sensoriamento.IMU?.Iniciado == true;
            var GPSIniciado = Iniciado;

            if (Variaveis.OperacaoEmAndamento.Simulando)
            {
                anguloDefinido = UltimaLeitura.OrientacaoMovimento;
            }
            else if (GPSIniciado)
            {
                var anguloReal = UltimaLeitura.OrientacaoReal;
                var anguloMovimento = UltimaLeitura.OrientacaoMovimento;
                var distanciaMovimento = UltimaLeitura.Distancia;
                anguloDefinido = anguloReal;
            }
            else if (IMUIniciado)
            {
                anguloDefinido = Variaveis.OperacaoEmAndamento.Sensoriamento.IMU.RotacaoCorrigida;
            }
            else
            {
                anguloDefinido = UltimaLeitura.OrientacaoMovimento; //mantém o ultimo angulo
            }

            UltimaLeitura.AnguloCarroDefinido = anguloDefinido;
        }
        /// <summary>
        /// Signed difference wrapped into -180..180. Example: 350 - 10 = 340 becomes -20, and 10 -
        /// 350 = -340 becomes 20, because % keeps the sign of the left operand.
        /// </summary>
        private static double DiferencaAngular(double angulo, double referencia)
        {
            double d = (angulo - referencia) % 360;
            if (d > 180) d -= 360;
            else if (d < -180) d += 360;
            return d;
        }
        /// <summary>
        /// Blends the receiver heading with the movement heading and an optional IMU heading. The
        /// fix type sets the base weights, and the distance moved raises the movement weight. The
        /// receiver heading is the anchor, and the other headings pull the result toward themselves
        /// by their share of the weights.
        /// </summary>
        public static double CalcularAnguloUnificado(double orientacaoReal, TiposCorrecaoGPS precisaoGPS, double anguloMovimento, double distanciaMovimento, double? anguloWT901C = null)
        {
            double baseReal = 0, pesoWT901C = 0, pesoMovimento = 0;
            switch (precisaoGPS)
            {
                case TiposCorrecaoGPS.RTKFlutuante:
                case TiposCorrecaoGPS.RTKFixo:
                    // ===============================
                    // RTK FLUTUANTE/FIXO: Sem IMU
                    // ===============================
                    const double DIST_MIN_RTK = 0.05;  // 5 cm
                    const double DIST_MAX_RTK = 1.00;  // 100 cm

                    double novaPesoMovRTK = 0.0;
                    double novaPesoRealRTK = 1.0;

                    // Maps distance to 0..1 between 5 cm and 1 m. Example: 0.525 m gives (0.525 -
                    // 0.05) / 0.95 = 0.5, so movement and receiver heading get half each; at 5 cm
                    // or less only the receiver heading counts, and at 1 m or more only movement
                    // counts.
                    double fatorRTK = Math.Min(1, Math.Max(0, (distanciaMovimento - DIST_MIN_RTK) / (DIST_MAX_RTK - DIST_MIN_RTK)));
                    pesoMovimento = novaPesoMovRTK + (novaPesoRealRTK - novaPesoMovRTK) * fatorRTK;
                    baseReal = 1 - pesoMovimento;
                    pesoWT901C = 0;
                    break;
                case TiposCorrecaoGPS.DGPS:
                    // ===============================
                    // DGPS: IMU pode ajudar, menos peso de distância
                    // ===============================
                    baseReal = 0.50;       // Confiança no heading do GPS
                    pesoWT901C = anguloWT901C != null ? 0.40 : 0;  // IMU auxilia
                    // Example: 1 m gives a movement weight of 0.2; the cap of 0.5 is reached at
                    // 2.5 m.
                    pesoMovimento = Math.Min(0.50, distanciaMovimento / 5.0);  // Peso pela distância menor
                    break;
                case TiposCorrecaoGPS.Autonomo:
                default:
                    // ===============================
                    // Autônomo (RAIM/WAAS) - Ajuda de IMU e odometria
                    // ===============================
                    baseReal = 0.30;       // Confiança menor no heading do GPS
                    pesoWT901C = anguloWT901C != null ? 0.50 : 0;  // IMU ajuda mais
                    // Example: 1.5 m gives 0.5; the cap of 0.8 is reached at 2.4 m.
                    pesoMovimento = Math.Min(0.80, distanciaMovimento / 3.0);  // Peso pela distância maior
                    break;
            }

            // ===============================
            // Normalização dos pesos para somar 100%
            // ===============================
            if (anguloWT901C == null)
            {
                // Without an IMU angle, every case above already set pesoWT901C to 0, so these
                // lines add nothing and the weights keep their values.
                baseReal += pesoWT901C / 2; // Metade vai para o GPS
                pesoMovimento += pesoWT901C / 2; // Outra metade para a distância
                pesoWT901C = 0;
            }

            // Dividing by the sum makes the weights add up to 1. Example: DGPS, no IMU, 1 m gives
            // 0.5 + 0.2 = 0.7, so movement gets 0.2 / 0.7 ≈ 0.286. The sum is never 0: it is
            // exactly 1 for RTK, and baseReal is positive in the other cases.
            double somaPesos = baseReal + pesoWT901C + pesoMovimento;
            baseReal /= somaPesos;
            pesoWT901C /= somaPesos;
            pesoMovimento /= somaPesos;

            // ===============================
            // Calcular o Ângulo Unificado com Pesos Ajustados
            // ===============================
            double anguloUnificado = orientacaoReal + (DiferencaAngular(anguloMovimento, orientacaoReal) * pesoMovimento);

            // IMU WT901C ajuda se disponível
            if (anguloWT901C != null)
            {
                // The IMU term adds its own weighted difference from the receiver heading on top
                // of the movement term.
                anguloUnificado += DiferencaAngular(anguloWT901C.Value, orientacaoReal) * pesoWT901C;
            }

            // Normalizar o ângulo para garantir que está entre 0° e 360°
            anguloUnificado = GPSUtils.NormalizarAngulo(anguloUnificado);

            // Example: RTK at 0.525 m with receiver 10° and movement 30° gives 10 +
            // DiferencaAngular(30, 10) × 0.5 = 10 + 20 × 0.5 = 20°.
            return anguloUnificado;
        }
    }
}
