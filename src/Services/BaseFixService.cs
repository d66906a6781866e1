using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    public static class BaseFixService
    {
        public static List<GgaFix> amostras_pos = new List<GgaFix>(1000);         // armazena todas as leituras NMEA durante a coleta
        /// <summary>
        /// Starts at -1, so the first read returns as soon as the published heartbeat differs from
        /// -1.
        /// </summary>
        private static int _lastReadHeartbeat = -1;
        private static DateTime? inicioProcesso = null;
        private static DateTime? inicioFix = null;        // momento em que o rover ficou em FIX
        private static DateTime? fimProcesso = null;
        private static int segundosFixEstavel = 120;    // tempo em segundos para considerar FIX estável
        private static int maxJanelaSegundos = 120;    // tempo em segundos máximo de duração do processo
        public static double Progresso
        {
            get
            {
                // Percent of the stable-fix period elapsed, e.g. 60 s into a 120 s period gives
                // 50. It can exceed 100 and reads 0 until fix is first reached.
                return inicioFix == null ? 0.0 : (DateTime.UtcNow - inicioFix.Value).TotalSeconds / segundosFixEstavel * 100.0;
            }
        }
        public static double ProgressoGeral
        {
            get
            {
                // Percent of the overall window elapsed, e.g. 300 s of a 600 s window gives 50.
                return inicioProcesso == null ? 0.0 : (DateTime.UtcNow - inicioProcesso.Value).TotalSeconds / maxJanelaSegundos * 100.0;
            }
        }
        public static bool CorrecaoAbsoluta = false;
        public static bool CorrecaoEmAndamento = false;
        public static string ProgressoStr
        {
            get
            {
                string texto = "";
                if (CorrecaoEmAndamento)
                {
                    texto = "Recebendo correção RTK via Ntrip. Progresso geral: " + ProgressoGeral.ToString("0.00") + "%, Progresso correção: " + Progresso.ToString("0.00") + "%";
                }
                else
                {
                    // Success and failure are told apart only by CorrecaoAbsoluta, which keeps its
                    // last value between runs.
                    if (CorrecaoAbsoluta == true && inicioProcesso != null && fimProcesso != null)
                        texto = string.Format("Correção absoluta concluída com {0} amostras em {1} segundos", amostras_pos.Count, (fimProcesso.Value - inicioProcesso.Value).TotalSeconds.ToString("0.00"));
                    else if (inicioProcesso != null && fimProcesso != null)
                        texto = string.Format("Correção absoluta falhou com {0} amostras em {1} segundos", amostras_pos.Count, (fimProcesso.Value - inicioProcesso.Value).TotalSeconds.ToString("0.00"));
                    else
                        texto = "Correção absoluta não realizada";
                }
                return texto;
            }
        }
            public static async Task<bool> FixarBaseViaNtripAsync(
            string portaUsb = "com3",
            string portaEntrada = "com2",
            string portaSaida = "com2",
            string baseId = "957",
            int segsFixEstavel = 120,
            int maxJanelaSegs = 600,
            double madK = 3.5,
            Func<Task> startNtrip = null,
            Func<Task> stopNtrip = null)
        {

            // Prevents a second run while one is active, since all run state lives in static
            // fields.
            if (CorrecaoEmAndamento == true)
                return false;

            CorrecaoEmAndamento = true;
            fimProcesso = null;

            // These overwrite the static periods that both progress properties divide by.
            segundosFixEstavel = segsFixEstavel;
            maxJanelaSegundos = maxJanelaSegs;

            try
            {
                // 1) Rover parado + RTK rover
                await ConfigurarComoRoverParadoAsync(portaUsb, portaEntrada);

                // 2) (Opcional) Iniciar Ntrip para receber RTK fix
                if (startNtrip != null) await startNtrip();
            }
            catch
            {
                fimProcesso = DateTime.UtcNow;
                CorrecaoEmAndamento = false;
                throw;
            }

            try
            {
                // 3) Esperar fixar e coletar ~2 min do melhor agrupamento
                List<GgaFix> amostras = await EsperarFixEAmostrarAsync();
                // Fewer than 10 fixed samples is treated as failure, and no base coordinates are
                // written.
                if (amostras.Count < 10)
                {
                    Console.WriteLine("Poucas amostras de RTK FIX coletadas. Tente aumentar o tempo ou verificar sinais.");

                    CorrecaoAbsoluta = false;
                    return CorrecaoAbsoluta;
                }

                // 4) Calcular um valor final robusto (mediana ± MAD)
                (double lat, double lon, double h, int nAmostras) = FiltrarEAgrupar(amostras, madK: madK);

                // 5) Aplicar como BASE FIXA (comando com coordenadas LLH)
                await AplicarBaseFixAsync(portaUsb, portaSaida, baseId, lat, lon, h);

                Console.WriteLine($"[BASE/FIX] Coordenadas aplicadas (n={nAmostras}):");
                Console.WriteLine($" lat = {lat:0.000000000}, lon = {lon:0.000000000}, h = {h:0.000}");

                CorrecaoAbsoluta = true;
                return CorrecaoAbsoluta;
            }
            finally
            {
                // 6) Parar Ntrip
                if (stopNtrip != null) await stopNtrip();

                // Runs on success, failure or exception, so ProgressoStr always gets an end time
                // and the in-progress flag is cleared.
                fimProcesso = DateTime.UtcNow;
                CorrecaoEmAndamento = false;
            }
        }

        // ---------- Configuração modo rover parado ----------
        private static async Task ConfigurarComoRoverParadoAsync(string portaUsb, string portaEntrada)
        {
            Console.WriteLine("Configurando base como modo rover parado...");

            // ex.: "1.0" p/ 1 Hz; ajuste conforme sua taxa
            string freq = "1.0";

            // Logs on all three ports are cleared before enabling GGA on the USB port, so only the
            // position stream read by this service remains.
            var cmds = new[]
            {
                $"config {portaUsb} 115200\r\n",
                $"config {portaEntrada} 115200\r\n",
                "unlog com1\r\n",
                "unlog com2\r\n",
                "unlog com3\r\n",
                "mode rover uav\r\n",
                $"gngga {portaUsb} {freq}\r\n",
                $"gpths {portaUsb} {freq}\r\n",
                "saveconfig\r\n"
            };

            // Gives the receiver time before the first command.
            await Task.Delay(1000); // pequeno guard
            foreach (var c in cmds)
            {
                var bytes = Encoding.ASCII.GetBytes(c);
                GPSService.PortaGPS.Write(bytes, 0, bytes.Length);
                // Spacing between commands lets the receiver process each line before the next
                // arrives.
                await Task.Delay(250);
            }
        }

        // ---------- Amostragem até FIX por certo tempo ----------
        private static async Task<List<GgaFix>> EsperarFixEAmostrarAsync()
        {
            Console.WriteLine("Inciando coleta de dados...");
            // A new list per run, so ProgressoStr reports the sample count of the latest run only.
            amostras_pos = new List<GgaFix>(1000);
            inicioProcesso = DateTime.UtcNow;
            inicioFix = null;

            // Also bounds the whole collection by maxJanelaSegundos, whether or not fix ever
            // becomes stable.
            while (ProgressoGeral < 100)
            {
                var gga = await LerProximoGgaAsync(timeoutMs: 5000);
                if (gga == null)
                    continue;

                // Any quality other than RTK fixed restarts the stable-fix timer. Samples already
                // collected in this run stay in the list and still enter the filter.
                if (!new List<TiposCorrecaoGPS>() { TiposCorrecaoGPS.RTKFixo }.Contains(gga.FixQuality))
                {
                    // se perdeu fix, reseta o progresso
                    inicioFix = null;
                    continue;
                }
                else
                {
                    // se é o primeiro momento em que está no RTKFixo salva o momento
                    if (inicioFix == null)
                    {
                        Console.WriteLine("RTK Fixo definido! Iniciando coleta de dados com precisão...");
                        inicioFix = DateTime.UtcNow;
                    }
                }

                amostras_pos.Add(gga);
                Console.WriteLine("Nova coordenada registrada!");


                // Stops once fix has been held for segundosFixEstavel seconds, e.g. 120 s of
                // continuous fix makes Progresso reach 100.
                if (Progresso >= 100)
                    break;
            }

            return amostras_pos;
        }

        /// Retorna o próximo GGA novo desde o último heartbeat visto.
        /// Lê um "snapshot" estável (tenta uma releitura se perceber corrida).
        private static async Task<GgaFix> LerProximoGgaAsync(int timeoutMs = 5000, CancellationToken ct = default)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();

            // 1) Espera até o serial thread publicar um heartbeat novo
            int startHb = Volatile.Read(ref _lastReadHeartbeat);
            while (!ct.IsCancellationRequested)
            {
                int currentHb = GPSService.UltimaLeitura.Heartbeat; // volátil no SerialRead
                if (currentHb != startHb)
                {
                    // há um novo pacote publicado
                    break;
                }
                if (sw.ElapsedMilliseconds >= timeoutMs)
                    return new GgaFix(DateTime.UtcNow, 0, 0, 0, TiposCorrecaoGPS.SemCorrecao); // timeout
                await Task.Delay(75, ct).ConfigureAwait(false);
            }

            ct.ThrowIfCancellationRequested();

            // 2) Faz leitura "snapshot" com verificação de integridade (copy + double-check)
            while (true)
            {
                int hbBefore = GPSService.UltimaLeitura.Heartbeat;

                // Copiar campos (se SentidoLeitura for struct, isso faz uma leitura de bloco)
                DateTime tsUtc  = GPSService.UltimaLeitura.DataHora.ToUniversalTime();
                double lat      = GPSService.UltimaLeitura.Latitude;
                double lon      = GPSService.UltimaLeitura.Longitude;
                double altElips = GPSService.UltimaLeitura.AltitudeElipsoidal;
                TiposCorrecaoGPS fixQual = GPSService.UltimaLeitura.QualidadeFix;

                int hbAfter = GPSService.UltimaLeitura.Heartbeat;

                // Equal heartbeats before and after the copy mean no new packet was published in
                // between, so the fields belong to one reading. Otherwise the copy is retried.
                if (hbBefore == hbAfter)
                {
                    // consistente: entregar e avançar o cursor de leituras
                    Volatile.Write(ref _lastReadHeartbeat, hbAfter);
                    return new GgaFix(tsUtc, lat, lon, altElips, fixQual);
                }

                // Se mudou no meio da cópia, loop imediatamente para pegar um snapshot consistente
                // (é improvável, mas isso evita "meio leitura vs leitura nova")
                await Task.Yield();
            }
        }

        private static (double latDeg, double lonDeg, double hEllipsM, int n)
            FiltrarEAgrupar(List<GgaFix> amostras, double madK = 3.5)
        {
            Console.WriteLine("Filtrando dados aferidos...");

            // Arrays para mediana/MAD
            var lats = amostras.Select(a => a.LatDeg).OrderBy(x => x).ToArray();
            var lons = amostras.Select(a => a.LonDeg).OrderBy(x => x).ToArray();
            var hs = amostras.Select(a => a.AltElipsoidalM).OrderBy(x => x).ToArray();

            double medLat = Mediana(lats);
            double medLon = Mediana(lons);
            double medH = Mediana(hs);

            // MAD = mediana(|x - mediana(x)|)
            var madLatArr = amostras.Select(a => Math.Abs(a.LatDeg - medLat)).OrderBy(x => x).ToArray();
            var madLonArr = amostras.Select(a => Math.Abs(a.LonDeg - medLon)).OrderBy(x => x).ToArray();
            var madHgtArr = amostras.Select(a => Math.Abs(a.AltElipsoidalM - medH)).OrderBy(x => x).ToArray();

            // The tiny offset keeps the ratios below finite when every sample shares the median.
            // MAD is then zero, so only samples equal to the median on that axis pass the filter.
            double madLat = Mediana(madLatArr) + 1e-12;
            double madLon = Mediana(madLonArr) + 1e-12;
            double madHgt = Mediana(madHgtArr) + 1e-12;

            // Filtra inliers: |x - med| / MAD <= k
            var inliers = amostras.Where(a =>
                Math.Abs(a.LatDeg - medLat) / madLat <= madK &&
                Math.Abs(a.LonDeg - medLon) / madLon <= madK &&
                Math.Abs(a.AltElipsoidalM - medH) / madHgt <= madK
            ).ToList();

            // “Média de intervalo”: usa a média dos inliers (estável e bem justificável)
            double outLat = inliers.Average(a => a.LatDeg);
            double outLon = inliers.Average(a => a.LonDeg);
            double outH = inliers.Average(a => a.AltElipsoidalM);

            return (outLat, outLon, outH, inliers.Count);
        }

        internal static double Mediana(double[] arr)
        {
            int n = arr.Length;
            if (n == 0) return double.NaN;
            // Expects an already sorted array. For an even count it averages the two middle
            // values, e.g. n = 4 gives 0.5 * (arr[1] + arr[2]). An empty array yields NaN.
            return (n % 2 == 1) ? arr[n / 2] : 0.5 * (arr[n / 2 - 1] + arr[n / 2]);
        }
        // ---------- Aplicar como BASE FIXA com coordenadas ----------
        private static async Task AplicarBaseFixAsync(string portaUsb, string portaSaida, string baseId, double latDeg, double lonDeg, double hEllipsM)
        {
            Console.WriteLine("Aplicando dados de correção...");

            // Para saída estável no rádio, evite o "mode base time ..." (auto-survey).
            // Use a forma com coordenadas para “travar” exatamente no que foi medido.

            // limpar logs antes para evitar “conflitos”/ruído
            string[] pre = { "unlog com1\r\n", "unlog com2\r\n", "unlog com3\r\n" };
            foreach (var c in pre)
            {
                GPSService.PortaGPS.Write(Encoding.ASCII.GetBytes(c), 0, Encoding.ASCII.GetBytes(c).Length);
                await Task.Delay(150);
            }

            var ci = CultureInfo.InvariantCulture;
            // Invariant culture forces '.' as the decimal separator in the receiver command,
            // whatever the machine locale. Nine decimal places are kept in degrees, and
            // millimetres in height.
            string latStr = latDeg.ToString("0.000000000", ci);
            string lonStr = lonDeg.ToString("0.000000000", ci);
            string hStr = hEllipsM.ToString("0.000", ci);

            // Fixed-coordinate base mode takes the averaged surveyed position as the reference
            // instead of letting the receiver survey itself.
            var fix = Encoding.ASCII.GetBytes($"mode base {baseId} {latStr} {lonStr} {hStr}\r\n");
            GPSService.PortaGPS.Write(fix, 0, fix.Length);
            await Task.Delay(250);

            // Habilitar saída RTCM 3.x (1:1) na porta de comunicação (porta produção)
            string[] rtcmCmds = {
                $"RTCM1006 {portaSaida} 10\r\n",       // base
                $"RTCM1033 {portaSaida} 30\r\n",       // base
                $"RTCM1074 {portaSaida} 1\r\n",        // GPS
                $"RTCM1124 {portaSaida} 1\r\n",        // BeiDou
                $"RTCM1094 {portaSaida} 1\r\n",        // Galileo
                $"RTCM1084 {portaSaida} 1\r\n",        // Glonass
            };
            foreach (var c in rtcmCmds)
            {
                byte[] b = Encoding.ASCII.GetBytes(c);
                GPSService.PortaGPS.Write(b, 0, b.Length);
                await Task.Delay(200);
            }

            // Continuar logando GGA localmente
            string nmea = $"gngga {portaUsb} 1\r\n"; // 1 Hz é mais estável para este caso
            // The string length equals the byte count here because the text is ASCII.
            GPSService.PortaGPS.Write(Encoding.ASCII.GetBytes(nmea), 0, nmea.Length);
            await Task.Delay(150);
            string save = $"saveconfig\r\n";
            // Persists the base configuration in the receiver.
            GPSService.PortaGPS.Write(Encoding.ASCII.GetBytes(save), 0, save.Length);
        }
    }
}
