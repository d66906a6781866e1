/*
 * One register's number, its raw value bytes and the divisor applied.
 */
namespace LanveVio.Models
{
    public class OIDParametrosRequisitar
    {
        public ushort Registro { get; set; }
        public byte[] Valor { get; set; }
        public double Escala { get; set; }
    }
}
