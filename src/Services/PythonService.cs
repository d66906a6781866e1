using System;
using System.Collections.Generic;
using System.Diagnostics;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using System.Linq;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    /// <summary>
    /// Serviço responsável pela comunicação com scripts Python.
    /// </summary>
    public class PythonService
    {
        /// <summary>
        /// Modo de depuração ativado/desativado.
        /// </summary>
        public static bool DebugMode = false;

        /// <summary>
        /// Caminho geral para o diretório do Python.
        /// </summary>
        public static string CaminhoGeral = "Python" + System.IO.Path.DirectorySeparatorChar;

        /// <summary>
        /// Caminho relativo para os scripts Python.
        /// </summary>
        public static string CaminhoScripts = "Scripts" + System.IO.Path.DirectorySeparatorChar;

        /// <summary>
        /// Caminho relativo para os arquivos de leitura.
        /// </summary>
        public static string CaminhoLeitura = "Output" + System.IO.Path.DirectorySeparatorChar;

        /// <summary>
        /// Caminho completo para o executável do Python.
        /// </summary>
        public static string PythonExe
        {
            get
            {
                // Relative path with no base directory, so it resolves against the process working
                // directory, not the executable's folder.
                return System.IO.Path.Combine(CaminhoGeral, "venv", "Scripts", "python.exe");
            }
        }

        /// <summary>
        /// Caminho do script de detecção de ervas daninhas.
        /// </summary>
        public static string ScriptWeedDetector
        {
            get
            {
                // Each read goes back to VersionamentoService, so a change in the versioned file
                // is picked up without restarting this service.
                var item = VersionamentoService.ArquivoScript(TipoArquivoVersionado.Script_WeedDetector);
                return item.NomeArquivoLocal;
            }
        }

        /// <summary>
        /// Caminho do script de detecção de áreas verdes.
        /// </summary>
        public static string ScriptGreenDetector
        {
            get
            {
                var item = VersionamentoService.ArquivoScript(TipoArquivoVersionado.Script_GreenDetector);
                return item.NomeArquivoLocal;
            }
        }

        /// <summary>
        /// Caminho do script de detecção de ruas.
        /// </summary>
        public static string ScriptStreetDetector
        {
            get
            {
                var item = VersionamentoService.ArquivoScript(TipoArquivoVersionado.Script_StreetDetector);
                return item.NomeArquivoLocal;
            }
        }

        /// <summary>
        /// Caminho do script de conversão de mapas.
        /// </summary>
        public static string ScriptMapConverter
        {
            get
            {
                var item = VersionamentoService.ArquivoScript(TipoArquivoVersionado.Script_MapLoad);
                return item.NomeArquivoLocal;
            }
        }

        /// <summary>
        /// Caminho do script de seguir mapas.
        /// </summary>
        public static string ScriptMapFollower
        {
            get
            {
                var item = VersionamentoService.ArquivoScript(TipoArquivoVersionado.Script_MapFollow);
                return item.NomeArquivoLocal;
            }
        }

        /// <summary>
        /// Caminho do script de visualização de mapas GPS.
        /// </summary>
        public static string ScriptMapGPS
        {
            get
            {
                var item = VersionamentoService.ArquivoScript(TipoArquivoVersionado.Script_GpsViewer);
                return item.NomeArquivoLocal;
            }
        }

        /// <summary>
        /// Caminho do script Python de listagem de caneras OAK.
        /// </summary>
        public static string ScriptListOAK
        {
            get
            {
                var item = VersionamentoService.ArquivoScript(TipoArquivoVersionado.ScriptListOAKCaneras);
                return item.NomeArquivoLocal;
            }
        }

        /// <summary>
        /// Caminho do script Python do MPC_Controller.
        /// </summary>
        public static string ScriptMPCController
        {
            get
            {
                var item = VersionamentoService.ArquivoScript(TipoArquivoVersionado.ScriptMPCController);
                return item.NomeArquivoLocal;
            }
        }

        /// <summary>
        /// Inicia um script Python específico.
        /// </summary>
        /// <param name="Script">Nome do script a ser executado.</param>
        /// <param name="Argumentos">Argumentos para o script.</param>
        /// <returns>Retorna o processo iniciado.</returns>
        public static Process RunScript(string Script, params string[] Argumentos)
        {
            try
            {
                // Plain concatenation, not Path.Combine, so CaminhoGeral and CaminhoScripts must
                // each keep their trailing separator or the folder names run together.
                var caminhoPython = CaminhoGeral + CaminhoScripts + Script;
                // Each argument is wrapped in double quotes, backslashes become forward slashes
                // and inner quotes are escaped. A null argument becomes "". Example: C:\a"b turns
                // into "C:/a\"b". A null Argumentos array throws here and the method returns null.
                var args = string.Join(" ", Argumentos.Select(arg => "\"" + (arg ?? "").Replace("\\", "/").Replace("\"", "\\\"") + "\""));

                var processo = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = PythonExe,
                        Arguments = caminhoPython + " " + args + " --source=" + Variaveis.NomeAplicacao,
                        UseShellExecute = false,
                        RedirectStandardOutput = false,
                        RedirectStandardError = false,
                        CreateNoWindow = true,
                        Verb = Variaveis.NomeAplicacao
                    }
                };

                Console.WriteLine(processo.StartInfo.FileName + " " + processo.StartInfo.Arguments);

                // The process is added to processosIniciados only after Start succeeds, so a
                // failed start never enters the list.
                processo.Start();

                // The list is shared with PythonProcess_Exited, so every access takes the same
                // lock.
                lock (processosIniciados)
                {
                    processosIniciados.Add(processo);
                }

                return processo;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Erro ao iniciar script Python: {ex.Message}");
                // Any failure, including a missing interpreter or script, is reported as null
                // instead of an exception. Callers must check for null.
                return null;
            }
        }

        /// <summary>
        /// Executa o script e espera até o timeout por sua finalização.
        /// </summary>
        public static async Task<bool> RunScriptWithTimeout(string Script, string[] Argumentos, int timeoutMs)
        {
            var processo = RunScript(Script, Argumentos);
            if (processo == null) return false;

            // WaitForExit blocks, so it runs on a pool thread to keep the caller's thread free,
            // for example the UI thread.
            bool completed = await Task.Run(() => processo.WaitForExit(timeoutMs));

            if (!completed)
            {
                Console.WriteLine("Script Python excedeu o tempo limite e será encerrado.");
                // Kill ends only the python process itself. The process stays in
                // processosIniciados because no Exited handler is attached in RunScript.
                processo.Kill();
                return false;
            }

            // true means the script finished within the time limit, whatever its exit code.
            return true;
        }

        /// <summary>
        /// Inicia um script Python e aguarda o resultado.
        /// </summary>
        /// <param name="Script">Nome do script a ser executado.</param>
        /// <param name="Argumentos">Argumentos para o script.</param>
        /// <returns>Retorna o resultado da execução do script.</returns>
        public static string RunScriptWithCallback(string Script, params string[] Argumentos)
        {
            try
            {
                var caminhoPython = CaminhoGeral + CaminhoScripts + Script;
                var args = string.Join(" ", Argumentos.Select(arg => "\"" + (arg ?? "").Replace("\\", "/").Replace("\"", "\\\"") + "\""));

                var processo = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = PythonExe,
                        Arguments = caminhoPython + " " + args,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true,
                        Verb = Variaveis.NomeAplicacao
                    }
                };

                Console.WriteLine(processo.StartInfo.FileName + " " + processo.StartInfo.Arguments);

                processo.Start();
                processo.ErrorDataReceived += PythonProcess_ErrorDataReceived;
                processo.BeginErrorReadLine();
                // Stdout is read to the end before WaitForExit, otherwise a full pipe would leave
                // the child and this thread waiting on each other. Stderr is read asynchronously
                // and logged, so it cannot fill its pipe.
                string output = processo.StandardOutput.ReadToEnd();
                // No timeout: this call blocks until the script exits.
                processo.WaitForExit();

                return output;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Erro ao iniciar script Python: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Lista de processos iniciados.
        /// </summary>
        private static List<Process> processosIniciados = new List<Process>();

        /// <summary>
        /// Manipula dados de erro recebidos do processo Python.
        /// </summary>
        /// <param name="sender">O objeto que gerou o evento.</param>
        /// <param name="e">Argumentos do evento contendo os dados recebidos.</param>
        private static void PythonProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Data))
            {
                Console.WriteLine("Erro recebidos pelo Python: " + e.Data);
            }
        }

        /// <summary>
        /// Manipula dados de saída padrão recebidos do processo Python.
        /// </summary>
        /// <param name="sender">O objeto que gerou o evento.</param>
        /// <param name="e">Argumentos do evento contendo os dados recebidos.</param>
        private static void PythonProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (DebugMode)
            {
                Console.WriteLine("Dados recebidos pelo Python: " + e.Data);
            }
        }

        /// <summary>
        /// Manipula o evento de saída do processo Python.
        /// </summary>
        /// <param name="sender">O objeto que gerou o evento.</param>
        /// <param name="e">Argumentos do evento.</param>
        private static void PythonProcess_Exited(object sender, EventArgs e)
        {
            if (DebugMode)
            {
                Console.WriteLine("Processo Python finalizado");
            }

            lock (processosIniciados)
            {
                var processo = (Process)sender;
                processosIniciados.Remove(processo);
                // Dispose runs under the lock, right after removal, so no other code in this class
                // sees a disposed process in the list.
                processo.Dispose();
            }
        }

        /// <summary>
        /// Encerra todos os processos Python em execução.
        /// </summary>
        public static void EncerrarProcessos(int processId = -1)
        {
            // Matches by image name only, so a pythonw or differently named interpreter is not
            // found.
            foreach (var processo in Process.GetProcessesByName("python"))
            {
                try
                {
                    if (processId > -1 && processo.Id == processId)
                    {
                        processo.Kill();
                    }
                    else if (processId == -1)
                    {
                        processo.Kill();
                    }
                }
                catch (Exception ex)
                {
                    // One failed Kill, for example a process that already exited or access denied,
                    // is logged and the loop carries on with the rest.
                    Console.WriteLine("Erro ao encerrar processo: " + ex.Message);
                }
            }
        }
    }
}
