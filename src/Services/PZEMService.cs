using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanveVio.Models;
using static LanveVio.Models.Enums;

namespace LanveVio.Services
{
    /// <summary>
    /// Serviço responsável pela comunicação com o PZEM-017 via Modbus RTU.
    /// </summary>
    public class PZEMService
    {
        /// <summary>
        /// Endereço do escravo (PZEM-017) na rede Modbus. Pode ser alterado conforme configuração do dispositivo.
        /// </summary>
        public static byte slaveAddress = 0x01;

        /// <summary>
        /// Última leitura feita do PZEM-017.
        /// </summary>
        public static LanveVio.Models.PZEMModel UltimaLeitura = new LanveVio.Models.PZEMModel();

        /// <summary>
        /// Penúltima leitura feita do PZEM-017.
        /// </summary>
        public static LanveVio.Models.PZEMModel PenultimaLeitura = new LanveVio.Models.PZEMModel();

        /// <summary>
        /// Limite da tensão mínima.
        /// </summary>
        public static double TensaoMinima { get; set; } = 36;

        /// <summary>
        /// Limite da tensão máxima.
        /// </summary>
        public static double TensaoMaxima { get; set; } = 42;

        /// <summary>
        /// Limite máximo da corrente elétrica que uma bateria suporta.
        /// </summary>
        public static double CorrenteMax { get; set; } = 20;

        /// <summary>
        /// PZEM-017 está no modo leitura.
        /// </summary>
        public static bool ModoLeitura = false;

        /// <summary>
        /// Fatores de leitura para cada grandeza medida pelo PZEM-017.
        /// </summary>
        private static double FatorLeituraTensao = 0.01;  // Dividir por 100
        /// <summary>
        /// Raw register × factor gives the value. For example, a raw 400 of current is 400 × 0.025
        /// = 10.
        /// </summary>
        private static double FatorLeituraCorrente = 0.025;
        /// <summary>
        /// Raw power × 0.001. For example, a raw 12345 is 12.345.
        /// </summary>
        private static double FatorLeituraPotencia = 0.001;

        /// <summary>
        /// Dicionário com códigos de função utilizados para comunicação com o PZEM-017.
        /// </summary>
        public static Dictionary<string, byte> CodigosFuncoes = new Dictionary<string, byte>
        {
            { "LeituraParametro", 0x03 },
            { "AquisicaoDados", 0x04 },
            { "GravacaoParametro", 0x06 },
            { "ResetEnergia", 0x42 },
            { "ErroGravaParametro", 0x86 },  // Código de erro para gravação de parâmetro
            { "Calibrar", 0x41 },
            { "ErroCalibrar", 0xC1 } // Código de erro para Calibrar
        };

        /// <summary>
        /// Dicionário com os códigos dos parâmetros do PZEM-017.
        /// </summary>
        public static Dictionary<string, byte> Parametros = new Dictionary<string, byte>
        {
            { "AlarmeTensaoMaxima", 0x00 },
            { "AlarmeTensaoMinima", 0x01 },
            { "EnderecoRTU", 0x02 },
            { "EscalaCorrenteAtual", 0x03 }
        };

        /// <summary>
        /// Contador de carga do Coulomb.
        /// </summary>
        public static CoulombCounterService ContadorCarga = new CoulombCounterService(LanveVio.Services.PZEMService.CorrenteMax);

        /// <summary>
        /// Indica que existe um equipamento PZEM na conexção atual e está respondendo as mensagens enviadas.
        /// </summary>
        public static bool Iniciado => UltimaLeitura.DataHora.AddMilliseconds(ModbusService.TempoLimiteConexao) > DateTime.Now;

        /// <summary>
        /// Valida se existe um equipamento PZEM-017 na porta especificada.
        /// </summary>
        /// <param name="porta">Porta SerialPort informada.</param>
        /// <returns>Retorna verdadeiro caso exista.</returns>
        public static async Task<bool> VerificaPortaPZEM(SerialPort porta)
        {
            ModbusService.DefinirPortaCOM(porta);
            // Verificacao and TamanhoEsperado are read by ModbusService. Only their values are set
            // here.
            var Comando = new LanveVio.Models.ModbusComandoModel { Dispositivo = T_Code.Pzm, Endereco = slaveAddress, Comando = ComandoAquisicaoDados(), Verificacao = true, TamanhoEsperado = 16 };
            ModbusService.AdicionarComandoNaFila(Comando);

            // Polls every 200 ms with no time limit. This loop ends only once ModbusService sets
            // RespondidoEm.
            while (Comando.RespondidoEm == DateTime.MinValue)
            {
                await Task.Delay(200);
            }

            // Iniciado depends on the reading just stored having a DataHora within
            // ModbusService.TempoLimiteConexao of now; the reading is also compared with the
            // previous one so that only a response decoded here counts.
            var leituraAnterior = UltimaLeitura;
            DecifrarRespostaAquisicao(Comando.Resposta);
            if (!ReferenceEquals(UltimaLeitura, leituraAnterior) && Iniciado)
            {
                DefinirDispositivo();
                return Iniciado;
            }
            else
            {
                if (!ModbusService.Iniciado)
                {
                    // Port data is cleared only when the Modbus layer itself is not running, so an
                    // active connection is left untouched.
                    ModbusService.LimparDadosPorta();
                }
            }

            return false;
        }

        /// <summary>
        /// Adiciona o dispositivo na coleção de dispositivos.
        /// </summary>
        private static void DefinirDispositivo()
        {
            if (Iniciado)
            {
                // Each successful detection adds another entry. Repeated calls on the same port
                // add duplicates.
                SerialService.DispositivosMapeados.Add(
                    new LanveVio.Models.DispositivoDetalhesModel()
                    {
                        Dispositivo = T_Code.Pzm,
                        Endereco = ModbusService._PortaModbus.PortName,
                        Versao = "17"
                    });
            }
        }

        /// <summary>
        /// Lê os dados de resposta enviados pelo PZEM-017.
        /// </summary>
        /// <param name="resposta">Dados para serem decifrados.</param>
        /// <returns>Retorna verdadeiro quando a leitura for armazenada ou ocorrer erro.</returns>
        public static bool DecifrarRespostaAquisicao(byte[] resposta)
        {
            try
            {
                // Anything shorter than 16 bytes returns false before any indexing. Longer
                // responses pass on to the byte reads below.
                if (resposta == null || !resposta.Any() || resposta.Length < 16)
                {
                    return false;
                }

                if (resposta[1] == CodigosFuncoes["AquisicaoDados"])
                {
                    int tamanhoDados = resposta[2];
                    // Requires exactly 16 data bytes, which is 8 registers, to match
                    // ComandoAquisicaoDados.
                    if (tamanhoDados == 16)
                    {
                        var respostaModel = new LanveVio.Models.PZEMModel();
                        respostaModel.DataHora = DateTime.Now;

                        // Tensão (2 bytes)
                        string bytes = "0x" + resposta[3].ToString("X2") + resposta[4].ToString("X2");
                        // Bytes are joined high byte first. For example, 0x0F 0xA0 gives 4000,
                        // which at 0.01 is 40.00 V.
                        int valor = Convert.ToInt32(bytes, 16);
                        respostaModel.Tensao = valor * FatorLeituraTensao;

                        // Corrente (2 bytes)
                        bytes = "0x" + resposta[5].ToString("X2") + resposta[6].ToString("X2");
                        valor = Convert.ToInt32(bytes, 16);
                        respostaModel.Corrente = valor * FatorLeituraCorrente;

                        // Potência (4 bytes)
                        bytes = "0x" + resposta[9].ToString("X2") + resposta[10].ToString("X2") + resposta[7].ToString("X2") + resposta[8].ToString("X2");
                        // Power and energy are 32-bit, low 16-bit word first (registers 0x0002 and
                        // 0x0004), then the high word.
                        valor = Convert.ToInt32(bytes, 16);
                        respostaModel.Potencia = valor * FatorLeituraPotencia;

                        // Energia (4 bytes)
                        bytes = "0x" + resposta[13].ToString("X2") + resposta[14].ToString("X2") + resposta[11].ToString("X2") + resposta[12].ToString("X2");
                        valor = Convert.ToInt32(bytes, 16);
                        // Energy is stored as the raw count with no scaling.
                        respostaModel.Energia = valor * 1;

                        // Alarme de tensão máxima (2 bytes)
                        bytes = "0x" + resposta[15].ToString("X2") + resposta[16].ToString("X2");
                        // The alarm counts as active only when the register is exactly 0xFFFF. Any
                        // other value means off.
                        respostaModel.AlarmeTensaoMax = bytes == "0xFFFF";

                        // Alarme de tensão mínima (2 bytes)
                        bytes = "0x" + resposta[17].ToString("X2") + resposta[18].ToString("X2");
                        respostaModel.AlarmeTensaoMin = bytes == "0xFFFF";

                        // UltimaLeitura is replaced only on a fully decoded acquisition, so
                        // Iniciado keeps the previous timestamp otherwise.
                        UltimaLeitura = respostaModel;
                        return true;
                    }
                    else
                    {
                        Console.WriteLine("Número de bytes de dados não esperado.");
                    }
                }
                else if (resposta[1] == CodigosFuncoes["LeituraParametro"])
                {
                    string bytes = "0x" + resposta[3].ToString("X2") + resposta[4].ToString("X2");
                    // Convert.ToInt16 reads the value as signed. For example, 0x0E10 gives 3600,
                    // which at 0.01 is 36.00.
                    double valor = Convert.ToInt16(bytes, 16) * 0.01;
                    if (ModoLeitura)
                    {
                        MessageBox.Show("Valor do parâmetro: " + valor.ToString());
                    }
                }
                else if (resposta[1] == CodigosFuncoes["GravacaoParametro"])
                {
                    MessageBox.Show("Parâmetro gravado com sucesso!");
                }
                else if (resposta[1] == CodigosFuncoes["ErroGravaParametro"])
                {
                    MessageBox.Show("Erro ao gravar parâmetro!");
                }
                else if (resposta[1] == CodigosFuncoes["Calibrar"])
                {
                    MessageBox.Show("Calibragem do PZEM-017 finalizada com sucesso!");
                }
                else if (resposta[1] == CodigosFuncoes["ErroCalibrar"])
                {
                    MessageBox.Show("Erro ao calibrar o PZEM-017!");
                }
                else
                {
                    Console.WriteLine("Resposta inválida ou código de função incorreto.");
                }
            }
            catch (Exception)
            {
                // Any exception, for example an index past a short response, returns true and no
                // reading is stored.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Processa a resposta armazenando as informações do equipamento.
        /// </summary>
        /// <param name="Resposta">Resposta recebida do dispositivo.</param>
        /// <returns>Retorna verdadeiro quando a leitura for armazenada ou ocorrer erro.</returns>
        public static bool ProcessarResposta(byte[] Resposta)
        {
            // A field-by-field copy, so PenultimaLeitura does not share the object that
            // UltimaLeitura is about to be replaced with.
            PenultimaLeitura = new LanveVio.Models.PZEMModel()
            {
                AlarmeTensaoMax = UltimaLeitura.AlarmeTensaoMax,
                AlarmeTensaoMin = UltimaLeitura.AlarmeTensaoMin,
                Corrente = UltimaLeitura.Corrente,
                DataHora = UltimaLeitura.DataHora,
                Energia = UltimaLeitura.Energia,
                Potencia = UltimaLeitura.Potencia,
                Tensao = UltimaLeitura.Tensao
            };

            var Resultado = DecifrarRespostaAquisicao(Resposta);
            // Consumption is updated even when decoding failed, so ContadorCarga may work from a
            // repeated reading.
            PZEMService.ContadorCarga.AtualizarConsumo();
            return Resultado;
        }

        /// <summary>
        /// Mensagem de solicitação de dados do equipamento.
        /// Serão solicitados os dados de Tensão, Corrente, Potência, Energia e de Limitadores.
        /// </summary>
        /// <returns>Retorna a mensagem de solicitação.</returns>
        public static byte[] ComandoAquisicaoDados()
        {
            byte comandoFuncao = CodigosFuncoes["AquisicaoDados"];
            ushort enderecoRegistroInicio = 0x0000;
            // 8 registers come back as 16 data bytes, the size DecifrarRespostaAquisicao requires.
            ushort quantidadeRegistros = 8; // Tensão, corrente, potência, energia, alarmes

            List<byte> mensagem = new List<byte>();
            mensagem.Add(slaveAddress); // Endereço do escravo
            mensagem.Add(comandoFuncao); // Código da função
            // BitConverter is little-endian on Windows, so Reverse gives the big-endian order
            // Modbus uses. The CRC bytes are appended in the order Crc16 returns them.
            mensagem.AddRange(BitConverter.GetBytes(enderecoRegistroInicio).Reverse()); // Endereço de registro inicial (big-endian)
            mensagem.AddRange(BitConverter.GetBytes(quantidadeRegistros).Reverse()); // Quantidade de registros (big-endian)

            byte[] crc = ModbusService.Crc16(mensagem.ToArray());
            mensagem.AddRange(crc); // CRC-16

            return mensagem.ToArray();
        }

        /// <summary>
        /// Mensagem de definição de parâmetro do equipamento.
        /// </summary>
        /// <param name="Parametro">Código do parâmetro a ser definido.</param>
        /// <param name="valor">valor de configuração.</param>
        /// <returns>Retorna a mensagem de gravação.</returns>
        public static byte[] ComandoSetParametro(byte Parametro, float valor)
        {
            // The value is scaled by 100 and truncated. For example, 36.5 becomes 3650. Values
            // past 655.35 or below zero wrap when cast to ushort.
            int valorEscalado = (int)(valor * 100);

            byte comandoFuncao = CodigosFuncoes["GravacaoParametro"];
            // Parameter codes from Parametros are used directly as register addresses.
            ushort enderecoRegistroInicio = Parametro;

            List<byte> mensagem = new List<byte>();
            mensagem.Add(slaveAddress); // Endereço do escravo
            mensagem.Add(comandoFuncao); // Código da função

            mensagem.AddRange(BitConverter.GetBytes(enderecoRegistroInicio).Reverse()); // Endereço de registro inicial (big-endian)
            mensagem.AddRange(BitConverter.GetBytes((ushort)valorEscalado).Reverse()); // Valor do parâmetro (big-endian)

            byte[] crc = ModbusService.Crc16(mensagem.ToArray());
            mensagem.AddRange(crc); // CRC-16

            return mensagem.ToArray();
        }

        /// <summary>
        /// Mensagem de leitura de parâmetro do equipamento.
        /// </summary>
        /// <param name="Parametro">Código do parâmetro.</param>
        /// <returns>Retorna a mensagem de solicitação.</returns>
        public static byte[] ComandoGetParametro(byte Parametro)
        {
            byte comandoFuncao = CodigosFuncoes["LeituraParametro"];
            ushort enderecoRegistroInicio = Parametro;
            ushort quantidadeRegistros = 1;

            List<byte> mensagem = new List<byte>();
            mensagem.Add(slaveAddress); // Endereço do escravo
            mensagem.Add(comandoFuncao); // Código da função
            mensagem.AddRange(BitConverter.GetBytes(enderecoRegistroInicio).Reverse()); // Endereço de registro inicial (big-endian)
            mensagem.AddRange(BitConverter.GetBytes(quantidadeRegistros).Reverse()); // Quantidade de registros (big-endian)

            byte[] crc = ModbusService.Crc16(mensagem.ToArray());
            mensagem.AddRange(crc); // CRC-16

            return mensagem.ToArray();
        }

        /// <summary>
        /// Mensagem de resetar o contador de energia.
        /// </summary>
        /// <returns>Retorna a mensagem de solicitação.</returns>
        public static byte[] ComandoResetEnergia()
        {
            byte comandoFuncao = CodigosFuncoes["ResetEnergia"];

            List<byte> mensagem = new List<byte>();
            mensagem.Add(slaveAddress); // Endereço do escravo
            mensagem.Add(comandoFuncao); // Código da função

            byte[] crc = ModbusService.Crc16(mensagem.ToArray());
            mensagem.AddRange(crc); // CRC-16

            return mensagem.ToArray();
        }

        /// <summary>
        /// Comando para calibragem do PZEM-017.
        /// </summary>
        /// <returns>Retorna a mensagem de calibragem.</returns>
        public static byte[] ComandoCalibragem()
        {
            byte comandoFuncao = CodigosFuncoes["Calibrar"];

            // Cria a mensagem PZEM-017 "F8 41 37 21" para iniciar a calibragem
            byte[] mensagem = new byte[] { 0xF8, comandoFuncao, 0x37, 0x21 };

            byte[] crc = ModbusService.Crc16(mensagem);

            var bytes = new List<byte>(mensagem);
            bytes.AddRange(crc); // CRC-16

            return bytes.ToArray();
        }

    }
}
