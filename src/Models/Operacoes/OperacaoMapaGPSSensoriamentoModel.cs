/*
 * Keeps the per-run GPS-map counters: weeds on radar, herbicide figures, and one count dictionary
 * per nozzle whose values sum into ErvasIdentificadas.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models.Operacoes
{
    public class OperacaoMapaGPSSensoriamentoModel
    {
        public DateTime Momento { get; set; }

        public int ErvasIdentificadas => AtuacoesPorBico.Sum(d => d.Sum(kvp => kvp.Value));

        public int ErvasNoRadar { get; set; } = 0;

        public double HerbicidaConsumido { get; set; } = 0;

        public double HerbicidaPorErva { get; set; } = 0;

        public double AnguloRuaCamera { get; set; } = 0;

        public List<Dictionary<string, int>> AtuacoesPorBico { get; set; } = new List<Dictionary<string, int>>();

        /// <summary>
        /// Clears the counters and rebuilds one empty dictionary per nozzle, so 4 nozzles give 4
        /// dictionaries. Without an actuator device the list stays empty and ErvasIdentificadas
        /// reads 0. Momento and AnguloRuaCamera are left unchanged.
        /// </summary>
        public void ReiniciarLeituras()
        {
            ErvasNoRadar = 0;
            HerbicidaConsumido = 0;
            HerbicidaPorErva = 0;

            AtuacoesPorBico = new List<Dictionary<string, int>>();

            if (Variaveis.OperacaoEmAndamento.DispAtu != null)
                for (int Atuador = 0; Atuador < Variaveis.OperacaoEmAndamento.DispAtu.Dados.QuantidadeBicos; Atuador++)
                    AtuacoesPorBico.Add(new Dictionary<string, int>());
        }
    }
}
