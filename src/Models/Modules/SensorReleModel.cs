/*
 * Describes one relay output and builds its configuration and command payloads. Liberado gates a
 * mandatory relay on Controlar and Inicializado. ProtocoloConfiguracao sends a fixed five-byte
 * Config1 setup built from the first pin assigned to this relay's ID. ProtocoloComando sends the
 * desired StatusControle as a one-byte Command1 payload addressed by ID_Num.
 */
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using LanveVio.Services;

namespace LanveVio.Models.Modules
{
    public class SensorReleModel
    {
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public string Descricao { get; set; }
        public Enums.S_Code Componente { get; set; }
        public List<FuncoesPinout> Funcoes { get; set; }
        public bool ControleExterno { get; set; }
        public bool Controlar { get; set; }
        public bool Mandatorio { get; set; }
        /// <summary>
        /// Non-mandatory relays are always released. A mandatory relay is released only when both
        /// Controlar and Inicializado are true.
        /// </summary>
        public bool Liberado
        {
            get
            {
                return Mandatorio ? (Controlar && Inicializado) : true;
            }
        }
        public bool AtuacaoNivelAlto { get; set; }
        public Enums.Estado StatusControle { get; set; }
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
        /// <summary>
        /// Only the first pin whose ComponenteID matches this ID is used. The payload is always
        /// five bytes: component code, connect flag, 1 or 0 for AtuacaoNivelAlto, bus and pin.
        /// </summary>
        public (CanMessagePosicaoDados pos, byte[] dlc) ProtocoloConfiguracao(PinoutDataModel pinout, bool conectar)
        {
            PinoutModel pin = pinout.Pinos.FirstOrDefault(p => p.ComponenteID == this.ID);

            // When no pin matches, the bus byte falls back to CONTROLADOR and the pin byte to
            // PinoutUtils.PINO_INVALIDO, so the length stays five.
            List<byte> dados = new List<byte>()
            {
                (byte)Componente,
                (byte)(conectar ? 0x01 : 0x00),
                (byte)(AtuacaoNivelAlto ? 0x01 : 0x00),
                (byte)(pin?.Barramento ?? TiposBarramentos.CONTROLADOR),
                (byte)(pin != null ? pin.Pino : PinoutUtils.PINO_INVALIDO)
            };
            return (CanMessagePosicaoDados.Config1, dados.ToArray());
        }
        /// <summary>
        /// The command is a single byte holding the StatusControle enum value, returned with ID_Num
        /// so the caller can address this relay.
        /// </summary>
        public (int id, CanMessagePosicaoDados pos, byte[] dlc) ProtocoloComando()
        {
            List<byte> dados = new List<byte>() { (byte)StatusControle };
            return (ID_Num, CanMessagePosicaoDados.Command1, dados.ToArray());
        }
    };
}
