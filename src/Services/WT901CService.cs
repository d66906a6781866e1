using LanveVio.Models;
using static LanveVio.Models.Enums;

using System.Linq;
using System.IO.Ports;

namespace LanveVio.Services
{
    /// <summary>
    /// Serviço de comunicação com o dispositivo WT901C.
    /// </summary>
    public partial class WT901CService
    {
        /// <summary>
        /// Informa se a porta está recebendo dados e está iniciado.
        /// </summary>
        public static bool Iniciado
        {
            get
            {
                // Iniciado is true only while the last successful decode, which stamps Momento, is
                // newer than TempoLimiteConexao milliseconds. When reads stop, it turns false on
                // its own, with no explicit stop.
                if (_DadosLeitura.Momento.AddMilliseconds(ModbusService.TempoLimiteConexao) > System.DateTime.Now)

                    return true;

                return false;
            }
        }




        /// <summary>
        /// Verifica se existe o dispositivo WT901C na porta COM informada.
        /// </summary>
        /// <param name="porta">Porta COM onde será verificado a existencia do WT901C.</param>
        /// <returns>Retorna falso caso o dispositivo não responda um comando modbus 'readHoldingRegisters'.</returns>
        public async static System.Threading.Tasks.Task<bool> VerificaPortaWT901C(SerialPort porta)
        {
            ModbusService.DefinirPortaCOM(porta);

            // TamanhoEsperado 101 is the full reply to ComandoAquisicaoDados: 3 header bytes, plus
            // 0x30 registers × 2 = 96 data bytes, plus 2 CRC bytes.
            ModbusComandoModel Comando = new ModbusComandoModel()
            {
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Comando = WT901CService.ComandoAquisicaoDados(),
                Verificacao = true,
                TamanhoEsperado = 101,
                TimeoutResposta = 1000
            };

            ModbusService.AdicionarComandoNaFila(Comando);

            // This loop has no timeout of its own. It waits, checking every 200 ms, until the
            // queue stamps RespondidoEm, so it relies on the queue marking the command answered
            // even when TimeoutResposta runs out.
            while (Comando.RespondidoEm == System.DateTime.MinValue)
            {
                await System.Threading.Tasks.Task.Delay(200);
            }

            // Detection needs this decode to succeed. Iniciado alone can still be true from an
            // earlier reading, so the result is checked as well.
            bool decodificado = DecifrarRespostaAquisicao(Comando.Resposta, WT901CService.ComandoAquisicaoDados());


            if (decodificado && Iniciado)
            {
                // Both calls must run only after the decode above. DefinirDispositivo checks
                // Iniciado again, and ConfiguraModulo sends to the port that DefinirPortaCOM
                // selected.
                DefinirDispositivo();
                ConfiguraModulo();

                return Iniciado;
            }

            // The port data is cleared only when the Modbus service is not running on it, so a
            // port already in use by the service keeps its state.
            if (!ModbusService.Iniciado)
            {
                ModbusService.LimparDadosPorta();
            }

            return false;
        }

        /// <summary>
        /// Dispositivo que esta identificado na porta antes de iniciar o serviço desse determinado dispositivo.
        /// </summary>
        private static void DefinirDispositivo()
        {
            if (Iniciado)
            {
                // An entry is added every time this runs with Iniciado true. The port name is used
                // as the address and the version is taken from the last read.
                SerialService.DispositivosMapeados.Add(
                    new DispositivoDetalhesModel()
                    {
                        Dispositivo = T_Code.Wit,
                        Endereco = ModbusService._PortaModbus.PortName,
                        Versao = _DadosLeitura.Versao,
                    }
                );


            }
        }


        /// <summary>
        /// Processa resposta após ler o comando de aquisição de dados.
        /// </summary>
        /// <param name="Resposta">Bytes com a resposta do comando enviado.</param>
        public static bool ProcessarResposta(byte[] Resposta, byte[] Comando)
        {
            //Processa e decifra os dados recebido pelo sensor.
            bool RespostaValida = DecifrarRespostaAquisicao(Resposta, Comando);

            // Angles are passed to GPSService only while the data is fresh. A failed decode does
            // not stamp Momento, but a recent earlier success still passes this check, and then
            // the last stored values are sent again.
            if (Iniciado)
            {


                //Passa os dados do sensor para modelo cinemático.
                PreencherDadosLeitura();

                //Definir variaveis GPSService.Roll e GPSService.Pitch com dados dos angulos da orientação do dispositivo.
                GPSService.DefinirAnguloCarro();
            }

            return RespostaValida;
        }

        /// <summary>
        /// Configura o modulo para liberar alguns registradores.
        /// </summary>
        private static void ConfiguraModulo()
        {
            //Pede ao sensor para liberar os registradores que será solicitado pela aplicação.
            foreach (byte Registro in RegistrosIniciais)
            {
                // TamanhoEsperado 13 is 3 header bytes, plus 4 registers × 2 bytes, plus 2 CRC
                // bytes.
                ModbusComandoModel Comando = new ModbusComandoModel()
                {
                    Dispositivo = T_Code.Wit,
                    Endereco = slaveAddress,
                    Comando = ModbusService.ComandoGetParametro(
                        slaveAddress,
                        new ModbusParametrosModel()
                        {
                            Registro = Registro,
                            N_Registros = 4
                        }
                    ),
                    Verificacao = true,
                    TamanhoEsperado = 13,
                    TimeoutResposta = 500
                };

                ModbusService.AdicionarComandoNaFila(Comando);
            }
        }

        /// <summary>
        /// Executa comandos para calibração da aceleração onde a inclinação da caixa não oscile, e fique nivelada.
        /// </summary>
        private async static System.Threading.Tasks.Task CalibrarAceleracao(bool Notificacao)
        {
            // Each frame is a Modbus write-single-register: slave address, function 0x06, a
            // two-byte register, a two-byte value, and a fixed two-byte CRC. The CRC is written in
            // rather than computed, so each frame matches only one slaveAddress value.
            byte[] ComandoLiberacaoParametro = new byte[] { slaveAddress, 0x06, 0x00, 0x69, 0xB5, 0x88, 0x22, 0xA1 };
            byte[] ComandoModoCalibragem = new byte[] { slaveAddress, 0x06, 0x00, 0x01, 0x00, 0x01, 0x14, 0x4B };
            byte[] ComandoSalvaCalibragem = new byte[] { slaveAddress, 0x06, 0x00, 0x00, 0x00, 0x00, 0x84, 0x4B };

            ModbusComandoModel Comando1 = new ModbusComandoModel()
            {
                Comando = ComandoLiberacaoParametro,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            // The unlock frame goes ahead of each write batch, and the frames are queued in the
            // order they must reach the sensor.
            ModbusService.AdicionarComandoNaFila(Comando1);

            ModbusComandoModel Comando2 = new ModbusComandoModel()
            {
                Comando = ComandoModoCalibragem,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando2);


            // The 5 s pause keeps the sensor in calibration mode before saving, and the box must
            // stay level and still during it. Commands queued before it are not awaited, so the
            // pause also covers their time in the queue.
            await System.Threading.Tasks.Task.Delay(5000);

            ModbusComandoModel Comando3 = new ModbusComandoModel()
            {
                Comando = ComandoLiberacaoParametro,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando3);

            ModbusComandoModel Comando4 = new ModbusComandoModel()
            {
                Comando = ComandoSalvaCalibragem,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando4);


            if (Notificacao)
            {
                // The message is shown once the commands are queued. No reply is awaited, and
                // Verificacao is false, so it does not confirm that the sensor accepted them.
                System.Windows.Forms.MessageBox.Show("Aceleração calibrado com sucesso!");
            }
        }

        /// <summary>
        /// Executa comandos para calibração do magnetometro onde todas as direções que a caixa desenha um mapa, trilha circular (direita e esquerda), 
        /// deve virar 360 graus ou 2 vez em 360 graus.
        /// </summary>
        private async static System.Threading.Tasks.Task CalibrarMagnetometro(bool Notificacao)
        {
            byte[] ComandoLiberacaoParametro = new byte[] { slaveAddress, 0x06, 0x00, 0x69, 0xB5, 0x88, 0x22, 0xA1 };
            // These writes go to register addresses 0x0B–0x0D and 0x1C–0x1E, with fixed values,
            // between the unlock and the save.
            byte[] Comando_1 = new byte[] { slaveAddress, 0x06, 0x00, 0x0B, 0xFC, 0x65, 0x74, 0xA2 };
            byte[] Comando_2 = new byte[] { slaveAddress, 0x06, 0x00, 0x0C, 0x0F, 0x54, 0x40, 0x47 };
            byte[] Comando_3 = new byte[] { slaveAddress, 0x06, 0x00, 0x0D, 0x10, 0x07, 0x59, 0x8A };
            byte[] Comando_4 = new byte[] { slaveAddress, 0x06, 0x00, 0x1C, 0x27, 0x10, 0x5F, 0xB1 };
            byte[] Comando_5 = new byte[] { slaveAddress, 0x06, 0x00, 0x1D, 0x26, 0x67, 0x4F, 0xC7 };
            byte[] Comando_6 = new byte[] { slaveAddress, 0x06, 0x00, 0x1E, 0x27, 0xC3, 0xBF, 0xEC };
            byte[] ComandoSalvaCalibragem = new byte[] { slaveAddress, 0x06, 0x00, 0x00, 0x00, 0x00, 0x84, 0x4B };

            ModbusComandoModel Comando0 = new ModbusComandoModel()
            {
                Comando = ComandoLiberacaoParametro,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando0);

            ModbusComandoModel Comando1 = new ModbusComandoModel()
            {
                Comando = Comando_1,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando1);

            ModbusComandoModel Comando2 = new ModbusComandoModel()
            {
                Comando = Comando_2,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando2);

            ModbusComandoModel Comando3 = new ModbusComandoModel()
            {
                Comando = Comando_3,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando3);


            ModbusComandoModel Comando4 = new ModbusComandoModel()
            {
                Comando = Comando_4,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando4);

            ModbusComandoModel Comando5 = new ModbusComandoModel()
            {
                Comando = Comando_5,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando5);

            ModbusComandoModel Comando6 = new ModbusComandoModel()
            {
                Comando = Comando_6,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando6);

            ModbusComandoModel Comando7 = new ModbusComandoModel()
            {
                Comando = ComandoSalvaCalibragem,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando7);


            if (Notificacao)
            {
                // As with the acceleration calibration, this message does not depend on any reply.
                System.Windows.Forms.MessageBox.Show("Magnetometro calibrado com sucesso!");
            }
        }

        /// <summary>
        /// Executa comandos para alterar o algoritmo para leitura de linha do WT901C.
        /// </summary>
        /// <param name="nineAxis">Se verdadeiro, o algoritmo 9-Eixos será utilizado. Se falso, o algoritmo 6-Eixos será utilizado.</param>
        public async static System.Threading.Tasks.Task AlterarAlgoritmo(bool nineAxis)
        {
            byte[] ComandoLiberacaoParametro = new byte[] { slaveAddress, 0x06, 0x00, 0x69, 0xB5, 0x88, 0x22, 0xA1 };
            // Register 0x24 selects the algorithm: value 0 for nine axes, value 1 for six axes.
            // Each frame carries its own precomputed CRC.
            byte[] Comando9Eixos = new byte[] { slaveAddress, 0x06, 0x00, 0x24, 0x00, 0x00, 0xC4, 0x40 };
            byte[] Comando6Eixos = new byte[] { slaveAddress, 0x06, 0x00, 0x24, 0x00, 0x01, 0x05, 0x80 };
            byte[] ComandoSalvaCalibragem = new byte[] { slaveAddress, 0x06, 0x00, 0x00, 0x00, 0x00, 0x84, 0x4B };

            ModbusComandoModel Comando1 = new ModbusComandoModel()
            {
                Comando = ComandoLiberacaoParametro,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando1);

            ModbusComandoModel Comando2 = new ModbusComandoModel()
            {
                Comando = nineAxis ? Comando9Eixos : Comando6Eixos,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando2);

            // The save is queued only after this 5 s pause, following the same order as the
            // acceleration calibration.
            await System.Threading.Tasks.Task.Delay(5000);

            ModbusComandoModel Comando3 = new ModbusComandoModel()
            {
                Comando = ComandoLiberacaoParametro,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando3);

            ModbusComandoModel Comando4 = new ModbusComandoModel()
            {
                Comando = ComandoSalvaCalibragem,
                Dispositivo = T_Code.Wit,
                Endereco = slaveAddress,
                Verificacao = false,
                TamanhoEsperado = 8,
                TimeoutResposta = 500
            };

            ModbusService.AdicionarComandoNaFila(Comando4);
        }

        /// <summary>
        /// Comando para solicitar dados do sensor.
        /// </summary>
        /// <returns>Retorna o array de bytes responsavel pela consulta dos parametros desse sensor.</returns>
        public static byte[] ComandoAquisicaoDados()
        {
            // This reads 0x30 registers starting at 0x30. A change to either number changes the
            // reply size, so TamanhoEsperado in VerificaPortaWT901C must change with it.
            return ModbusService.ComandoGetParametro(
                                    slaveAddress,
                                    new ModbusParametrosModel()
                                    {
                                        N_Registros = 0x30,
                                        Registro = 0x30 //Registradores iniciais do vetor de aceleração e angulo.
                                    });
        }

        /// <summary>
        /// Decodifica os dados do sensor e prenche o dicionario DadosSensor.
        /// </summary>
        /// <param name="resposta">Bytes com a resposta do comando enviado para o sensor.</param>
        /// <returns>Retorna Verdadeiro se os bytes conferem com os bytes esperados 'Comando'.</returns>
        private static bool DecifrarRespostaAquisicao(byte[] resposta, byte[] comando)
        {

            // A reply shorter than 7 bytes, or any null, counts as a failure. Momento is not
            // stamped, and DadosSensor is left unchanged.
            if (comando != null && resposta != null && resposta.Length >= 7)
            {
                if (ModbusService.FindModbus(comando, resposta, out byte[] dadosModbus))
                {
                    // The start register is read big-endian from command bytes 2–3. For
                    // ComandoAquisicaoDados this is 0x30, so the keys run "30", "31", …, "5F".
                    int registroInicial = (comando[2] << 8) | comando[3]; //endereço dos dois primeiros bytes do comando.
                    // This drops 3 header bytes (address, function, byte count) and the 2 trailing
                    // CRC bytes. For a 101-byte reply, that leaves 96 data bytes.
                    byte[] dados = dadosModbus.Skip(3).Take(dadosModbus.Length - 5).ToArray();

                    // A trailing odd byte is ignored, because each step consumes a pair.
                    for (int i = 0; dados != null && i < dados.Length - 1; i += 2)
                    {
                        // The key is the register number in uppercase hex with at least two
                        // digits. 0x30 gives "30", and 0x100 gives "100".
                        string key = $"{registroInicial++:X2}";
                        // Each register is a big-endian signed 16-bit value. The bytes 0xFF 0x38
                        // give -200.
                        short value = (short)((dados[i] << 8) | dados[i + 1]);

                        // Existing keys are overwritten and new ones are added, so registers from
                        // earlier reads (such as those from ConfiguraModulo) stay in the
                        // dictionary.
                        DadosSensor[key] = value;
                    }

                    // This stamp is the only thing that makes Iniciado true.
                    _DadosLeitura.Momento = System.DateTime.Now;

                    return true;
                }

                System.Console.WriteLine("Erro ao ler dados do WT901C");
                return false;
            }
            else
            {
                System.Console.WriteLine("Erro ao ler dados do WT901C");
                return false;
            }
        }

        /// <summary>
        /// Passa os dados do dicionario 'DadosSensor' para o modelo '_DadosLeitura'.
        /// </summary>
        private static void PreencherDadosLeitura()
        {
            // Registrador 0x2E (VERSION), lido junto com 0x2D pelo ConfiguraModulo.
            _DadosLeitura.Versao = GetDeviceData("2E")?.ToString() ?? _DadosLeitura.Versao;
        }

        /// <summary>
        /// Recupera os dados que estão na lista 'DadosSensor'.
        /// </summary>
        /// <param name="key">Chave que selecionará qual valor será retornado.</param>
        /// <returns>Retorna o dado referente a chave passada por parametro.</returns>
        private static object GetDeviceData(string key)
        {
            if (DadosSensor.ContainsKey(key))
            {
                // The value comes back as its decimal text, not as a short, so callers must parse
                // it.
                return DadosSensor[key].ToString();
            }
            else
            {
                // A register that was never read gives null, not zero.
                return null;
            }
        }
    }
}
