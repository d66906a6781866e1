/*
 * Holds one module's reported status: timestamp, connection flag, device type, version, Mod_ID,
 * Wi-Fi quality and loop latency, plus nozzle, pump and sensor lists that start empty rather than
 * null.
 */
using LanveVio.Services;

namespace LanveVio.Models.Modules
{
    public class AtuadorMensagemJsonModel
    {
        public System.DateTime Momento { get; set; }
        public bool Conectado { get; set; }
        public Enums.T_Code Dispositivo { get; set; }
        public int Versao { get; set; }
        public string Mod_ID { get; set; }


		public int QualidadeWifi { get; set; }
        public int LatenciaLoop { get; set; }

        public System.Collections.Generic.List<AtuadorBicoModel> BicosPulverizadores { get; set; } = new System.Collections.Generic.List<AtuadorBicoModel>();
        
        public System.Collections.Generic.List<AtuadorBombaModel> BombasPressurizadoras { get; set; } = new System.Collections.Generic.List<AtuadorBombaModel>();
        
        public System.Collections.Generic.List<SensorModel> Sensores { get; set; } = new System.Collections.Generic.List<SensorModel>();

        /// <summary>
        /// Time of the last answered command, kept apart from Momento.
        /// </summary>
        public System.DateTime UltimoComandoRespondido { get; set; }
    }
}
