/*
 * One device's role in an operation: mandatory, in-use and connected flags, plus a per-component
 * usage map that starts null.
 */
using System.Collections.Generic;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class OperacaoModulosMandatoriosModel
    {
        public T_Code Dispositivo { get; set; }
        public bool	Mandatorio { get; set; }
        public bool Utilizar { get; set; }
        public bool Conectado { get; set; }
        public Dictionary<string, bool> ComponentesEmUso { get; set; }
    }
}
