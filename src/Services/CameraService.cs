/*
 * Starts a Python script as a child process after registering an MQTT topic, and builds the
 * query-string URLs of the Flask endpoints that the script is given. Two static methods list the
 * system's cameras, one through a WMI query and one through DirectShow. IniciarCamera returns at
 * once and does its work on a background task, so _mqttTopico, pythonProcess, IniciadoEm and
 * URLcamera are only filled in some time after the call returns. CamerasConectadas is static and
 * shared by every instance.
 */
using AForge.Video.DirectShow;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using System.Collections.Generic;
using System.Management; // Necessário adicionar o pacote System.Management ao projeto
using System.Diagnostics;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using static LanveVio.Services.MqttService;

namespace LanveVio.Services
{

    public class CameraService
    {
        public Process? pythonProcess = null;

        /// <summary>
        /// Rebuilt in place by AtualizaListaCameras, which returns this same instance, so any
        /// caller holding the returned reference sees later rebuilds.
        /// </summary>
        public static Dictionary<string, string> CamerasConectadas = new Dictionary<string, string>();
        /// <summary>
        /// Held while pythonProcess is replaced on the background task started by IniciarCamera.
        /// </summary>
        public readonly object processLock = new object();
        public DateTime? IniciadoEm = null;
        public DateTime? ProntoEm = null;
        public DateTime? FinalizadoEm = null;

        private string Endereco = "localhost";
        public string ArquivoLeitura = "leitura.json";
        /// <summary>
        /// Sent to the script as camera_index in every URL that IniciarCamera builds.
        /// </summary>
        public int cameraIndex = 0;
        private double conf_threshold = 0.5;
        private double nms_threshold = 0.4;
        /// <summary>
        /// Appended to on each IniciarCamera call and not cleared here, so a second call leaves the
        /// URLs of both calls in the list.
        /// </summary>
        public List<string> URLcamera = new List<string>();
        public bool InverterDadosLeitura = false;

        public MqttTopicosModel? _mqttTopico = null;

        public void IniciarCamera(string Script, string[] Argumentos, string FlaskPorta, List<string> FlaskUrl, string MqttTopico, Func<MqttTopicosMensagensModel, Task>? mqttCallback = null)
        {
            // Dispara a tarefa de inicialização para não travar a UI
            _ = Task.Run(async () =>
            {
                // The topic is registered before the script starts, and the optional callback for
                // incoming messages is passed through with it.
                var _retorno = await Variaveis.MqttService.AdicionarNovoTopico(
                    MqttTopico,
                    true,
                    2,
                    mqttCallback);

                _mqttTopico = _retorno;

                lock (processLock)
                {
                    this.pythonProcess = new Process();
                    this.pythonProcess = PythonService.RunScript(Script, Argumentos);
                }

                IniciadoEm = DateTime.Now;

                foreach (var url in FlaskUrl)
                {
                    var _url = "http://" + Endereco + ":" + FlaskPorta + "/" + url
                        + "?conf_threshold=" + conf_threshold.ToString().Replace(",", ".")
                        + "&nms_threshold=" + nms_threshold.ToString().Replace(",", ".")
                        + "&camera_index=" + cameraIndex.ToString();

                    URLcamera.Add(_url);

                    Console.WriteLine(_url);
                }
            });
        }

        // Evento de saída do processo Python
        private void PythonProcess_Exited(object sender, EventArgs e)
        {
            FinalizadoEm = DateTime.Now;
        }

        /// <summary>
        /// Analisa o dispositivo e Obtêm a lista de câmeras conectadas ao sistema
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> AtualizaListaCameras()
        {
            try
            {
                // Cleared first so that removed devices disappear, then the placeholder entry is
                // re-added as the first key.
                CamerasConectadas.Clear();

                CamerasConectadas.Add("Sem vídeo", "Sem video");

                using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE (PNPClass = 'Camera')"))
                {
                    int cameraIndex = 0;

                    foreach (ManagementBaseObject device in searcher.Get())
                    {
                        // Each key is prefixed with a running index, e.g. "0 - <Caption>", which
                        // keeps keys unique when two devices share a caption. The value is the WMI
                        // DeviceID.
                        string deviceName = cameraIndex + " - " + device["Caption"].ToString();

                        CamerasConectadas.Add(deviceName, device["DeviceID"].ToString());

                        cameraIndex++;
                    }
                }
            }
            catch (ApplicationException)
            {
            }

            return CamerasConectadas;
        }

        public static Dictionary<string, string> ObterListaCameras()
        {
            // Unlike AtualizaListaCameras, this builds a fresh dictionary on each call and leaves
            // CamerasConectadas untouched.
            var cameras = new Dictionary<string, string>();

            try
            {
                var cameraDevices = new AForge.Video.DirectShow.FilterInfoCollection(
                    AForge.Video.DirectShow.FilterCategory.VideoInputDevice
                );

                cameras.Add("Sem vídeo", "Sem video");

                int index = 0;
                foreach (AForge.Video.DirectShow.FilterInfo device in cameraDevices)
                {
                    // Formato: "0 - Nome da Câmera"
                    string key = $"{index} - {device.Name}";
                    // The value stored here is the DirectShow moniker string rather than a WMI
                    // DeviceID.
                    cameras.Add(key, device.MonikerString);
                    index++;
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, and the entries added so far are returned. The result
                // is empty if the enumeration threw before the placeholder was added.
                System.Console.WriteLine($"Erro ao listar câmeras: {ex.Message}");
            }

            return cameras;
        }
    }
}
