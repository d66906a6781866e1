/*
 * Holds the state of one camera: its identity and position, its CameraService, an MQTT topic,
 * WinForms controls, the latest CameraCoordenadasFrameModel reading, and times for received and
 * processed messages. DesligarCamera shuts the camera down in a fixed order. It clears Iniciada,
 * removes the service's topic from the shared local MQTT service's Topicos, and detaches the
 * browser from its panel. It then starts an unsubscribe and finally kills the service's Python
 * process under processLock.
 */
using LanveVio.Services;
using System;

namespace LanveVio.Models
{
    public class CameraSoloModel
    {

        public string ID { get; set; }
        public string Nome { get; set; }
        public int Posicao { get; set; }
        public bool Iniciada { get; set; } = false;
        public CameraService camera { get; set; } = new CameraService();

        /// <summary>
        /// DesligarCamera removes and unsubscribes camera._mqttTopico, not this property.
        /// </summary>
        public string MqttTopico { get; set; } = "weed_detector";

        public System.Windows.Forms.ComboBox combo { get; set; }

        public CameraCoordenadasFrameModel Leitura { get; set; } = new CameraCoordenadasFrameModel();
        public string ArquivoLeitura { get; set; }
        public int MaxLeituras { get; set; }

        public string VideoPorta { get; set; }
        public string VideoUrl { get; set; }

        public string DeviceID { get; set; }

        public Microsoft.Web.WebView2.WinForms.WebView2 browser { get; set; }
        public System.Windows.Forms.Panel panel { get; set; }

        public int ErvasNoRadar { get; set; }

        public DateTime UltimaMensagemRecebida { get; set; } = DateTime.MinValue;
        public DateTime UltimaMensagemProcessada { get; set; } = DateTime.MinValue;

        public void DesligarCamera()
        {
            try
            {
                this.Iniciada = false;
                Variaveis.MqttServiceLocal.Topicos.Remove(this.camera._mqttTopico);
                if (panel != null)
                {
                    this.panel.Controls.Remove(this.browser);
                    
                }
                this.browser = null;
                // The unsubscribe runs on the thread pool without being awaited, so DesligarCamera
                // returns before it completes and the catch below never sees its exceptions.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await Variaveis.MqttServiceLocal.UnsubscribeAsync(this.camera._mqttTopico);
                });

                // Holding processLock makes the null check, Kill and reset a single step for any
                // other code that locks the same object.
                lock (this.camera.processLock)
                {
                    if (this.camera.pythonProcess != null)
                    {
                        this.camera.pythonProcess.Kill();
                        this.camera.pythonProcess = null;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception in any earlier step skips the remaining steps, including the
                // process kill, and is only printed.
                Console.WriteLine(e.Message);
            }
        }
    }
}
