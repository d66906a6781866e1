/*
 * Describes one request to a device address and tracks it: the frame sent, the reply, the
 * parameter and value, whether it reads, and its send and reply status.
 */
using System;

namespace LanveVio.Models
{
    public class OIDComandoModel
    {
        public byte Endereco { get; set; }
        public byte[] Comando { get; set; }
        public byte[] Resposta { get; set; }

        public ModbusParametrosModel Parametro { get; set; }

        public float Valor { get; set; }
        public bool Get { get; set; }
        /// <summary>
        /// Stamped at construction, not at sending.
        /// </summary>
        public DateTime Momento { get; set; } = DateTime.Now;

        public bool Enviado { get; set; } = false;
        public bool ErroEnvio { get; set; } = false;
        public bool Respondido { get; set; } = false;

        public bool AguardaResposta { get; set; } = false;
        public int TimeoutResposta { get; set; } = 1000;
        public int TamanhoEsperado { get; set; } = 8;
    }
}
