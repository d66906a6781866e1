using System;

namespace LanveVio.Models.Operadores
{
    /// <summary>
    /// Start and ready state of the health worker, set by HealthWorkerService.
    /// </summary>
    public class HealthWorkerModel
    {
        public bool Iniciado { get; set; } = false;
        public DateTime IniciadoEm { get; set; }
        public bool Pronto { get; set; } = false;
        public DateTime ProntoEm { get; set; }
        public DateTime UltimaMensagem { get; set; }

        /// <summary>
        /// UltimaMensagem is kept, so the time of the last message survives a reset.
        /// </summary>
        public void ReiniciarEstado()
        {
            Iniciado = false;
            IniciadoEm = DateTime.MinValue;
            Pronto = false;
            ProntoEm = DateTime.MinValue;
        }
    }
}
