/*
 * Converts vehicle telemetry to and from byte arrays in two styles. The full-model serializers
 * write fields back to back with BitConverter in the machine's byte order, and their deserializers
 * read them at fixed offsets, so field order and sizes on both sides must match exactly. The GPS
 * and control frame builders instead produce short payloads for
 * LoRaEspService.EnviarDadosLoRaViaCAN. Each is a two-byte CanPrefix followed by single bytes,
 * two-byte unsigned integers or six-byte fixed-point coordinates, keeping every frame within 8
 * bytes.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static LanveVio.Services.LoRaEspService;

namespace LanveVio.Services
{
    public class LoRaSerializer
    {
        /// <summary>
        /// Layout: 8-byte timestamp, 1-byte car address, 8-byte fault code, three coordinate
        /// doubles (24), eleven sensor doubles (88), a 26-byte operation block, then a 4-byte
        /// length and the UTF-8 text of TempoEstimado, giving 159 bytes before the text.
        /// </summary>
        public static byte[] SerializeLoRaProtocoloTransmissaoModel(LoRaProtocoloTransmissaoModel model)
        {
            var bytes = new List<byte>();

            // ToBinary keeps the DateTime Kind, so FromBinary on the reading side restores local
            // or UTC time.
            bytes.AddRange(BitConverter.GetBytes(model.Momento.ToBinary()));

            bytes.Add(model.EnderecoCarro);

            bytes.AddRange(BitConverter.GetBytes(model.CodigoFalha));

            bytes.AddRange(BitConverter.GetBytes(model.Coordenadas.Latitude));
            bytes.AddRange(BitConverter.GetBytes(model.Coordenadas.Longitude));
            bytes.AddRange(BitConverter.GetBytes(model.Coordenadas.Orientacao));

            bytes.AddRange(BitConverter.GetBytes(model.Sensores.PercentualBateria));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.PercentualReservatorio));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.PressaoLinha));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.DistanciaPercorrida));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.OrientacaoCaminho));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.Velocidade));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.ErvasIdentificadas));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.TemperaturaMotores));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.TemperaturaCampo));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.HerbicidaConsumido));
            bytes.AddRange(BitConverter.GetBytes(model.Sensores.HerbicidaPorErva));

            bytes.Add((byte)model.Operacao.statusOperacao);
            bytes.Add((byte)model.Operacao.statusCarro);
            bytes.AddRange(BitConverter.GetBytes(model.Operacao.idxRuaAtual));
            bytes.AddRange(BitConverter.GetBytes(model.Operacao.PercentualOperacao));
            bytes.AddRange(BitConverter.GetBytes(model.Operacao.PercentualRua));
            bytes.AddRange(BitConverter.GetBytes(model.Operacao.TempoOperacao));

            // The length goes first so the reader knows how many bytes to decode, e.g. "01:20"
            // writes length 5 followed by 5 bytes.
            byte[] tempoBytes = Encoding.UTF8.GetBytes(model.Operacao.TempoEstimado);
            bytes.AddRange(BitConverter.GetBytes(tempoBytes.Length));
            bytes.AddRange(tempoBytes);

            return bytes.ToArray();
        }

        /// <summary>
        /// Reads the layout written by SerializeLoRaProtocoloTransmissaoModel. The array must hold
        /// 159 bytes plus the encoded text length, otherwise BitConverter or GetString throws.
        /// </summary>
        public static LoRaProtocoloTransmissaoModel DeserializeLoRaProtocoloTransmissaoModel(byte[] bytes)
        {
            var model = new LoRaProtocoloTransmissaoModel();
            int offset = 0;

            model.Momento = DateTime.FromBinary(BitConverter.ToInt64(bytes, offset));
            offset += 8;

            model.EnderecoCarro = bytes[offset];
            offset += 1;

            model.CodigoFalha = BitConverter.ToUInt64(bytes, offset);
            offset += 8;

            model.Coordenadas = new LoRaProtocoloTransmissaoCoordenadasModel
            {
                Latitude = BitConverter.ToDouble(bytes, offset),
                Longitude = BitConverter.ToDouble(bytes, offset + 8),
                Orientacao = BitConverter.ToDouble(bytes, offset + 16)
            };
            offset += 24;

            model.Sensores = new LoRaProtocoloTransmissaoSensoresModel
            {
                PercentualBateria = BitConverter.ToDouble(bytes, offset),
                PercentualReservatorio = BitConverter.ToDouble(bytes, offset + 8),
                PressaoLinha = BitConverter.ToDouble(bytes, offset + 16),
                DistanciaPercorrida = BitConverter.ToDouble(bytes, offset + 24),
                OrientacaoCaminho = BitConverter.ToDouble(bytes, offset + 32),
                Velocidade = BitConverter.ToDouble(bytes, offset + 40),
                ErvasIdentificadas = BitConverter.ToDouble(bytes, offset + 48),
                TemperaturaMotores = BitConverter.ToDouble(bytes, offset + 56),
                TemperaturaCampo = BitConverter.ToDouble(bytes, offset + 64),
                HerbicidaConsumido = BitConverter.ToDouble(bytes, offset + 72),
                HerbicidaPorErva = BitConverter.ToDouble(bytes, offset + 80)
            };
            offset += 88;


            // Offsets inside this block: status bytes at 0 and 1, an int at 2, doubles at 6 and
            // 14, and an int at 22, totalling 26.
            model.Operacao = new LoRaProtocoloTransmissaoOperacaoModel
            {
                statusOperacao = (StatusOperacao)bytes[offset],
                statusCarro = (StatusCarroMapa)bytes[offset + 1],
                idxRuaAtual = BitConverter.ToInt32(bytes, offset + 2),
                PercentualOperacao = BitConverter.ToDouble(bytes, offset + 6),
                PercentualRua = BitConverter.ToDouble(bytes, offset + 14),
                TempoOperacao = BitConverter.ToInt32(bytes, offset + 22)
            };
            offset += 26;

            int tempoLen = BitConverter.ToInt32(bytes, offset);
            offset += 4;

            model.Operacao.TempoEstimado = Encoding.UTF8.GetString(bytes, offset, tempoLen);


            return model;
        }

        /// <summary>
        /// Writes 33 bytes: timestamp (8), address (1), then latitude, longitude and OrientacaoReal
        /// as doubles (8 each).
        /// </summary>
        public static byte[] SerializeGPSModel(byte Endereco, GPSModel model)
        {
            var bytes = new List<byte>();

            bytes.AddRange(BitConverter.GetBytes(model.Momento.ToBinary()));
            bytes.Add(Endereco);
            bytes.AddRange(BitConverter.GetBytes(model.Latitude));
            bytes.AddRange(BitConverter.GetBytes(model.Longitude));
            bytes.AddRange(BitConverter.GetBytes(model.OrientacaoReal));

            return bytes.ToArray();
        }

        /// <summary>
        /// Reads the 33-byte layout of SerializeGPSModel and returns the address apart from the
        /// model; the third double is stored in CursoVerdadeiro.
        /// </summary>
        public static (byte Endereco, GPSModel Gps) DeserializeGPSModel(byte[] bytes)
        {
            GPSModel model = new GPSModel();

            int offset = 0;
            model.Momento = DateTime.FromBinary(BitConverter.ToInt64(bytes, offset));
            offset += 8;

            byte endereco = bytes[offset];
            offset += 1;

            model.Latitude = BitConverter.ToDouble(bytes, offset);
            model.Longitude = BitConverter.ToDouble(bytes, offset + 8);
            model.CursoVerdadeiro = BitConverter.ToDouble(bytes, offset + 16);

            return (endereco, model);
        }

        /// <summary>
        /// Writes 45 bytes: timestamp 8, Tecla and Dispositivo as ints (4 each), three doubles
        /// (24), Emergencia as one byte, and TipoMovimento as an int (4).
        /// </summary>
        public static byte[] SerializeControleModel(OperacaoControleBaseModel model)
        {
            var bytes = new List<byte>();

            bytes.AddRange(BitConverter.GetBytes(model.Momento.ToBinary()));

            bytes.AddRange(BitConverter.GetBytes((int)model.Tecla));
            bytes.AddRange(BitConverter.GetBytes((int)model.Dispositivo));
            bytes.AddRange(BitConverter.GetBytes(model.PercentualVelocidadeSP));
            bytes.AddRange(BitConverter.GetBytes(model.AnguloMP));
            bytes.AddRange(BitConverter.GetBytes(model.VelocidadeMP));

            bytes.AddRange(BitConverter.GetBytes(model.Emergencia));

            bytes.AddRange(BitConverter.GetBytes((int)model.TipoMovimento));

            return bytes.ToArray();
        }

        /// <summary>
        /// Mirrors SerializeControleModel field for field, so each offset step equals the size
        /// written there.
        /// </summary>
        public static OperacaoControleBaseModel DeserializeControleModel(byte[] bytes)
        {
            var model = new OperacaoControleBaseModel();

            int offset = 0;

            model.Momento = DateTime.FromBinary(BitConverter.ToInt64(bytes, offset));
            offset += 8;

            model.Tecla = (System.Windows.Forms.Keys)BitConverter.ToInt32(bytes, offset);
            offset += 4;

            model.Dispositivo = (T_Code)BitConverter.ToInt32(bytes, offset);
            offset += 4;

            model.PercentualVelocidadeSP = BitConverter.ToDouble(bytes, offset);
            offset += 8;

            model.AnguloMP = BitConverter.ToDouble(bytes, offset);
            offset += 8;

            model.VelocidadeMP = BitConverter.ToDouble(bytes, offset);
            offset += 8;

            // BitConverter.ToBoolean treats any non-zero byte as true.
            model.Emergencia = BitConverter.ToBoolean(bytes, offset);
            offset += 1;

            model.TipoMovimento = (TipoMovimentoDirecional)BitConverter.ToInt32(bytes, offset);
            offset += 4;

            return model;
        }

        /// <summary>
        /// EnviarDadosLoRaViaCAN reads the first prefix byte as the CAN data position and the
        /// second as the target address. Every frame built here therefore goes to
        /// Variaveis.ID_Num_sLRA, with its DadosLoRaParse code as the position.
        /// </summary>
        public static List<byte> CanPrefix(DadosLoRaParse dado)
        {
            return new List<byte>()
            {
                (byte)dado,
                Variaveis.ID_Num_sLRA
            };
        }

        /// <summary>
        /// Returns four frames: quality is 2+1+1+1+2 = 7 bytes, latitude and longitude are 2+6 = 8
        /// bytes each, and the general frame is 2+2+2+2 = 8 bytes, so all stay within the 8-byte
        /// limit.
        /// </summary>
        public static List<byte[]> SerializeGPS(GPSModel Gps)
        {
            var gpsQualidadePayload = new List<byte>();
            gpsQualidadePayload.AddRange(CanPrefix(DadosLoRaParse.GpsQualidade));
            gpsQualidadePayload.Add((byte)(Gps.Inicializado ? 1 : 0));
            gpsQualidadePayload.Add((byte)Gps.QualidadeFix);
            gpsQualidadePayload.Add((byte)Gps.NumeroSatelites.valor);
            // Precision is rounded to a whole number, so 1.4 is sent as 1.
            gpsQualidadePayload.AddRange(CompactarDecimal(Gps.PrecisaoHorizontal));


            var gpsLatitudePayload = new List<byte>();
            gpsLatitudePayload.AddRange(CanPrefix(DadosLoRaParse.GpsLatitude));
            gpsLatitudePayload.AddRange(CompactarCoordenada(Gps.Latitude));

            var gpsLongitudePayload = new List<byte>();
            gpsLongitudePayload.AddRange(CanPrefix(DadosLoRaParse.GpsLongitude));
            gpsLongitudePayload.AddRange(CompactarCoordenada(Gps.Longitude));


            var gpsGeraisPayload = new List<byte>();
            gpsGeraisPayload.AddRange(CanPrefix(DadosLoRaParse.GpsGerais));
            gpsGeraisPayload.AddRange(CompactarDecimal(Gps.Altitude));
            gpsGeraisPayload.AddRange(CompactarDecimal(Gps.Velocidade));
            gpsGeraisPayload.AddRange(CompactarDecimal(Gps.OrientacaoReal));

            return new List<byte[]>
            {
                    gpsQualidadePayload.ToArray(),
                    gpsLatitudePayload.ToArray(),
                    gpsLongitudePayload.ToArray(),
                    gpsGeraisPayload.ToArray()
            };

        }

        /// <summary>
        /// An 8-byte frame. Each value is cast straight to one byte, so doubles lose their
        /// fractions (PercentualVelocidadeSP 57.9 sends 57), and enum values keep only their low
        /// byte.
        /// </summary>
        public static byte[] SerializeComandoControle(OperacaoControleBaseModel Controle)
        {
            var comandoControlePayload = new List<byte>();
            comandoControlePayload.AddRange(CanPrefix(DadosLoRaParse.ComandoControle));
            comandoControlePayload.Add((byte)Controle.Tecla);
            comandoControlePayload.Add((byte)Controle.PercentualVelocidadeSP);
            comandoControlePayload.Add((byte)Controle.TipoMovimento);
            comandoControlePayload.Add((byte)Controle.AnguloMP);
            comandoControlePayload.Add((byte)Controle.Dispositivo);
            comandoControlePayload.Add((byte)(Controle.Emergencia ? 1 : 0));
            
            return comandoControlePayload.ToArray();
        }

        /// <summary>
        /// A 7-byte frame with five single-byte values after the prefix; as in
        /// SerializeComandoControle, the doubles are truncated when cast.
        /// </summary>
        public static byte[] SerializeControleAtual(OperacaoControleModel Controle)
        {
            var dadosControlePayload = new List<byte>();
            dadosControlePayload.AddRange(CanPrefix(DadosLoRaParse.DadosControle));
            dadosControlePayload.Add((byte)Controle.Direcao);
            dadosControlePayload.Add((byte)Controle.PercentualVelocidadeSP);
            dadosControlePayload.Add((byte)Controle.TipoMovimento);
            dadosControlePayload.Add((byte)Controle.Angulo);
            dadosControlePayload.Add((byte)Controle.VelocidadeMP);

            
            return dadosControlePayload.ToArray();
        }

        /// <summary>
        /// Rounds to the nearest whole number and stores it as a 2-byte unsigned value, e.g. 812.6
        /// becomes 813. Math.Round rounds midpoints to even, so 2.5 becomes 2.
        /// </summary>
        private static byte[] CompactarDecimal(double valor)
        {
            // Converte pra ushort
            var vl = (ushort)Math.Round(valor);
            return BitConverter.GetBytes(vl); // 2 bytes
        }

        /// <summary>
        /// Reads back the two bytes at offset as an unsigned whole number; decimals dropped by
        /// CompactarDecimal are not recovered.
        /// </summary>
        public static double DescompactarDecimal(byte[] payload, int offset)
        {
            return BitConverter.ToUInt16(payload, offset); // retorna double
        }

        /// <summary>
        /// Fixed point with 7 decimal places: -23.5 becomes -235000000, and the cast truncates
        /// toward zero. Only the first 6 bytes are kept, which are the low bytes on a little-endian
        /// machine. They hold up to ±2^47, so any coordinate within ±180 degrees fits (at most
        /// 1800000000).
        /// </summary>
        private static byte[] CompactarCoordenada(double valor)
        {
            // Multiplica por 10^7 -> long
            long vl = (long)(valor * 1e7);

            var vlBytes = BitConverter.GetBytes(vl);
            return vlBytes.Take(6).ToArray();
        }
        /// <summary>
        /// Reverses CompactarCoordenada using the 6 bytes at the start of payload; there is no
        /// offset parameter, so payload must begin with the coordinate. For example, the bytes of
        /// -235000000 give back -23.5.
        /// </summary>
        public static double DescompactarCoordenada(byte[] payload)
        {
            if (payload.Length < 6)
                throw new ArgumentException("Payload deve ter pelo menos 6 bytes");

            // Cria 8 bytes para converter para long
            byte[] eightBytes = new byte[8];
            Array.Copy(payload, 0, eightBytes, 0, 6);

            // Estende o sinal: se bit mais significativo do 6º byte é 1, é negativo
            bool negative = (payload[5] & 0x80) != 0;
            eightBytes[6] = negative ? (byte)0xFF : (byte)0x00;
            eightBytes[7] = negative ? (byte)0xFF : (byte)0x00;

            long vl = BitConverter.ToInt64(eightBytes, 0);
            return vl / 1e7;
        }
    }
}
