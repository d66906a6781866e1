/*
 * Plain data holders with no behaviour: one records a timed key command for a device, one pairs a
 * joystick button with a key and a device, and one pairs a button with an integer value.
 */
using static LanveVio.Models.Enums;
using System;
using System.Windows.Forms;

namespace LanveVio
{
    public class ComandosDispositivo
    {
        public DateTime Momento { get; set; }
        public Keys Comando { get; set; }
        public T_Code Dispositivo { get; set; }

        public string IDcontrolar { get; set; }
    }
    public class DeParaComandos
    {
        public BotoesJoystick botaoJoy { get; set; }
        public Keys key { get; set; }
        public T_Code Dispositivo { get; set; }
        /// <summary>
        /// Only stored here; nothing in these classes reads it.
        /// </summary>
        public bool PararAoSoltar { get; set; }

        public string IDcontrolar { get; set; }
    }
    public class BotoesPressionadosValores
    {
        public BotoesJoystick botao { get; set; }
        public int valor { get; set; }
    }
}
