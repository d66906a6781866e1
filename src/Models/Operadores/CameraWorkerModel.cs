/*
 * Holds the camera worker's run state and the shape of per-camera records read as JSON. The
 * service sets Pronto once the worker reports that its script has loaded.
 */
using System;
using static LanveVio.Models.Operadores.OperadoresModels;

namespace LanveVio.Models.Operadores
{
    public class CameraWorkerModel : IOperadorWorker
    {
        public bool SemPreview { get; set; } = false;
        public string Log { get; set; } = "";
        public bool LogPronto { get; set; } = false;
        /// <summary>
        /// Write-only: assigning any value, null included, just sets LogPronto to true; the time
        /// itself is not stored.
        /// </summary>
        public DateTime? LogProntoEm
        {
            set
            {
                LogPronto = true;
            }
        }

        public bool Pronto { get; set; } = false;
        /// <summary>
        /// Same pattern as LogProntoEm: any assignment sets Pronto to true.
        /// </summary>
        public DateTime? ProntoEm
        {
            set
            {
                Pronto = true;
            }
        }

    }

    public class CameraWorkerItemModel
    {
        public string mx_id { get; set; }
        public string modelo { get; set; }
        public int dispositivo { get; set; }
        public string serial_mipi { get; set; }
        public string serial_mono { get; set; }
        public string mc { get; set; }
        public string mi { get; set; }
        public int versao { get; set; }
        public double CPU_Temp { get; set; }
        public double RAM_Usage_Percent { get; set; }
    }
}
