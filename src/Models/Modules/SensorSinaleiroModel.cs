/*
 * Describes one LED output and builds its payloads. ProtocoloConfiguracao sends a four-byte
 * Config1 setup with component code, connect flag, bus and pin, falling back to CONTROLADOR and
 * PINO_INVALIDO when no pin matches. ProtocoloComando turns Comportamento into a four-byte
 * Command1 payload addressed by ID_Num. Unlike the other output models, this one has no Mandatorio
 * or Liberado gate.
 */
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using LanveVio.Services;

namespace LanveVio.Models.Modules
{
    public class SensorSinaleiroModel
    {
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public string Descricao { get; set; }
        public Enums.S_Code Componente { get; set; }
        public List<FuncoesPinout> Funcoes { get; set; }
        /// <summary>
        /// Must be set before ProtocoloComando is called, because every command byte is read from
        /// it.
        /// </summary>
        public SensorSinaleiroComportamentoModel Comportamento { get; set; }
        public bool Inicializado { get; set; }
        public DateTime UltimaLeitura
        {
            get
            {
                // Newest atual.lidoEm across the channels, or DateTime.MinValue when the list is
                // empty.
                var UltimaLeitura = ValoresLeituras.OrderByDescending(x => x.atual.lidoEm).FirstOrDefault()?.atual?.lidoEm;
                return UltimaLeitura ?? DateTime.MinValue;
            }
        }
        public List<SensorValoresLeituraModel> ValoresLeituras { get; set; } = new List<SensorValoresLeituraModel>();
        public (CanMessagePosicaoDados pos, byte[] dlc) ProtocoloConfiguracao(PinoutDataModel pinout, bool conectar)
        {
            // Only the first pin whose ComponenteID equals this ID is used. Unlike relays and
            // servos, no extra flag byte sits between the connect byte and the bus byte.
            PinoutModel pin = pinout.Pinos.FirstOrDefault(p => p.ComponenteID == this.ID);

            List<byte> dados = new List<byte>()
            {
                (byte)Componente,
                (byte)(conectar ? 0x01 : 0x00),
                (byte)(pin?.Barramento ?? TiposBarramentos.CONTROLADOR),
                (byte)(pin != null ? pin.Pino : PinoutUtils.PINO_INVALIDO)
            };
            return (CanMessagePosicaoDados.Config1, dados.ToArray());
        }
        public (int id, CanMessagePosicaoDados pos, byte[] dlc) ProtocoloComando()
        {
            // The times are sent in 10 ms units using integer division. TempoMs 250 becomes 25 and
            // 255 also becomes 25, and one byte covers up to 2550 ms.
            List<byte> dados = new List<byte>() { 
                (byte)Comportamento.statusLED,
                (byte)Comportamento.QtdPiscadas, 
                (byte)(Comportamento.TempoMs / 10), 
                (byte)(Comportamento.PausaMs / 10) 
            };
            return (ID_Num, CanMessagePosicaoDados.Command1, dados.ToArray());
        }
    };
}
