using System;

namespace LanveVio.Models
{
    /// <summary>
    /// Estado da última leitura do sensor WT901C.
    /// </summary>
    public class WT901CModel
    {
        public DateTime Momento { get; set; }
        public string Versao { get; set; }
    }
}
