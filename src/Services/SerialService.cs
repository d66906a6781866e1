using System.IO.Ports;

using LanveVio.Forms;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Services.Operadores;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LanveVio.Services
{
    public class SerialService
    {
        public static int InteraloVerificacao = 5000;

        // Delimitadores de uma linha
        public static readonly string BeginLine = "@";

        public static readonly string BreakLine = "&";

        public static readonly string EndLine = "$";

        // Delimitadores de um parâmetro
        public static readonly string BeginSensor = "#";

        // Delimitadores de uma mensagem
        public static readonly string SplitMessage = ";";

        // Delimitadores de uma parâmetros do pacote
        public static readonly string SplitParams = ",";

        // Delimitadores de uma parametros da mensagem
        public static readonly string SplitConfig = "*";

        public static readonly string SplitSubParams = "~";

        public static List<T_Code> DispositivosMotores = new List<T_Code>()
        {
            T_Code.Mov,
            T_Code.Dir
        };

        public static List<T_Code> DispositivosConexaoInicial = new List<T_Code>()
        {
            T_Code.Mvd,
            T_Code.Atu,
            T_Code.Sen
        };

        public static List<T_Code> DispositivosProprios = new List<T_Code>()
        {
            T_Code.Atu,
            T_Code.Sen
        };

        public static List<T_Code> DispositivosModbus = new List<T_Code>()
        {
            T_Code.Pzm,
            T_Code.Wit,
            T_Code.A05
        };

        public static List<T_Code> DispositivosCan = new List<T_Code>()
        {
            T_Code.Mov,
            T_Code.Oid,
            T_Code.Dir,
            T_Code.Mks,
            T_Code.Sen,
            T_Code.Atu
        };

        public static List<T_Code> DispositivosMultiplos = new List<T_Code>()
        {
            T_Code.Bld,
            T_Code.Mks,
            T_Code.Mvd,
            T_Code.Oid,
            T_Code.Mov,
            T_Code.Dir
        };

        public static List<DispositivoDetalhesModel> DispositivosMapeados = new List<DispositivoDetalhesModel>();

        private static bool VarreduraEmAndamento = false;

        public static bool EnviarDadosPortaSerial(SerialPort _porta, string Dados, bool DebugMode = false, int timeout = 2000)
        {
            bool Debugar_System = false;

            if (Debugar_System)
            {
                DebugMode = true;
            }

            if (_porta == null)
            {
                Console.WriteLine("A porta serial não está definida.");

                return false;
            }

            if (!_porta.IsOpen)
            {
                Console.WriteLine("A porta serial não está aberta.");

                return false;
            }

            try
            {
                _porta.WriteTimeout = timeout;

                if (string.IsNullOrEmpty(Dados))
                {
                    if (DebugMode)
                        Console.WriteLine("Nenhum dado para enviar.");

                    return false;
                }

                _porta.Write(Dados);

                if (DebugMode)
                    Console.WriteLine("Dados enviados com sucesso.");

                return true;
            }
            catch (TimeoutException)
            {
                if (DebugMode)
                    Console.WriteLine("Erro: Timeout ao tentar enviar dados.");

                return false;
            }
            catch (InvalidOperationException ex)
            {
                if (DebugMode)
                    Console.WriteLine($"Erro: A porta serial não está aberta ou houve uma falha na operação. {ex.Message}");

                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                if (DebugMode)
                    Console.WriteLine($"Erro: Acesso negado à porta serial. {ex.Message}");

                return false;
            }
            catch (Exception ex)
            {
                if (DebugMode)
                    Console.WriteLine($"Erro inesperado: {ex.Message}");

                return false;
            }
        }

        public static bool EnviarDadosPortaSerial(SerialPort _porta, byte[] Dados, int inicio, int comprimento, bool DebugMode = false)
        {
            bool Debugar_System = false;

            if (Debugar_System)
            {
                DebugMode = true;
            }

            if (_porta == null)
            {
                Console.WriteLine("A porta serial não está definida.");

                return false;
            }

            if (!_porta.IsOpen)
            {
                Console.WriteLine("A porta serial não está aberta.");

                return false;
            }

            try
            {
                _porta.WriteTimeout = (int)TimeSpan.FromSeconds(2).TotalMilliseconds;

                if (Dados == null || Dados.Length == 0)
                {
                    if (DebugMode)
                        Console.WriteLine("Nenhum dado para enviar.");

                    return false;
                }

                _porta.Write(Dados, inicio, comprimento);

                if (DebugMode)
                    Console.WriteLine("Dados enviados com sucesso.");

                return true;
            }
            catch (TimeoutException)
            {
                if (DebugMode)
                    Console.WriteLine("Erro: Timeout ao tentar enviar dados.");

                return false;
            }
            catch (InvalidOperationException ex)
            {
                if (DebugMode)
                    Console.WriteLine($"Erro: A porta serial não está aberta ou houve uma falha na operação. {ex.Message}");

                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                if (DebugMode)
                    Console.WriteLine($"Erro: Acesso negado à porta serial. {ex.Message}");

                return false;
            }
            catch (Exception ex)
            {
                if (DebugMode)
                    Console.WriteLine($"Erro inesperado: {ex.Message}");

                return false;
            }
        }

        /// <summary>
        /// Realiza uma varredura de todas as portas COM disponíveis para identificar dispositivos conectados.
        /// 
        /// Objetivo:
        /// Varre as portas COM ainda não mapeadas no sistema e verifica se há dispositivos conhecidos conectados a elas.
        /// 
        /// Como funciona:
        /// 1. Obtém a lista de portas COM disponíveis no sistema.
        /// 2. Para cada porta não mapeada, procura dispositivos específicos (LoRa, GPS, sensores Modbus, adaptador do barramento CAN).
        /// 3. Fora do modo monitor, procura dispositivos USB, no barramento CAN e nos conversores RS-485/TCP, remove dispositivos cujas portas
        ///    deixaram de existir e atualiza as câmeras mapeadas.
        /// 4. Atualiza a lista de dispositivos conectados e inicia os serviços necessários.
        /// 
        /// Parâmetros:
        /// - Nenhum parâmetro é necessário para a execução do método.
        /// 
        /// Observações:
        /// - O método utiliza variáveis estáticas como "Variaveis.DispositivosConectados" e "DispositivosConexaoInicial".
        /// - Certifique-se de que as portas COM estão acessíveis e a configuração de baud rate está correta.
        /// - Caso ocorra algum erro, a mensagem é escrita no console e a varredura é encerrada.
        /// 
        /// Dependências:
        /// - SerialPort: classe para manipular portas COM.
        /// - Variaveis.DispositivosConectados: lista de dispositivos atualmente conectados.
        /// - DispositivosConexaoInicial: lista de dispositivos esperados na varredura inicial.
        /// - AtualizarDispositivos: atualiza a lista global de dispositivos e inicia os serviços necessários.
        /// 
        /// Exemplos de dispositivos suportados:
        /// - Dispositivo LoRa (LRA)
        /// - Dispositivo GPS
        /// - Sensores Modbus (PZEM, WT901C, A05)
        /// - Dispositivos no barramento CAN (SEN, ATU, MKS, OID)
        /// - Câmeras, Kinect e joystick
        /// 
        /// Criado em: 12/12/2023
        /// </summary>
        public static async Task RealizarVarreduraPortasUSB()
        {
            // The flag is read and set without a lock, so it guards against overlapping calls from
            // the same timer loop, not against two threads entering at once. The scan is also
            // skipped while the application is closing.
            if (VarreduraEmAndamento || Variaveis.Fechando)
            {
                return; // Evita varreduras simultâneas
            }

            VarreduraEmAndamento = true;

            try
            {
                // A snapshot is taken so the removal step below compares against the devices
                // mapped when this scan started, even though the live list is edited during the
                // scan.
                var dispositivosMapeados = DispositivosMapeados.ToList();

                var Portas = SerialPort.GetPortNames();

                // Only ports no mapped device already owns are probed, so a port in use by a known
                // device is never reopened here.
                var PortasNaoMapeadas = Portas.Where(x => !dispositivosMapeados.Select(y => y.Endereco).Contains(x)).ToList();

                var PortasSemResposta = new List<string>();

                for (int i = 0; i < PortasNaoMapeadas.Count(); i++)
                {
                    var PortaCom = PortasNaoMapeadas[i].ToString();

                    AtualizarConsole($"Procurando dispositivos conectados à porta {PortaCom}...");

                    SerialPort _Porta = new SerialPort
                    {
                        PortName = PortaCom,

                        BaudRate = 115200
                    };

                    // The probes run in a fixed order: LoRa only in monitor mode, then GPS, then
                    // the Modbus sensors, then the CAN adapter. A port claimed by one probe skips
                    // the rest through continue, so one port never gets two services.
                    if (!LoRaBaseService.Iniciado && Variaveis.IsAgroMonitor)
                    {
                        bool LoRa = await ProcurarDispositivoLoRa(_Porta);

                        if (LoRa)
                        {
                            _Porta.Close();

                            continue;
                        }
                    }

                    if (!GPSService.Iniciado)
                    {
                        bool GPSEncontrado = await ProcurarDispositivoGPS(_Porta);

                        if (GPSEncontrado)
                        {
                            _Porta.Close();

                            continue;
                        }
                    }

                    if (await ProcurarDispositivosModbus(_Porta))
                    {
                        continue;
                    }

                    // Unlike the probes above, a found CAN adapter does not skip to the next port,
                    // but the loop has no later probe, so the effect is the same.
                    if (CanManager.UseCanSerial && !CanManager.CanService.Iniciado)
                    {
                        AtualizarConsole($"{PortaCom} - Procurando dispositivos no barramento CAN");

                        var dispositivoCan = await ProcurarDispositivosCAN(_Porta);

                        if (dispositivoCan)
                        {
                            _Porta.Close();

                            AtualizarConsole($"Barramento CAN encontrado");
                        }
                    }
                }

                // In monitor mode the scan stops after the port probes. USB devices, the CAN bus
                // search, removal of vanished ports and the camera refresh all run only on the
                // machine side.
                if (Variaveis.IsAgroMonitor)
                {
                    return;
                }

                ProcurarDispositivosUSB();

                // Called with no port, so the CAN service starts with whatever port it already
                // holds. Modules are searched again on every scan.
                await ProcurarDispositivosCAN();

                await ProcurarMotoresEthernet();

                // Only COM-type entries whose port name no longer appears in the system list are
                // dropped. Entries of other connection types are left to the camera logic below.
                var DispositivosRemovidos = dispositivosMapeados.Where(x => x.Tipo == TipoConexao.PortaCOM && !Portas.Contains(x.Endereco)).ToList();

                foreach (var Dispositivo in DispositivosRemovidos)
                {
                    DispositivosMapeados.Remove(Dispositivo);
                }

                // Atualiza a lista de dispositivos mapeados

                var cameras = CameraWorkerService.GetListaCameras().Where(x => x.Index > -1).ToList();

                foreach (var cam in cameras)
                {
                    // A camera is added only once per device code. The address is set to the fixed
                    // text "USB", and the connection type is left to the model.
                    if (!DispositivosMapeados.Any(x => x.Dispositivo == cam.Dispositivo))
                    {
                        DispositivosMapeados.Add(new DispositivoDetalhesModel
                        {
                            Dispositivo = cam.Dispositivo,

                            Endereco = "USB",

                            Versao = cam.Version
                        }
                        );
                    }

                    // The camera also takes the Sen module's place of its kind that has no camera
                    // yet (the path camera, or the next ground camera), so the run's logs find its
                    // data under its Id.
                    var sen = Variaveis.OperacaoEmAndamento?.DispSen?.Dados;
                    var lugar = sen == null || sen.CamerasSolo.Append(sen.CameraCaminho).Any(x => x.Id == cam.Id) ? null
                        : cam.Dispositivo == T_Code.Snr ? new[] { sen.CameraCaminho }.FirstOrDefault(x => string.IsNullOrEmpty(x.Id))
                        : cam.Dispositivo == T_Code.Cam ? sen.CamerasSolo.FirstOrDefault(x => string.IsNullOrEmpty(x.Id)) : null;
                    if (lugar != null)
                    {
                        lugar.Id = cam.Id;
                        lugar.Name = cam.Name;
                        lugar.Dispositivo = cam.Dispositivo;
                    }
                }

                // The list is copied with ToList so entries can be removed from
                // DispositivosMapeados while iterating over it.
                foreach (var cam in DispositivosMapeados.Where(x => x.Tipo == TipoConexao.USB).ToList())
                {
                    if (!cameras.Any(x => x.Dispositivo == cam.Dispositivo))
                    {
                        DispositivosMapeados.Remove(cam);
                    }
                }

                AtualizarDispositivos();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao realizar varredura de portas: " + ex.Message);
            }
            finally
            {
                // Runs even after an error or the early return in monitor mode, so the next timer
                // tick can scan again. The routine checks start as fire-and-forget tasks.
                VarreduraEmAndamento = false; // Libera o bloqueio para a próxima varredura

                // Realiza verificações de rotina

                RealizarVerificacaoDeRotina();

                AtualizarConsole($"Iteração finalizada, aguardando a próxima...");
            }
        }

        /// <summary>
        /// Starts two independent background tasks and does not wait for them. A failure in one is
        /// logged and does not stop the other, and neither delays the scan's return.
        /// </summary>
        private static void RealizarVerificacaoDeRotina()
        {
            Task.Run(async () =>
            {
                await FuncoesGlobais.SafeExecuteAsync(async () =>
                {
                    try
                    {
                        await VersionamentoService.AtualizarArquivoVersionamento(false);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Erro ao atualizar arquivo de versionamento: " + ex.Message);
                    }
                });
            });

            Task.Run(async () =>
            {
                await FuncoesGlobais.SafeExecuteAsync(async () =>
                {
                    try
                    {
                        await SyncDataService.SincronizarArquivosComServidor();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Erro ao sincronizar arquivos com o servidor: " + ex.Message);
                    }
                });
            });
        }

        /// <summary>
        /// Returns an empty string on timeout or error, so callers cannot tell a silent port from a
        /// failure. The ReadLine uses the same timeout on the port, and on a timeout this waits for
        /// it to end, so it never takes a line meant for a later reader.
        /// </summary>
        public static string ReadLineWithTimeout(SerialPort porta, int timeout)
        {
            using (var cts = new System.Threading.CancellationTokenSource())
            {
                try
                {
                    // Executa a leitura em uma Task
                    var task = System.Threading.Tasks.Task.Run(() =>
                    {
                        if (porta.IsOpen)
                        {
                            int timeoutAnterior = porta.ReadTimeout;
                            porta.ReadTimeout = timeout;
                            try
                            {
                                return porta.ReadLine();
                            }
                            finally
                            {
                                porta.ReadTimeout = timeoutAnterior;
                            }
                        }
                        else
                            throw new System.IO.IOException("A porta serial não está aberta.");
                    }, cts.Token);

                    // Aguarda até o timeout ou a conclusão da Task
                    if (task.Wait(timeout))
                    {
                        return task.Result;
                    }
                    else
                    {
                        // Cancela a task se o timeout for atingido
                        cts.Cancel();
                        try
                        {
                            task.Wait();
                        }
                        catch (AggregateException)
                        {
                            return "";
                        }
                        return task.Result;
                    }
                }
                catch (System.IO.IOException ioEx)
                {
                    Console.WriteLine($"Erro de I/O: {ioEx.Message}");

                    return "";
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Erro: {ex.Message}");

                    return "";
                }
            }
        }

        /// <summary>
        /// A service is created only for codes in DispositivosConexaoInicial that have no connected
        /// entry yet, so repeated calls never duplicate a service.
        /// </summary>
        public static void AtualizarDispositivos()
        {
            // Verifica se a lista de dispositivos conectados está vazia antes de realizar a varredura
            bool isListaVazia = !Variaveis.DispositivosConectados.Any();
            
            DispositivosConexaoInicial.ForEach(Dispositivo =>
            {
                // Verifica se o dispositivo já está na lista de dispositivos conectados

                var JaConectado = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == Dispositivo);

                if (JaConectado == null)
                {
                    // The description lists the Mod_ID of every mapped entry with this device
                    // code, for example "Descrição: 1, 2". With no mapped entries it ends empty.
                    JaConectado = DispositivosServiceFactory.CreateDispositivoService(Dispositivo, "Nome: " + Enum.GetName(typeof(T_Code), Dispositivo), "Descrição: " + string.Join(", ", DispositivosMapeados.Where(x => x.Dispositivo == Dispositivo).Select(x => x.Mod_ID).ToArray()));

                    JaConectado.CarregarParametrosModulos();

                    Variaveis.DispositivosConectados.Add(JaConectado);

                    JaConectado.Dados.IniciarRegistrador();
                }
            });

            // Se era o primeiro dispositivo conectado, carregar os parâmetros de operação padrão
            if (isListaVazia)
            {
                OperacaoModel.CarregarParametrosOperacaoPadrao(ModoOperacao.Manual);
            }
        }

        /// <summary>
        /// A null port makes the adapter start with its existing setting. The return value reports
        /// only whether the adapter itself started, not whether any module answered.
        /// </summary>
        private static async Task<bool> ProcurarDispositivosCAN(SerialPort Porta = null)
        {
            if (!CanManager.CanService.Inicializar(Porta))
            {
                AtualizarConsole($"Adaptador {CanManager.CanService._portName} não conectado!");

                return false;
            }

            if (Variaveis.OperacaoEmAndamento.DispSen != null && !Variaveis.OperacaoEmAndamento.DispSen.Dados.Conectado)
            {
                AtualizarConsole($"{CanManager.CanService._portName} - Procurando dispositivo SEN");

                var encontrado = await Variaveis.OperacaoEmAndamento.DispSen.Dados.VerificaDispositivoConectado();

                if (encontrado)
                    AtualizarConsole("Dispositivo SEN encontrado");
            }

            if (Variaveis.OperacaoEmAndamento.DispAtu != null && !Variaveis.OperacaoEmAndamento.DispAtu.Dados.ConexaoAtiva)
            {
                AtualizarConsole($"{CanManager.CanService._portName} - Procurando dispositivo ATU");

                bool encontrado = await Variaveis.OperacaoEmAndamento.DispAtu.Dados.VerificaDispositivoConectado();

                if (encontrado)
                    AtualizarConsole("Dispositivo ATU encontrado");
            }
            
            // MKS is probed again while it is not referencing and fewer modules have started than
            // the Mvd device lists. The count falls back to 4 when that device or its module list
            // is null.
            if (!MKS057DCanService.Referenciando && (!MKS057DCanService.Iniciado ||
                MKS057DCanService.DadosLeitura.Count(x => x.Iniciado) < (Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.Count ?? 4)))
            {
                AtualizarConsole($"{CanManager.CanService._portName} - Procurando dispositivos MKS");

                var encontrado = await MKS057DCanService.VerificaDispositivoConectado();

                if (encontrado)
                    AtualizarConsole("Dispositivo MKS encontrado");
            }

            // OID uses the same expected count as MKS, taken from the Mvd module list with a
            // fallback of 4, but it has no referencing guard.
            if (!OIDCanService.Iniciado || OIDCanService.DadosLeitura.Count(x => x.Iniciado) < (Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.Count ?? 4))
            {
                AtualizarConsole($"{CanManager.CanService._portName} - Procurando dispositivo OID");

                var encontrado = await OIDCanService.VerificaDispositivoConectado();

                if (encontrado)
                    AtualizarConsole("Dispositivo OID encontrado");
            }

            return CanManager.CanService.Iniciado;
        }

        /// <summary>
        /// The motor search over the RS-485/TCP converters at the Mvd device's addresses: steering
        /// (MKS) at IP_Dir, traction at IP_Mov, as OID drivers (those the Mvd modules describe) and,
        /// when none answers, as BLD300R. Like the CAN search, each runs again while fewer drivers
        /// answer than the Mvd device lists; each reconnects to its converter.
        /// </summary>
        private static async Task ProcurarMotoresEthernet()
        {
            var Mvd = Variaveis.OperacaoEmAndamento.DispMvd?.Dados;

            if (!string.IsNullOrEmpty(Mvd?.IP_Dir) && MKS057DRs485Service.DadosLeitura.Count(x => x.Iniciado) < Mvd.Modulos.Count)
            {
                AtualizarConsole($"{Mvd.IP_Dir} - Procurando dispositivos MKS");

                if (await MKS057DRs485Service.VerificaPortaMKS())
                    AtualizarConsole("Dispositivo MKS encontrado");
            }

            if (!string.IsNullOrEmpty(Mvd?.IP_Mov) && OIDRs485Service.DadosLeitura.Count(x => x.Iniciado) < Mvd.Modulos.Count && BLD300RService.DadosLeitura.Count(x => x.Iniciado) < Mvd.Modulos.Count)
            {
                AtualizarConsole($"{Mvd.IP_Mov} - Procurando dispositivos OID");

                if (await OIDRs485Service.VerificaPortaOID())
                    AtualizarConsole("Dispositivo OID encontrado");
                else if (await BLD300RService.VerificaPortaBLD())
                    AtualizarConsole("Dispositivo BLD encontrado");
            }
        }

        private static void ProcurarDispositivosUSB()
        {
            if (!Variaveis.IsAgroMonitor)
            {
                // Sensor Kinect
                if (!KinectService.Iniciado)
                {
                    KinectService.InicializarKinect(null, null, null, null);
                }

                if (GeneralJoystick.JoystickConectado == null)
                {
                    GeneralJoystick.AtualizaDispositivo();
                }
            }
        }

        /// <summary>
        /// On failure the port is closed here. On success it is left to the caller, which closes
        /// the local SerialPort right after.
        /// </summary>
        private static async Task<bool> ProcurarDispositivoLoRa(SerialPort porta)
        {
            AtualizarConsole($"{porta.PortName} - Procurando dispositivo LRA");

            bool Encontrado = await LoRaBaseService.VerificaPortaLoRa(porta);

            if (Encontrado)
            {
                AtualizarConsole("Dispositivo LRA encontrado");

                return true;
            }

            porta.Close();

            return false;
        }

        /// <summary>
        /// The Modbus sensors share one bus (ModbusService keeps a single port): each sensor not
        /// answering yet is probed, in the order ModbusService polls them. Once one is found, the
        /// probes go to its bus whatever port is given, so the port counts as claimed only when the
        /// bus is on it. A port that cannot be opened holds no bus.
        /// </summary>
        private static async Task<bool> ProcurarDispositivosModbus(SerialPort Porta)
        {
            try
            {
                AtualizarConsole($"{Porta.PortName} - Procurando dispositivos Modbus");

                if (!PZEMService.Iniciado && await PZEMService.VerificaPortaPZEM(Porta))
                    AtualizarConsole("Dispositivo PZEM encontrado");

                if (!WT901CService.Iniciado && await WT901CService.VerificaPortaWT901C(Porta))
                    AtualizarConsole("Dispositivo WT901C encontrado");

                if (!UltrasonicA05Service.Iniciado && await UltrasonicA05Service.VerificaPortaA05(Porta))
                    AtualizarConsole("Dispositivo A05 encontrado");

                return ModbusService.Iniciado && ModbusService._PortaModbus.PortName == Porta.PortName;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static async Task<bool> ProcurarDispositivoGPS(SerialPort Porta)
        {
            try
            {
                // The baud rate is set again because this probe can run after the LoRa probe has
                // used and closed the same SerialPort object.
                Porta.BaudRate = 115200; // Configurando o baud rate
                Porta.Open();

                await Task.Delay(100);

                AtualizarConsole($"{Porta.PortName} - Procurando dispositivo GPS");

                // The delay gives the receiver time to send a few NMEA sentences before reading.
                // The scan waits about 1.6 s per port: 100 ms, then 1000 ms, then a read of up to
                // 500 ms.
                await Task.Delay(1000);

                string Recebido = "";

                if (string.IsNullOrEmpty(Recebido))
                {
                    // Reads up to 15 bytes or waits 500 ms, whichever comes first. That is enough
                    // for one sentence prefix such as "$GPRMC" to appear.
                    byte[] Resposta = LerDadosDaPortaSerial(Porta, 15, 500);

                    Recebido = Encoding.ASCII.GetString(Resposta);
                }


                // The port is accepted as GPS if any listed NMEA talker and sentence prefix
                // appears anywhere in the bytes read. Partial or garbled data that lacks these
                // prefixes is rejected.
                if (Recebido.Contains("$GPTXT") || Recebido.Contains("$GPRMC") || Recebido.Contains("$GPGGA") || Recebido.Contains("$GPGLL") || Recebido.Contains("$GNGGA") || Recebido.Contains("$GPVTG") || Recebido.Contains("$GPGSV") || Recebido.Contains("$GNTHS"))
                {
                    GPSService.AtualizarPortaCOM(Porta);

                    AtualizarConsole("Dispositivo GPS encontrado");

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // The port is closed even on success. The GPS service gets the port object through
                // AtualizarPortaCOM and must reopen it itself.
                Porta.Close();
            }
        }

        /// <summary>
        /// This loop busy-polls with no delay until the expected byte count or the timeout is
        /// reached. It can return fewer bytes, or more, because every available byte is read at
        /// once. A null port returns an empty array.
        /// </summary>
        public static byte[] LerDadosDaPortaSerial(SerialPort porta, int tamanhoEsperado, int Timeout = 500)
        {
            var inicio = DateTime.Now;

            var buffer = new List<byte>();

            while (buffer.Count < tamanhoEsperado && inicio.AddMilliseconds(Timeout) > DateTime.Now)
            {
                if (porta == null) break;

                int bytesDisponiveis = porta.BytesToRead;

                if (bytesDisponiveis > 0)
                {
                    var tempBuffer = new byte[bytesDisponiveis];

                    var bytesLidos = porta.Read(tempBuffer, 0, bytesDisponiveis);

                    buffer.AddRange(tempBuffer.Take(bytesLidos));
                }
            }

            return buffer.ToArray();
        }

        public static async Task<byte[]> LerDadosDaPortaSerialAsync(SerialPort porta, int tamanhoEsperado, int Timeout = 500)
        {
            var inicio = DateTime.Now;

            var buffer = new List<byte>();

            // Polls every 50 ms. It stops early if the port closes and returns what it has read so
            // far, which may be fewer or more bytes than the expected count.
            while (buffer.Count < tamanhoEsperado && inicio.AddMilliseconds(Timeout) > DateTime.Now)
            {
                await Task.Delay(50);

                if (porta == null || !porta.IsOpen)
                {
                    break;
                }

                int bytesDisponiveis = porta.BytesToRead;

                if (bytesDisponiveis > 0)
                {
                    var tempBuffer = new byte[bytesDisponiveis];

                    var bytesLidos = porta.Read(tempBuffer, 0, bytesDisponiveis);

                    buffer.AddRange(tempBuffer.Take(bytesLidos));
                }
            }

            return buffer.ToArray();
        }

        /// <summary>
        /// The message is always written to the console. The labels update only on the machine side
        /// and only after the main form's handle exists, because Invoke would throw before that.
        /// </summary>
        private static void AtualizarConsole(string msg)
        {
            Console.WriteLine(msg);

            if (!Variaveis.IsAgroMonitor)
            {
                // Verifica se frmPrincipal está pronto para receber comandos de Invoke

                if (frmInstancial.frmPrincipal.IsHandleCreated)
                {
                    // Invoke blocks the scan until the UI thread runs this update.
                    frmInstancial.frmPrincipal.Invoke(new MethodInvoker(() =>
                    {
                        frmInstancial.frmPrincipal.lblStatusConexao.Text = msg;

                        if (frmInstancial.frmIHM != null && frmInstancial.frmIHM.IsHandleCreated)
                        {
                            frmInstancial.frmIHM.lblStatus.Text = msg;
                        }
                    }));
                }
                else
                {
                    Console.WriteLine("frmPrincipal ainda não está pronto para receber Invoke.");
                }
            }
        }

        public static string MostrarComandoResposta(T_Code tipo, byte[] comando, byte[] resposta)
        {
            bool Debugar_System = true;

            // Bytes are shown in lowercase hex without padding, for example 0x0A prints as "a". A
            // null reply prints an empty RX.
            string txt = tipo.ToString() + " - " + "TX: " + string.Join(" ", comando.Select(x => x.ToString("x"))) + ", " + "RX: " + string.Join(" ", (resposta ?? new byte[0]).Select(x => x.ToString("x")));

            if (Debugar_System)
            {
                Console.WriteLine(txt);
            }

            return txt;
        }
    }
}
