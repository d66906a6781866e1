/*
 * ModbusModel has no members. ModbusComandoModel carries one raw Modbus request for a device and
 * address, with the expected reply length, timeout, send flags and reply bytes, and RespondidoEm
 * starting at DateTime.MinValue.
 */
using LanveVio.Services.Operadores;
using System;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class ModbusModel
    {

    }
    public class ModbusComandoModel
    {
        public T_Code Dispositivo { get; set; }
        public byte Endereco { get; set; }
        public byte[] Comando { get; set; }
        public byte[] Resposta { get; set; }
        public bool Verificacao { get; set; }
        public DateTime Momento { get; set; } = DateTime.Now;

        public bool Enviado { get; set; } = false;
        public bool ErroEnvio { get; set; } = false;
        public int TamanhoEsperado { get; set; } = 3;
        public int TimeoutResposta { get; set; } = 500;
        public DateTime RespondidoEm { get; set; } = DateTime.MinValue;
    }
}
