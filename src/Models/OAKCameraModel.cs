/*
 * Describes an OAK camera device and routes frame access to one of two worker services chosen by
 * Dispositivo: Snr goes to VisualWorkerService and Cam goes to WeedWorkerService. Frame data is
 * held as Base64 text in OAKCameraFrameModel and becomes a Bitmap only when image is called.
 * Memory and temperature readings live in their own small classes, and each has a Clone that
 * OAKCameraModel.Clone uses for its deep copy of them.
 */
using LanveVio.Models.Operadores;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class OAKCameraModel
    {
        public T_Code Dispositivo { get; set; }
        public int Index { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Falls back to Id when Name is null; for example, Index 2 with no name and Id abc gives
        /// "(2) abc".
        /// </summary>
        public string Description => $"({Index}) {(Name ?? Id)}";
        public string State { get; set; }
        public string Usb_Speed { get; set; }
        public string[] Available_Camera_Sensors { get; set; }
        public string Version { get; set; }
        public OAKCameraMemoryUsageModel Memory_Usage { get; set; }
        public OAKCameraTemperaturaModel Temperature { get; set; }
        public string Bootloader_Version { get; set; }
        public bool Is_Pipeline_Running { get; set; }
        public double fx { get; set; }
        public double baseline { get; set; }
        public double DistanciaMaximaVisao { get; set; } = 5000;
        public double DistanciaMinimaVisao { get; set; } = 500;
        public double PercentualAlturaSolo { get; set; } = 30;

        /// <summary>
        /// Any device code other than Snr or Cam gets a fresh empty dictionary on every read, so
        /// entries added to it are lost.
        /// </summary>
        public Dictionary<CameraFrameType, OAKCameraFrameModel> frames 
        { 
            get
            {
                switch (Dispositivo)
                {
                    case T_Code.Snr: return VisualWorkerService.DadosLeitura.CameraFrames;
                    case T_Code.Cam: return WeedWorkerService.DadosLeitura.CameraFrames;
                    default: return new Dictionary<CameraFrameType, OAKCameraFrameModel>();
                }
            } 
        }

        /// <summary>
        /// Asks the matching service for a new frame of the requested type and decodes it; the
        /// result is null for any other device code or when the service returns no frame.
        /// </summary>
        public async Task<Bitmap> GetNewFrame(CameraFrameType tipo = CameraFrameType.Rgb)
        {
            OAKCameraFrameModel frame = null;
            switch (Dispositivo)
            {
                case T_Code.Snr: 
                    frame = await VisualWorkerService.GetCameraFrame(tipo);
                    break;
                case T_Code.Cam:
                    frame = await WeedWorkerService.GetCameraFrame(tipo);
                    break;
            }
            return frame?.image();
        }

        /// <summary>
        /// Hands saving to the matching service; for any other device code nothing is saved.
        /// </summary>
        public void SaveFrames(List<CameraFrameType> frames, string nome, string caminho)
        {
            switch (Dispositivo)
            {
                case T_Code.Snr:
                    VisualWorkerService.SaveCameraFrames(frames, nome, caminho);
                    break;
                case T_Code.Cam:
                    WeedWorkerService.SaveCameraFrames(frames, nome, caminho);
                    break;
            }
        }

        /// <summary>
        /// Memory and temperature are copied through their own Clone, while the sensor array is
        /// shared by reference; the vision distances and ground-height percentage are not set, so
        /// the clone holds the defaults 5000, 500 and 30.
        /// </summary>
        public OAKCameraModel Clone()
        {
            return new OAKCameraModel()
            {
                Dispositivo = Dispositivo,
                Index = Index,
                Id = Id,
                Name = Name,
                State = State,
                Usb_Speed = Usb_Speed,
                Available_Camera_Sensors = Available_Camera_Sensors,
                Bootloader_Version = Bootloader_Version,
                Is_Pipeline_Running = Is_Pipeline_Running,
                Memory_Usage = Memory_Usage?.Clone(),
                Temperature = Temperature?.Clone(),
                Version = Version,
                fx = fx,
                baseline = baseline
            };
        }
    }

    public class OAKCameraMemoryUsageModel
    {
        public double Remaining { get; set; }
        public double Total { get; set; }
        public double Used { get; set; }
        /// <summary>
        /// Used as a percentage of Total, rounded to two places; for example, 256 of 1024 gives 25,
        /// and a Total of zero gives NaN or infinity under double division.
        /// </summary>
        public double Percent => Math.Round(Used / Total * 100, 2);

        public OAKCameraMemoryUsageModel Clone()
        {
            return new OAKCameraMemoryUsageModel()
            {
                Remaining = Remaining,
                Total = Total,
                Used = Used
            };
        }
    }
    public class OAKCameraTemperaturaModel
    {
        public double css { get; set; }
        public double mss { get; set; }
        public double upa { get; set; }
        public double dss { get; set; }

        public OAKCameraTemperaturaModel Clone()
        {
            return new OAKCameraTemperaturaModel()
            {
                css = css,
                mss = mss,
                upa = upa,
                dss = dss
            };
        }
    }
    public class OAKCameraFrameModel
    {
        public DateTime timestamp { get; set; } = DateTime.MinValue;
        public string frame { get; set; }
        /// <summary>
        /// Decodes frame through FuncoesGlobais.Base64ToBitmap on every call; no Bitmap is kept.
        /// </summary>
        public Bitmap image()
        {
            return FuncoesGlobais.Base64ToBitmap(frame);
        }

        public OAKCameraFrameModel Clone()
        {
            return new OAKCameraFrameModel()
            {
                timestamp = timestamp,
                frame = frame
            };
        }
    }
}
