using System.Collections.Generic;

namespace LanveVio.Models
{
    /// <summary>
    /// Modelo de um comando candidato no MPC.
    /// Cada comando tem a simulação completa do trajeto resultante.
    /// </summary>
    public class MPCComandoModel
    {
        /// <summary>
        /// A new command defaults to front-wheel steering at angle zero with an empty simulated
        /// path.
        /// </summary>
        public LanveVio.Models.Enums.TipoMovimentoDirecional tipo { get; set; } = Enums.TipoMovimentoDirecional.RodasDianteiras;
        public double angulo { get; set; } = 0;

        // Simulação completa do trajeto para este comando
        public List<MPCSimulacaoModel> simulacao { get; set; } = new List<MPCSimulacaoModel>();

        /// <summary>
        /// Cria uma cópia do comando com uma nova lista de simulações.
        /// </summary>
        public MPCComandoModel Clone()
        {
            // The new list holds the same step objects, so adding or removing steps in the copy
            // leaves the original intact, but editing a step's fields changes both commands.
            return new MPCComandoModel
            {
                tipo = this.tipo,
                angulo = this.angulo,
                // Copia a lista mantendo os mesmos passos da simulação
                simulacao = new List<MPCSimulacaoModel>(this.simulacao)
            };
        }
    }
}
