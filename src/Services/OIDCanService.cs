/*
 * Talks to motor drivers over CAN. It probes each motion module for a reply, sets up a driver the
 * first time it answers, keeps it alive with a toggling heartbeat and turns replies into readings.
 * Requests and commands are queued through CanManager.CanService with most-significant-byte-first
 * payloads. The single OidHandler, registered for every receive address, decodes each reply into
 * an OIDModel in the shared DadosLeitura list. VerificaDispositivoConectado must run first: only
 * modules that answer it reach DefinirDispositivo, which starts the heartbeat timer, configures
 * the driver and maps a Mov device, and DadosLeitura is the lock object for every list access
 * here.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using static LanveVio.Services.CanManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    public class OIDCanService
    {
        /// <summary>
        /// True only when all three hold: the CAN link is up, at least one Mov device has been
        /// mapped (DefinirDispositivo adds it) and some OIDModel reports Iniciado; the lock guards
        /// the DadosLeitura scan against the handler adding entries at the same time.
        /// </summary>
        public static bool Iniciado
        {
            get
            {
                lock (DadosLeitura)
                    return CanManager.CanService.IsConnected && SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Mov) && DadosLeitura.Any(x => x.Iniciado);
            }
        }
        public static int TaxaAmostragem
        {
            get
            {
                return 1000;
            }
        }

        /// <summary>
        /// One instance (_OidHandler) is registered for every motor receive address, so all replies
        /// funnel through ProcessarMensagem and are told apart only by their Tx/Rx pair.
        /// </summary>
        public class OidHandler : ICanMessageHandler
        {
            /// <summary>
            /// Creates the per-address entry the first time a motor answers. The lock keeps the
            /// handler thread from adding duplicates to DadosLeitura; discovery and configuration
            /// also take this lock when reading the list.
            /// </summary>
            private OIDModel ObterOuCriar(byte idTx, byte idRx)
            {
                lock (OIDCanService.DadosLeitura)
                {
                    var oid = OIDCanService.DadosLeitura.FirstOrDefault(x => x.EnderecoTx == idTx && x.EnderecoRx == idRx);
                    if (oid == null)
                    {
                        oid = new OIDModel
                        {
                            EnderecoTx = idTx,
                            EnderecoRx = idRx
                        };
                        OIDCanService.DadosLeitura.Add(oid);
                    }
                    return oid;
                }
            }

            /// <summary>
            /// Reads OIDCanService.Dispositivo when the instance is built; _OidHandler is
            /// initialized after Dispositivo in textual order, so it gets T_Code.Oid, and moving
            /// _OidHandler above Dispositivo would leave it with the default T_Code.
            /// </summary>
            public T_Code Dispositivo { get; set; } = OIDCanService.Dispositivo;

            /// <summary>
            /// Expects a frame of at least two bytes: byte 0 is the function code, byte 1 selects
            /// the parameter and the rest is the value, most significant byte first.
            /// </summary>
            public void ProcessarMensagem(CanMessage mensagem)
            {
                var comando = (OidFuncCode)mensagem.DataRx[0];
                OidParametros param = (OidParametros)mensagem.DataRx[1];
                byte[] dados = mensagem.DataRx.Skip(2).ToArray();

                // The whole tail is reversed so BitConverter can read from index 0; with more
                // bytes than a field needs, index 0 then holds the last bytes sent, e.g. wire
                // bytes 00 00 01 2C become 2C 01 00 00 and a 16-bit read yields 0x012C = 300.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(dados);

                // Done before the switch, so even a reply with an unknown parameter or a wrong
                // length creates the entry.
                OIDModel oid = ObterOuCriar(mensagem.IdTx, mensagem.IdRx);
                try
                {
                    // Length checks are per field: 32-bit fields need exactly 4 bytes and 16-bit
                    // fields at least 2; a frame failing its check changes no reading but still
                    // refreshes UltimoComandoRecebido below.
                    switch (param)
                    {
                        case OidParametros.CodErro:
                            if (dados.Length >= 2)
                            {
                                // Only the low byte of the 16-bit value becomes the error code,
                                // e.g. raw 0x0003 maps to CorrenteMaximaExcedida; a byte outside
                                // the enum is stored as a bare number.
                                short valorRaw = BitConverter.ToInt16(dados, 0);
                                oid.CodigoAlarme.valor = (OidCodigoErro)(byte)valorRaw;
                            }
                            break;
                        case OidParametros.VelocidadeAtual:
                            if (dados.Length == 4)
                                oid.ERPM.valor = BitConverter.ToInt32(dados, 0);
                            break;
                        case OidParametros.CicloTrabalho:
                            if (dados.Length >= 2)
                                oid.CicloTrabalho.valor = BitConverter.ToInt16(dados, 0) / 10.0;
                            break;
                        case OidParametros.Potencia:
                            if (dados.Length >= 2)
                                oid.Potencia.valor = BitConverter.ToInt16(dados, 0);
                            break;
                        case OidParametros.Tensao:
                            if (dados.Length >= 2)
                                oid.Tensao.valor = BitConverter.ToInt16(dados, 0);
                            break;
                        case OidParametros.CorrenteMotor:
                            if (dados.Length >= 2)
                                oid.CorrenteMotor.valor = BitConverter.ToInt16(dados, 0) / 100.0;
                            break;
                        case OidParametros.CorrenteBarramento:
                            if (dados.Length >= 2)
                                oid.CorrenteBarramento.valor = BitConverter.ToInt16(dados, 0) / 100.0;
                            break;
                        case OidParametros.Temperatura:
                            if (dados.Length >= 2)
                                oid.Temperatura.valor = BitConverter.ToInt16(dados, 0);
                            break;
                        case OidParametros.PosicaoAbsoluta:
                            if (dados.Length == 4)
                                oid.PosicaoAbsoluta = BitConverter.ToInt32(dados, 0) / 100.0;
                            break;
                        case OidParametros.PosicaoRelativa:
                            if (dados.Length == 4)
                                oid.PosicaoRelativa = BitConverter.ToInt32(dados, 0) / 100.0;
                            break;
                        case OidParametros.ModoCodificador:
                            if (dados.Length >= 2)
                                oid.ModoCodificador = BitConverter.ToInt16(dados, 0);
                            break;
                        case OidParametros.ErroLerCache:
                            if (dados.Length >= 2)
                                oid.ErroHistorico = BitConverter.ToInt16(dados, 0);
                            break;
                        case OidParametros.IO_Status:
                            if (dados.Length >= 2)
                                oid.IO_Status = BitConverter.ToUInt16(dados, 0);
                            break;
                    }
                    // Set for every reply that reaches this point, whatever the parameter;
                    // VerificaDispositivoConectado treats any timestamp newer than its start as
                    // proof the motor answered.
                    oid.UltimoComandoRecebido = DateTime.Now;
                }
                catch (Exception ex)
                {
                    // A decode exception is only logged, and the timestamp above is then left
                    // unchanged, so that reply does not count as an answer.
                    Console.WriteLine($"[OID] Erro ao interpretar resposta CAN ({param}): {ex.Message}");
                }
            }

            /// <summary>
            /// Values stored in CodigoAlarme, taken from the low byte of a CodErro reply.
            /// </summary>
            public enum OidCodigoErro : byte
            {
                NenhumErro = 0,
                Sobretensao = 1,
                Subtensao = 2,
                CorrenteMaximaExcedida = 3,
                TemperaturaMOS = 4,
                SubtensaoMCU = 5,
                Watchdog = 6,
                ErroSPI = 7,
                FlashDanificado = 8,
                DeslocamentoSensorU = 9,
                DeslocamentoSensorV = 10,
                DeslocamentoSensorW = 11,
                DesequilibrioTrifasico = 12,
                MotorFlashCorrompido = 13,
                AplicacaoFlashCorrompida = 14,
                PulsacaoCANOPEN = 15,
                Parado = 16,
                Parar = 17,
                ForaDeTolerancia = 18,
                SinalZNaoEncontrado = 19
            }
            /// <summary>
            /// Sent as the function-code byte of each outgoing frame; Consulta marks a read
            /// request, and ComandoControle encodes only some of the others.
            /// </summary>
            public enum OidFuncCode : byte
            {
                Heartbeat = 0,
                ComandoCorrente = 1,
                ComandoVelocidade = 2,
                ComandoCicloTrabalho = 3,
                ComandoPosicaoAbsoluta = 4,
                ComandoIncrementoPosicaoRelativaAnterior = 5,
                ComandoIncrementoPosicaoRelativaAtual = 6,
                ComandoPosicaoAtual = 7,
                ComandoCorrenteFreio = 8,
                ComandoCorrenteFreioMao = 9,
                AjusteAceleracaoVelocidade = 10,
                AjusteVelocidadeMaxima = 11,
                AjusteAceleracaoeMaxima = 12,
                AjusteDesaceleracaoeMaxima = 13,
                AlterarTabelaConfiguracao = 14,
                Consulta = 15,
                AjusteDesaceleracaoVelocidade = 16,
                ComandoRetornarZero = 17,
                ComandoCancelarRetornoZero = 18,
                ConsultaStatusRetornoZero = 19,
                AjusteCorrenteMaxima = 20,
                AjusteAceleracaoSubidaTorque = 21,
                AjusteRampaTorque = 22
            }
            /// <summary>
            /// The parameter byte of a Consulta request, read back from byte 1 of the reply to
            /// choose how the value is decoded.
            /// </summary>
            public enum OidParametros : byte
            {
                CodErro = 0,
                VelocidadeAtual = 1,
                CicloTrabalho = 2,
                Potencia = 3,
                Tensao = 4,
                CorrenteMotor = 5,
                CorrenteBarramento = 6,
                Temperatura = 7,
                PosicaoAbsoluta = 8,
                PosicaoRelativa = 9,
                ModoCodificador = 10,
                ErroLerCache = 11,
                IO_Status = 12
            }
        }
        public static List<OIDModel> DadosLeitura = new List<OIDModel>(); //Variaveis de OIDModel passivas, atualizadas pela leitura dos dados CAN via OidHandler
        private static T_Code Dispositivo { get; set; } = T_Code.Oid;
        private static OidHandler _OidHandler { get; set; } = new OidHandler(); //Instancia unica do handler para acessar dados dos OIDs individualmente
        private static AsyncTaskTimerModel tmrHeartbeat; //Timer para atualizar heartbeats de dispositivos do tipo MOV

        /// <summary>
        /// Probes each module whose motor is not yet Inicializado, one at a time: registers the
        /// handler for its receive address, queries its error code and waits for any reply stamped
        /// after the query. Returns false at once when CAN is down or no motion device is loaded,
        /// and also when every module is already initialized, since nothing is then probed.
        /// </summary>
        public static async Task<bool> VerificaDispositivoConectado()
        {
            if (!CanManager.CanService.IsConnected)
                return false;

            if (Variaveis.OperacaoEmAndamento.DispMvd == null)
                return false;

            List<string> Mod_IDs = new List<string>();

            foreach (var Mod in Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Where(x => x.MovMotor.Inicializado == false))
            {
                CanManager.CanService.RegistrarHandler(Mod.MovMotor._EnderecoCAN_Rx, _OidHandler);
                RequisitarDado(Mod.MovMotor._EnderecoCAN_Tx, Mod.MovMotor._EnderecoCAN_Rx, OidHandler.OidParametros.CodErro);

                DateTime Inicio = DateTime.Now;
                // The decision rests on the locked re-check that follows, not on this wait;
                // modules wait in turn, so the total delay grows with the number of silent
                // modules.
                await FuncoesGlobais.AguardarCondicaoAsync(() => { lock (DadosLeitura) return DadosLeitura.Any(x => x.EnderecoRx == Mod.MovMotor._EnderecoCAN_Rx && x.UltimoComandoRecebido > Inicio); }, 500, 50);

                bool respondeu;
                lock (DadosLeitura)
                    respondeu = DadosLeitura.Any(x => x.EnderecoRx == Mod.MovMotor._EnderecoCAN_Rx && x.UltimoComandoRecebido > Inicio);
                if (respondeu)
                {
                    Mod_IDs.Add(Mod.Modulo_ID);
                }
            }

            if (Mod_IDs.Any())
            {
                DefinirDispositivo(Mod_IDs);
            }

            return Mod_IDs.Any();
        }
        /// <summary>
        /// Ensures the heartbeat timer is running, sends the one-time driver setup where the entry
        /// is not yet Configurado, and records each answering module as a mapped Mov device on the
        /// CAN port.
        /// </summary>
        private static void DefinirDispositivo(List<string> Mod_IDs)
        {
            // A stopped timer is disposed and replaced rather than restarted; a running one is
            // left alone so repeated probes do not stack timers.
            if (tmrHeartbeat == null || !(tmrHeartbeat?.IsRunning ?? false))
            {
                tmrHeartbeat?.Dispose();
                tmrHeartbeat = new AsyncTaskTimerModel("tmrOidHeartbeat", async () => await tmrHeartbeat_Tick(), 500);
                tmrHeartbeat.Start();
            }

            foreach (var Mod_ID in Mod_IDs)
            {
                // The IDs come from this same module list, so the lookup finds a match.
                MovimentacaoModel Modulo = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == Mod_ID).MovMotor;

                bool naoConfigurado;
                // Entries are matched here by transmit address only, whereas ObterOuCriar keys on
                // both addresses.
                lock (DadosLeitura)
                    naoConfigurado = DadosLeitura.Any(x => x.EnderecoTx == Modulo._EnderecoCAN_Tx && !x.Configurado);
                if (naoConfigurado)//Caso esse dispositivo nao tenha sido configurado (Primeiro Dispositivo tipo Mov):
                {
                    ConfigurarDriver(Modulo); //Requisita configuracoes basicas do driver
                }

                // Keeps a module from being mapped twice; the entry is added only when a reply has
                // created its OIDModel, and this mapping satisfies Iniciado's second condition.
                if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Mov && x.Mod_ID == Mod_ID))//Caso este dispositivo ainda nao tenha sido mapeado
                {
                    OIDModel OidMov;
                    lock (DadosLeitura)
                        OidMov = DadosLeitura.FirstOrDefault(x => x.EnderecoTx == Modulo._EnderecoCAN_Tx);

                    if (OidMov != null)
                    {
                        SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel
                        {
                            Dispositivo = T_Code.Mov,
                            Endereco = CanManager.CanService._portName,
                            Versao = "1.0",
                            Mod_ID = Mod_ID
                        });
                    }
                }
            }
        }

        /// <summary>
        /// get defaults to true, so RequisitarDado queues read requests with it set while
        /// ComandoControle passes false.
        /// </summary>
        private static void EnviarComando(T_Code Dispositivo, byte idTx, byte idRx, byte funcCode, byte[] payload = null, bool get = true)
        {
            CanManager.CanService.AdicionarMensagemNaFila(Dispositivo, idTx, idRx, funcCode, funcCode, payload, get);
        }
        /// <summary>
        /// The reply is decoded later by OidHandler, so the caller reads the value from
        /// DadosLeitura afterwards.
        /// </summary>
        public static void RequisitarDado(byte idTx, byte idRx, OidHandler.OidParametros dado)
        {
            EnviarComando(Dispositivo, idTx, idRx, (byte)OidHandler.OidFuncCode.Consulta, new byte[] { (byte)dado });
        }
        /// <summary>
        /// Scales the setpoint to the driver's integer unit, packs it most-significant byte first
        /// and queues it; function codes without a case are only logged and nothing is sent.
        /// </summary>
        public static void ComandoControle(byte idTx, byte idRx, OidHandler.OidFuncCode funcCode, double setPoint)
        {
            byte[] payload = null;
            switch (funcCode)
            {
                case OidHandler.OidFuncCode.ComandoCorrente:
                case OidHandler.OidFuncCode.ComandoCorrenteFreio:
                case OidHandler.OidFuncCode.AjusteCorrenteMaxima:
                    // Hundredths in a 16-bit field: 3 becomes 300 (bytes 01 2C), so only setpoints
                    // from -327.68 to 327.67 fit.
                    short corrente = (short)(setPoint * 100);
                    payload = BitConverter.GetBytes(corrente).Reverse().ToArray();
                    break;

                case OidHandler.OidFuncCode.ComandoVelocidade:
                    // Multiplies by the pole count: a setpoint of 100 with 14 poles sends 1400.
                    int erpm = (int)(setPoint * VariaveisEquipamento.NumeroPolosMotor);
                    payload = BitConverter.GetBytes(erpm).Reverse().ToArray();
                    break;

                case OidHandler.OidFuncCode.ComandoCicloTrabalho:
                    // Clamped to ±100 and sent in tenths: 150 becomes 1000, -20 becomes -200.
                    short duty = (short)(Math.Max(-100, Math.Min(setPoint, 100)) * 10);
                    payload = BitConverter.GetBytes(duty).Reverse().ToArray();
                    break;

                case OidHandler.OidFuncCode.AjusteAceleracaoVelocidade:
                case OidHandler.OidFuncCode.AjusteDesaceleracaoVelocidade:
                    // A zero or negative rate becomes 1 so the division below cannot be by zero.
                    if (setPoint <= 0)
                        setPoint = 1;
                    double erpmMax = VariaveisEquipamento.RPM_Max_Roda * VariaveisEquipamento.RelacaoRPM * VariaveisEquipamento.NumeroPolosMotor; // Valor máximo de ERPM
                    // Example: erpmMax 30000 and setPoint 1500 give 20.
                    int tempoRampa = (int)(erpmMax / setPoint); // Tempo calculado em ms
                    payload = BitConverter.GetBytes(tempoRampa).Reverse().ToArray();
                    break;

                case OidHandler.OidFuncCode.Heartbeat:
                    // One raw byte; the heartbeat tick alternates 0 and 1.
                    payload = new byte[] { (byte)setPoint };
                    break;

                default:
                    Console.WriteLine($"[OID] Comando nao mapeado: {funcCode}");
                    break;
            }

            if (payload == null) return;

            EnviarComando(Dispositivo, idTx, idRx, (byte)funcCode, payload, false);
        }
        /// <summary>
        /// Queues five setup commands in fixed order, then marks the first entry with this transmit
        /// address as Configurado; the flag is set as soon as the commands are queued, without
        /// waiting for the driver to confirm them.
        /// </summary>
        private static void ConfigurarDriver(MovimentacaoModel Modulo)//Utilizado uma vez no primeiro heartbeat para configurar o driver
        {
            byte addrTx = Modulo._EnderecoCAN_Tx;
            byte addrRx = Modulo._EnderecoCAN_Rx;

            // Ajusta parâmetros iniciais do driver
            ComandoControle(addrTx, addrRx, OidHandler.OidFuncCode.ComandoCorrenteFreio, 3); // Corrente de frenagem
            ComandoControle(addrTx, addrRx, OidHandler.OidFuncCode.ComandoVelocidade, 0); // Velocidade zero inicial
            ComandoControle(addrTx, addrRx, OidHandler.OidFuncCode.AjusteCorrenteMaxima, Modulo.CorrenteTorqueMaximo);  // Corrente máxima
            ComandoControle(addrTx, addrRx, OidHandler.OidFuncCode.AjusteAceleracaoVelocidade, Modulo.Rampa);   // Aceleração em eRPM/s
            ComandoControle(addrTx, addrRx, OidHandler.OidFuncCode.AjusteDesaceleracaoVelocidade, Modulo.Rampa);// Desaceleração em eRPM/s

            OIDModel Oid;
            lock (DadosLeitura)
                Oid = DadosLeitura.Where(x => x.EnderecoTx == addrTx).First();
            Oid.Configurado = true;
        }
        /// <summary>
        /// Flips each initialized module's heartbeat between 0 and 1 and sends it, storing the new
        /// value so the next tick sends the other; modules not marked Inicializado get none.
        /// </summary>
        private static async Task tmrHeartbeat_Tick()
        {
            // A tick that fires with no motion device loaded returns without sending anything.
            var modulos = Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos;
            if (modulos == null)
                return;

            foreach (var Mod in modulos)
            {
                if (Mod.MovMotor.Inicializado)
                {
                    int novoValor = Mod.MovMotor.heartBeatValue == 0 ? 1 : 0;
                    ComandoControle(Mod.MovMotor._EnderecoCAN_Tx, Mod.MovMotor._EnderecoCAN_Rx, OidHandler.OidFuncCode.Heartbeat, novoValor);
                    Mod.MovMotor.heartBeatValue = novoValor;
                }
            }
        }
    }
}
