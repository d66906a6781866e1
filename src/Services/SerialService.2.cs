/*
 * Runs the periodic device scan and holds the shared registry of detected devices, plus helpers
 * for serial I/O. RealizarVarreduraPortasUSB is the entry point. It probes each serial port that
 * is not yet mapped for LoRa, GPS and CAN hardware, then checks USB, Ethernet and CAN-bus devices.
 * It then drops entries whose port has disappeared and creates device services through
 * AtualizarDispositivos. DispositivosMapeados is the shared state that every search method reads
 * and changes. A static flag keeps scans from overlapping, and every scan ends by starting the
 * background versioning and sync tasks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanveVio.Comum;
using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Services.Can;
using LanveVio.Services.Interno;
using LanveVio.Services.Operadores;
using System.Text;
using static LanveVio.Forms.frmInstancial;

namespace LanveVio.Services
{
    public class SerialService
    {

        public static int InteraloVerificacao = 5000;
        public static readonly string BeginLine = "@";
        public static readonly string BreakLine = "&";
        public static readonly string EndLine = "$";
        public static readonly string BeginSensor = "#";
        public static readonly string SplitMessage = ";";
        public static readonly string SplitParams = ",";
        public static readonly string SplitConfig = "*";
        public static readonly string SplitSubParams = "~";
        public static List<T_Code> DispositivosMotores = new List<T_Code>() { T_Code.Mov, T_Code.Dir };

        public static List<T_Code> DispositivosConexaoInicial = new List<T_Code>() { T_Code.Mvd, T_Code.Atu, T_Code.Sen };
        public static List<T_Code> DispositivosProprios = new List<T_Code>() { T_Code.Atu, T_Code.Sen };

        public static List<T_Code> DispositivosModbus = new List<T_Code>() { T_Code.Pzm, T_Code.Wit, T_Code.A05 };
        public static List<T_Code> DispositivosCan = new List<T_Code>() { T_Code.Mov, T_Code.Oid, T_Code.Dir, T_Code.Mks, T_Code.Sen, T_Code.Atu };

        public static List<T_Code> DispositivosMultiplos = new List<T_Code>() { T_Code.Bld, T_Code.Mks, T_Code.Mvd, T_Code.Oid, T_Code.Mov, T_Code.Dir };

        /// <summary>
        /// Registry of detected devices that the search methods add to and remove from. Its
        /// Endereco is compared against serial port names to decide which ports still need probing.
        /// It starts with one entry for the host itself, addressed by its current IP, so that entry
        /// never matches a COM port name.
        /// </summary>
        public static List<DispositivoDetalhesModel> DispositivosMapeados = new List<DispositivoDetalhesModel>()
        {
            new DispositivoDetalhesModel() {Dispositivo = T_Code.Npc, Endereco = EthernetService.ObterIpAtual(), Versao = Variaveis.Versao, Mod_ID = ""},
        };



        /// <summary>
        /// Set while a scan is running so that a second call to RealizarVarreduraPortasUSB returns
        /// at once. It is cleared in the finally block, so an exception inside a scan cannot leave
        /// it stuck.
        /// </summary>
        private static bool VarreduraEmAndamento = false;

        public static async Task RealizarVarreduraPortasUSB()
        {
            if (VarreduraEmAndamento || Variaveis.Fechando)
                return;

            VarreduraEmAndamento = true;

            try
            {
                // Snapshot copy of the registry. Entries removed from DispositivosMapeados during
                // the scan do not disturb the loop below, and the removed-port check compares
                // against the state at scan start.
                var dispositivosMapeados = DispositivosMapeados.ToList();

                string[] Portas = SerialPort.GetPortNames();

                // Only ports with no mapped device are probed. Example: ports COM3 and COM4 with
                // COM3 already mapped means only COM4 is opened.
                var PortasNaoMapeadas = Portas.Where(x => !dispositivosMapeados.Select(y => y.Endereco).Contains(x)).ToList();
                var PortasSemResposta = new List<string>();

                for (int i = 0; i < PortasNaoMapeadas.Count(); i++)
                {
                    var PortaCom = PortasNaoMapeadas[i];
                    AtualizarConsole("Procurando dispositivos conectados à porta " + PortaCom + "...");
                    var _Porta = new SerialPort()
                    {
                        PortName = PortaCom,
                        BaudRate = 115200,
                    };

                    // LoRa is probed only in AgroMonitor mode and only until its service has
                    // started. A port that answers as LoRa skips every later probe.
                    if (!LoRaBaseService.Iniciado && Variaveis.IsAgroMonitor == true)
                    {
                        var LoRa = await ProcurarDispositivoLoRa(_Porta);
                        if (LoRa)
                        {
                            continue;
                        }
                    }
                    if (!GPSService.Iniciado)
                    {
                        var GPSEncontrado = await ProcurarDispositivoGPS(_Porta);
                        if (GPSEncontrado)
                        {
                            continue;
                        }
                    }
                    // In AgroMonitor mode the scan stops after the LoRa and GPS probes, so no CAN
                    // probing happens on serial ports.
                    if (Variaveis.IsAgroMonitor == true)
                    {
                        continue;
                    }
                    if (CanManager.UseCanSerial && !CanManager.CanService.Iniciado)
                    {
                        var dispositivoCan = await ProcurarDispositivosCAN(_Porta);
                        if (dispositivoCan)
                        {
                            AtualizarConsole("Dispositivo encontrado no barramento CAN");
                        }
                    }
                }
                // This return still passes through finally, so the routine background checks run
                // in AgroMonitor mode too.
                if (Variaveis.IsAgroMonitor)
                {
                    return;
                }
                else
                {
                    ProcurarDispositivosUSB();
                    ProcurarDispositivosEthernet();
                    // Called with no port, so it works on the CAN service's own adapter instead of
                    // a freshly scanned COM port.
                    await ProcurarDispositivosCAN();


                    // Only COM-port entries whose port name is missing from this scan's port list
                    // are removed. USB and Ethernet entries are handled by their own search
                    // methods.
                    var DispositivosRemovidos = dispositivosMapeados.Where(x => x.Tipo == TipoConexao.PortaCOM && !Portas.Contains(x.Endereco)).ToList();

                    foreach (var Dispositivo in DispositivosRemovidos)
                    {
                        DispositivosMapeados.Remove(Dispositivo);
                        // GPS and LoRa keep their port objects in their services, so those objects
                        // are closed and cleared. This lets a later scan find the devices again on
                        // a new port.
                        switch (Dispositivo.Dispositivo)
                        {
                            case T_Code.Gps:
                                GPSService.PortaGPS?.Close();
                                GPSService.PortaGPS = null;
                                break;
                            case T_Code.Lra:
                                LoRaBaseService._PortaLoRa?.Close();
                                LoRaBaseService._PortaLoRa = null;
                                break;
                            default:
                                break;
                        }
                    }
                    // Runs after the registry has been updated, so new services see the Mod_IDs
                    // found in this scan.
                    AtualizarDispositivos();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao realizar varredura de portas: " + ex.Message);
            }
            finally
            {
                VarreduraEmAndamento = false;
                RealizarVerificacaoDeRotina();
                AtualizarConsole("Iteração finalizada, aguardando a próxima...");
            }
        }

        /// <summary>
        /// Starts two independent fire-and-forget tasks and does not wait for them. A failure in
        /// one does not affect the other, and each task logs its own exception inside
        /// SafeExecuteAsync.
        /// </summary>
        private static void RealizarVerificacaoDeRotina()
        {
            _ = Task.Run(async () =>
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
            _ = Task.Run(async () =>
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
        /// Writes a text payload and reports success as a bool instead of throwing. A null or
        /// closed port is always logged; all other failures are logged only when DebugMode is set.
        /// The WriteTimeout is set before the empty-data check, so it stays on the port for later
        /// writes even when nothing is sent.
        /// </summary>
        public static bool EnviarDadosPortaSerial(SerialPort _porta, string Dados, bool DebugMode = false, int timeout = 2000)
        {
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
                    if (DebugMode) Console.WriteLine("Nenhum dado para enviar.");
                    return false;
                }
                _porta.Write(Dados);
                if (DebugMode) Console.WriteLine("Dados enviados com sucesso.");
                return true;
            }
            catch (TimeoutException)
            {
                if (DebugMode) Console.WriteLine("Erro: Timeout ao tentar enviar dados.");
                return false;
            }
            catch (InvalidOperationException ex)
            {
                if (DebugMode) Console.WriteLine("Erro: A porta serial não está aberta ou houve uma falha na operação. " + ex.Message);
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                if (DebugMode) Console.WriteLine("Erro: Acesso negado à porta serial. " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                if (DebugMode) Console.WriteLine("Erro inesperado: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Byte-array variant with a fixed 2000 ms write timeout. Only a null or empty array is
        /// rejected up front. An inicio/comprimento pair outside the array makes Write throw, and
        /// the final catch turns that into false.
        /// </summary>
        public static bool EnviarDadosPortaSerial(SerialPort _porta, byte[] Dados, int inicio, int comprimento, bool DebugMode = false)
        {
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
                _porta.WriteTimeout = 2000; // 2 segundos
                if (Dados == null || Dados.Length == 0)
                {
                    if (DebugMode) Console.WriteLine("Nenhum dado para enviar.");
                    return false;
                }
                _porta.Write(Dados, inicio, comprimento);
                if (DebugMode) Console.WriteLine("Dados enviados com sucesso.");
                return true;
            }
            catch (TimeoutException)
            {
                if (DebugMode) Console.WriteLine("Erro: Timeout ao tentar enviar dados.");
                return false;
            }
            catch (InvalidOperationException ex)
            {
                if (DebugMode) Console.WriteLine("Erro: A porta serial não está aberta ou houve uma falha na operação. " + ex.Message);
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                if (DebugMode) Console.WriteLine("Erro: Acesso negado à porta serial. " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                if (DebugMode) Console.WriteLine("Erro inesperado: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string on timeout, on a closed port or on any error, so callers cannot
        /// tell "no data" from a failure. The ReadLine uses the same timeout on the port, and on a
        /// timeout this waits for it to end, so it never takes a line meant for a later reader.
        /// </summary>
        public static string ReadLineWithTimeout(SerialPort porta, int timeout)
        {
            using (var cts = new CancellationTokenSource())
            {
                try
                {
                    var readTask = Task.Run(() =>
                    {
                        if (porta.IsOpen)
                        {
                            // The port's own timeout is swapped in so that ReadLine itself stops.
                            // The previous value is restored in finally, so the caller's setting
                            // survives a success, a timeout or an error.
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
                        {
                            // This exception is raised inside the task, so it reaches the caller
                            // wrapped in an AggregateException and is handled by the general
                            // catch, not by the IOException catch.
                            throw new IOException("A porta serial não está aberta.");
                        }
                    }, cts.Token);

                    if (readTask.Wait(timeout))
                        return readTask.Result;
                    else
                    {
                        // Cancelling the token does not interrupt a ReadLine that is already
                        // running; the wait below ends when ReadLine returns or hits its own
                        // ReadTimeout.
                        cts.Cancel();
                        try
                        {
                            readTask.Wait();
                        }
                        catch (AggregateException)
                        {
                            return "";
                        }
                        // Reached when a line arrives between the outer wait expiring and ReadLine
                        // finishing; that late line is still returned.
                        return readTask.Result;
                    }
                }
                catch (IOException ioEx)
                {
                    Console.WriteLine("Erro de I/O: " + ioEx.Message);
                    return "";
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro: " + ex.Message);
                    return "";
                }
            }
        }

        /// <summary>
        /// Creates a service for each device kind in DispositivosConexaoInicial (Mvd, Atu, Sen)
        /// that has none yet in Variaveis.DispositivosConectados, so repeated calls never duplicate
        /// services. A service is created even when no mapped entry exists for that kind.
        /// </summary>
        public static void AtualizarDispositivos()
        {
            // Captured before any service is added, so the default operation parameters load only
            // when this call started from an empty list.
            bool AtualizaBase = Variaveis.DispositivosConectados.Any() == false;

            DispositivosConexaoInicial.ForEach(Dispositivo =>
            {
                var disp = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == Dispositivo);

                if (disp == null)
                {
                    // The description joins the Mod_IDs of all mapped entries of that kind.
                    // Example: two Atu entries with Mod_IDs "A" and "B" give "Descrição: A, B",
                    // and no entries give just "Descrição: ".
                    disp = DispositivosServiceFactory.CreateDispositivoService(Dispositivo, "Nome: " + Enum.GetName(typeof(T_Code), Dispositivo), "Descrição: " + String.Join(", ", DispositivosMapeados.Where(x => x.Dispositivo == Dispositivo).Select(x => x.Mod_ID).ToArray()));
                    disp.CarregarParametrosModulos();
                    Variaveis.DispositivosConectados.Add(disp);
                    disp.Dados.IniciarRegistrador();
                }
            });

            if (AtualizaBase)
            {
                OperacaoModel.CarregarParametrosOperacaoPadrao(ModoOperacao.MapaGPS);
            }
        }

        /// <summary>
        /// Called either with a scanned port or with no port to recheck the bus. It returns whether
        /// the CAN service is started, not whether any device answered.
        /// </summary>
        private static async Task<bool> ProcurarDispositivosCAN(SerialPort Porta = null)
        {// Tarefas especiais para módulos CAN (MKS057D)
            AtualizarConsole((Porta?.PortName ?? CanManager.CanService._portName ?? "CAN") + " - Procurando dispositivos no barramento CAN");
            bool UseCanSerial = CanManager.CanService.PortaIsCan(Porta);
            // Both checks are evaluated before the test, so Inicializar(250) is attempted even
            // when the port is not a CAN adapter.
            bool CanNotConnected = !CanManager.CanService.Inicializar(250);
            if (!UseCanSerial || CanNotConnected)
            {
                AtualizarConsole("Adaptador " + (CanManager.CanService._portName ?? "CAN") + " não conectado!");

                // Without a working adapter, every device kind listed in DispositivosCan is
                // removed from the registry, so the mapped list does not keep stale bus devices.
                var DispositivosRemovidos = DispositivosMapeados.Where(x => SerialService.DispositivosCan.Contains(x.Dispositivo)).ToList();

                foreach (var Dispositivo in DispositivosRemovidos)
                {
                    DispositivosMapeados.Remove(Dispositivo);
                }
                return false;
            }

            //Sensor
            if (Variaveis.OperacaoEmAndamento.DispSen != null && !Variaveis.OperacaoEmAndamento.DispSen.Dados.Conectado)
            {
                AtualizarConsole((CanManager.CanService._portName + " - Procurando dispositivo SEN"));
                var Tem = await Variaveis.OperacaoEmAndamento.DispSen.Dados.VerificaDispositivoConectado();
                if (Tem == true)
                {
                    AtualizarConsole("Dispositivo SEN encontrado");
                }
            }
            if (Variaveis.OperacaoEmAndamento.DispAtu != null && !Variaveis.OperacaoEmAndamento.DispAtu.Dados.Conectado)
            {
                AtualizarConsole((CanManager.CanService._portName + " - Procurando dispositivo ATU"));
                var Tem = await Variaveis.OperacaoEmAndamento.DispAtu.Dados.VerificaDispositivoConectado();
                if (Tem == true)
                {
                    AtualizarConsole("Dispositivo ATU encontrado");
                }
            }
            //MVD
            if (Variaveis.OperacaoEmAndamento.DispMvd != null && !MKS057DCanService.Referenciando && (!MKS057DCanService.Iniciado || MKS057DCanService.DadosLeitura.Count(x => x.Iniciado) < (Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.Count() ?? 4)))
            {
                AtualizarConsole((CanManager.CanService._portName + " - Procurando dispositivos MKS"));
                var Tem = await MKS057DCanService.VerificaDispositivoConectado();
                if (Tem == true)
                {
                    AtualizarConsole("Dispositivo MKS encontrado");
                }
            }

            // Same rule as the MVD probe, without the referencing check.
            if (Variaveis.OperacaoEmAndamento.DispMvd != null && (!OIDCanService.Iniciado || OIDCanService.DadosLeitura.Count(x => x.Iniciado) < (Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.Count() ?? 4)))
            {
                AtualizarConsole((CanManager.CanService._portName + " - Procurando dispositivo OID"));
                var Tem = await OIDCanService.VerificaDispositivoConectado();
                if (Tem)
                {
                    AtualizarConsole("Dispositivo OID encontrado");
                }
            }
            return CanManager.CanService.Iniciado;
        }

        /// <summary>
        /// Keeps the registry in line with each camera's health status. Cameras with a negative
        /// Index or no health module are skipped. An unmapped camera in any status other than
        /// Desconectado is added with address "USB", and a mapped one that is Desconectado is
        /// removed.
        /// </summary>
        private static void ProcurarDispositivosUSB()
        {
            if (!Variaveis.IsAgroMonitor)
            {
                // Other USB inputs are only started here, not registered in DispositivosMapeados.
                if (!KinectService.Iniciado)
                {
                    KinectService.InicializarKinect();
                }
                if (GeneralJoystick.JoystickConectado == null)
                {
                    GeneralJoystick.AtualizaDispositivo();
                }

                var Cameras = CameraWorkerService.GetListaCameras().Where(x => x.Index > -1).ToList();

                foreach (var cam in Cameras)
                {
                    var Modulo = HealthWorkerService.ModulosSaude.FirstOrDefault(x => x.modulo == cam.Dispositivo);
                    if (Modulo == null)
                        continue;
                    var Disp = DispositivosMapeados.FirstOrDefault(x => x.Dispositivo == cam.Dispositivo);
                    bool Iniciada = Modulo.status != HealthStatus.Desconectado;
                    if (Disp == null && Iniciada)
                    {
                        DispositivosMapeados.Add(new DispositivoDetalhesModel()
                        {
                            Dispositivo = cam.Dispositivo,
                            Endereco = "USB",
                            Versao = cam.Version
                        });
                    }
                    else if (Disp != null && !Iniciada)
                    {
                        DispositivosMapeados.Remove(Disp);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the port answered as LoRa. The port is closed only on a miss; on a hit
        /// it is left as the verification left it.
        /// </summary>
        private static async Task<bool> ProcurarDispositivoLoRa(SerialPort porta)
        {
            AtualizarConsole(porta.PortName + " - Procurando dispositivo LRA");
            bool Encontrado = await LoRaBaseService.VerificaPortaLoRa(porta);
            if (Encontrado == true)
            {
                AtualizarConsole("Dispositivo LRA encontrado");
                return true;
            }
            else
            {
                porta.Close();
                return false;
            }
        }


        /// <summary>
        /// Opens the port, sends a fixed command and looks for a known NMEA sentence prefix in the
        /// reply. Any exception, such as a port already in use, counts as not found. The finally
        /// block closes Porta in every path, including after it has been handed to GPSService.
        /// </summary>
        private static async Task<bool> ProcurarDispositivoGPS(SerialPort Porta)
        {

            try
            {
                Porta.BaudRate = 115200;
                Porta.Open();
                // Short pause after opening before the command is written.
                await Task.Delay(100);
                var nmea = "gngga com3 1\r\n";
                Porta.Write(Encoding.ASCII.GetBytes(nmea), 0, nmea.Length);


                AtualizarConsole(Porta.PortName + " - Procurando dispositivo GPS");
                // Gives the receiver one second to start sending before the 15-byte read with a
                // 500 ms limit.
                await Task.Delay(1000);
                string Recebido = "";

                if (string.IsNullOrEmpty(Recebido))
                {
                    byte[] buffer = LerDadosDaPortaSerial(Porta, 15, 500);
                    Recebido = Encoding.ASCII.GetString(buffer);
                }


                // Any one of these sentence headers anywhere in the bytes read counts as a GPS.
                // Only the first bytes are read, so a header must appear early.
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
                Porta.Close();
            }
        }

        /// <summary>
        /// Same add-or-remove rule as the camera loop, for the single Lvx health module. The
        /// address, firmware version and device type come from LivoxManagerProcess.DadosLeitura at
        /// the moment it is added.
        /// </summary>
        private static void ProcurarDispositivosEthernet()
        {
            var Lvx = HealthWorkerService.ModulosSaude.FirstOrDefault(x => x.modulo == T_Code.Lvx);
            if (Lvx != null)
            {
                var Disp = DispositivosMapeados.FirstOrDefault(x => x.Dispositivo == Lvx.modulo);
                bool Iniciada = Lvx.status != HealthStatus.Desconectado;
                if (Disp == null && Iniciada)
                {
                    DispositivosMapeados.Add(new DispositivoDetalhesModel()
                    {
                        Dispositivo = Lvx.modulo,
                        Endereco = LivoxManagerProcess.DadosLeitura.lidar_ip,
                        Versao = LivoxManagerProcess.DadosLeitura.firmware_version,
                        Mod_ID = LivoxManagerProcess.DadosLeitura.dev_type
                    });
                }
                else if (Disp != null && !Iniciada)
                {
                    DispositivosMapeados.Remove(Disp);
                }
            }
        }



        /// <summary>
        /// Lê os dados da porta serial.
        /// </summary>
        /// <param name="porta">A porta serial a ser lida.</param>
        /// <param name="tamanhoEsperado">O número de bytes esperados.</param>
        /// <param name="Timeout">O timeout em milissegundos.</param>
        /// <returns>Um array de bytes com os dados lidos.</returns>
        public static byte[] LerDadosDaPortaSerial(SerialPort porta, int tamanhoEsperado, int Timeout = 500)
        {
            // Busy-polls BytesToRead until the expected count or the timeout is reached, returning
            // a partial buffer on timeout. Each pass reads everything available, so the result can
            // exceed tamanhoEsperado. Example: expecting 15 when 20 bytes arrive together returns
            // all 20.
            DateTime inicio = DateTime.Now;
            var buffer = new List<byte>();

            while (buffer.Count < tamanhoEsperado)
            {
                if (inicio.AddMilliseconds(Timeout) < DateTime.Now)
                    break;
                if (porta == null)
                {
                    break;
                }
                int bytesDisponiveis = porta.BytesToRead;
                if (bytesDisponiveis > 0)
                {
                    byte[] tempBuffer = new byte[bytesDisponiveis];
                    int bytesLidos = porta.Read(tempBuffer, 0, bytesDisponiveis);
                    buffer.AddRange(tempBuffer.Take(bytesLidos));
                }
            }
            return buffer.ToArray();
        }

        /// <summary>
        /// Lê os dados da porta serial de forma assíncrona.
        /// </summary>
        /// <param name="porta">A porta serial a ser lida.</param>
        /// <param name="tamanhoEsperado">O número de bytes esperados.</param>
        /// <param name="Timeout">O timeout em milissegundos.</param>
        /// <returns>Um array de bytes com os dados lidos.</returns>
        public static async Task<byte[]> LerDadosDaPortaSerialAsync(SerialPort porta, int tamanhoEsperado, int Timeout = 500)
        {
            // Same loop, but it waits 50 ms before each check, so the first read happens after at
            // least 50 ms. A port that closes meanwhile ends the loop with what was read so far.
            DateTime inicio = DateTime.Now;
            var buffer = new List<byte>();

            while (buffer.Count < tamanhoEsperado)
            {
                await Task.Delay(50);
                if (inicio.AddMilliseconds(Timeout) < DateTime.Now)
                    break;

                if (porta == null || !porta.IsOpen)
                {
                    break;
                }

                int bytesDisponiveis = porta.BytesToRead;
                if (bytesDisponiveis > 0)
                {
                    byte[] tempBuffer = new byte[bytesDisponiveis];
                    int bytesLidos = porta.Read(tempBuffer, 0, bytesDisponiveis);
                    buffer.AddRange(tempBuffer.Take(bytesLidos));
                }
            }
            return buffer.ToArray();
        }


        /// <summary>
        /// Always logs to the console. Outside AgroMonitor mode it also shows the message in the
        /// main form's status label, and in the IHM form's label when that form exists. Invoke is
        /// synchronous, so the calling scan thread waits until the UI thread has applied the text.
        /// </summary>
        private static void AtualizarConsole(string msg)
        {
            Console.WriteLine(msg);

            if (!Variaveis.IsAgroMonitor)
            {

                if (frmPrincipal.IsHandleCreated)
                {
                    frmPrincipal.Invoke(new MethodInvoker(() =>
                    {
                        frmPrincipal.lblStatusConexao.Text = msg;
                        if (frmIHM != null && frmIHM.IsHandleCreated)
                        {
                            frmIHM.lblStatus.Text = msg;
                        }

                    }));
                }
                else
                {
                    Console.WriteLine("frmPrincipal ainda não está pronto para receber Invoke.");
                }
            }
        }
        /// <summary>
        /// Formats a command/response pair as lowercase hex with no zero padding, for example bytes
        /// 0x0A and 0xFF become "a ff". A null response prints as an empty RX list. The local flag
        /// is fixed at true, so the message is always printed as well as returned.
        /// </summary>
        public static string MostrarComandoResposta(T_Code tipo, byte[] comando, byte[] resposta)
        {
            bool _DebugMode = true;
            string msg = tipo.ToString() + " - TX: " + string.Join(" ", comando.Select(x => x.ToString("x"))) + ", RX: " + string.Join(" ", (resposta ?? new byte[0]).Select(x => x.ToString("x")));
            if (_DebugMode)
            {
                Console.WriteLine(msg);
            }
            return msg;
        }
    }
}
