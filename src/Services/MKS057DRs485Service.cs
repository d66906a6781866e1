
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using Timer = LanveVio.Models.AsyncTaskTimerModel;
using System.Runtime.ConstrainedExecution;

namespace LanveVio.Services
{
    public class MKS057DRs485Service
    {
        public static bool Iniciado
        {
            get
            {
                // The service counts as started only when it is connected, at least one module is
                // mapped, and at least one reply record is marked as started.
                if (_ethernetService != null && _ethernetService.IsConnected && SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Dir))
                {
                    return DadosLeitura.Any(x => x.Iniciado);
                }
                return false;
            }
        }
        /// <summary>
        /// A nonzero AddrRef means a referencing move is under way.
        /// </summary>
        public static bool Referenciando { get => AddrRef > 0; }

        public static int TaxaAmostragem { get; set; } = 1000;
        public static void IniciarRotinas()
        {
            // Para e libera os recursos do timer se o mesmo já estava instanciado
            PararRotinas();

            // Instancia o timer assíncrono
            tmrLoopComandos = new Timer("tmrLoopComandos", tmrLoopComandos_Tick, 100, null, 60000);

            // Inicia o timer
            tmrLoopComandos.Start();
        }
        public static void PararRotinas()
        {
            // After Dispose the field still points to the disposed timer, so IniciarRotinas
            // creates a new one.
            tmrLoopComandos?.Dispose();
        }

        // Variáveis para controlar a fila de comandos e sua execução assincrona
        private static readonly object FilaLock = new object();
        private static List<MKS057ComandoModel> FilaComandos = new List<MKS057ComandoModel>();
        private static Timer tmrLoopComandos;

        // Indica se o envio está temporariamente bloqueado
        private static bool EnvioLiberado { get; set; } = true;

        // Guarda a última resposta do dispositivo
        public static List<MKS057DModel> DadosLeitura = new List<MKS057DModel>();

        // Guarda dados do dispositivo na comunicação Ethernet
        private static EthernetService _ethernetService;

        // Endereços do motor (modulos CAN)
        public static bool FilaEmEspera = false;
        public static Byte AddrRef = 0;
        public static DateTime UltimoReferenciamento = DateTime.MinValue;
        public static Int32 AnguloOffsetSensor = 8;

        // Armazenam o log de comandos e erros enviados e recebidos pelo serviço
        public static List<string> ComandosComunicacao = new List<string>();
        public static List<string> ErrosComunicacao = new List<string>();

        public static async Task<bool> InicializarEthernetService()
        {
            string ipAddress = Variaveis.OperacaoEmAndamento.DispMvd.Dados.IP_Dir; // Endereço IP 
            int port = VariaveisPortas.Ethernet_TCP; // Porta padrão para Modbus

            // Desconecta qualquer conexão existente antes de estabelecer uma nova
            _ethernetService?.Disconnect();

            // The one-second pause after disconnecting gives the old socket time to close before a
            // new one opens on the same address.
            await Task.Delay(1000);

            _ethernetService = new EthernetService(ipAddress, port);

            // Conecta esperando até 1 segundo
            return await _ethernetService.ConnectAsync(1000);
        }

        // Detecta o driver de testes instalado na porta escolhida pelo usuário
        public static async Task<bool> VerificaPortaMKS()
        {
            while (!EnvioLiberado)
                await Task.Delay(100);

            EnvioLiberado = false;

            // Inicializa o EthernetService com a configuração atual
            bool connect = await InicializarEthernetService();
            if (!connect)
            {
                Console.WriteLine("Falha ao inicializar o serviço Ethernet.");
                _ethernetService = null;
                EnvioLiberado = true;
                return false;
            }

            // EnvioLiberado is set back to true on this path, so the command timer keeps running.
            if (_ethernetService._isReconnecting)
            {
                EnvioLiberado = true;
                return false;
            }
            // The connection check only runs when no module is started yet.
            if (!Iniciado && !await _ethernetService.CheckConnectionAsync())
            {
                Console.WriteLine("Falha ao conectar ao dispositivo via Ethernet.");
                EnvioLiberado = true;
                return false;
            }
            List<string> Mod_IDs = new List<string>();
            // Only modules not yet marked as started are queried for their version.
            foreach (var Modulo in Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Where(x => !x.DirMotor.Inicializado))
            {
                var Addr = Modulo.DirMotor._EnderecoCAN_Tx;
                    // Enviar dados para o dispositivo
                    bool envioBemSucedido = await EnviarComandoDriver(MontarComandoRequisicaoVersao(Addr));
                    if (!envioBemSucedido)
                    {
                        Console.WriteLine($"Falha ao enviar dados para o dispositivo de endereço {Addr}.");
                    }
                    else
                    {

                        // Ler resposta do dispositivo
                        byte[] resposta = await _ethernetService.ReceiveDataAsync(8, 200);
                        DecifrarRespostaDriver(resposta);
                        // A module counts as found only if its decoded reply leaves an entry at
                        // its address marked as started.
                        if (DadosLeitura.Any(x => x.EnderecoTx == Addr && x.Iniciado))
                        {
                            Mod_IDs.Add(Modulo.Modulo_ID);
                        }
                    }
            }

            if (Mod_IDs.Any())
            {
                DefinirDispositivo(Mod_IDs);
            }

            EnvioLiberado = true;
            return Iniciado;
        }

        // Adiciona informações a um log que grava uma lista com dados de erro e reseta o valor menos de 50
        private static void RegisrarErrosComunicacao(byte addr, string mensagem)
        {
            mensagem = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff") + " - Endereço " + addr.ToString() + " (" + _ethernetService?._ipAddress + "): " + mensagem + Environment.NewLine;
            ErrosComunicacao.Add(mensagem);

            // The error log is saved with a limit of 50 entries, and the command log below with a
            // limit of 1000.
            VariaveisOperacao.RegistrarLogDispositivo(ErrosComunicacao, T_Code.Dir, "_err.txt", 50);
        }
        public static void RegisrarComandosComunicacao(byte addr, string mensagem)
        {
            mensagem = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff") + " - Endereço " + addr.ToString() + " (" + _ethernetService?._ipAddress + "): " + mensagem + Environment.NewLine;
            ComandosComunicacao.Add(mensagem);

            VariaveisOperacao.RegistrarLogDispositivo(ComandosComunicacao, T_Code.Dir, "_log.txt", 1000);
        }

        private static void DefinirDispositivo(List<string> Mod_IDs)
        {
            // Inicia as rotinas da classe caso ainda não haja dispositivo mapeado
            if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Dir))
            {
                IniciarRotinas();
            }

            // Adiciona o dispositivo aos dispositivos mapeados
            foreach (string Mod_ID in Mod_IDs)
            {
                var _Modulo = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == Mod_ID);
                var Addr = _Modulo.DirMotor._EnderecoCAN_Tx;
                // This check keeps a module from being mapped twice.
                if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Dir && x.Mod_ID == Mod_ID))
                {
                    var _DadosLeitura = DadosLeitura.FirstOrDefault(x => x.EnderecoTx == Addr);
                    if (_DadosLeitura != null)
                    {
                        SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel
                        {
                            Dispositivo = T_Code.Dir,
                            Endereco = _ethernetService != null ? _ethernetService._ipAddress : "N/A",
                            Versao = _DadosLeitura.FV ?? "",
                            Mod_ID = Mod_ID
                        });
                    }
                }
            }
        }
        private static bool EnderecoValido(byte addr)
        {
            return Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Any(x => x.DirMotor._EnderecoCAN_Tx==addr);
        }

        // Permite adicionar um comando na fila que será enviado pelo serviço
        public static void AdicionarComandoNaFila(MKS057ComandoModel Comando)
        {
            // Commands for an address that no module uses are dropped without any log.
            if (!EnderecoValido(Comando.Endereco))
            {
                return;
            }
            // Bloqueia o acesso para adicionar na lista
            lock (FilaLock)
            {
                // Se não existir o mesmo comando na lista de comandos, inclui o comando na fila
                if (!FilaComandos.Any(x =>
                    x.Endereco == Comando.Endereco &&
                    x.Comando == Comando.Comando &&
                    x.Get == Comando.Get &&
                    !x.Enviado))
                {
                    FilaComandos.Add(Comando);
                }
            }
        }

        // Evento responsável por enviar os pacotes de dados presentes na fila de comandos
        private static async Task tmrLoopComandos_Tick()
        {
            // Verifica se há envio liberado
            if (!EnvioLiberado)
            {
                return;
            }
            // Ativa bloqueio temporário
            EnvioLiberado = false;

            // Garantir que o serviço Ethernet esteja conectado antes de processar os comandos
            if (_ethernetService != null && !_ethernetService.IsConnected)
            {
                if (!await _ethernetService.ReconnectAsync())
                {
                    // Se falhar, libera o envio e sai
                    EnvioLiberado = true;
                    return;
                }
            }

            try
            {
                // Processa primeiro os comandos na fila prioritária
                await ProcessarFilaPrioridade();

                List<MKS057ComandoModel> comandosParaEnviar;
                lock (FilaLock)
                {
                    // Selecionar apenas comandos do tipo GET pendentes de envio
                    comandosParaEnviar = FilaComandos
                        .Where(x => !x.Enviado && x.Get)
                        .OrderBy(x => x.Momento)
                        .ToList();
                }
                foreach (var Comando in comandosParaEnviar)
                {
                    await EnviarComandoControle(Comando);
                    // Processa primeiro os comandos na fila prioritária
                    await ProcessarFilaPrioridade();
                }
            }
            catch (Exception ex)
            {
                RegisrarErrosComunicacao(0, "Erro ao processar fila de comandos. Erro=" + ex.Message);
            }
            finally
            {
                // Remove da fila os comandos já enviados
                lock (FilaLock)
                {
                    FilaComandos.RemoveAll(x => x.Enviado);
                }
                // Libera novamente o acesso
                EnvioLiberado = true;
            }
        }
        private static async Task ProcessarFilaPrioridade()
        {
            // Selecionar apenas comandos do tipo SET pendentes de envio
            List<MKS057ComandoModel> FilaPrioridade;
            lock (FilaLock)
            {
                FilaPrioridade = FilaComandos
                    .Where(x => !x.Enviado && !x.Get)
                    .OrderBy(x => x.Momento)
                    .ToList();
            }
            // The SET queue is read again after each pass, so movement and stop commands added
            // while sending are also drained. The re-read skips commands whose Momento lies
            // ahead, so a command put back after an error waits for a later pass. The loop ends
            // when no due SET command is left pending.
            while(FilaPrioridade.Count>0)
            {
                foreach (var Comando in FilaPrioridade)
                {
                    await EnviarComandoControle(Comando);
                }
                lock (FilaLock)
                {
                    FilaPrioridade = FilaComandos
                    .Where(x => !x.Enviado && !x.Get && x.Momento <= DateTime.Now)
                    .OrderBy(x => x.Momento)
                    .ToList();
                }
            }
        }

        public static MKS057ComandoModel MontarComandoRequisicaoVersao(byte Endereco)
        {
            return new MKS057ComandoModel()
            {
                Get = true,
                Registro = 0x40,
                ModoComando = ModosComando.GetVersao,
                Endereco = Endereco,
                AguardaResposta = true,
                TamanhoResposta = 0x08
            };
        }
        public static MKS057ComandoModel MontarComandoRequisicaoPulsos(byte Endereco)
        {
            return new MKS057ComandoModel()
            {
                Get = true,
                Comando = Convert.ToByte("1"),
                Registro = 0x33,
                ModoComando = ModosComando.GetPulsos,
                Endereco = Endereco,
                AguardaResposta = true,
                TamanhoResposta = 0x08,
                TimeoutResposta = 300
            };
        }
        public static MKS057ComandoModel MontarComandoRequisicaoIO(byte Endereco)
        {
            return new MKS057ComandoModel()
            {
                Get = true,
                Comando = Convert.ToByte("46"),
                Registro = 0x34,
                ModoComando = ModosComando.GetIO,
                Endereco = Endereco,
                AguardaResposta = true,
                TamanhoResposta = 0x05,
                TimeoutResposta = 300
            };
        }
        public static MKS057ComandoModel MontarComandoRequisicaoRPM(byte Endereco)
        {
            return new MKS057ComandoModel()
            {
                Get = true,
                Comando = Convert.ToByte("40"),
                Registro = 0x32,
                ModoComando = ModosComando.GetRPM,
                Endereco = Endereco,
                AguardaResposta = true,
                TamanhoResposta = 0x05
            };
        }
        public static MKS057ComandoModel MontarComandoSetZero(byte Endereco)
        {
            return new MKS057ComandoModel()
            {
                Get = false,
                Comando = Convert.ToByte("33"),
                Registro = 0x92,
                ModoComando = ModosComando.SetZero,
                Endereco = Endereco,
                AguardaResposta = true,
                Angulo=0,
                _Sentido= Sentido.Parado,
                Velocidade=1,
                ModoControle = ModosControle.AnguloAbsoluto
            };
        }
        public static MKS057ComandoModel MontarComandoParada(byte Endereco)
        {
            return new MKS057ComandoModel()
            {
                Get = false,
                Comando = Convert.ToByte("38"),
                Registro = (byte)(_ModoControle==ModosControle.Pulsos?0xFD: _ModoControle == ModosControle.AnguloRelativo ?0xF4: _ModoControle == ModosControle.AnguloAbsoluto ?0xF5:0xFD),
                ModoComando = ModosComando.SetParada,
                Endereco = Endereco,
                AguardaResposta = true,
                Angulo = 0,
                _Sentido = Sentido.Parado,
                Velocidade = 1,
                ModoControle = ModosControle.AnguloAbsoluto
            };
        }
        public static MKS057ComandoModel MontarComandoMovimento(byte Endereco, double Angulo_SP, int Velocidade, Sentido Sentido_SP, ModosControle Controle = ModosControle.AnguloAbsoluto )
        {
            return new MKS057ComandoModel()
            {
                Get = false,
                Comando = Convert.ToByte("13"),
                Registro = (byte)(Controle == ModosControle.Pulsos ? 0xFD : Controle == ModosControle.AnguloRelativo ? 0xF4 : Controle == ModosControle.AnguloAbsoluto ? 0xF5 : 0xFD),
                ModoComando = ModosComando.SetMovimento,
                Endereco = Endereco,
                Angulo = Angulo_SP,
                Velocidade=Velocidade,
                _Sentido= Sentido_SP,
                ModoControle=Controle,
                AguardaResposta = true,
                TamanhoResposta = 0x05,
                TimeoutResposta = 300
            };
        }

        // Realiza o cálculo de checksum
        private static byte CalcularChecksum(byte[] Comando)
        {
            // Sum of all bytes kept to the low 8 bits. Example: FA 01 40 sums to 0x13B, so the
            // checksum is 0x3B. Replies are checked with this same rule over every byte but the
            // last.
            return (byte)(Comando.Aggregate(0, (acc, b) => acc + b) % 0x100);
        }

        public static int ConverterAnguloParaValor(double _angulo)
        {
            return ConverterAnguloParaValor(_angulo, _ModoControle);
        }
        private static int ConverterAnguloParaValor(double _angulo, ModosControle _modo)
        {

            // Verifica o modo de controle atual
            int _valor = 0;
            if (_modo == ModosControle.Pulsos)
            {
                // Carregando o divisor da variável contida no campo txtMStep usado no modelo MKS SERVO42D_485
                int.TryParse(_MStep, out int _divisor);

                // Calculando o tanto de pulsos a ser enviado
                double _NumeroPulsosParaUmaVoltaCompleta = _divisor * 200; // calcula os pulsos para uma volta no eixo do motor
                _NumeroPulsosParaUmaVoltaCompleta = _NumeroPulsosParaUmaVoltaCompleta * VariaveisEquipamento.ReducaoDirecional; // calcula os pulsos com a redução do equipamento
                _NumeroPulsosParaUmaVoltaCompleta = _NumeroPulsosParaUmaVoltaCompleta / 360; // calcula os pulsos por grau depois de calcular a redução do equipamento
                _valor = Convert.ToInt32(_angulo * _NumeroPulsosParaUmaVoltaCompleta); // calcula os pulso de acordo com o valor de ânguloMotor em graus

            }
            // Pelo encoder de 14 bits podemos definir a posição do motor em graus
            else
            {
                // In angle mode only the reduction is applied here. The conversion to encoder
                // counts happens later, when the frame is built.
                _valor = Convert.ToInt32(_angulo * VariaveisEquipamento.ReducaoDirecional);
            }
            return _valor;
        }
        public static double PulsosParaAngulo(int valor)
        {
            double _ReducaoDirecional = VariaveisEquipamento.ReducaoDirecional; // Redução do motor
            // The divisor comes from _MStep, as in ConverterAnguloParaValor.
            int.TryParse(_MStep, out int _divisor); // Resolução do encoder
            double _NumeroPulsosParaUmaVoltaCompleta = _divisor * 200; // calcula os pulsos para uma volta no eixo do motor
            _NumeroPulsosParaUmaVoltaCompleta = _NumeroPulsosParaUmaVoltaCompleta * _ReducaoDirecional; // calcula os pulsos com a redução do equipamento
            _NumeroPulsosParaUmaVoltaCompleta = _NumeroPulsosParaUmaVoltaCompleta / 360; // calcula os pulsos por grau depois de calcular a redução do equipamento
            return valor / _NumeroPulsosParaUmaVoltaCompleta;
        }

        // Envia o comando GET assincrono
        public static async Task EnviarComandoControle(MKS057ComandoModel Comando, bool resend = false)
        {
            // Bloqueia o envio até que a fila esteja liberada
            while (FilaEmEspera && !resend)
            {
                // A GET command waits in 50 ms steps and a SET command in 10 ms steps. This lets
                // movement commands take the bus sooner. A resend skips the wait, because its
                // caller already holds FilaEmEspera.
                await Task.Delay(Comando.Get ? 50 : 10);
            }

            // This is a plain flag and not a lock. Two callers that see it false at the same
            // moment can both go ahead.
            FilaEmEspera = true;

            try
            {
                // Extrai o endereço do comando
                byte Addr = Comando.Endereco;

                // Envia o comando assincronamente
                var sucessoEnvio = await EnviarComandoDriver(Comando);

                // Registra o momento em que o comando foi enviado
                Comando.ErroEnvio = !sucessoEnvio;
                // The command is marked sent even if the write failed. Only an exception returns
                // it to the queue.
                Comando.Enviado = true;

                // Decifra a resposta recebida
                var resposta = await _ethernetService.ReceiveDataAsync(Comando.TamanhoResposta, Comando.TimeoutResposta);

                // Registra o acontecimento
                RegisrarComandosComunicacao(Addr, "RX: - " + BitConverter.ToString(resposta ?? new byte[0]).Replace("-", " "));


                // Descarta a resposta caso o comando não tenha sido de leitura
                if (Comando.AguardaResposta)
                {
                    // Decifra a resposta recebida
                    var Respondido = DecifrarRespostaDriver(resposta);
                    Comando.Respondido = Respondido;
                    if (!Respondido)
                    {
                        RegisrarErrosComunicacao(Addr,$"Timeout ao receber resposta. GET={Comando.Get}, Parametro={Comando.Comando}");
                        // Reenvia o comando para a próxima iteração
                        if (!resend)
                        {
                            await Task.Delay(50);
                            // A single retry is made with resend set to true, so the inner call
                            // does not recurse again.
                            await EnviarComandoControle(Comando, true);
                        }
                    }
                }
                else
                {
                    Console.WriteLine("Resposta descartada para comando que não aguardava resposta.");
                }
            }
            catch (Exception ex)
            {
                RegisrarErrosComunicacao(Comando.Endereco, "Erro ao enviar comando: " + ex.Message);
                // The command goes back to pending with its Momento moved 500 ms ahead. The
                // ordering by Momento puts it after older commands.
                Comando.Enviado = false;
                Comando.Momento = DateTime.Now.AddMilliseconds(500);
            }
            finally
            {
                // Libera para o próximo comando após 20 ms
                await Task.Delay(20);
                FilaEmEspera = false;
            }
        }

        // Envia o comando para o driver
        private static async Task<bool> EnviarComandoDriver(MKS057ComandoModel Comando)
        {
            // cria uma variável para retorno
            bool sucesso = false;
            byte Addr = Comando.Endereco;
            int data = Comando.Registro;
            byte[] Buffer;
            byte tCHK;
            switch (Comando.ModoComando)
            {
                case ModosComando.GetVersao:
                case ModosComando.GetPulsos:
                case ModosComando.GetIO:
                case ModosComando.GetRPM:
                    // A GET frame has a header, the address, the register and a checksum, with no
                    // data bytes.
                    Buffer = new byte[] { 0xFA, Addr, (byte)data };
                    tCHK = CalcularChecksum(Buffer);
                    Buffer = Buffer.Concat(new byte[] { tCHK }).ToArray();
                    _ = await WriteByteToEthernetAsync(Buffer, 0, (byte)Buffer.Length);
                    sucesso = true;
                    break;
                case ModosComando.SetZero:
                    Buffer = new byte[] { 0xFA, Addr, (byte)data, 0 };
                    tCHK = CalcularChecksum(Buffer);
                    Buffer = Buffer.Concat(new byte[] { tCHK }).ToArray();
                    _ = await WriteByteToEthernetAsync(Buffer, 0, (byte)Buffer.Length);
                    sucesso = true;
                    break;
                case ModosComando.SetParada:
                    // The stop frame carries only the stop acceleration in byte 5. Its speed and
                    // position bytes are zero.
                    Buffer = new byte[] { 0xFA, Addr, (byte)data, 0, 0, AceleracaoParada[0], 0, 0, 0, 0 };
                    tCHK = CalcularChecksum(Buffer);
                    Buffer = Buffer.Concat(new byte[] { tCHK }).ToArray();
                    _ = await WriteByteToEthernetAsync(Buffer, 0, (byte)Buffer.Length);
                    sucesso = true;
                    break;
                case ModosComando.SetMovimento:
                    // define a velocidade de acordo com a variável recebida
                    var velocidade = (ushort)Comando.Velocidade;
                    var VelocidadeBytes = BitConverter.GetBytes(velocidade);
                    // ajusta a velocidade e o sentido passado para a propriedade cidade pois apenas um registro é específico para as duas funções
                    var _Sentido = Comando._Sentido == Sentido.Horario ? FWD : RWD;
                    string _AnguloStr = ConverterAnguloParaValor(Comando.Angulo, Comando.ModoControle).ToString();

                    // Define o modo de controle:
                    // Modo 5
                    // Ângulo Relativo com controle de velocidade
                    if (Comando.ModoControle == ModosControle.Pulsos)
                    {
                        // A negative converted value makes Convert.ToUInt32 throw. The exception
                        // reaches the catch in EnviarComandoControle, which puts the command back
                        // in the queue 500 ms later.
                        var PulseText = Convert.ToUInt32(_AnguloStr, 10);
                        var PulsosBytes = BitConverter.GetBytes(PulseText);
                        // FWD is 0x80, so clockwise sets the top bit of the speed's high byte. RWD
                        // is 0, so counter-clockwise leaves the speed unchanged. Speeds above
                        // 0x7FFF would run into this bit.
                        VelocidadeBytes[1] |= _Sentido;

                        // The speed goes high byte first, then low byte, and the direction flag is
                        // ORed into the high byte. The four pulse bytes follow, most significant
                        // first, because BitConverter gives little-endian bytes on Windows.
                        Buffer = new byte[] { 0xFA, Addr, (byte)data, VelocidadeBytes[1], VelocidadeBytes[0], AceleracaoInicio[0], PulsosBytes[3], PulsosBytes[2], PulsosBytes[1], PulsosBytes[0] };

                    }
                    // Modo 4
                    // Ângulo Absoluto com controle de velocidade
                    else
                    {
                        long AbsAxisText = Convert.ToInt32(_AnguloStr, 10);
                        // The value is scaled to 14-bit encoder counts per turn (0x4000 = 16384).
                        // Example: 90 becomes 90 * 16384 / 360 = 4096. Integer division drops any
                        // fraction, and the value is computed as a long before the low four bytes
                        // are taken.
                        var AbsAxis = BitConverter.GetBytes((AbsAxisText * 0x4000) / 360);
                        Buffer = new byte[] { 0xFA, Addr, (byte)data, VelocidadeBytes[1], VelocidadeBytes[0], AceleracaoInicio[0], AbsAxis[3], AbsAxis[2], AbsAxis[1], AbsAxis[0] };

                    }


                    // Cálculo do checksum
                    tCHK = CalcularChecksum(Buffer);
                    Buffer = Buffer.Concat(new byte[] { tCHK }).ToArray();

                    // Envia via Ethernet
                    _ = await WriteByteToEthernetAsync(Buffer, 0, (byte)Buffer.Length);
                    sucesso = true;

                    break;
            }

            return sucesso;
        }

        // O dispositivo MKS só enviará um resposta para um pedido de GET
        // As outras ações só retornam comando de recebimento
        private static bool DecifrarRespostaDriver(byte[] resposta)
        {
            // Retorna sem leitura para resposta com poucos dados
            if (resposta == null || resposta.Length <= 3)
            {
                return false;
            }

            // Decifra a resposta recebida
            return ProcessarResposta(resposta);
        }

        // MKS U06
        // Recebe o buffer de leitura e organiza em uma variável do tipo LeituraMKS057D
        // Baseada na descrição de comando MKS SERVO57D_CAN R3.0/SERVO57D_485 R3.0 do 
        // V_settings – Project Files – MKS SERVO57D_CAN_RV3_0
        private static bool ProcessarResposta(byte[] _SerialBuffer_RX)
        {
            // Checksum
            byte calculateToCHK = CalcularChecksum(_SerialBuffer_RX.Take(_SerialBuffer_RX.Length - 1).ToArray());

            // Endereço
            byte addr = _SerialBuffer_RX[1];
            if (!EnderecoValido(addr))
            {
                RegisrarErrosComunicacao(addr, $"Dados inválidos recebidos: [{BitConverter.ToString(_SerialBuffer_RX)}]");
                return false;
            }

            // Se o calculado for diferente do recebido rejeita o dado por inconsistência
            if (calculateToCHK != _SerialBuffer_RX[_SerialBuffer_RX.Length - 1])
            {
                RegisrarErrosComunicacao(addr, "Erro de checksum na resposta recebida.");
                return false;
            }

            // This finds the record for the address or creates one, so each address has at most
            // one entry in DadosLeitura.
            var leitura = DadosLeitura.FirstOrDefault(x=>x.EnderecoTx==addr);
            if(leitura == null)
            {
                leitura = new MKS057DModel();
                leitura.EnderecoTx = addr;
            }
            if (!DadosLeitura.Any(x => x.EnderecoTx == leitura.EnderecoTx))
            {
                DadosLeitura.Add(leitura);
            }


            // Registrador
            switch (_SerialBuffer_RX[2])
            {
                case 0x33: // Número de Pulsos
                    if (ModoLeitura == "Hex") // Número de Pulsos Hex
                    {
                        leitura.NumeroPulsos_Hex = "";
                        leitura.NumeroPulsos_Hex = leitura.NumeroPulsos_Hex + "0x";

                        // Valor: a partir da terceira posição do buffer, 4 bytes, caso exista
                        for (int i = 3; i < 7; i++)
                        {
                            // Casting para byte corrigindo possíveis problemas com sinais
                            byte val = i < _SerialBuffer_RX.Length ? _SerialBuffer_RX[i] : (byte)0x00;

                            // Cada valor recebido é convertido para hexadecimal
                            string valDisplay = Convert.ToString(val, 16).ToUpper();

                            // Adiciona o valor ao corpo da mensagem
                            leitura.NumeroPulsos_Hex = leitura.NumeroPulsos_Hex + (valDisplay.Length == 1 ? "0" + valDisplay : valDisplay);
                        }
                    }
                    else if (ModoLeitura == "Decimal") // Número de Pulsos Decimal
                    {
                        leitura.NumeroPulsos.valor = 0;

                        // Caso ainda exista comando na caixa de texto, limpa
                        string telaRxdStr = "0";

                        // Valor: a partir da terceira posição do buffer, 4 bytes, caso exista
                        for (int i = 3; i < 7; i++)
                        {
                            // Casting para byte corrigindo possíveis problemas com sinais
                            byte val = i < _SerialBuffer_RX.Length ? _SerialBuffer_RX[i] : (byte)0x00;

                            // Cada valor recebido é convertido para hexadecimal
                            string valDisplay = Convert.ToString(val, 16).ToUpper();

                            // Adiciona o valor ao corpo da mensagem
                            telaRxdStr += valDisplay.Length == 1 ? "0" + valDisplay : valDisplay;
                        }
                        // Convertendo o valor para decimal
                        int numeroPulsos = Convert.ToInt32(telaRxdStr, 16);
                        telaRxdStr = Convert.ToString(numeroPulsos, 10);
                        int.TryParse(telaRxdStr, out numeroPulsos);
                        leitura.NumeroPulsos.valor = numeroPulsos;
                    }
                    break;

                case 0x34: // IOLevel

                    leitura.Entradas = new List<bool>() { false, false };
                    leitura.Saidas = new List<bool>() { false, false };

                    // Converte todos bytes da hardware version para booleano e inverte o resultado
                    var buffer = new byte[1];
                    // This reads byte 3 without a length check. DecifrarRespostaDriver only lets
                    // through replies longer than 3 bytes, so byte 3 always exists here.
                    buffer[0] = _SerialBuffer_RX[3];
                    var bits = new BitArray(buffer);

                    // Converter informação de bits para atribuição nos indicadores
                    // c01: P_EN
                    // c02: GPIO-1 (P_HomeB)
                    // c03: GPIO-2 (P_HomeA) - SERVO57D_CAN_RV2_0
                    // c04: GPIO-3 (P_HomeA) - SERVO57D_485_RV3_0

                    // 300H versão 57 485
                    if (leitura.HV == HardVersion[3] || leitura.HV == HardVersion[4])
                    {
                        // The input levels are inverted, so a bit at 0 reads as active. Hardware
                        // codes 3 and 4 map bits 0 to 3 onto two inputs and two outputs. Codes 1
                        // and 2 use bit 0 only, and every other code leaves all the indicators
                        // false.
                        leitura.Entradas[0] = !bits.Get(0);
                        leitura.Entradas[1] = !bits.Get(1);
                        leitura.Saidas[0] = !bits.Get(2);
                        leitura.Saidas[1] = !bits.Get(3);
                    }
                    // 200H versão 42 485
                    else if (leitura.HV == HardVersion[1] || leitura.HV == HardVersion[2])
                    {
                        leitura.Entradas[0] = !bits.Get(0);
                    }
                    break;

                case 0x32: // RPM
                    if (ModoLeitura == "Hex") // RPM Hex
                    {
                        leitura.RPM_Hex = "";
                        leitura.RPM_Hex = leitura.RPM_Hex + "0x";

                        for (int i = 3; i < 5; i++)
                        {
                            // Casting para byte corrigindo possíveis problemas com sinais
                            byte val = i < _SerialBuffer_RX.Length ? _SerialBuffer_RX[i] : (byte)0x00;

                            // Cada valor recebido é convertido para hexadecimal
                            string valDisplay = Convert.ToString(val, 16).ToUpper();

                            // Adiciona o valor ao corpo da mensagem
                            leitura.RPM_Hex += valDisplay.Length == 1 ? "0" + valDisplay : valDisplay;
                        }

                    }
                    else if (ModoLeitura == "Decimal") // RPM Decimal
                    {
                        leitura.RPM.valor = 0;

                        // Caso ainda exista comando na caixa de texto, limpa
                        string telaRxdStr = "0";
                        for (int i = 3; i < 5; i++)
                        {
                            // Casting para byte corrigindo possíveis problemas com sinais
                            byte val = i < _SerialBuffer_RX.Length ? _SerialBuffer_RX[i] : (byte)0x00;

                            // Cada valor recebido é convertido para hexadecimal
                            string valDisplay = Convert.ToString(val, 16).ToUpper();

                            // Adiciona o valor ao corpo da mensagem
                            telaRxdStr += valDisplay.Length == 1 ? "0" + valDisplay : valDisplay;
                        }

                        // Convertendo o valor para decimal
                        int rpm = Convert.ToInt16(telaRxdStr, 16);
                        telaRxdStr = Convert.ToString(rpm, 10);
                        double.TryParse(telaRxdStr, out double RPM);

                        // Atribuição no registrador da classe
                        leitura.RPM.valor = (int)RPM;
                    }
                    break;

                case 0x40: // FirmwareVersion
                    // Codes from 0 to 8 index HardVersion directly. Codes of 9 or more are mapped
                    // as 22 minus the code, so 0x0D becomes 9. That is past the last entry and
                    // throws, as does any code above 22, which gives a negative index.
                    int HardValue = _SerialBuffer_RX[3] < 9 ? _SerialBuffer_RX[3] : (22 - _SerialBuffer_RX[3]);

                    leitura.HV = HardVersion[HardValue];
                    // Bytes 4, 5 and 6 are read without a bounds check. A version reply shorter
                    // than 7 bytes throws at this point.
                    leitura.FV = $"V{_SerialBuffer_RX[4]}.{_SerialBuffer_RX[5]}.{_SerialBuffer_RX[6]}";

                    // The current limit is picked by hardware code: 1 and 2 give 3000, 3 and 4
                    // give 5200, and every other code falls back to 3000.
                    Max_Current = (_SerialBuffer_RX[3] == 0x01 || _SerialBuffer_RX[3] == 0x02)
                        ? (ushort)3000
                        : ((_SerialBuffer_RX[3] == 0x03 || _SerialBuffer_RX[3] == 0x04) ? (ushort)5200 : (ushort)3000);
                    break;

                case 0xF4:
                case 0xF5:
                case 0xFD: // Comandos e Parada
                    switch (_SerialBuffer_RX[3])
                    {
                        case 0x02: // Movimento completo
                            leitura.StatusMovimentoMotor = StatusComando.Sucesso;
                            break;
                        case 0x01: // Movimento em execução
                            leitura.StatusMovimentoMotor = StatusComando.Movendo;
                            break;
                        case 0x00: // Erro na execução
                        default: // Opção inválida
                            leitura.StatusMovimentoMotor = StatusComando.Falha;
                            break;
                    }
                    break;

                case 0x92: // SetZero
                    switch (_SerialBuffer_RX[3])
                    {
                        case 0x01: // Servo motor iniciado
                            leitura.StatusMovimentoMotor = StatusComando.Sucesso;
                            break;
                        case 0x00: // Erro na tentaiva
                        default: // Opção inválida
                            leitura.StatusMovimentoMotor = StatusComando.Falha;
                            break;
                    }
                    break;

                // An unknown register returns false before the timestamp is set. The caller then
                // treats the reply as missing.
                default:
                    Console.WriteLine("Erro ao decodificar resposta");
                    return false;
            }

            // Armazena o timestamp do último comando recebido
            leitura.UltimoComandoRecebido = DateTime.Now;
            return true;
        }

        // Envia um byte de dados para o serviço Ethernet
        private static async Task<(bool sucesso, byte[] data)> WriteByteToEthernetAsync(byte[] data, byte start, byte length)
        {
            byte Addr = data[1];

            if (_ethernetService == null || !_ethernetService.IsConnected)
            {
                RegisrarErrosComunicacao(Addr, "Conexão Ethernet não está definida ou não está conectada");
                return (false,data);
            }

            try
            {
                // Envia os dados pelo Ethernet
                bool sucesso = await _ethernetService.SendDataAsync(data.Skip(start).Take(length).ToArray());
                RegisrarComandosComunicacao(data[1], $"TX: {sucesso} - {BitConverter.ToString(data).Replace("-", " ")}");
                return (sucesso, data);
            }
            catch
            {
                RegisrarErrosComunicacao(Addr, "Erro ao enviar dados para o dispositivo via Ethernet");
                return (false, data);
            }
        }

        // Variáveis pertencentes ao host
        private static string ModoLeitura { get; set; } = "Decimal";

        // Variáveis pertencentes aos drivers
        private static readonly string[] HardVersion = new string[] { "\u672a\u77e5\u7535\u673a", "MKS SERVO42D_485", "MKS SERVO42D_CAN", "MKS SERVO57D_485", "MKS SERVO57D_CAN", "MKS SERVO28D_485", "MKS SERVO28D_CAN", "MKS SERVO35D_485", "MKS SERVO35D_CAN" };
        private static Byte FWD = Convert.ToByte("80", 16);
        private static Byte RWD = Convert.ToByte("0", 16);
        /// <summary>
        /// Both acceleration values stay 0 unless something else in the class sets them.
        /// </summary>
        private static byte[] AceleracaoInicio = new byte[1];
        private static byte[] AceleracaoParada = new byte[1];

        private static ushort Max_Current;
        public static string _MStep { get; set; } = "16";
        public static ModosControle _ModoControle { get; set; } = ModosControle.AnguloAbsoluto;
    }
}
