/*
 * Describes one Modbus register block: its key, start register, register count, scale factor and
 * raw bytes, with flags for loop reads, general reads, input reads and multi-register writes;
 * UltimaRequisicao starts at DateTime.MaxValue.
 */
using LanveVio.Services.Operadores;
using System;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class ModbusParametrosModel
    {
        public string Descricao { get; set; }
        public string Chave { get; set; }
        public ushort Registro { get; set; }
        public ushort N_Registros { get; set; }
        public bool LeituraLoop { get; set; }
        public bool LeituraGeral { get; set; }
        public double Escala { get; set; }
        public byte[] Valor { get; set; }
        public DateTime UltimaRequisicao { get; set; } = DateTime.MaxValue;
        public bool LeituraEntrada { get; set; }
        public bool EscritaMultipla { get; set; }
    }
}
