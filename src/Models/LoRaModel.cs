/*
 * Models the settings, messages and telemetry of a LoRa radio link. LoRaParametrosModel keeps each
 * radio setting as a byte and packs pairs of them into single bytes. LoRaProtocoloModel joins
 * received byte chunks into one buffer and reads the header, type and text body from it. The
 * remaining classes carry decoded text messages and a car's position, sensor and operation data.
 * The serial port name and function codes come from LoRaBaseService, and the text markers come
 * from SerialService.
 */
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
        /// Gives an empty string when no port object exists.
        /// </summary>
        public string PortaCOM => LoRaBaseService._PortaLoRa?.PortName ?? ""; //String COM
        public byte baudRate { get; set; } //Valor Baudrate
        public byte airRate { get; set; }  //Valor Air Rate
        /// <summary>
        /// baudRate fills the low bits and airRate is shifted left by two. For example, baudRate 3
        /// with airRate 2 gives 3 | 8 = 11. A baudRate above 3 overlaps the airRate bits.
        /// </summary>
        public byte baudAndAirRate => (byte)(baudRate | (airRate << 2)); // Concatendado de Baud+Air Rate 

        public byte parity { get; set; } //Valor Parity Bit

        public byte packetSize { get; set; } // Valor Tamanho do pacote 
        public byte power { get; set; } //Valor Potencia

        /// <summary>
        /// Keeps only the top two bits of packetSize and the low two bits of power, without
        /// shifting, so packetSize must already be in position. For example, 0b01000000 with power
        /// 3 gives 0b01000011, which is 67.
        /// </summary>
        public byte packetSizeAndPower => (byte)((packetSize & 0b11000000) | (power & 0b00000011)); //packetSize + power concatenados

        public byte tranMode { get; set; }

        public byte worCycle { get; set; }


        /// <summary>
        /// Keeps bit 6 of tranMode and the low three bits of worCycle. For example, 0b01000000 with
        /// worCycle 2 gives 66.
        /// </summary>
        public byte tranModeAndWorCycle => (byte)((tranMode & 0b01000000) | (worCycle & 0x07));


        public byte channelRssi { get; set; }

        public byte lbt { get; set; }

        public byte packetRssi { get; set; }

        public byte address { get; set; }

        public byte channel { get; set; } // Canal de Operação
        public byte key { get; set; }

        
        /// <summary>
        /// MinValue means no reading has been stored yet.
        /// </summary>
        public DateTime UltimaLeitura { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Copies only the stored fields; PortaCOM and the packed bytes are derived from them.
        /// </summary>
        public LoRaParametrosModel Clone() => new LoRaParametrosModel()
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

    public class LoRaMensagemModel
    {
        public DateTime Momento { get; set; }
        public byte channel { get; set; }
        public byte Remetente { get; set; }
        public byte Destinatario { get; set; }
        public string Mensagem { get; set; }

        public bool Lido { get; set; } = false;



    }

    public class LoRaProtocoloModel
    {

        /// <summary>
        /// Holds header bytes separately from Dados, and none of the properties below read them.
        /// </summary>
        public List<byte> Cabecalho { get; set; }

        /// <summary>
        /// Holds the received chunks keyed by their arrival time.
        /// </summary>
        public Dictionary<DateTime, List<Byte>> Dados { get; set; }

        /// <summary>
        /// Compares Buffer[0] with the configuration-response code. An empty buffer throws
        /// IndexOutOfRangeException here, and every header property below depends on this check.
        /// </summary>
        public bool Parametrizacao => Buffer[0] == LoRaBaseService.CodigosFuncoes["RespostaConfiguracao"];

        /// <summary>
        /// Joins the chunks in the dictionary's enumeration order and is rebuilt on every access,
        /// so each header property rebuilds it again.
        /// </summary>
        public byte[] Buffer => Dados.SelectMany(x => x.Value).ToArray();



        /// <summary>
        /// For non-configuration frames, byte 1 is the sender, byte 2 the recipient and byte 3 the
        /// type. Configuration responses report 0 for both addresses and Parametrizacao as the
        /// type.
        /// </summary>
        public byte Remtente => this.Parametrizacao ? (byte)0 : Buffer[1];

        public byte Destinatario => this.Parametrizacao ? (byte)0 : Buffer[2];
        public LoRaTipoProtocolo Tipo => this.Parametrizacao ? LoRaTipoProtocolo.Parametrizacao : (LoRaTipoProtocolo)Buffer[3];


        /// <summary>
        /// Decodes the whole buffer, header bytes included, as UTF-8.
        /// </summary>
        public string EmTexto => System.Text.Encoding.UTF8.GetString(Buffer);

        public string Mensagem
        {
            get
            {
                if (this.Tipo == LoRaTipoProtocolo.MensagemTexto)
                {
                    // Strips the line-break markers, then takes the text starting four characters
                    // past where BeginLine begins, up to the first EndLine after that point.
                    string mensagem = this.EmTexto.Replace(SerialService.BreakLine, "").Replace("\n", "");

                    int Inicio = mensagem.Contains(SerialService.BeginLine) ? mensagem.IndexOf(SerialService.BeginLine) + 4 : 0;
                    Inicio = Math.Min(Inicio, mensagem.Length);
                    // Without an end marker after the start, Final is Length-1, so the last character is dropped;
                    // a length below zero is taken as an empty message.
                    int Final = mensagem.IndexOf(SerialService.EndLine, Inicio) >= 0 ? mensagem.IndexOf(SerialService.EndLine, Inicio) : mensagem.Length - 1;


                    int Tamanho = Math.Max(0, Final - Inicio);

                    mensagem = mensagem.Substring(Inicio, Tamanho);

                    return mensagem;
                }
                else
                    return "";
            }

        }

        private bool ComInicio => this.EmTexto.Contains(SerialService.BeginLine);
        private bool ComFim => this.EmTexto.Contains(SerialService.EndLine);

        /// <summary>
        /// The start and end markers may appear anywhere in the decoded text, in any order.
        /// Configuration responses count as complete even without markers.
        /// </summary>
        public bool MensagemCompleta => (this.ComInicio && this.ComFim) || Parametrizacao;

    }

    /// <summary>
    /// Groups one transmission from a car: its address and fault code, plus coordinate, sensor and
    /// operation sections.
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
    }
    public class LoRaProtocoloTransmissaoCoordenadasModel
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Orientacao { get; set; }

    }

    public class LoRaProtocoloTransmissaoSensoresModel
    {

        public double PercentualBateria { get; set; }
        public double PercentualReservatorio { get; set; }
        public double PressaoLinha { get; set; }
        public double DistanciaPercorrida { get; set; }
        public double OrientacaoCaminho { get; set; }
        public double Velocidade { get; set; }
        public double ErvasIdentificadas { get; set; }
        public double TemperaturaMotores{ get; set; }
        public double TemperaturaCampo { get; set; }
        public double HerbicidaConsumido { get; set; }
        public double HerbicidaPorErva { get; set; }
    }
    public class LoRaProtocoloTransmissaoOperacaoModel
    {

        public Enums.StatusOperacao statusOperacao { get; set; }

        public Enums.StatusCarroMapa statusCarro { get; set; }

        public int idxRuaAtual { get; set; }
        public double PercentualOperacao { get; set; }
        public double PercentualRua { get; set; }
        public int TempoOperacao { get; set; }

        public string TempoEstimado { get; set; }


    }
}
