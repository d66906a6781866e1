/*
 * Snapshot of one module's status: connection, device type, version, module ID, WiFi quality, loop
 * latency and the last answered command time. It also lists the module's sensors, LED outputs,
 * relays and servos.
 */
using System;
using System.Collections.Generic;

namespace LanveVio.Models.Modules
{
    public class SensoriamentoMensagemJsonModel
    {
        public DateTime Momento { get; set; }
        public bool Conectado { get; set; }
        public Enums.T_Code Dispositivo { get; set; }
        public int Versao { get; set; }
        public string Mod_ID { get; set; }
        public int QualidadeWifi { get; set; }
        public int LatenciaLoop { get; set; }
        /// <summary>
        /// Starts at DateTime.MinValue until a value is assigned.
        /// </summary>
        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;
        /// <summary>
        /// The component lists have no initializer and stay null until assigned.
        /// </summary>
        public List<SensorModel> Sensores { get; set; }
        public List<SensorSinaleiroModel> Sinaleiros { get; set; }
        public List<SensorReleModel> Reles { get; set; }
        public List<SensorServoModel> Servos { get; set; }
    };
}
