using LanveVio.Models;
using System;
using System.Drawing;
using System.Management;

namespace LanveVio.Services
{
    /// <summary>
    /// Sensor de profundidade Kinect: parâmetros da câmera usados na detecção de obstáculos e
    /// procura do sensor entre os dispositivos conectados.
    /// </summary>
    public class KinectService
    {
        public static bool Iniciado { get; } = false;
        public static bool MostrarGrade { get; set; } = false;
        public static KinectParametrosModel Parametros { get; set; } = new KinectParametrosModel
        {
            focalLength = 440,
            sensorWidthMM = 5.76f,
            minDepth = 800,
            maxDepth = 4000,
            distProjetarTrajetoriaMm = 2000,
            depthFrameWidth = 640,
            depthFrameHeight = 480
        };

        /// <summary>
        /// Milímetros por pixel na distância informada (mm).
        /// </summary>
        public static float CalculatePixelToMMRatio(float distance)
        {
            return (distance / Parametros.focalLength) * (Parametros.sensorWidthMM / Parametros.depthFrameWidth) * 10f;
        }

        /// <summary>
        /// Procura o sensor entre os dispositivos PnP. Os quadros de cor e profundidade só chegam
        /// pelo runtime do Kinect (Microsoft.Kinect); sem ele o serviço não inicia.
        /// </summary>
        public static void InicializarKinect(Action<Bitmap> aoReceberCor, Action<Bitmap> aoReceberProfundidade, Action<KinectModel> aoAtualizar, Action<string> aoMudarStatus)
        {
            string sensor = ProcurarSensor();

            if (sensor == null)
            {
                aoMudarStatus?.Invoke("Kinect não encontrado");
                return;
            }

            Console.WriteLine($"{sensor} encontrado, mas o runtime do Kinect não está disponível.");
            aoMudarStatus?.Invoke($"{sensor}: runtime do Kinect indisponível");
        }

        private static string ProcurarSensor()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE Caption LIKE '%Kinect%'"))
                {
                    foreach (ManagementBaseObject device in searcher.Get())
                    {
                        return device["Caption"].ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
