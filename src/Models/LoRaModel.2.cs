/*
 * Holds the data types for a LoRa serial link: radio settings with packed configuration bytes,
 * received messages, a frame assembled from timestamped byte chunks, and nested report groups.
 * LoRaProtocoloModel derives all of its values from Dados on each read. Buffer concatenates the
 * chunks, the first byte decides whether the frame is a configuration reply, and for other frames
 * bytes 1 to 3 give sender, recipient and type. Text payloads are cut out between markers defined
 * on SerialService, and MensagemCompleta reports whether a frame can be treated as finished.
 */
using LanveVio.Enums;
using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LanveVio.Models
{
    public class LoRaModel
    {
    }

    public class LoRaParametrosModel
    {
        /// <summary>
        /// Read from the static port in LoRaBaseService at each access, giving an empty string when
        /// no port object exists.
        /// </summary>
        public string PortaCOM { get { return LoRaBaseService._PortaLoRa?.PortName ?? ""; }}
        public byte baudRate { get; set; }
        public byte airRate { get; set; }
        /// <summary>
        /// baudRate occupies the low bits and airRate is shifted up by two. For example baudRate 3
        /// and airRate 2 give 3 | 8 = 11.
        /// </summary>
        public byte baudAndAirRate { get { return (byte)((baudRate) | (airRate << 2)); } }
        public byte parity { get; set; }
        public byte packetSize { get; set; }
        public byte power { get; set; }
        /// <summary>
        /// Keeps bits 6–7 of packetSize and bits 0–1 of power. For example packetSize 192 and power
        /// 1 give 193.
        /// </summary>
        public byte packetSizeAndPower { get { return (byte)((packetSize & 192) | (power & 3)); } }
        public byte tranMode { get; set; }
        public byte worCycle { get; set; }
        /// <summary>
        /// Keeps bit 6 of tranMode and bits 0–2 of worCycle. For example tranMode 64 and worCycle 3
        /// give 67.
        /// </summary>
        public byte tranModeAndWorCycle { get { return (byte)((tranMode & 64) | (worCycle & 7)); } }
        public byte channelRssi { get; set; }
        public byte lbt { get; set; }
        public byte packetRssi { get; set; }
        public byte address { get; set; }
        public byte channel { get; set; }
        public byte key { get; set; }
        public DateTime UltimaLeitura { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Copies every settable property; the packed bytes follow automatically, and PortaCOM
        /// still reads the shared port.
        /// </summary>
        public LoRaParametrosModel Clone()
        {
            return new LoRaParametrosModel
            {
                address = address,
                airRate = airRate,
                baudRate = baudRate,
                channel = channel,
                channelRssi = channelRssi,
                key = key,
                lbt = lbt,
                packetRssi = packetRssi,
                packetSize = packetSize,
                parity = parity,
                power = power,
                tranMode = tranMode,
                worCycle = worCycle,
                UltimaLeitura = UltimaLeitura
            };
        }
    }

    public class LoRaMensagemModel
    {
        public DateTime Momento { get; set; }
        public byte channel { get; set; }
        public byte Remetente { get; set; }
        public byte Destinatario { get; set; }
        public string Mensagem { get; set; }
        public bool Lido { get; set; }
        public byte[] Data { get; set; }
    }
    public class LoRaProtocoloModel
    {
        public bool Parametrizacao
        {
            get
            {
                // Needs at least one byte in Buffer, or the index throws. The comparison uses the
                // code stored under the key RespostaConfiguracao.
                return Buffer[0] == LoRaBaseService.CodigosFuncoes["RespostaConfiguracao"];
            }
        }
        public List<byte> Cabecalho { get; set; }
        public Dictionary<DateTime, List<byte>> Dados { get; set; }
        /// <summary>
        /// Flattens the chunks in the dictionary's enumeration order. The array is rebuilt at each
        /// access, so properties that read it several times repeat the work.
        /// </summary>
        public byte[] Buffer
        {
            get
            {
                return (from x in Dados
                        from y in x.Value
                        select y).ToArray();
            }
        }
        public byte Remtente
        {
            get
            {
                // A configuration reply has no sender field, so 0 is returned; other frames need
                // at least two bytes.
                return Parametrizacao ? (byte)0 : Buffer[1];
            }
        }
        public byte Destinatario
        {
            get
            {
                return Parametrizacao ? (byte)0 : Buffer[2];
            }
        }
        public LoRaTipoProtocolo Tipo
        {
            get
            {
                // Index 3 is cast straight to the enum without a range check; configuration
                // replies map to value 0.
                return (LoRaTipoProtocolo)(Parametrizacao ? 0 : Buffer[3]);
            }
        }
        public string EmTexto
        {
            get
            {
                return Encoding.UTF8.GetString(Buffer);
            }
        }
        public string Mensagem
        {
            get
            {
                if (Tipo == LoRaTipoProtocolo.MensagemTexto)
                {
                    string str = EmTexto.Replace(SerialService.BreakLine, "").Replace("\n", "");
                    // Skips four characters from where the start marker begins; without a marker
                    // the cut starts at index 0.
                    int beginIdx = str.Contains(SerialService.BeginLine) ? str.IndexOf(SerialService.BeginLine) + 4 : 0;
                    beginIdx = Math.Min(beginIdx, str.Length);
                    // The end marker is searched from the start index; with none after it, the
                    // last character is dropped, and a size below zero gives an empty message.
                    // Line breaks are removed before the indices are taken, so they match the text
                    // being cut.
                    int endIdx = str.IndexOf(SerialService.EndLine, beginIdx) >= 0 ? str.IndexOf(SerialService.EndLine, beginIdx) : str.Length - 1;
                    int size = Math.Max(0, endIdx - beginIdx);
                    // With a start index of 5 and an end index of 12, this keeps the seven
                    // characters from 5 to 11.
                    str = str.Substring(beginIdx,size);
                    return str;
                }
                else
                {
                    return "";
                }
            }
        }
        private bool ComInicio
        {
            get
            {
                // Only checks presence anywhere in the text, not position or order relative to the
                // end marker.
                return EmTexto.Contains(SerialService.BeginLine);
            }
        }
        private bool ComFim
        {
            get
            {
                return EmTexto.Contains(SerialService.EndLine);
            }
        }
        public bool MensagemCompleta
        {
            get
            {
                // Configuration replies count as complete at once; text frames need both markers
                // present.
                return (ComInicio && ComFim) || Parametrizacao;
            }
        }

    }
    /// <summary>
    /// Bundles two timestamps, an address, a fault code and four nested groups. None of the nested
    /// objects is created here, so each stays null until assigned.
    /// </summary>
    public class LoRaProtocoloTransmissaoModel
    {
        public DateTime Momento { get; set; }
        public DateTime RecebidoEm { get; set; }
        public byte EnderecoCarro { get; set; }
        public ulong CodigoFalha { get; set; }
        public LoRaProtocoloTransmissaoCoordenadasModel Coordenadas { get; set; }
        public LoRaProtocoloTransmissaoSensoresModel Sensores { get; set; }
        public LoRaProtocoloTransmissaoOperacaoModel Operacao { get; set; }
        public LoRaProtocoloTransmissaoControleModel Controle { get; set; }
    }
    public class LoRaProtocoloTransmissaoCoordenadasModel
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Orientacao { get; set; }
        public double Altitude { get; set; }
        public double Velocidade { get; set; }
        public bool Inicializado { get; set; }
        public TiposCorrecaoGPS Correcao { get; set; }
        public int NSatelites { get; set; }
        public double Precisao { get; set; }
    }
    public class LoRaProtocoloTransmissaoSensoresModel
    {
        public double PercentualBateria { get; set; }
        public double TemperaturaMotores { get; set; }
        public double TemperaturaCampo { get; set; }
        public double DistanciaPercorrida { get; set; }
        public double OrientacaoCaminho { get; set; }
        public double Velocidade { get; set; }
        public double PercentualReservatorio { get; set; }
        public double PressaoLinha { get; set; }
        public double ErvasIdentificadas { get; set; }
        public double HerbicidaConsumido { get; set; }
        public double HerbicidaPorErva{ get; set; }
        public double PercentualErvasTerreno { get; set; }

    }
    public class LoRaProtocoloTransmissaoOperacaoModel
    {
        public StatusOperacao statusOperacao { get; set; }
        public StatusCarroMapa statusCarro { get; set; }
        public int idxRuaAtual { get; set; }
        public double PercentualOperacao { get; set; }
        public double PercentualRua { get; set; }
        public int TempoOperacao { get; set; }
        public string TempoEstimado { get; set; }
    }

    public class LoRaProtocoloTransmissaoControleModel
    {
        public Direcao direcao { get; set; }
        public int percentual_velocidade_sp { get; set; }
        public TipoMovimentoDirecional tipo_movimento { get; set; }
        public int angulo_sp { get; set; }
        public int velocidade_mp { get; set; }
    }
}
