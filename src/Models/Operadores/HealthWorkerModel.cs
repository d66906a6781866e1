using System;

namespace LanveVio.Models.Operadores
{
    /// <summary>
    /// Start and ready state of the health worker, set by HealthWorkerService.
    /// </summary>
    public class HealthWorkerModel : IOperadorWorker
    {
        public bool Pronto { get; set; } = false;
        public DateTime ProntoEm { get; set; }

        public override void ReiniciarEstado()
        {
            base.ReiniciarEstado();
            Pronto = false;
            ProntoEm = DateTime.MinValue;
        }
    }
}
