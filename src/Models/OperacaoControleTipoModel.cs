/*
 * Per-device entry keyed by a T_Code, with three integer delays that default to zero, a timestamp,
 * a command list left null, and a direction starting at Parado.
 */
using System;
using System.Collections.Generic;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class OperacaoControleTipoModel
    {
        public T_Code Tipo { get; set; }
        public int DelayEnvioComandoBase { get; set; } = 0;
        public int DelayEnvioComando { get; set; } = 0;
        public int DelayEnvioComandoExtra { get; set; } = 0;
        public DateTime UltimoComando { get; set; }
        public List<string> Comandos { get; set; }
        public Direcao UltimaDirecao { get; set; } = Direcao.Parado;
    }
}
