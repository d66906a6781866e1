/*
 * Holds the state of one detection camera: its service, latest detection frame, single WebView2
 * display, message timing and a count. DesligarCamera tears down in order. It marks the camera
 * stopped, removes the service's MQTT topic from the topic collection, detaches and drops the
 * browser, and starts an unsubscribe without waiting. It then kills the python process under the
 * service's process lock. Any exception is written to the console, and the steps after the one
 * that threw are skipped.
 */
using LanveVio.Services;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using OpenTK.Platform;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace LanveVio.Models
{
    public class CameraSoloModel
    {
        public string ID { get; set; }
        public string Nome { get; set; }
        public int Posicao { get; set; }
        public bool Iniciada { get; set; } = false;
        /// <summary>
        /// Gets a new CameraService by default, so DesligarCamera can reach _mqttTopico and
        /// processLock without external setup.
        /// </summary>
        public CameraService camera { get; set; } = new CameraService();
        /// <summary>
        /// DesligarCamera works on camera._mqttTopico, not on this property.
        /// </summary>
        public string MqttTopico { get; set; } = "weed_detector";
        /// <summary>
        /// Starts as an empty frame with an empty objetos array rather than null.
        /// </summary>
        public CameraCoordenadasFrameModel Leitura { get; set; } = new CameraCoordenadasFrameModel();
        public WebView2 browser { get; set; }
        public System.Windows.Forms.Panel panel { get; set; }
        public ComboBox combo { get; set; }
        public string ArquivoLeitura { get; set; }
        public int MaxLeituras { get; set; }
        public string VideoPorta { get; set; }
        public string VideoUrl { get; set; }
        public string DeviceID { get; set; }
        public DateTime UltimaMensagemRecebida { get; set; } = DateTime.MinValue;
        public DateTime UltimaMensagemProcessada { get; set; } = DateTime.MinValue;
        public int ErvasNoRadar { get; set; }

        private async Task DesinscreverTopicoAsync()
        {
            await Variaveis.MqttService.UnsubscribeAsync(this.camera._mqttTopico);

        }

        public void DesligarCamera()
        {
            try
            {
                this.Iniciada = false;

                Variaveis.MqttService.Topicos.Remove(this.camera._mqttTopico);

                if (panel is not null)
                {
                    panel.Controls.Remove(browser);
                }

                // Cleared even when panel is null, so the browser reference is always dropped.
                browser = null;

                // Not awaited; teardown moves on to the process kill immediately.
                Task.Run(() => DesinscreverTopicoAsync());

                lock (this.camera.processLock)
                {
                    if (this.camera.pythonProcess != null)
                    {
                        this.camera.pythonProcess.Kill();
                        this.camera.pythonProcess = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
