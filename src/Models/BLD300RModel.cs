using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using static LanveVio.Services.BLD300RService;

namespace LanveVio.Models
{
    /// <summary>
    /// Values read from a motor driver register table. Each property looks up its register in
    /// parametros, which must not be null.
    /// </summary>
    public class BLD300RModel
    {
        public byte Endereco { get; set; }
        /// <summary>
        /// Counts as started while a command arrived within the last 10 seconds. Otherwise, reading
        /// this clears Configurado as a side effect and returns false.
        /// </summary>
        public bool Iniciado => UltimoComandoRecebido.AddSeconds(10) > DateTime.Now ? true : DesmarcarConfigurado();

        private bool DesmarcarConfigurado()
        {
            if (Configurado)
            {
                Configurado = false;
            }
            return false;
        }

        public bool Configurado { get; set; } // Indica se o dispositivo está pronto para receber comandos, já foi configurado
        public DateTime UltimoComandoRecebido { get; set; } = new DateTime();
        public int Versao => ConvertByteArrayToInt(GetParametroValue(0xBB)); // Obtém o valor de registro 187
        public bool ControleRS485 => ConvertByteArrayToInt(GetParametroValue(0xB6)) == 1; //182 Obtém o valor de registro 182 - o motor responde a comandos somente via comunicação RS485, se 1. 
        public int CodigoAlarme => ConvertByteArrayToInt(GetParametroValue(0x76)); // Obtém o valor de registro 118
        public int NumeroPolos => ConvertByteArrayToInt(GetParametroValue(0x86)); // Obtém o valor de registro 134 
        public int RPM_Max => ConvertByteArrayToInt(GetParametroValue(0x92)); // Obtém o valor de registro 146 
        public int Rampa => ConvertByteArrayToInt(GetParametroValue(0x8A)); // Obtém o valor de registro 138 
        /// <summary>
        /// The scale comes from this device's register entry, and falls back to the static
        /// Parametros table when the register is missing here.
        /// </summary>
        public int RPM_SP => Convert.ToInt32(ConvertByteArrayToInt(GetParametroValue(86)) * (parametros.Any(x => x.Registro == 86) ? parametros.First(x => x.Registro == 86).Escala : Parametros.First(x=>x.Registro == 86).Escala));
        public int RPM => Convert.ToInt32(ConvertByteArrayToInt(GetParametroValue(95)) * (parametros.Any(x => x.Registro == 95) ? parametros.First(x => x.Registro == 95).Escala : Parametros.First(x => x.Registro == 95).Escala));  // Obtém o valor de registro 95 
        public bool Ativado => ConvertByteArrayToInt(GetParametroValue(0x66)) == 1;  // Obtém o valor de registro 102 
        public bool Freado => ConvertByteArrayToInt(GetParametroValue(0x6A)) == 1;  // Obtém o valor de registro 106
        /// <summary>
        /// A register value of 1 maps to Horario. Any other value, including a missing register,
        /// maps to Antihorario.
        /// </summary>
        public Enums.Sentido Direcao => ConvertByteArrayToInt(GetParametroValue(0x6D)) == 1 ? Enums.Sentido.Horario : Enums.Sentido.Antihorario; // Obtém o valor de registro 109
        public double Tensao
        {
            get
            {
                var param = parametros.FirstOrDefault(x => x.Registro == 200);
                // -1 means the register has not been read yet. A value of the wrong length reads
                // as 0.
                if (param == null)
                    return -1;

                return ConvertByteArrayToFloat(param.Valor);
            }
        }  // Obtém a tensão do motor em Volts
        public double Temperatura
        {
            get
            {
                var param = parametros.FirstOrDefault(x => x.Registro == 210);
                if (param == null)
                    return -1;

                return ConvertByteArrayToFloat(param.Valor);
            }
        }  // Obtém a temperatura do motor em graus Celsius 

        public double CorrenteMax
        {
            get
            {
                var param = parametros.FirstOrDefault(x => x.Registro == 150);
                if (param == null)
                    return -1;

                return ConvertByteArrayToFloat(param.Valor);
            }
        } // obtém os valores máximos de corrente entregue em Ampers - o sinalizador do motor robusto gerará um alarme de sobrecarga quando a corrente for excedida por 1.5 vezes durante 1minuto
        public List<BLDParametrosRequisitar> parametros { get; set; }
        #region Funcoes
        private int ConvertByteArrayToInt(byte[] bytes)
        {
            // Verificar se o array não é nulo
            if (bytes == null)
                return 0;  // Retornar 0 em caso de erro

            // Convertendo os bytes para inteiro
            if (bytes.Length == 2) // Para registro de 1 byte, convertemos o valor para inteiro 
            {
                // Register bytes arrive most significant first, so they are reversed for
                // little-endian BitConverter. For example, {0x01,0x2C} becomes 300.
                return BitConverter.ToInt16(bytes.Reverse().ToArray(), 0);
            }
            else if (bytes.Length == 4) // Para registro de 2 bytes, convertemos o valor para inteiro 
            {
                return BitConverter.ToInt32(bytes.Reverse().ToArray(), 0);
            }
            else
            {
                return 0;  // Retornando inteiro para outros tipos
            }
        }

        // Função para converter byte array para float (usado para registros de 4 bytes) 
        private static float ConvertByteArrayToFloat(byte[] bytes)
        {
            // The four bytes are big-endian IEEE single precision. They are reversed into an int
            // and then reinterpreted as bits, not converted numerically.
            if (bytes == null || bytes.Length != 4)
                return 0f; // Retorna 0 em caso de erro

            // Converte dos bytes para inteiro
            int intValue = BitConverter.ToInt32(bytes.Reverse().ToArray(), 0);

            // Converte o inteiro para float
            return BitConverter.ToSingle(BitConverter.GetBytes(intValue), 0);
        }

        private byte[] GetParametroValue(byte registro)
        {
            var parametro = parametros.FirstOrDefault(x => x.Registro == registro);
            return parametro?.Valor; // Retorna o valor se o parâmetro for encontrado
        }
        #endregion

    }
}
