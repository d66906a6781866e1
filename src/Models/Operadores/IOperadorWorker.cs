using System;

namespace LanveVio.Models.Operadores
{
    /// <summary>
    /// Start and message state shared by the worker read models. It is a base class rather than an
    /// interface because it holds the state that the worker services set on their DadosLeitura.
    /// </summary>
    public abstract class IOperadorWorker
    {
        public bool Iniciado { get; set; } = false;
        public DateTime IniciadoEm { get; set; }
        public DateTime UltimaMensagem { get; set; }

        /// <summary>
        /// UltimaMensagem is kept, so the time of the last message survives a reset.
        /// </summary>
        public virtual void ReiniciarEstado()
        {
            Iniciado = false;
            IniciadoEm = DateTime.MinValue;
        }
    }
}
