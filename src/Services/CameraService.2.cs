/*
 * Starts a Python script through PythonService, builds the local HTTP URLs that pass detection
 * settings to it, and lists the cameras attached to the machine. IniciarCamera registers an MQTT
 * topic, launches the script under processLock, then appends one URL per route to URLcamera. The
 * two static list methods enumerate devices in different ways. AtualizaListaCameras reads WMI Plug
 * and Play entries into a shared static dictionary, and ObterListaCameras reads DirectShow video
 * inputs into a new dictionary on each call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Threading.Tasks;
using LanveVio.Models;
using AForge.Video.DirectShow;
using Newtonsoft.Json;



namespace LanveVio.Services
{
    public class CameraService
    {
        readonly public object processLock = new object();
        public Process pythonProcess;

        public DateTime? IniciadoEm = null;
        public DateTime? ProntoEm = null;
        public DateTime? FinalizadoEm = null;

        string Endereco = "localhost";
        public string ArquivoLeitura = "leitura.json";

        public int cameraIndex = 0;

        double conf_threshold = 0.50;
        double nms_threshold = 0.40;

        public static Dictionary<string, string> CamerasConectadas = new Dictionary<string, string>();

        public List<string> URLcamera = new List<string>();
        public MqttService.MqttTopicosModel _mqttTopico;

        public bool InverterDadosLeitura = false;
        public void IniciarCamera(string Script, string[] Argumentos, string FlaskPorta, List<string> FlaskUrl, string MqttTopico, Func<MqttService.MqttTopicosMensagensModel, Task> mqttCallback = null)
        {
             // The task is not awaited, so the method returns before the topic is registered, the
             // script is started and URLcamera is filled; callers must not expect _mqttTopico,
             // pythonProcess or the URLs to be set on return.
             Task.Run(async () =>
            {
                var _topico = await Variaveis.MqttServiceLocal.AdicionarNovoTopico(MqttTopico, true, 2, mqttCallback);

                _mqttTopico = _topico;

                lock (processLock)
                {
                    pythonProcess = new Process();
                    pythonProcess = PythonService.RunScript(Script, Argumentos);
                }

                IniciadoEm = DateTime.Now;

                foreach (var url in FlaskUrl)
                {
                    string _url = $"http://{Endereco}:{FlaskPorta}/{url}?conf_threshold={conf_threshold.ToString().Replace(",", ".")}&nms_threshold={nms_threshold.ToString().Replace(",", ".")}&camera_index={cameraIndex}";

                    // URLs are appended and never replaced, so a second call to IniciarCamera adds
                    // a second set to the list.
                    URLcamera.Add(_url);

                    Console.WriteLine(_url);
                }
            });
        }

        private void PythonProcess_Exited(object sender, EventArgs e)
        {
            FinalizadoEm = DateTime.Now;
        }

        public static Dictionary<string, string> AtualizaListaCameras()
        {
            try
            {                                                
                CamerasConectadas.Clear();
                CamerasConectadas.Add("Sem vídeo", "Sem video");

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE (PNPClass = 'Camera')"))
                {
                    int i = 0;

                    foreach (ManagementObject seDevice in searcher.Get())
                    {
                        // The running index prefix keeps labels unique when two devices share a
                        // caption, as in "0 - USB Camera" and "1 - USB Camera"; a repeated key
                        // would make Add throw.
                        var label = i + " - " + seDevice["Caption"].ToString();

                        CamerasConectadas.Add(label, seDevice["DeviceID"].ToString());

                        i++;
                    }
                }
            }
            catch (ApplicationException ex)
            {

            }


            return CamerasConectadas;
        }

        public static Dictionary<string, string> ObterListaCameras()
        {
            var cameras = new Dictionary<string, string>();

            try
            {
                // Any failure is logged and the entries gathered so far are returned; if the
                // enumeration itself throws, the result is empty, without even the placeholder.
                FilterInfoCollection videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                cameras.Add("Sem vídeo", "Sem video");
                int index = 0;

                foreach (FilterInfo device in videoDevices)
                {
                    // Criando o nome amigável com índice e MonikerString
                    string label = string.Format("{0} - {1}", index, device.Name);

                    // Adicionando ao dicionário (Nome amigável -> MonikerString)
                    cameras.Add(label, device.MonikerString);

                    index++;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Erro ao listar câmeras: {ex.Message}");
            }

            return cameras;
        }
    }
}
