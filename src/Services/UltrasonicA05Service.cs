/*
 * Checks whether a Modbus ultrasonic device answers on a serial port and decodes its distance
 * readings. VerificaPortaA05 makes the port the Modbus port, queues a read request built by
 * ComandoAquisicaoDados, and polls until ModbusService stamps a reply. DecifrarRespostaAquisicao
 * then turns the reply into a new DadosLeitura. DadosLeitura is static state shared by every
 * caller: its timestamp drives Iniciado. When a fresh reading arrived, the port is recorded in
 * SerialService.DispositivosMapeados. Decoding also writes centimetre values into the running
 * operation's sensor configuration when one exists.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    public class UltrasonicA05Service
    {
        public static byte slaveAddress = 1;   // Endereço do dispositivo conectado
        public static UltrasonicA05Model DadosLeitura = new();
        /// <summary>
        /// True while the last decoded reading is younger than ModbusService.TempoLimiteConexao
        /// milliseconds, so it turns false by itself once replies stop.
        /// </summary>
        public static bool Iniciado { get { return DadosLeitura.Momento.AddMilliseconds(ModbusService.TempoLimiteConexao) > DateTime.Now; } }
        public static async Task<bool> VerificaPortaA05(SerialPort porta)
        {
            ModbusService.DefinirPortaCOM(porta);
            ModbusComandoModel Comando = new ModbusComandoModel
            {
                Dispositivo = T_Code.A05,
                Endereco = slaveAddress,
                Comando = ComandoAquisicaoDados(),
                Verificacao = true,
                TamanhoEsperado = 18,
                TimeoutResposta = 2000
            };
            ModbusService.AdicionarComandoNaFila(Comando);
            // The loop has no limit of its own and ends only when ModbusService sets RespondidoEm.
            // The 2000 ms TimeoutResposta and the 18-byte expected length are handed to
            // ModbusService with the command.
            while(Comando.RespondidoEm == DateTime.MinValue)
            {
                await Task.Delay(200);
            }
            // The result is ignored; success is judged by whether this reply replaced
            // DadosLeitura and gave it a fresh timestamp.
            UltrasonicA05Model leituraAnterior = DadosLeitura;
            DecifrarRespostaAquisicao(Comando.Resposta);

            // Freshness alone is not enough: a reading decoded moments earlier from another port
            // would still pass the time window, so the object identity must change as well.
            if (Iniciado && !ReferenceEquals(DadosLeitura, leituraAnterior))
            {
                // Registration happens only on this successful path, so a port that fails the
                // check is never added to the mapped devices.
                DefinirDispositivo();
                return Iniciado;
            }
            else
            {
                // When the check fails, the port data is cleared only if ModbusService itself
                // reports that it is not started.
                if (!ModbusService.Iniciado)
                {
                    ModbusService.LimparDadosPorta();
                }
                return false;
            }
        }

        private static void DefinirDispositivo()
        {
            if (Iniciado)
            {
                // Endereco holds the serial port name, not the Modbus slave address. The `!`
                // relies on DefinirPortaCOM having set _PortaModbus earlier in VerificaPortaA05.
                SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel
                {
                    Dispositivo = T_Code.A05,
                    Endereco = ModbusService._PortaModbus!.PortName,
                    Versao = "1"
                });
            }
        }

        /// <summary>
        /// Builds a read-holding-registers request for four registers starting at 0x0106. With
        /// slaveAddress 1, the frame is 01 03 01 06 00 04 followed by the two CRC bytes, eight
        /// bytes in total.
        /// </summary>
        public static byte[] ComandoAquisicaoDados()
        {
            byte functionCode = 0x03; // Código da função para leitura de registradores
            byte address1 = 0x01; // Parte alta do endereço do primeiro registrador
            byte address2 = 0x06; // Parte baixa do endereço do primeiro registrador
            byte numRegisters1 = 0x00; // Parte alta do número de registradores para ler
            byte numRegisters2 = 0x04; // Parte baixa do número de registradores para ler

            // Montar o array inicial
            List<byte> byteList = new List<byte>
            {
                slaveAddress,
                functionCode,
                address1,
                address2,
                numRegisters1,
                numRegisters2
            };

            // Calcular e adicionar o CRC
            byte[] crc = ModbusService.Crc16(byteList.ToArray());
            byteList.AddRange(crc);

            // Retornar o array de bytes montado
            return byteList.ToArray();
        }
        public static bool DecifrarRespostaAquisicao(byte[]resposta)
        {
            try
            {
                if(resposta == null || !resposta.Any())
                {
                    return false;
                }

                // Replies of 18 bytes or more lose their first five bytes, so index 0 becomes the
                // address byte. An 18-byte reply leaves 13 bytes: address, function, byte count,
                // eight data bytes and two CRC bytes. A reply that is too short to index throws,
                // and the catch turns that into false.
                if (resposta.Length >= 18)
                {
                    resposta = resposta.Skip(5).ToArray();
                }
                if (resposta[1] == 0x03) // Verificar código da função
                {
                    int byteCount = resposta[2];
                    if (byteCount == 8) // Verificar se contém 8 bytes de dados
                    {
                        // Each register is read big-endian. For example, bytes 0x01 0x2C give 300.
                        int data1 = (resposta[3] << 8) + resposta[4];
                        int data2 = (resposta[5] << 8) + resposta[6];
                        int data3 = (resposta[7] << 8) + resposta[8];
                        int data4 = (resposta[9] << 8) + resposta[10];

                        List<int> dadosRecebidos = [data1, data2, data3, data4];

                        // A new object is created on every good reply, which lets VerificaPortaA05
                        // detect by reference that this reply was decoded.
                        DadosLeitura = new UltrasonicA05Model
                        {
                            Momento = DateTime.Now,
                            Endereco = resposta[0],
                            U1 = data1,
                            U2 = data2,
                            U3 = data3,
                            U4 = data4,
                        };

                        if (Variaveis.OperacaoEmAndamento.DispSen?.Dados?.ConfiguracaoSensorUltrassom != null)
                        {
                            for (int i = 0; i < Variaveis.OperacaoEmAndamento.DispSen.Dados.ConfiguracaoSensorUltrassom.Sensores.Count(); i++)
                            {
                                // A reading of 0 is skipped, so that sensor keeps its previous
                                // LeituraCm. The raw value is in tenths: 300 becomes 30.0 cm.
                                if (dadosRecebidos[i] > 0)
                                {
                                    UltrasonicA05ConfiguracoesSensor sensor = Variaveis.OperacaoEmAndamento.DispSen.Dados.ConfiguracaoSensorUltrassom.Sensores[i];
                                    sensor.LeituraCm = dadosRecebidos[i] / 10.0;
                                }
                            }

                            DadosLeitura.Configuracao = Variaveis.OperacaoEmAndamento.DispSen.Dados.ConfiguracaoSensorUltrassom;
                        }
                        return true;
                    }
                    else
                    {
                        Console.WriteLine("Número de bytes de dados não esperado.");
                    }
                }
                else
                {
                    Console.WriteLine("Resposta inválida ou código de função incorreto.");
                }
            }catch(Exception ex)
            {
                Console.WriteLine("Erro ao decifrar a resposta: " + ex.Message);
            }
            return false;
        }
    }
}
