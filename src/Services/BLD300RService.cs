/*
 * Talks to BLD300R motor drivers over one shared Ethernet connection, using request/response
 * frames built by ModbusService and decoded here into per-address readings in DadosLeitura.
 * VerificaPortaBLD probes each uninitialised module with a version read, and DefinirDispositivo
 * maps the drivers that answer and queues their configuration writes through ConfigurarDriver. A
 * 100 ms timer then drains FilaComandos, sending writes ahead of reads and checking for pending
 * writes again after each read. The static EnvioLiberado flag is checked and cleared by both
 * detection and the timer tick while they use the connection. FilaLock guards every access to the
 * queue. Each sent and received frame is logged through RegisrarComandosComunicacao, and failures
 * through RegisrarErrosComunicacao.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    public class BLD300RService
    {
        public static int TaxaAmostragem { get; set; } = 1000;

        /// <summary>
        /// The single connection used for every driver. InicializarEthernetService replaces it, and
        /// VerificaPortaBLD sets it to null when connecting fails. The loggers and
        /// DefinirDispositivo read its _ipAddress and fall back to "N/A" when it is null.
        /// </summary>
        private static EthernetService _ethernetService;

        /// <summary>
        /// Counts write commands that got no valid reply. A successful reply does not reset it; it
        /// goes back to 0 only when it passes ComandosNaoRespondidosMax.
        /// </summary>
        private static int ComandosNaoRespondidos = 0;
        /// <summary>
        /// The limit is tested with "&gt;", so the 25th unanswered write since the last reset
        /// triggers a reconnect.
        /// </summary>
        private static int ComandosNaoRespondidosMax = 24;

        /// <summary>
        /// Holds one entry per driver address. DecifrarResposta creates the entry the first time a
        /// non-empty reply arrives from that address, even if the reply later proves invalid.
        /// </summary>
        public static List<BLD300RModel> DadosLeitura = new List<BLD300RModel>();

        /// <summary>
        /// Register table looked up by Chave with First, which throws if a key is missing.
        /// DecifrarResposta writes raw reply bytes into these shared entries' Valor, so each entry
        /// holds the last value read from any address for that register.
        /// </summary>
        public static List<ModbusParametrosModel> Parametros = new List<ModbusParametrosModel>()
        {
            new ModbusParametrosModel { Chave = "Versao", Descricao = "Verifica a versão do driver", Escala = 1, LeituraLoop = false, LeituraGeral = true, N_Registros = 1, Registro = 0xBB},
            new ModbusParametrosModel { Chave = "ControleRS485", Descricao = "Habilita/Desabilita controle através da interface RS485", Escala = 1, LeituraLoop = false, LeituraGeral = true, N_Registros = 1, Registro = 0xB6},
            new ModbusParametrosModel { Chave = "AlarmeCode", Descricao = "Verifica o código de alarme", Escala = 1, LeituraLoop = true, LeituraGeral = true, N_Registros = 1, Registro = 0x76 },
            new ModbusParametrosModel { Chave = "NumPolos", Descricao = "Verifica/Define o número de polos do motor definido no driver", Escala = 1, LeituraLoop = false, LeituraGeral = true, N_Registros = 1, Registro = 0x86 },
            new ModbusParametrosModel { Chave = "RPM_Max", Descricao = "Verifica/Define o RPM máximo do motor através do controle", Escala = 1, LeituraLoop = false, LeituraGeral = true, N_Registros = 1, Registro = 0x92 },
            new ModbusParametrosModel { Chave = "Rampa", Descricao = "Verifica/Define o tempo de rampa de aceleração/desaceleração (x 100 ms)", Escala = 1, LeituraLoop = false, LeituraGeral = true, N_Registros = 1, Registro = 0x8A},
            new ModbusParametrosModel { Chave = "RPM_SP", Descricao = "Verifica/Define o RPM de Set Point", Escala = 1, LeituraLoop = false, LeituraGeral = true, N_Registros = 1, Registro = 0x56},
            new ModbusParametrosModel { Chave = "RPM", Descricao = "Verifica o RPM atual do motor", Escala = 0.27, LeituraLoop = true, LeituraGeral = true, N_Registros = 1, Registro = 0x5F},
            new ModbusParametrosModel { Chave = "Enabled", Descricao = "Verifica/Define o status do motor", Escala = 1, LeituraLoop = true, LeituraGeral = true, N_Registros = 1, Registro = 0x66},
            new ModbusParametrosModel { Chave = "Breaked", Descricao = "Verifica/Define o status do freio do motor", Escala = 1, LeituraLoop = true, LeituraGeral = true, N_Registros = 1, Registro = 0x6A},
            new ModbusParametrosModel { Chave = "Direction", Descricao = "Verifica/Define o sentido de giro do motor", Escala = 1, LeituraLoop = true, LeituraGeral = true, N_Registros = 1, Registro = 0x6D},
            new ModbusParametrosModel { Chave = "LimiteCorrente", Descricao = "Verifica o limite de corrente definido", Escala = 0.01, LeituraLoop = false, LeituraGeral = true, N_Registros = 2, Registro = 0x96},
            new ModbusParametrosModel { Chave = "Tensao", Descricao = "Verifica a tensão de alimentação no driver", Escala = 0.01, LeituraLoop = true, LeituraGeral = true, N_Registros = 2, Registro = 0xC8},
            new ModbusParametrosModel { Chave = "Temperatura", Descricao = "Verifica a temperatura do driver", Escala = 0.01, LeituraLoop = true, LeituraGeral = true, N_Registros = 2, Registro = 0xD2},
            new ModbusParametrosModel { Chave = "Restaurar", Descricao = "Restaura os parâmetros de fábrica", Escala = 1, LeituraLoop = false, LeituraGeral = false, N_Registros = 1, Registro = 0xCC}
        };

        /// <summary>
        /// Pending commands for the timer. Entries marked Enviado are removed at the start of the
        /// next tick.
        /// </summary>
        private static List<BLDComandoModel> FilaComandos = new List<BLDComandoModel>();
        private static readonly object FilaLock = new object();

        /// <summary>
        /// In-memory log lines handed whole to RegistrarLogDispositivo on each new entry, with
        /// limits of 1000 for commands and 50 for errors.
        /// </summary>
        private static List<string> ComandosComunicacao = new List<string>();
        private static List<string> ErrosComunicacao = new List<string>();
        /// <summary>
        /// Cleared by whichever routine is using the connection and set again on each of its exits.
        /// The timer tick skips a cycle while it is false, and VerificaPortaBLD polls until it
        /// becomes true.
        /// </summary>
        private static bool EnvioLiberado { get; set; }
            = true;

        /// <summary>
        /// A register slot kept per driver address. Valor stays null until a valid reply fills it
        /// with raw bytes. Escala is copied from the table and is not applied here.
        /// </summary>
        public class BLDParametrosRequisitar
        {
            public byte Registro { get; set; }
            public byte[] Valor { get; set; }
            public double Escala { get; set; }
        }

        /// <summary>
        /// One queued request. When Get is true a read frame is built; otherwise a write of Valor
        /// is built. Momento sets the send order and is moved 500 ms ahead after an exception.
        /// TimeoutResposta is the wait passed to ReceiveDataAsync.
        /// </summary>
        public class BLDComandoModel
        {
            public byte Endereco { get; set; }
            public ModbusParametrosModel Parametro { get; set; }
            public float Valor { get; set; }
            public bool Get { get; set; }
            public DateTime Momento { get; set; } = DateTime.Now;
            public bool Enviado { get; set; } = false;
            public bool ErroEnvio { get; set; } = false;
            public bool Respondido { get; set; } = false;
            public bool AguardaResposta { get; set; } = false;
            public int TimeoutResposta { get; set; } = 1000;
        }

        /// <summary>
        /// True only when the connection exists and is connected, at least one Bld device is
        /// mapped, and at least one DadosLeitura entry reports Iniciado.
        /// </summary>
        public static bool Iniciado
        {
            get
            {
                bool BLD300R_Sem_Erro = _ethernetService != null && _ethernetService.IsConnected && SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Bld);
                bool BLD300R_Sem_Erro_2 = DadosLeitura.Any(x => x.Iniciado);
                return BLD300R_Sem_Erro && BLD300R_Sem_Erro_2;
            }
        }

        private static AsyncTaskTimerModel tmrLoopComandos;

        /// <summary>
        /// Disposes any existing timer first, so calling this twice leaves only one loop running.
        /// </summary>
        public static void IniciarRotinas()
        {
            PararRotinas();

            tmrLoopComandos = new AsyncTaskTimerModel(
                "tmrLoopComandos",
                tmrLoopComandos_Tick,
                interval: 100,
                uiControl: null,
                timeout: 60000
            );
            tmrLoopComandos.Start();
        }

        public static void PararRotinas()
        {
            tmrLoopComandos?.Dispose();
        }

        /// <summary>
        /// Reads the IP from the current operation's device data. It drops the old connection and
        /// waits one second before opening a new one, then returns the result of ConnectAsync. The
        /// counter-triggered reconnect in EnviarComandoControle also calls this.
        /// </summary>
        public static async Task<bool> InicializarEthernetService()
        {
            string ipAddress = Variaveis.OperacaoEmAndamento.DispMvd.Dados.IP_Mov;
            int port = VariaveisPortas.Ethernet_TCP;

            _ethernetService?.Disconnect();

            await Task.Delay(1000);

            _ethernetService = new EthernetService(ipAddress, port);
            return await _ethernetService.ConnectAsync(1000);
        }

        /// <summary>
        /// Holds the send gate closed while detection runs, so no queued command interleaves with
        /// the request/response pairs below. Each failure exit reopens the gate itself.
        /// </summary>
        public static async Task<bool> VerificaPortaBLD()
        {
            // Polls every 100 ms until a running timer tick or another detection finishes with the
            // connection.
            while (!EnvioLiberado)
                await Task.Delay(100);

            EnvioLiberado = false;

            bool connect = await InicializarEthernetService();
            if (!connect)
            {
                Console.WriteLine("Falha ao inicializar o serviço Ethernet.");
                _ethernetService = null;
                EnvioLiberado = true;
                return false;
            }

            // A connection that is already reconnecting is not probed. The gate is reopened and
            // detection reports failure.
            if (_ethernetService._isReconnecting)
            {
                EnvioLiberado = true;
                return false;
            }

            // The extra CheckConnectionAsync probe runs only while drivers are not yet
            // initialised.
            if (!Iniciado && !await _ethernetService.CheckConnectionAsync())
            {
                Console.WriteLine("Falha ao conectar ao dispositivo via Ethernet.");
                EnvioLiberado = true;
                return false;
            }

            // The version register is the probe: any valid reply to it creates the address's
            // DadosLeitura entry.
            ModbusParametrosModel Parametro = Parametros.First(x => x.Chave == "Versao");

            // Pegar todos os ID's das UP's sem driver inicializado...
            List<string> Mod_IDs = new List<string>();

            // Only modules whose motor is not yet Inicializado are probed.
            foreach(ModuloMvdModel Modulo in Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Where(x => x.MovMotor.Inicializado == false))
            {
                // If reading the address throws, Addr stays 0, the error is logged, and the probe
                // is still sent to address 0.
                byte Addr = 0;
                try
                {
                    Addr = Modulo.MovMotor._EnderecoCAN_Tx;
                }
                catch
                {
                    RegisrarErrosComunicacao(Addr, "Erro ao definir endereço");
                }

                // Já inicializado skippa...
                if (DadosLeitura.Any(x => x.Endereco == Addr && x.Iniciado))
                    continue;

                // Sends directly rather than through the queue. The closed gate keeps the timer
                // from sending between this request and its reply.
                byte[] comando = ModbusService.ComandoGetParametro(Addr, Parametro);
                bool envioBemSucedido = await EnviarComando(_ethernetService, comando);

                if (!envioBemSucedido)
                {
                    Console.WriteLine($"Falha ao enviar dados para o dispositivo de endereço {Addr}.");
                    continue;
                }

                // Asks for 7 bytes, the length of a Modbus read reply for one register: address,
                // function, byte count, two data bytes and two CRC bytes.
                byte[] resposta = await _ethernetService.ReceiveDataAsync(7, 200);

                DecifrarResposta(resposta, Parametro, Addr);

                // A module counts as found only if its entry reports Iniciado after the reply is
                // decoded, not merely because a reply arrived.
                if (DadosLeitura.Any(x => x.Endereco == Addr && x.Iniciado))
                {
                    Mod_IDs.Add(Modulo.Modulo_ID);
                }
            }

            if (Mod_IDs.Any())
            {
                DefinirDispositivo(Mod_IDs);
            }

            EnvioLiberado = true;
            // The gate is reopened before returning, and the result is the overall Iniciado state
            // rather than whether this pass found anything.
            return Iniciado;
        }

        /// <summary>
        /// Logs each attempt using the frame's first byte as the address, together with a hex dump.
        /// Any exception is reported as a failed send instead of being rethrown.
        /// </summary>
        private static async Task<bool> EnviarComando(EthernetService ethernetService, byte[] comando)
        {
            try
            {
                bool sucesso = await ethernetService.SendDataAsync(comando);

                RegisrarComandosComunicacao(comando[0], "TX: " + sucesso + " - " + BitConverter.ToString(comando).Replace("-", " "));

                return sucesso;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao enviar comando: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends one queued command and, if it waits for a reply, decodes that reply. Callers run
        /// it inside the gate, one command at a time.
        /// </summary>
        public static async Task EnviarComandoControle(BLDComandoModel Comando)
        {
            try
            {
                byte[] comando = Comando.Get ? ModbusService.ComandoGetParametro(Comando.Endereco, Comando.Parametro) : ModbusService.ComandoSetParametro(Comando.Endereco, Comando.Parametro, Comando.Valor);

                // 19/10/2024 - 17:57 UTC-3 
                // Quando o programa 'Perdeu' a conexão, infinitos stackings de 'SendData' de parâmetros eram adicionados
                if (comando == null || comando.Length == 0) { Comando.ErroEnvio = true; Comando.Enviado = true; return; }
                // Enviado becomes true even when the send fails, so the next tick removes the
                // command and it is not retried.
                Comando.ErroEnvio = !await EnviarComando(_ethernetService, comando);
                Comando.Enviado = true;

                // The reply is read for every command, so a reply to a command that does not wait
                // for one is still read off the connection and then dropped.
                byte[] resposta = await _ethernetService.ReceiveDataAsync(7, Comando.TimeoutResposta);

                // Descartar resposta caso comando não aguarde resposta
                if (Comando.AguardaResposta)
                {
                    bool Respondido = DecifrarResposta(resposta, Comando.Parametro, Comando.Endereco);
                    Comando.Respondido = Respondido;

                    if (!Respondido)
                    {
                        RegisrarErrosComunicacao(Comando.Endereco, "Timeout ou erro ao receber resposta. " + 
                            $"GET={Comando.Get}, Parametro={Comando.Parametro.Chave}, Valor={Comando.Valor}");
                        // Only unanswered writes count toward a reconnect. Read timeouts are only
                        // logged.
                        if (!Comando.Get) {
                            ComandosNaoRespondidos++;
                        
                            // Example: with the counter at 24, one more failed write makes it 25.
                            // Since 25 > 24, it resets to 0 and the connection is rebuilt.
                            if (ComandosNaoRespondidos > ComandosNaoRespondidosMax) {
                                ComandosNaoRespondidos = 0;
                                await InicializarEthernetService();
                            }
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
                // On an exception the command stays queued and becomes due again 500 ms later.
                RegisrarErrosComunicacao(Comando.Endereco, "Erro ao enviar comando: " + ex.Message);
                Comando.Enviado = false;
                Comando.Momento = DateTime.Now.AddMilliseconds(500);
            }
        }

        /// <summary>
        /// The timer is started only when no Bld device is mapped yet, so the first successful
        /// detection starts it and later ones leave it running.
        /// </summary>
        private static void DefinirDispositivo(List<string> Mod_IDs)
        {
            if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Bld))
            {
                IniciarRotinas();
            }

            foreach (string Mod_ID in Mod_IDs)
            {
                // The IDs come from VerificaPortaBLD, which takes them from this same module list.
                ModuloMvdModel Modulo = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == Mod_ID);

                byte Addr = Modulo.MovMotor._EnderecoCAN_Tx;

                // Verifica se o driver ainda não foi configurado
                if (DadosLeitura.Any(x => x.Endereco == Addr && !x.Configurado))
                {
                    ConfigurarDriver(Addr);
                }

                // Verifica se o dispositivo já não foi mapeado
                if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Bld && x.Mod_ID == Mod_ID))
                {
                    BLD300RModel driver = DadosLeitura.FirstOrDefault(x => x.Endereco == Addr);

                    SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel
                    {
                        Dispositivo = T_Code.Bld,
                        Endereco = _ethernetService != null ? _ethernetService._ipAddress : "N/A",
                        Versao = driver.Versao.ToString(),
                        Mod_ID = Mod_ID
                    });
                }
            }
        }

        /// <summary>
        /// Queues six writes for the address: enable RS485 control, clear the alarm code, set the
        /// pole count, set the maximum RPM, set the ramp, and switch the motor off. The queue sorts
        /// by Momento, which is taken as each command is created. Because LINQ OrderBy is stable,
        /// they go out in this order.
        /// </summary>
        private static void ConfigurarDriver(byte Addr)
        {
            ModuloMvdModel Modulo = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.MovMotor._EnderecoCAN_Tx == Addr);

            // Habilita o RS485
            AdicionarComandoNaFila(new BLDComandoModel()
            {
                Endereco = Addr,
                AguardaResposta = true,
                TimeoutResposta = 200,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "ControleRS485"),
                Valor = 1
            });

            // Desliga o alarme do driver
            AdicionarComandoNaFila(new BLDComandoModel()
            {
                Endereco = Addr,
                AguardaResposta = true,
                TimeoutResposta = 200,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "AlarmeCode"),
                Valor = 0
            });

            // Define o número de polos
            AdicionarComandoNaFila(new BLDComandoModel()
            {
                Endereco = Addr,
                AguardaResposta = true,
                TimeoutResposta = 200,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "NumPolos"),
                Valor = Modulo.MovMotor.NumeroPolos
            });

            // Define o RPM
            AdicionarComandoNaFila(new BLDComandoModel()
            {
                Endereco = Addr,
                AguardaResposta = true,
                TimeoutResposta = 200,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "RPM_Max"),
                Valor = (int)Variaveis.OperacaoEmAndamento.DispMvd.Dados.RPM_Max_MotorBLDC
            });

            // Define a Rampa
            AdicionarComandoNaFila(new BLDComandoModel()
            {
                Endereco = Addr,
                AguardaResposta = true,
                TimeoutResposta = 200,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "Rampa"),
                Valor = Modulo.MovMotor.Rampa
            });

            // Desliga o motor
            AdicionarComandoNaFila(new BLDComandoModel()
            {
                Endereco = Addr,
                AguardaResposta = true,
                TimeoutResposta = 200,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "Enabled"),
                Valor = 0
            });

            // Configurado is set as soon as the writes are queued, not when the driver
            // acknowledges them, so failed writes are not queued again from here. First cannot
            // fail here because DefinirDispositivo calls this only when an entry exists.
            DadosLeitura.Where(x => x.Endereco == Addr).First().Configurado = true;
        }

        /// <summary>
        /// Returns true only for a reply with more than 3 bytes whose function byte is 3 or 6.
        /// Every reply is logged, including null, which is logged as empty.
        /// </summary>
        private static bool DecifrarResposta(byte[] resposta, ModbusParametrosModel Parametro, byte Addr)
        {
            try
            {
                RegisrarComandosComunicacao(Addr, "RX: - " + BitConverter.ToString(resposta ?? new byte[] { }).Replace("-", " "));

                // Comando que o dispositivo não respondeu
                if (resposta == null || resposta.Length == 0)
                    return false;

                BLD300RModel Instancia = DadosLeitura.FirstOrDefault(x => x.Endereco == Addr);

                // Verifica se é a primeira instância
                if (Instancia == null)
                {
                    // The new entry is seeded with a slot for the parameter being decoded, so the
                    // slot lookup below finds it.
                    Instancia = new BLD300RModel()
                    {
                        Endereco = Addr,
                        UltimoComandoRecebido = DateTime.MinValue,
                        parametros = new List<BLDParametrosRequisitar>()
                        {
                            new BLDParametrosRequisitar()
                            {
                                Registro = (byte)Parametro.Registro,
                                Escala = Parametro.Escala,
                                Valor = null
                            }
                        }
                    };
                    DadosLeitura.Add(Instancia);
                }

                // Verifica se a instância do parâmetro existe
                BLDParametrosRequisitar ParametroInstancia = Instancia.parametros.FirstOrDefault(x => x.Registro == Parametro.Registro);
                if (ParametroInstancia == null)
                {
                    ParametroInstancia = new BLDParametrosRequisitar()
                    {
                        Registro = (byte)Parametro.Registro,
                        Escala = Parametro.Escala,
                        Valor = null
                    };
                    Instancia.parametros.Add(ParametroInstancia);
                }

                // Verifica os próximos comandos
                if (resposta.Length > 3)
                {
                    // Read reply: byte 2 holds the data length. Example: 01 03 02 00 64 followed
                    // by two CRC bytes gives DataSize 2 and Data {00, 64}. Take stops at the array
                    // end, so a short reply just yields fewer bytes.
                    if (resposta[1] == 3)
                    {
                        int DataSize = (int)resposta[2];
                        byte[] Data = resposta.Skip(3).Take(DataSize).ToArray();

                        // This also overwrites the shared table entry, not only this address's
                        // slot.
                        Parametro.Valor = Data;
                        ParametroInstancia.Valor = Data;
                        Instancia.UltimoComandoRecebido = DateTime.Now;
                        return true;
                    }
                    else if (resposta[1] == 6)
                    {
                        // Write echo: bytes 4 and 5 carry the written value. Example: 01 06 00 56
                        // 03 E8 followed by two CRC bytes stores {03, E8}.
                        Parametro.Valor = resposta.Skip(4).Take(2).ToArray();
                        ParametroInstancia.Valor = resposta.Skip(4).Take(2).ToArray();
                        Instancia.UltimoComandoRecebido = DateTime.Now;
                        return true;
                    }
                }

                // Any other function byte, or a reply of 1 to 3 bytes, lands here and is logged as
                // invalid.
                RegisrarErrosComunicacao(Addr, "Resposta inválida. " + BitConverter.ToString(resposta));
                return false;
            }
            catch (Exception)
            {
                RegisrarErrosComunicacao(Addr, "Erro ao decifrar resposta. " + BitConverter.ToString(resposta));
                return false;
            }
        }

        public static void RegisrarErrosComunicacao(byte addr, string mensagem)
        {
            // Each line gets a millisecond timestamp, the address and the connection IP, so lines
            // from several drivers on one link can be told apart.
            mensagem = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff") + " - Endereço " + addr + " (" + (_ethernetService != null ? _ethernetService._ipAddress : "N/A") + "): " + mensagem + Environment.NewLine;
            ErrosComunicacao.Add(mensagem);
            VariaveisOperacao.RegistrarLogDispositivo(ErrosComunicacao, T_Code.Bld, "_err.txt", 50);
        }

        public static void RegisrarComandosComunicacao(byte addr, string mensagem)
        {
            mensagem = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff") + " - Endereço " + addr + " (" + (_ethernetService != null ? _ethernetService._ipAddress : "N/A") + "): " + mensagem + Environment.NewLine;
            ComandosComunicacao.Add(mensagem);
            VariaveisOperacao.RegistrarLogDispositivo(ComandosComunicacao, T_Code.Bld, "_log.txt", 1000);
        }

        /// <summary>
        /// Drains the queue once per cycle. It returns at once if another routine holds the gate.
        /// If the connection has dropped it tries to reconnect, and skips the cycle when that
        /// fails. Writes are sent first; then the due reads are sent oldest first, with pending
        /// writes flushed again after each read. A write added during a long read pass therefore
        /// waits for at most one read.
        /// </summary>
        private static async Task tmrLoopComandos_Tick()
        {
            if (!EnvioLiberado)
                return;

            // The gate is cleared before the try, so the early reconnect failure below must reopen
            // it itself; the finally only covers the work inside the try.
            EnvioLiberado = false;

            lock (FilaLock)
            {
                FilaComandos.RemoveAll(x => x.Enviado);
            }

            // Conexão perdida, tentar reconectar
            if (_ethernetService != null && !_ethernetService.IsConnected)
            {
                bool Conectado = await _ethernetService.ReconnectAsync();
                if (!Conectado)
                {
                    EnvioLiberado = true;
                    return;
                }
            }

            try
            {
                await ProcessarFilaPrioridade();

                // 27/10/2024 - 16:45 UTC-3
                // A requisição de parâmetros estava entrando em infinito quando não havia comunicação com os drivers. 
                // Alterado para enviar uma lista de parâmetros.
                List<BLDComandoModel> comandosParaEnviar;
                lock (FilaLock)
                {
                    // The reads are copied under the lock and sent outside it, because
                    // EnviarComandoControle awaits network I/O and a lock cannot be held across an
                    // await.
                    comandosParaEnviar = FilaComandos
                        .Where(x => !x.Enviado && x.Get)
                        .OrderBy(x => x.Momento)
                        .ToList();
                }
                foreach (BLDComandoModel Comando in comandosParaEnviar)
                {
                    await EnviarComandoControle(Comando);

                    await ProcessarFilaPrioridade();
                }
            }
            catch (Exception ex) 
            {
                RegisrarErrosComunicacao(0, "Erro ao processar fila de comandos. Erro=" + ex.Message);
            }
            finally
            {
                EnvioLiberado = true;
            }
        }

        /// <summary>
        /// A command is dropped if an unsent one with the same address, register and direction is
        /// already queued. The older command keeps its value, so a newer write value for the same
        /// register is lost while the first is pending.
        /// </summary>
        public static void AdicionarComandoNaFila(BLDComandoModel Comando)
        {
            lock (FilaLock)
            {
                // Evitar duplicação, caso o comando não é o mesmo deixa na fila
                if (!FilaComandos.Any(x => x.Endereco == Comando.Endereco && x.Parametro.Registro == Comando.Parametro.Registro && x.Get == Comando.Get && !x.Enviado))
                {
                    FilaComandos.Add(Comando);
                }
            }
        }

        private static async Task ProcessarFilaPrioridade()
        {
            // The first snapshot takes every unsent write, including those pushed ahead by a 500
            // ms retry delay. Later snapshots take only writes that are already due.
            List<BLDComandoModel> FilaPrioridade = new List<BLDComandoModel>();
            lock (FilaLock)
            {
                FilaPrioridade = FilaComandos
                    .Where(x => !x.Enviado && !x.Get)
                    .OrderBy(x => x.Momento)
                    .ToList();
            }
            // Keeps taking new snapshots until no unsent write that is due remains, which picks up
            // writes added while sending. A write whose frame comes out empty is marked sent with
            // an error.
            while (FilaPrioridade.Count > 0)
            {
                foreach (BLDComandoModel Comando in FilaPrioridade)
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
    }
}
