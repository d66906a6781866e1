using LanveVio.Models;
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    /// <summary>
    /// Gerencia a comunicação com dispositivos Modbus RTU via porta serial.
    /// Responsável por enviar comandos, processar respostas e oferecer suporte a controle em tempo real.
    /// </summary>
    public class ModbusService
    {
        #region Variáveis e Propriedades

        /// <summary>
        /// Objeto utilizado para sincronizar a criação da porta Modbus a partir de diferentes threads.
        /// </summary>
        public static readonly object _lock = new object();

        /// <summary>
        /// Intervalo (em ms) para execução da task Modbus
        /// </summary>
        private static int TaxaAmostragem { get; set; } = 500;

        /// <summary>
        /// Indica se a verificação do sistema de comunicação está em execução.
        /// </summary>
        public static bool Verificando { get; set; } = false;

        /// <summary>
        /// Indica se o envio de novos comandos Modbus está liberado.
        /// </summary>
        public static bool EnvioLiberado { get; set; } = true;

        /// <summary>
        /// Porta serial configurada para comunicação Modbus.
        /// </summary>
        public static SerialPort _PortaModbus;
        /// <summary>
        /// Fila de comandos Modbus aguardando envio ou processamento.
        /// </summary>
        public static List<ModbusComandoModel> FilaComandos = new List<ModbusComandoModel>();
        /// <summary>
        /// Objeto utilizado para sincronizar o acesso à fila de comandos Modbus a partir de diferentes threads.
        /// </summary>
        private static readonly object FilaLock = new object();

        /// <summary>
        /// Tempo limite (em milissegundos) para detectar falha de conexão com o dispositivo Modbus.
        /// </summary>
        public static int TempoLimiteConexao => 20 * TaxaAmostragem;
        /// <summary>
        /// Indica se a comunicação Modbus está ativa e com porta configurada.
        /// </summary>
        public static bool Iniciado
        {
            get
            {
                // Without at least one mapped Modbus device, nothing is polled, and the port is
                // left untouched even if it is open.
                if (!SerialService.DispositivosMapeados.Any(x => SerialService.DispositivosModbus.Contains(x.Dispositivo)))
                    return false;

                // This getter has side effects. A closed port is reopened here. If reopening
                // throws, the port is dropped to null, so later calls return false until
                // DefinirPortaCOM assigns a new port.
                if ((_PortaModbus?.IsOpen == false))
                {
                    try
                    {
                        _PortaModbus.Open();
                    }
                    catch
                    {
                        _PortaModbus = null;
                    }
                }

                return (_PortaModbus?.IsOpen == true);
            }
        }
        /// <summary>
        /// Histórico de todos os comandos enviados e recebidos via Modbus.
        /// </summary>
        public static List<string> ComandosComunicacao = new List<string>();
        /// <summary>
        /// Registro de erros e falhas durante a comunicação Modbus.
        /// </summary>
        public static List<string> ErrosComunicacao = new List<string>();
        /// <summary>
        /// Task de envio de comandos para a porta modbus.
        /// </summary>
        private static AsyncTaskTimerModel tmrLoopComandos;
        /// <summary>
        /// Task de envio de solicitação de dados dos sensores modbus.
        /// </summary>
        private static AsyncTaskTimerModel tmrReceberDados;
        #endregion

        #region Métodos

        /// <summary>
        /// Inicia as rotinas de envio de comando e de solicitação de dados.
        /// </summary>
        public static void IniciarRotinas()
        {
            // Old timers are disposed first, so repeated calls never leave two send loops
            // competing for the port.
            PararRotinas();

            tmrLoopComandos = new AsyncTaskTimerModel("tmrLoopComandos", tmrLoopComandos_Tick, 100);
            tmrLoopComandos.Start();

            tmrReceberDados = new AsyncTaskTimerModel("tmrReceberDados", tmrReceberDados_Tick, TaxaAmostragem);
            tmrReceberDados.Start();
        }

        /// <summary>
        /// Para e descarta as rotinas de envio de comando e solicitação de dados.
        /// </summary>
        public static void PararRotinas()
        {
            tmrLoopComandos?.Dispose();
            tmrReceberDados?.Dispose();
        }

        /// <summary>
        /// Define a porta COM utilizada para comunicação Modbus.
        /// </summary>
        /// <param name="Porta">Porta serial previamente aberta.</param>
        public static void DefinirPortaCOM(SerialPort Porta)
        {
            // If the given port is open, the fresh SerialPort below cannot open the same COM name,
            // so the caller's port is closed first.
            if (!Iniciado)
            {
                Porta.Close();
            }

            // The port is rebuilt at 9600 baud with only the name copied from the given port. Any
            // other settings on that port are not carried over.
            if ((_PortaModbus == null) | !Iniciado)
            {
                lock (_lock)
                {
                    _PortaModbus?.Close();
                    _PortaModbus = new SerialPort();
                    _PortaModbus.BaudRate = 9600;
                    _PortaModbus.PortName = Porta.PortName;
                };
            }

            if ((_PortaModbus != null) && (_PortaModbus.IsOpen == false))
            {
                _PortaModbus.Open();
            }

            // This restarts both timers, so calling DefinirPortaCOM again does not leave duplicate
            // loops running.
            IniciarRotinas();
        }

        /// <summary>
        /// Limpa os dados da porta Modbus e para todas as rotinas associadas.
        /// </summary>
        public static void LimparDadosPorta()
        {
            _PortaModbus?.Close();
            _PortaModbus = null;
            PararRotinas();
        }

        /// <summary>
        /// Descarta os dados pendentes dos buffers de entrada e saída da porta Modbus.
        /// </summary>
        private static void DescartarDadosBuffer()
        {
            if (_PortaModbus != null)
            {
                _PortaModbus.DiscardInBuffer();
                _PortaModbus.DiscardOutBuffer();
            }
        }

        /// <summary>
        /// Envia comandos periódicos para os dispositivos Modbus ativos (tmrReceberDados).
        /// </summary>
        private static async Task tmrReceberDados_Tick()
        {
            // The Iniciado getter may try to reopen the port, so this check can also recover a
            // port that was closed since the last tick.
            if (Iniciado)
            {
                if (PZEMService.Iniciado && !PZEMService.ModoLeitura)
                {
                    AdicionarComandoNaFila(new ModbusComandoModel
                    {
                        Dispositivo = T_Code.Pzm,
                        Endereco = PZEMService.slaveAddress,
                        Comando = PZEMService.ComandoAquisicaoDados(),
                        Verificacao = false,
                        TamanhoEsperado = 16,
                        TimeoutResposta = 1000
                    });
                }

                if (WT901CService.Iniciado)
                {
                    AdicionarComandoNaFila(new ModbusComandoModel
                    {
                        Dispositivo = T_Code.Wit,
                        Endereco = WT901CService.slaveAddress,
                        Comando = WT901CService.ComandoAquisicaoDados(),
                        Verificacao = false,
                        TamanhoEsperado = 101,
                        TimeoutResposta = 1000
                    });
                }

                if (UltrasonicA05Service.Iniciado)
                {
                    AdicionarComandoNaFila(new ModbusComandoModel
                    {
                        Dispositivo = T_Code.A05,
                        Endereco = UltrasonicA05Service.slaveAddress,
                        Comando = UltrasonicA05Service.ComandoAquisicaoDados(),
                        Verificacao = false,
                        TamanhoEsperado = 13,
                        TimeoutResposta = 1000
                    });
                }
            }
            // The interval is reapplied on every tick, so a change to TaxaAmostragem takes effect
            // from the next cycle.
            tmrReceberDados.SetInterval(TaxaAmostragem);
        }

        /// <summary>
        /// Processa a fila de comandos para envio em ciclos regulares (tmrLoopComandos).
        /// </summary>
        private static async Task tmrLoopComandos_Tick()
        {
            // The send loop ticks every 100 ms, but each command can wait up to its
            // TimeoutResposta. EnvioLiberado keeps a new tick from starting while the previous
            // batch is still sending. The finally block always clears the flag, even if an error
            // occurs.
            if ((EnvioLiberado == true) && (Verificando == false) && (Variaveis.Fechando == false))
            {
                EnvioLiberado = false;

                try
                {
                    List<ModbusComandoModel> comandosParaEnviar;
                    lock (FilaLock)
                    {
                        // The snapshot is taken under the lock and the sending happens outside it.
                        // This way AdicionarComandoNaFila is not blocked during the serial waits.
                        // Commands with Verificacao set go first, then the rest in order of
                        // Momento (oldest first).
                        comandosParaEnviar = FilaComandos
                            .Where(x => !x.Enviado)
                            .OrderByDescending(x => x.Verificacao)
                            .ThenBy(x => x.Momento)
                            .ToList();
                    }

                    // Commands are sent one after another, so only one request is ever outstanding
                    // on the bus at a time.
                    foreach (var Comando in comandosParaEnviar)
                    {
                        await EnviarComando(Comando);
                    }
                }
                catch (Exception ex)
                {
                    RegisrarErrosComunicacao(T_Code.Mbs, 0, "Erro ao processar fila de comandos. Erro=" + ex.Message);
                }
                finally
                {
                    EnvioLiberado = true;
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Registra mensagens de erro e envia log para a memória e arquivo.
        /// </summary>
        /// <param name="dispositivo">Dispositivo que relatou o erro.</param>
        /// <param name="addr">Endereço do escravo Modbus.</param>
        /// <param name="mensagem">Mensagem de erro a ser registrada.</param>
        private static void RegisrarErrosComunicacao(T_Code dispositivo, byte addr, string mensagem)
        {
            // When no port is assigned, "COM" is written in place of the port name.
            mensagem = $"{DateTime.Now:dd/MM/yyyy HH:mm:ss:fff} - Porta {_PortaModbus?.PortName ?? "COM"} - {addr}: {mensagem}{Environment.NewLine}";
            ErrosComunicacao.Add(mensagem);

            VariaveisOperacao.RegistrarLogDispositivo(ErrosComunicacao, T_Code.Mbs, "_err.txt", 50);
        }

        /// <summary>
        /// Adiciona um comando Modbus à fila de envio.
        /// </summary>
        /// <param name="Comando">Comando a ser enviado.</param>
        public static void AdicionarComandoNaFila(ModbusComandoModel Comando)
        {
            lock (FilaLock)
            {
                // Only unsent commands count as duplicates. While the send loop is behind, the 500
                // ms polling tick does not stack identical requests for the same device. Commands
                // already marked Enviado stay in the list and do not block new ones.
                if (!FilaComandos.Any(x =>
                    x.Dispositivo == Comando.Dispositivo &&
                    x.Comando.SequenceEqual(Comando.Comando) &&
                    !x.Enviado
                ))
                {
                    FilaComandos.Add(Comando);
                }
            }
        }

        /// <summary>
        /// Envia um comando Modbus pela porta serial e aguarda a resposta do dispositivo.
        /// </summary>
        /// <param name="Comando">Comando Modbus a ser enviado.</param>
        /// <returns>Tarefa assíncrona que representa o envio do comando.</returns>
        public static async Task EnviarComando(ModbusComandoModel Comando)
        {
            if (_PortaModbus != null && _PortaModbus.IsOpen)
            {
                try
                {
                    // Limpa buffers antes do envio
                    DescartarDadosBuffer();

                    // Envia comando
                    Comando.ErroEnvio = !SerialService.EnviarDadosPortaSerial(_PortaModbus, Comando.Comando, 0, Comando.Comando.Length, false);
                    // Enviado is set even when the write failed. The command is therefore never
                    // picked up again by the send loop, and a new poll must be queued instead.
                    Comando.Enviado = true;

                    // Aguarda resposta com timeout
                    if (!Comando.ErroEnvio)
                    {
                        Comando.Resposta = await SerialService.LerDadosDaPortaSerialAsync(_PortaModbus, Comando.TamanhoEsperado, Comando.TimeoutResposta);
                    }

                    // RespondidoEm is stamped whether or not a reply arrived. On a send error,
                    // Resposta keeps whatever value it had before.
                    Comando.RespondidoEm = DateTime.Now;

                    // Processa resposta
                    ProcessarResposta(Comando);
                }
                catch (Exception ex)
                {
                    RegisrarErrosComunicacao(Comando.Dispositivo, Comando.Endereco, "Erro ao processar fila de comandos. Erro=" + ex.Message);
                }
                finally
                {
                    // This clears any late bytes from this exchange so the next command starts
                    // from an empty buffer.
                    DescartarDadosBuffer();
                }
            }
        }

        /// <summary>
        /// Processa a resposta recebida de um dispositivo Modbus.
        /// </summary>
        /// <param name="Comando">Comando original e resposta recebida.</param>
        private static void ProcessarResposta(ModbusComandoModel Comando)
        {
            bool dadosProcessados = false;

            // Replies from devices other than the three listed are ignored.
            switch (Comando.Dispositivo)
            {
                case T_Code.Pzm:
                    dadosProcessados = PZEMService.ProcessarResposta(Comando.Resposta);
                    break;

                case T_Code.Wit:
                    // WT901C
                    dadosProcessados = WT901CService.ProcessarResposta(Comando.Resposta, Comando.Comando);
                    break;

                case T_Code.A05:
                    // A05
                    dadosProcessados = UltrasonicA05Service.DecifrarRespostaAquisicao(Comando.Resposta);
                    break;
            }
        }

        #endregion

        #region Comandos Auxiliares

        /// <summary>
        /// Calcula o CRC16 para uma sequência de bytes conforme especificação Modbus RTU.
        /// </summary>
        /// <param name="data">Sequência de bytes a ser processada.</param>
        /// <returns>Array de bytes de dois elementos contendo o CRC calculado (LSB e MSB).</returns>
        public static byte[] Crc16(byte[] data)
        {
            // This is the standard Modbus CRC-16 with the reflected polynomial 0xA001 and an
            // initial value of 0xFFFF.
            ushort crc = 0xFFFF;

            foreach (var b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    if ((crc & 0x0001) != 0)
                    {
                        crc >>= 1;
                        crc ^= 0xA001;
                    }
                    else
                    {
                        crc >>= 1;
                    }
                }
            }

            // The low byte comes first, which is the order Modbus RTU places the CRC at the end of
            // a frame. For example, a CRC of 0x1234 is returned as { 0x34, 0x12 }.
            return new byte[] { (byte)crc, (byte)(crc >> 8) };
        }

        /// <summary>
        /// Verifica se os dois últimos bytes de um array correspondem ao checksum CRC16 calculado do restante.
        /// </summary>
        /// <param name="bytes">Array de bytes contendo os dados e o CRC no final.</param>
        /// <returns>True se o CRC estiver correto, False se for inválido.</returns>
        public static bool VerifyChecksum(byte[] bytes)
        {
            // The last two bytes are taken as the CRC (low byte, then high byte). Everything
            // before them is checked against it.
            if (bytes.Length < 2) return false;

            var receivedCrc = new byte[] { bytes[bytes.Length - 2], bytes[bytes.Length - 1] };
            var dataWithoutCrc = new byte[bytes.Length - 2];
            Array.Copy(bytes, dataWithoutCrc, bytes.Length - 2);

            var calculatedCrc = Crc16(dataWithoutCrc);
            return receivedCrc[0] == calculatedCrc[0] && receivedCrc[1] == calculatedCrc[1];
        }

        /// <summary>
        /// Converte uma string hexadecimal (sem espaços) em um array de bytes.
        /// </summary>
        /// <param name="hex">String hexadecimal (exemplo: "1A2B3C").</param>
        /// <returns>Array de bytes correspondente.</returns>
        public static byte[] HexStringToByteArray(string hex)
        {
            int numChars = hex.Length;
            byte[] bytes = new byte[numChars / 2];

            // Each pair of characters becomes one byte, so "1A2B" gives { 0x1A, 0x2B }. An input
            // of odd length fails on its last character, because Substring cannot take two
            // characters there.
            for (int i = 0; i < numChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);

            return bytes;
        }

        /// <summary>
        /// Converte um array de 2 ou 4 bytes em um valor inteiro assinado.
        /// </summary>
        /// <param name="bytes">Array de bytes de 2 ou 4 elementos.</param>
        /// <returns>Valor inteiro resultante.</returns>
        /// <exception cref="ArgumentNullException">Lançada quando o array de bytes é nulo.</exception>
        /// <exception cref="ArgumentException">Lançada quando o array de bytes não possui 2 ou 4 elementos.</exception>
        public static int ByteArrayToDecimal(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }

            // BitConverter uses the machine's byte order with no reversal here. On little-endian
            // hardware, { 0xFE, 0xFF } therefore reads as -2. A 2-byte value is sign-extended to
            // int.
            switch (bytes.Length)
            {
                case 2:
                    return BitConverter.ToInt16(bytes, 0);
                case 4:
                    return BitConverter.ToInt32(bytes, 0);
                default:
                    throw new ArgumentException("O array de bytes deve ter 2 ou 4 elementos.");
            }
        }

        /// <summary>
        /// Monta um comando Modbus RTU para definir o valor de um parâmetro de registrador.
        /// </summary>
        /// <param name="slaveAddress">Endereço Modbus do dispositivo escravo.</param>
        /// <param name="Parametro">Parâmetro do equipamento a ser escrito.</param>
        /// <param name="valor">Valor a ser definido no registrador.</param>
        /// <returns>Comando Modbus RTU como array de bytes.</returns>
        public static byte[] ComandoSetParametro(byte slaveAddress, ModbusParametrosModel Parametro, float valor)
        {
            if (Parametro == null)
                throw new ArgumentNullException(nameof(Parametro));

            // UltimaRequisicao is stamped when the frame is built, not when it is sent.
            Parametro.UltimaRequisicao = DateTime.Now;

            // Aplica escala (se houver)
            int valorEscalado = (int)(valor * Parametro.Escala);

            // Verifica se cabe em 32 bits
            if (valorEscalado > int.MaxValue || valorEscalado < int.MinValue)
                throw new ArgumentOutOfRangeException(nameof(valor), "O valor excede o limite do registrador Modbus (-2^31 a 2^31-1).");

            // Function 0x10 writes two registers holding a 32-bit value. Function 0x06 writes a
            // single 16-bit register.
            byte funcao = Parametro.EscritaMultipla ? (byte)0x10 : (byte)0x06;
            ushort registro = Parametro.Registro;

            var quadro = new List<byte>
            {
                slaveAddress,
                funcao
            };

            // Endereço inicial (16 bits, big endian)
            quadro.AddRange(BitConverter.GetBytes(registro).Reverse());

            // Se for escrita múltipla
            if (funcao == 0x10)
            {
                // A 32-bit value always takes two 16-bit registers, which gives a byte count of 4.
                ushort n_registros = 2;

                // Quantidade de registradores (16 bits, big endian)
                quadro.AddRange(BitConverter.GetBytes(n_registros).Reverse());

                // Byte count = 2 * quantidade
                quadro.Add((byte)(n_registros * 2));

                // Valor (32 bits, big endian)
                byte[] valorBytes = BitConverter.GetBytes(valorEscalado).Reverse().ToArray();
                quadro.AddRange(valorBytes);
            }
            else
            {
                // Escrita única usa apenas 2 bytes, na ordem big endian
                quadro.AddRange(BitConverter.GetBytes((short)valorEscalado).Reverse());
            }

            // CRC
            byte[] crc = Crc16(quadro.ToArray());
            // The resulting frame for function 0x06 is 8 bytes long. For 0x10 it is 13 bytes:
            // address, function, register, count, byte count, 4 data bytes, and 2 CRC bytes.
            quadro.AddRange(crc);

            return quadro.ToArray();
        }
        /// <summary>
        /// Monta um comando Modbus RTU para leitura de registradores, conforme o tipo de função definido.
        /// </summary>
        /// <param name="slaveAddress">Endereço Modbus do dispositivo escravo.</param>
        /// <param name="Parametro">Objeto com as configurações do parâmetro a ser lido.</param>
        /// <returns>Comando Modbus RTU como array de bytes.</returns>
        public static byte[] ComandoGetParametro(byte slaveAddress, ModbusParametrosModel Parametro)
        {
            if (Parametro == null)
                throw new ArgumentNullException(nameof(Parametro));

            Parametro.UltimaRequisicao = DateTime.Now;

            // Function 0x04 reads input registers and 0x03 reads holding registers. Either way,
            // the request is always 8 bytes: address, function, register (2), quantity (2) and CRC
            // (2).
            byte funcao = Parametro.LeituraEntrada ? (byte)0x04 : (byte)0x03;
            ushort registro = Parametro.Registro;
            ushort quantidade = Parametro.N_Registros;

            var quadro = new List<byte>
            {
                slaveAddress,
                funcao
            };

            // Endereço inicial (16 bits, big endian)
            quadro.AddRange(BitConverter.GetBytes(registro).Reverse());

            // Quantidade de registradores (16 bits, big endian)
            quadro.AddRange(BitConverter.GetBytes(quantidade).Reverse());

            // CRC
            byte[] crc = Crc16(quadro.ToArray());
            quadro.AddRange(crc);

            return quadro.ToArray();
        }

        /// <summary>
        /// Identifica se há uma sequência de bytes correspondente ao ModBus
        /// </summary>
        /// <param name="sendByte">Comando enviado</param>
        /// <param name="returnByte">Resposta recebida</param>
        /// <param name="modbus">Bytes do comando correspondente ao ModBus</param>
        /// <returns>True, caso o ModBus tenha sido encontrado.</returns>
        public static bool FindModbus(byte[] sendByte, byte[] returnByte, out byte[] modbus)
        {
            // Bytes 4 and 5 of the request hold the big-endian register count, so sendByte must
            // have at least 6 bytes. The expected reply is address + function + byte count + 2
            // bytes per register + 2 CRC bytes. For example, a count of 0x0002 gives 5 + 4 = 9
            // bytes.
            int qtdRegistrosAlto = sendByte[4];
            int qtdRegistrosBaixo = sendByte[5];
            int numBytes = 5 + ((qtdRegistrosAlto << 8 | qtdRegistrosBaixo) * 2);

            if (returnByte == null || returnByte.Length < numBytes)
            {
                modbus = new byte[0];
                return false;
            }

            // Every offset where a full frame still fits is tried. A valid reply can therefore be
            // found even with leading noise in the buffer. The first offset whose address and CRC
            // match wins.
            for (int numFor = 0; numFor <= returnByte.Length - numBytes; numFor++)
            {
                byte byteReturn1 = returnByte[numFor];
                byte byteReturn2 = 0x03;
                byte[] returnModbusCRC = GetCrc16(returnByte.Skip(numFor).Take(numBytes - 2).ToArray());
                byte returnModbusCRC1 = returnByte[numFor + numBytes - 2];
                byte returnModbusCRC2 = returnByte[numFor + numBytes - 1];

                if (sendByte[0] == byteReturn1 && byteReturn2 == sendByte[1] &&
                    returnModbusCRC1 == returnModbusCRC[0] && returnModbusCRC2 == returnModbusCRC[1])
                {
                    // Only the matched frame is returned. Any bytes before or after it are
                    // dropped.
                    modbus = returnByte.Skip(numFor).Take(numBytes).ToArray();
                    return true;
                }
            }

            modbus = new byte[0];
            return false;

        }
        /// <summary>
        /// Calcula o CRC16 de um conjunto de bytes conforme especificação Modbus.
        /// </summary>
        /// <param name="bytes">Bytes para cálculo do CRC.</param>
        /// <returns>Array de 2 bytes contendo o CRC calculado.</returns>
        private static byte[] GetCrc16(byte[] bytes)
        {
            // This computes the same CRC as Crc16, but keeps the 16-bit register as two bytes.
            // Each shift moves bit 0 of high into bit 7 of low. When the bit shifted out of low
            // was 1, the register is XORed with 0xA001, split into 0xA0 and 0x01.
            byte high = 0xFF; // mais significativo, Alto
            byte low = 0xFF;  // menos significativo, Baixo
            byte polynomialHigh = 0xA0;
            byte polynomialLow = 0x01;
            for (int i = 0; i < bytes.Length; i++)
            {
                low ^= bytes[i];

                for (int j = 0; j < 8; j++)
                {
                    byte num = high;
                    byte num2 = low;
                    high >>= 1;
                    low = (byte)((uint)low >> 1);
                    if ((((int)num & 1) == 1))
                    {
                        low |= 0x80;
                    }
                    if ((num2 & 1) == 1)
                    {
                        high = (byte)(high ^ polynomialHigh);
                        low = (byte)(low ^ polynomialLow);
                    }
                }
            }

            // The low byte comes first, matching Crc16 and the frame order.
            return new byte[2] { low, high };
        }

        #endregion
    }
}
