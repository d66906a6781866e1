using System;

namespace LanveVio.Models
{
    /// <summary>
    /// Snapshot of the ultrasonic board state, with the counters for each of its four channels.
    /// </summary>
    public class UltrasonicA05Model
    {
        /// <summary>
        /// The detection flag, set only when a board was found at Endereco.
        /// </summary>
        public bool Conectado { get; set; } // True se o sensor foi detectado com sucesso
        public DateTime Momento { get; set; }
        public byte Endereco { get; set; } // Endereço I2C detectado
        public int U1 { get; set; } // Contador de sensor U1
        public int U2 { get; set; } // Contador de sensor U2
        public int U3 { get; set; } // Contador de sensor U3
        public int U4 { get; set; } // Contador de sensor U4
        public UltrasonicA05Configuracoes Configuracao { get; set; }
        public DateTime UltimoComandoRespondido { get; set; }
    }
}
