/*
 * Keeps the list of local files the program depends on (model, parameter, pinout, script and 3D
 * files), downloads any that are missing, and refreshes that list from a JSON version file on disk
 * and, in production, from the API. IniciarRotinas creates the directories and the progress timer,
 * then starts AtualizarArquivoVersionamento in the background. That method writes the built-in
 * defaults as the version file when none exists, loads it, optionally downloads a fresh copy, and
 * reloads it. On failure it restores the backup; on success it deletes stale files and reloads
 * connected devices' parameters. Every load or save replaces the shared list under _ArquivoLock
 * and then checks each file, averaging per-file progress into ProgressoAtualizacao, which the
 * timer tick shows on the console and the forms.
 */
using static LanveVio.Forms.frmInstancial;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LanveVio.Services
{
    public class VersionamentoService
    {
        /// <summary>
        /// Guards every read and replacement of _ArquivosVersionados; the list is always swapped
        /// for a new copy rather than changed in place, so a reader holding the lock sees either
        /// the old list or the new one.
        /// </summary>
        private static readonly object _ArquivoLock = new object();
        /// <summary>
        /// Name of the JSON version file; it is appended straight to Variaveis.CaminhoParametros
        /// for the local path and also used as the remote name to download.
        /// </summary>
        private static string _ArquivoVersionamento { get; set; } = $"version_files.vsf";
        /// <summary>
        /// Set for the whole of an update run; the tick uses it to choose between the percentage
        /// text and ResultadoAtualizacao.
        /// </summary>
        public static bool AtualizandoArquivos { get; set; } = false;
        public static double ProgressoAtualizacao { get; set; } = 0;
        /// <summary>
        /// Last status text; a later call with BaixarArquivo false only goes ahead when this
        /// contains "Erro".
        /// </summary>
        public static string ResultadoAtualizacao { get; set; } = "";
        /// <summary>
        /// When true, every file is downloaded again even if present; it is cleared at the end of a
        /// production run.
        /// </summary>
        public static bool ForcarDownloadArquivos { get; set; } = false;
        public static LanveVio.Models.AsyncTaskTimerModel tmrAtualizacaoArquivos;
        public static Action<double> AtualizarProgresso { get; set; }
        /// <summary>
        /// Starts with the built-in defaults so the lookups below work before any version file has
        /// been read.
        /// </summary>
        private static List<VersaoArquivoModel> _ArquivosVersionados { get; set; } = CarregarArquivosVersionadosPadrao();
        public static VersaoArquivoModel ArquivoModeloStreetDetector
        {
            get
            {
                lock (_ArquivoLock)
                {
                    // Several types have two entries, and FirstOrDefault takes the first in list
                    // order.
                    return _ArquivosVersionados.FirstOrDefault(x => x.TipoArquivo == TipoArquivoVersionado.ModeloIA_StreetDetector);
                }
            }
        }
        public static VersaoArquivoModel ArquivoModeloWeedDetector
        {
            get
            {
                lock (_ArquivoLock)
                {
                    // In the default order this returns the .blob entry (id 1), not its .json
                    // companion.
                    return _ArquivosVersionados.FirstOrDefault(x => x.TipoArquivo == TipoArquivoVersionado.ModeloIA_WeedDetector);
                }
            }
        }
        public static VersaoArquivoModel ArquivoParametros(T_Code Dispositivo)
        {
            lock (_ArquivoLock)
            {
                // Builds an enum name such as ParametrosModulo_ATU for a device whose T_Code name
                // uppercases to ATU.
                var nomeTipoArquivo = "ParametrosModulo_" + Enum.GetName(typeof(T_Code), Dispositivo).ToUpper();
                var allNames = Enum.GetNames(typeof(TipoArquivoVersionado)).ToList();
                var index = allNames.IndexOf(nomeTipoArquivo);
                // The position in GetNames is cast to the enum, so this relies on
                // TipoArquivoVersionado's values running 0, 1, 2… in that order; a name not found
                // gives index -1, which no default entry carries, so the lookup returns null.
                TipoArquivoVersionado tipoArquivo = (TipoArquivoVersionado)index;
                return _ArquivosVersionados.FirstOrDefault(x => x.TipoArquivo == tipoArquivo);
            }
        }
        public static VersaoArquivoModel ArquivoPinout(T_Code Dispositivo)
        {
            lock (_ArquivoLock)
            {
                // Same mapping with the PinoutModulo_ prefix; the defaults hold pinouts only for
                // ATU and SEN.
                var nomeTipoArquivo = "PinoutModulo_" + Enum.GetName(typeof(T_Code), Dispositivo).ToUpper();
                var allNames = Enum.GetNames(typeof(TipoArquivoVersionado)).ToList();
                var index = allNames.IndexOf(nomeTipoArquivo);
                TipoArquivoVersionado tipoArquivo = (TipoArquivoVersionado)index;
                return _ArquivosVersionados.FirstOrDefault(x => x.TipoArquivo == tipoArquivo);
            }
        }
        public static VersaoArquivoModel ArquivoScript(TipoArquivoVersionado tipo)
        {
            lock (_ArquivoLock)
            {
                return _ArquivosVersionados.FirstOrDefault(x => x.TipoArquivo == tipo);
            }
        }
        public static VersaoArquivoModel ArquivoModelo3D(string extensao)
        {
            lock (_ArquivoLock)
            {
                // Extensao.Contains is a substring test, so "obj" or ".obj" both find the .obj
                // entry; the defaults hold one .obj and one .mtl.
                return _ArquivosVersionados.FirstOrDefault(x => x.TipoArquivo == TipoArquivoVersionado.ArquivoModelo3D && x.Extensao.Contains(extensao));
            }
        }
        public static List<string> ArquivosNaoEncontrados
        {
            get
            {
                lock (_ArquivoLock)
                {
                    // The copy is filtered inside the lock, so a list swapped in concurrently
                    // cannot change it mid-query.
                    var listaTemp = new List<VersaoArquivoModel>(_ArquivosVersionados);
                    return listaTemp.Where(x => !x.ArquivoAtualizado).Select(x => x.ArquivoDownload).ToList();
                }
            }
        }
        /// <summary>
        /// Built-in list used before a version file exists and written out as the first version
        /// file; ids run 1 to 19, and the weed model, street model and 3D model each have two
        /// entries.
        /// </summary>
        private static List<VersaoArquivoModel> CarregarArquivosVersionadosPadrao()
        {
            return new List<VersaoArquivoModel>
            {
                new VersaoArquivoModel {id = 1, Arquivo = "model", Atualizado = true, Diretorio = Path.Combine(Variaveis.CaminhoModelos, "Ervas"), Extensao = ".blob", Versao = "1_1", ArquivoDownload = $@"weed_detector_model-1_1.blob", TipoArquivo = TipoArquivoVersionado.ModeloIA_WeedDetector},
                new VersaoArquivoModel {id = 2, Arquivo = "model", Atualizado = true, Diretorio = Path.Combine(Variaveis.CaminhoModelos, "Ervas"), Extensao = ".json", Versao = "1_1", ArquivoDownload = $@"weed_detector_model-1_1.json", TipoArquivo = TipoArquivoVersionado.ModeloIA_WeedDetector},
                new VersaoArquivoModel {id = 3, Arquivo = "model", Atualizado = true, Diretorio = Path.Combine(Variaveis.CaminhoModelos, "Ruas"), Extensao = ".pth", Versao = "1_0", ArquivoDownload = $@"street_detector_model-1_0.pth", TipoArquivo = TipoArquivoVersionado.ModeloIA_StreetDetector},
                new VersaoArquivoModel {id = 4, Arquivo = "labelmap", Atualizado = true, Diretorio = Path.Combine(Variaveis.CaminhoModelos, "Ruas"), Extensao = ".txt", Versao = "1_0", ArquivoDownload = $@"street_detector_labelmap-1_0.txt", TipoArquivo = TipoArquivoVersionado.ModeloIA_StreetDetector},
                new VersaoArquivoModel {id = 5, Arquivo = "parametersAtu", Atualizado = true, Diretorio = Variaveis.CaminhoParametros, Extensao = ".par", Versao = "1_0", ArquivoDownload = $@"parametersAtu-1_0.par", TipoArquivo = TipoArquivoVersionado.ParametrosModulo_ATU},
                new VersaoArquivoModel {id = 6, Arquivo = "parametersMvd", Atualizado = true, Diretorio = Variaveis.CaminhoParametros, Extensao = ".par", Versao = "2_0", ArquivoDownload = $@"parametersMvd-2_0.par", TipoArquivo = TipoArquivoVersionado.ParametrosModulo_MVD},
                new VersaoArquivoModel {id = 7, Arquivo = "parametersSen", Atualizado = true, Diretorio = Variaveis.CaminhoParametros, Extensao = ".par", Versao = "1_2", ArquivoDownload = $@"parametersSen-1_2.par", TipoArquivo = TipoArquivoVersionado.ParametrosModulo_SEN},
                new VersaoArquivoModel {id = 8, Arquivo = "parametersKnt", Atualizado = true, Diretorio = Variaveis.CaminhoParametros, Extensao = ".par", Versao = "1_0", ArquivoDownload = $@"parametersKnt-1_0.par", TipoArquivo = TipoArquivoVersionado.ParametrosModulo_KNT},
                new VersaoArquivoModel {id = 9, Arquivo = "pinoutAtu", Atualizado = true, Diretorio = Variaveis.CaminhoParametros, Extensao = ".pin", Versao = "1_0", ArquivoDownload = $@"pinoutAtu-1_0.pin", TipoArquivo = TipoArquivoVersionado.PinoutModulo_ATU},
                new VersaoArquivoModel {id = 10, Arquivo = "pinoutSen", Atualizado = true, Diretorio = Variaveis.CaminhoParametros, Extensao = ".pin", Versao = "1_2", ArquivoDownload = $@"pinoutSen-1_2.pin", TipoArquivo = TipoArquivoVersionado.PinoutModulo_SEN},
                new VersaoArquivoModel {id = 11, Arquivo = "weed_detector", Atualizado = true, Diretorio = Path.Combine(PythonService.CaminhoGeral, PythonService.CaminhoScripts), Extensao = ".py", Versao = "1_0", ArquivoDownload = $@"weed_detector-1_0.py", TipoArquivo = TipoArquivoVersionado.Script_WeedDetector},
                new VersaoArquivoModel {id = 12, Arquivo = "green_detector", Atualizado = true, Diretorio = Path.Combine(PythonService.CaminhoGeral, PythonService.CaminhoScripts), Extensao = ".py", Versao = "1_0", ArquivoDownload = $@"green_detector-1_0.py", TipoArquivo = TipoArquivoVersionado.Script_GreenDetector},
                new VersaoArquivoModel {id = 13, Arquivo = "street_detector", Atualizado = true, Diretorio = Path.Combine(PythonService.CaminhoGeral, PythonService.CaminhoScripts), Extensao = ".py", Versao = "1_0", ArquivoDownload = $@"street_detector-1_0.py", TipoArquivo = TipoArquivoVersionado.Script_StreetDetector},
                new VersaoArquivoModel {id = 14, Arquivo = "map_load", Atualizado = true, Diretorio = Path.Combine(PythonService.CaminhoGeral, PythonService.CaminhoScripts), Extensao = ".py", Versao = "1_0", ArquivoDownload = $@"map_load-1_0.py", TipoArquivo = TipoArquivoVersionado.Script_MapLoad},
                new VersaoArquivoModel {id = 15, Arquivo = "map_follow", Atualizado = true, Diretorio = Path.Combine(PythonService.CaminhoGeral, PythonService.CaminhoScripts), Extensao = ".py", Versao = "1_0", ArquivoDownload = $@"map_follow-1_0.py", TipoArquivo = TipoArquivoVersionado.Script_MapFollow},
                new VersaoArquivoModel {id = 16, Arquivo = "gps_viewer", Atualizado = true, Diretorio = Path.Combine(PythonService.CaminhoGeral, PythonService.CaminhoScripts), Extensao = ".py", Versao = "1_0", ArquivoDownload = $@"gps_viewer-1_0.py", TipoArquivo = TipoArquivoVersionado.Script_GpsViewer},
                new VersaoArquivoModel {id = 17, Arquivo = "modelo_3d", Atualizado = true, Diretorio = Path.Combine(PythonService.CaminhoGeral, PythonService.CaminhoLeitura), Extensao = ".obj", Versao = "1_0", ArquivoDownload = $@"modelo_3d-1_0.obj", TipoArquivo = TipoArquivoVersionado.ArquivoModelo3D},
                new VersaoArquivoModel {id = 18, Arquivo = "modelo_3d", Atualizado = true, Diretorio = Path.Combine(PythonService.CaminhoGeral, PythonService.CaminhoLeitura), Extensao = ".mtl", Versao = "1_0", ArquivoDownload = $@"modelo_3d-1_0.mtl", TipoArquivo = TipoArquivoVersionado.ArquivoModelo3D},
                new VersaoArquivoModel {id = 19, Arquivo = "list_oak", Atualizado = true, Diretorio = Path.Combine(PythonService.CaminhoGeral, PythonService.CaminhoScripts), Extensao = ".py", Versao = "1_0", ArquivoDownload = $@"list_oak-1_0.py", TipoArquivo = TipoArquivoVersionado.ScriptListOAKCaneras},
            };
        }
        public static void IniciarRotinas()
        {
            // CreateDirectory does nothing when the folder already exists, so this is safe to
            // repeat on every start.
            Directory.CreateDirectory(Variaveis.CaminhoParametros);
            Directory.CreateDirectory(Variaveis.CaminhoMapasConvertidos);
            // Disposes any earlier timer so a second call leaves only one running.
            tmrAtualizacaoArquivos?.Dispose();
            tmrAtualizacaoArquivos = new LanveVio.Models.AsyncTaskTimerModel("tmrAtualizarArquivos", tmrAtualizacaoArquivos_Tick, 300, null,
                    60000);

            // The first run is not awaited and passes true so the remote version file is fetched.
            Task.Run(async () => await VersionamentoService.AtualizarArquivoVersionamento(true));
        }
        public static async Task AtualizarArquivoVersionamento(bool BaixarArquivo)
        {
            if (AtualizandoArquivos)
                return;
            if (!BaixarArquivo && !ResultadoAtualizacao.Contains("Erro"))
                return;

            if (Variaveis.OperacaoEmAndamento.Iniciado)
                return;

            // Needs the timer made by IniciarRotinas; restarting it lets the tick show progress
            // again after it stopped at 100.
            tmrAtualizacaoArquivos.Restart();
            AtualizandoArquivos = true;
            ProgressoAtualizacao = 0;
            ResultadoAtualizacao = "Verificando atualizações...";

            // Plain concatenation, so CaminhoParametros must end with a directory separator.
            string caminhoArquivo = Variaveis.CaminhoParametros + _ArquivoVersionamento;
            if (!File.Exists(caminhoArquivo))
            {
                List<VersaoArquivoModel> arquivos = new List<VersaoArquivoModel>();
                lock (_ArquivoLock)
                {
                    arquivos = new List<VersaoArquivoModel>(_ArquivosVersionados);
                }

                // With no version file yet, the defaults are written, become the list, and any
                // missing default files are downloaded.
                await SalvarArquivoVersionamento(arquivos);
            }
            // Reading the file back checks every file again; those fetched above now exist and
            // just report 100.
            await CarregarArquivoVersionamento(caminhoArquivo);

            ResultadoAtualizacao = "Arquivos carregados!";
            // Outside production the run ends after the local load, leaving ForcarDownloadArquivos
            // as it was.
            if (!Variaveis.Producao)
            {
                AtualizandoArquivos = false;
                return;
            }

            if (APIService.HasInternet)
            {
                // Backup taken before the download overwrites the file, so a bad download can be
                // rolled back.
                File.Copy(caminhoArquivo, caminhoArquivo + "_old", true);
                // With BaixarArquivo false nothing is downloaded and the local file is simply
                // reloaded, which retries any file whose download failed earlier.
                bool baixado = !BaixarArquivo;
                if (!baixado)
                    baixado = await APIService.DownloadFileAsync(_ArquivoVersionamento, caminhoArquivo, null);

                if (baixado)
                {
                    // False when the JSON cannot be parsed or any listed file fails to download.
                    bool carregado = await CarregarArquivoVersionamento(caminhoArquivo);
                    if (!carregado)
                    {
                        // Only the file on disk is restored; if parsing succeeded, the in-memory
                        // list keeps what this load set.
                        File.Copy(caminhoArquivo + "_old", caminhoArquivo, true);
                        ResultadoAtualizacao = "Erro ao atualizar arquivos!";
                    }
                    else
                    {
                        // Runs only after a good load, since it deletes files the new list does
                        // not name.
                        LimparArquivosAntigos();
                        ResultadoAtualizacao = "Arquivos atualizados!";

                        foreach (IDispositivosService Disp in Variaveis.DispositivosConectados)
                        {
                            // The new settings replace the module's data; its recorder moves to
                            // them, as the scan starts it for a module it connects.
                            Disp.Dados.PararRegistrador();
                            // Reloads each connected device's module parameters from the newly
                            // loaded files.
                            Disp.CarregarParametrosModulos();
                            Disp.Dados.IniciarRegistrador();
                        }
                    }
                }

            }
            else
            {
                ResultadoAtualizacao = "Equipamento desconectado!";
            }

            ForcarDownloadArquivos = false;
            AtualizandoArquivos = false;
        }
        private static async Task<bool> SalvarArquivoVersionamento(List<VersaoArquivoModel> arquivos)
        {
            try
            {
                // Serialised on one line with no indentation.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(arquivos, Newtonsoft.Json.Formatting.None);
                File.WriteAllText(Variaveis.CaminhoParametros + _ArquivoVersionamento, json);

                lock (_ArquivoLock)
                {
                    // The list is replaced before the check so lookups already see the saved
                    // entries while downloads run.
                    _ArquivosVersionados = new List<VersaoArquivoModel>(arquivos);
                }

                return await VerificarArquivosAtualizados(arquivos);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao salvar arquivo de versionamento: " + ex.Message);
                return false;
            }
        }
        private static async Task<bool> CarregarArquivoVersionamento(string path)
        {
            try
            {
                if (!File.Exists(path))
                    return false;

                string json = File.ReadAllText(path);
                // JSON null makes ToList throw, which the catch turns into false; an empty array
                // gives an empty list, for which the check returns true.
                var arquivos = Newtonsoft.Json.JsonConvert.DeserializeObject<VersaoArquivoModel[]>(json).ToList();

                lock (_ArquivoLock)
                {
                    _ArquivosVersionados = new List<VersaoArquivoModel>(arquivos);
                }

                return await VerificarArquivosAtualizados(arquivos);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao carregar arquivo de versionamento: " + ex.Message);
                return false;
            }
        }
        public static async Task<bool> VerificarArquivosAtualizados(List<VersaoArquivoModel> arquivos)
        {
            // One progress slot per file, each 0 to 100, averaged on every report; with 19 files,
            // 18 done and one at 50, progress is (1800 + 50) / 19 ≈ 97.37.
            double[] progressoArquivos = new double[arquivos.Count];
            int totalArquivos = arquivos.Count;

            // All checks start together, so callbacks from several downloads can run at once; each
            // writes only its own slot.
            var tasks = arquivos.Select((arquivo, index) => VerificarArquivoAtualizado(
                arquivo,
                progressoIndividual =>
                {
                    progressoArquivos[index] = progressoIndividual;
                    ProgressoAtualizacao = progressoArquivos.Average();
                    AtualizarProgresso?.Invoke(ProgressoAtualizacao);
                })).ToList();

            // With an empty list no callback runs, WhenAll yields an empty array and All returns
            // true; otherwise true only if every file succeeded.
            var resultados = await Task.WhenAll(tasks);
            return resultados.All(x => x == true);
        }
        private static async Task<bool> VerificarArquivoAtualizado(VersaoArquivoModel arquivo, Action<double> reportProgress)
        {
            bool sucesso = true;
            // The folder is created first so the download has somewhere to write.
            if(!Directory.Exists(arquivo.Diretorio))
                Directory.CreateDirectory(arquivo.Diretorio);
            // A present file is trusted as is unless a forced download was requested.
            if (ForcarDownloadArquivos || !File.Exists(arquivo.CaminhoCompleto))
            {
                sucesso &= await APIService.DownloadFileAsync(
                arquivo.ArquivoDownload,
                arquivo.CaminhoCompleto,
                reportProgress);
            }
            else
                    reportProgress(100);
            return sucesso;
        }
        private static void LimparArquivosAntigos()
        {
            // Removes the backup made before the download; File.Delete does not throw when the
            // file is absent.
            File.Delete(Variaveis.CaminhoParametros + _ArquivoVersionamento + "_old");

            List<VersaoArquivoModel> arquivos = new List<VersaoArquivoModel>();
            lock (_ArquivoLock)
            {
                arquivos = new List<VersaoArquivoModel>(_ArquivosVersionados);
            }
            // Each folder is scanned once even when several entries share it (entries 5 to 10 all
            // use CaminhoParametros); any folder whose path contains "Python" is skipped.
            foreach (string Diretorio in arquivos.Select(x => x.Diretorio).Distinct().Where(x => !x.Contains("Python")))
            {
                List<string> Arquivos = Directory.GetFiles(Diretorio).ToList();
                // A file survives when its path contains ".vsf", which keeps the version file
                // itself, or contains any entry's NomeArquivoLocal; everything else in the folder
                // is deleted.
                List<string> ArquivosAntigos = Arquivos.Where(x => !x.Contains(".vsf") && !arquivos.Any(y => x.Contains(y.NomeArquivoLocal))).ToList();
                foreach (string filePath in ArquivosAntigos)
                {
                    File.Delete(filePath);
                }
            }

        }
        private static async Task tmrAtualizacaoArquivos_Tick()
        {
            // For 42.5 this shows "(42.50%) Atualizando arquivos..." using the current culture's
            // decimal mark; when idle it shows the last result.
            string progressoStr = AtualizandoArquivos ? $"({ProgressoAtualizacao.ToString("0.00")}%) Atualizando arquivos..." : ResultadoAtualizacao;
            // The cast truncates, so 99.99 gives 99 and the timer keeps running until the average
            // reaches a full 100.
            int progressoInt = (int)ProgressoAtualizacao;

            AtualizarConsole(progressoStr, progressoInt);

            if (progressoInt >= 100)
                tmrAtualizacaoArquivos.Stop();
        }
        private static void AtualizarConsole(string msg, int val)
        {
            Console.WriteLine(msg);

            // The forms are updated only outside AgroMonitor mode and once the main form exists;
            // Invoke runs the update on that form's UI thread and waits for it.
            if (!Variaveis.IsAgroMonitor && frmPrincipal.Created)
            {
                frmPrincipal.Invoke(new MethodInvoker(() =>
                {
                    frmPrincipal.lblProgressoAtualizacao.Text = msg;
                    FuncoesGlobais.PreencheValorProgressBar(frmPrincipal.pgbAtualizacaoArquivos, val);

                    // The same text and value are mirrored on frmIHM.
                    frmIHM.lblProgressoAtualizacao.Text = msg;
                    FuncoesGlobais.PreencheValorProgressBar(frmIHM.pgbAtualizacaoArquivos, val);
                }));
            }
        }
    }
}
