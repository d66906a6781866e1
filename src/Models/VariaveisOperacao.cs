/*
 * Exposes operation-wide values: the weed and no-weed fractions taken from actuator sensing or
 * fixed defaults, the maneuver time, the base position and a shared operators service.
 * RegistrarLogDispositivo collects a device's log lines and writes them to a per-device folder
 * once enough have piled up.
 */
using LanveVio.Models.Modules;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using static LanveVio.Models.Enums;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace LanveVio.Models
{
    public static class VariaveisOperacao
    {
        public static double PercentualComErvas
        {
            get
            {
                // Converts the sensed percentage to a fraction, so 40 becomes 0.4. It is a fixed
                // 0.3 in AgroMonitor mode or when there is no DispAtu.
                return (!Variaveis.IsAgroMonitor && Variaveis.OperacaoEmAndamento.DispAtu != null) ? (Variaveis.OperacaoEmAndamento.Sensoriamento.Atuador.PercentualErvasTerreno / 100.0) : 0.3;
            }
        }

        public static double PercentualSemErvas
        {
            get
            {
                // The complement of the property above, so 40 gives 0.6. The fallback values also
                // add up to 1.
                return (!Variaveis.IsAgroMonitor && Variaveis.OperacaoEmAndamento.DispAtu != null) ? ((100.0 - Variaveis.OperacaoEmAndamento.Sensoriamento.Atuador.PercentualErvasTerreno) / 100.0) : 0.7;
            }
        }

        public static double TempoManobra { get; set; } = 10;
        public static GPSModel PosicaoBase { get; set; } = new GPSModel();

        public static OperadoresService Operadores { get; set; } = new OperadoresService();

        /// <summary>
        /// Logs is the caller's buffer. Nothing is written until it holds at least MinLogs lines
        /// (100 by default), and after a write it is emptied so the caller can keep adding lines.
        /// </summary>
        public static void RegistrarLogDispositivo(List<string> Logs, T_Code Dispositivo, string Sulfixo, int MinLogs = 100)
        {
            string caminho = Path.Combine(Variaveis.CaminhoLogsDispositivos, Dispositivo.ToString());
            string nomeArquivo = Dispositivo.ToString() + Sulfixo;
            // When the device is mapped, the file is named after its creation time. Otherwise the
            // device name plus the suffix is kept.
            DispositivoDetalhesModel dispositivoDetalhesModel = SerialService.DispositivosMapeados.FirstOrDefault((DispositivoDetalhesModel x) => x.Dispositivo == Dispositivo);
            try
            {
                if (dispositivoDetalhesModel != null)
                {
                    nomeArquivo = dispositivoDetalhesModel.CriadoEm.ToString("dd_MM_yyyy_HH_mm_ss") + Sulfixo;
                }
                if (Logs.Count() >= MinLogs)
                {
                    if (!Directory.Exists(caminho))
                    {
                        Directory.CreateDirectory(caminho);
                    }
                    caminho = Path.Combine(caminho, nomeArquivo);
                    // The first flush creates the file and later flushes append to it.
                    if (!File.Exists(caminho))
                    {
                        File.WriteAllLines(caminho, Logs);
                    }
                    else
                    {
                        File.AppendAllLines(caminho, Logs);
                    }
                    // Emptied only after a write succeeds. If writing throws, the lines stay in
                    // the list and are tried again on the next call.
                    Logs.Clear();
                }
            }
            catch
            {
                // Every exception is absorbed here, and only the target file name is printed.
                System.Console.WriteLine("Erro ao salvar log: " + nomeArquivo);
            }
        }
    }
}
