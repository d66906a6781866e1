using System;
using System.Collections.Generic;
using static LanveVio.Models.Enums;

namespace LanveVio.Models.Operadores
{
    /// <summary>
    /// Start and ready state of the manager worker, set by ManagerWorkerService.
    /// </summary>
    public class ManagerWorkerModel : IOperadorWorker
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

    /// <summary>
    /// Steering and speed setpoints sent by the manager worker (EnviarDadosControle). simulacao
    /// holds rows of latitude, longitude and heading.
    /// </summary>
    public class ManagerWorkerMessageResponseComandoModel
    {
        public double angulo { get; set; }
        public double percentual_velocidade { get; set; }
        public TipoMovimentoDirecional tipo_movimento { get; set; }
        public List<double[]> simulacao { get; set; }
    }
}
