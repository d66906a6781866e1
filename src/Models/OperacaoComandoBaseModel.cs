/*
 * Plain data for one command: when it happened, the joystick button and device, emergency and
 * pause flags, a generic component id and value, two lever arm offsets, and optional control
 * setpoints.
 */
using LanveVio.Models.Operacoes;
using System;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class OperacaoComandoBaseModel
    {
        public DateTime Momento { get; set; }
        public BotoesJoystick Tecla { get; set; }
        public T_Code Dispositivo { get; set; }
        public bool Emergencia { get; set; }
        public bool Pausa { get; set; }
        public string _comp_id { get; set; }
        /// <summary>
        /// Typed as dynamic, so any value can be stored and member access on it is resolved only at
        /// run time.
        /// </summary>
        public dynamic _comp_value { get; set; }

        public double LeverArmFrontal { get; set; }
        public double LeverArmLateral { get; set; }

        public OperacaoParametrosModel Parametros { get; set; }
        public OperacaoComandoBaseControleModel Controle { get; set; }
    }

    public class OperacaoComandoBaseControleModel
    {
        /// <summary>
        /// Every setpoint is nullable, so a command can leave any of them unset.
        /// </summary>
        public double? PercentualVelocidadeSP { get; set; }
        public double? AnguloSP { get; set; }
        public TipoMovimentoDirecional? TipoMovimentoDirecional { get; set; }
        public bool? Estado { get; set; }
        public double? Altura { get; set; }
    }
}
