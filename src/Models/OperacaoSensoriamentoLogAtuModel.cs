/*
 * Holds plain data snapshots of sensing and actuation state: spraying and reservoir figures,
 * motion and battery summaries, trajectory tracking, and per-module log entries, plus a hardware
 * performance sampler. Most summary types offer a Clone that builds a new instance from the
 * current values, so a caller can keep a snapshot while the live object keeps changing.
 * PerformanceModel is the only type with behaviour beyond properties. Every instance shares one
 * static hardware monitor that the first constructor opens, and AtualizarDadosPerformance
 * refreshes the readings from that monitor at most once a second per instance.
 */
using LanveVio.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LanveVio.Models
{
    /// <summary>
    /// Spraying and reservoir summary. Every numeric property starts at zero, but
    /// ErvasIdentificadas has no initializer and stays null until it is assigned.
    /// </summary>
    public class OperacaoSensoriamentoLogAtuModel
    {
        public int QtdCamerasSolo { get; set; } = 0;
        public double HerbicidaConsumido { get; set; } = 0;
        public double PercentualErvasTerreno { get; set; } = 0;
        public double HerbicidaPorErva { get; set; } = 0;
        public int ErvasNoRadar { get; set; } = 0;
        public double PercentualReservatorio { get; set; } = 0;
        public double VolumeReservatorio { get; set; } = 0;
        public double PressaoLinha { get; set; } = 0;
        public double VazaoInstantanea { get; set; } = 0;
        public double VazaoMedia { get; set; } = 0;
        public double LeituraPotenciaBomba { get; set; } = 0;
        public double VolumeVazaoMl { get; set; } = 0;
        public List<Dictionary<string, int>> ErvasIdentificadas { get; set; }
        /// <summary>
        /// Adds every count in every dictionary. For example, [{a:2,b:1},{a:3}] gives 6, and an
        /// empty list gives 0. Reading this while the list is null throws.
        /// </summary>
        public int QtdErvasIdentificadas => ErvasIdentificadas.Sum(x => x.Sum(y => y.Value));

        /// <summary>
        /// Returns a new instance with the same values. The list is new but holds the same
        /// dictionary objects, so editing a dictionary through the copy also changes the original.
        /// new List&lt;T&gt;(null) throws ArgumentNullException, so ErvasIdentificadas must be set
        /// before cloning.
        /// </summary>
        public OperacaoSensoriamentoLogAtuModel Clone()
        {
            return new OperacaoSensoriamentoLogAtuModel
            {
                QtdCamerasSolo = QtdCamerasSolo,
                ErvasIdentificadas = new List<Dictionary<string, int>>(ErvasIdentificadas),
                ErvasNoRadar = ErvasNoRadar,
                HerbicidaConsumido = HerbicidaConsumido,
                HerbicidaPorErva = HerbicidaPorErva,
                PercentualErvasTerreno = PercentualErvasTerreno,
                PercentualReservatorio = PercentualReservatorio,
                VolumeReservatorio = VolumeReservatorio,
                PressaoLinha = PressaoLinha,
                VazaoInstantanea = VazaoInstantanea,
                VazaoMedia = VazaoMedia,
                LeituraPotenciaBomba = LeituraPotenciaBomba,
                VolumeVazaoMl = VolumeVazaoMl
            };
        }
    }

    /// <summary>
    /// Motion summary. The three status tuples default to (false, null) until they are assigned.
    /// </summary>
    public class OperacaoSensoriamentoLogMvdModel
    {
        public double VelocidadeMedia { get; set; } = 0;
        public double RPMMedio { get; set; } = 0;
        public double TempoMovimentoSegs { get; set; } = 0;
        /// <summary>
        /// new DateTime() is year 1 at midnight, so adding the seconds gives a value whose time of
        /// day reads as elapsed time; for example, 125 seconds gives 00:02:05. Past 86400 seconds
        /// the day advances and the time of day starts again from zero.
        /// </summary>
        public DateTime TempoMovimento => (new DateTime()).AddSeconds(TempoMovimentoSegs);
        /// <summary>
        /// The tuple is a value type, but its List is a reference, so every copy of the tuple
        /// points at the same status list.
        /// </summary>
        public (bool Ok, List<string> Status) Dir_Status { get; set; }
        public (bool Ok, List<string> Status) MovEsq_Status { get; set; }
        public (bool Ok, List<string> Status) MovDir_Status { get; set; }
        public double DistanciaPercorridaParcial { get; set; } = 0;
        public double DistanciaPercorridaTotal { get; set; } = 0;

        /// <summary>
        /// Copies each property across. The status tuples are copied by value, so their lists are
        /// shared with the original rather than duplicated.
        /// </summary>
        public OperacaoSensoriamentoLogMvdModel Clone()
        {
            return new OperacaoSensoriamentoLogMvdModel
            {
                VelocidadeMedia = VelocidadeMedia,
                RPMMedio = RPMMedio,
                TempoMovimentoSegs = TempoMovimentoSegs,
                Dir_Status = Dir_Status,
                MovEsq_Status = MovEsq_Status,
                MovDir_Status = MovDir_Status,
                DistanciaPercorridaParcial = DistanciaPercorridaParcial,
                DistanciaPercorridaTotal = DistanciaPercorridaTotal,
            };
        }
    }

    /// <summary>
    /// Battery summary. _dt is an ordinary public property despite its leading underscore.
    /// </summary>
    public class OperacaoSensoriamentoLogBateriaModel
    {
        public bool Iniciado { get; set; } = false;
        public double _dt { get; set; } = 0;
        public double PorcentagemBateria { get; set; } = 0;
        public double BateriaConsumida { get; set; } = 0;
        public double CorrenteInstantanea { get; set; } = 0;
        public double TensaoInstantanea { get; set; } = 0;
        public double PotenciaInstantanea { get; set; } = 0;
        public double PotenciaAcumulada { get; set; } = 0;
        public double TempoEstimadoRestanteMinutos { get; set; } = 0;

        /// <summary>
        /// Returns a new instance carrying the current battery readings. All copied values are
        /// doubles, so later changes to this object do not reach the snapshot.
        /// </summary>
        public OperacaoSensoriamentoLogBateriaModel Clone()
        {
            return new OperacaoSensoriamentoLogBateriaModel
            {
                _dt = _dt,
                BateriaConsumida = BateriaConsumida,
                PorcentagemBateria = PorcentagemBateria,
                CorrenteInstantanea = CorrenteInstantanea,
                TensaoInstantanea = TensaoInstantanea,
                PotenciaInstantanea = PotenciaInstantanea,
                PotenciaAcumulada = PotenciaAcumulada,
                TempoEstimadoRestanteMinutos = TempoEstimadoRestanteMinutos
            };
        }
    }

    /// <summary>
    /// Trajectory-tracking state. The three point properties start null, and CorredorAtual has no
    /// initializer, so it is null too.
    /// </summary>
    public class OperacaoSensoriamentoLogTrajetoriaModel
    {
        public Enums.StatusCarroMapa StatusCarro { get; set; }
        public double ProgressoTrajeto { get; set; } = 0;
        public double AnguloCaminho { get; set; } = 0;
        public double AnguloMedioCorredor { get; set; } = 0;
        public Enums.DirecaoCarroRua DirecaoCaminho { get; set; }
        public CorredorTrajetoriaModel CorredorAtual { get; set; }
        public double DistanciaEsquerda { get; set; } = 0;
        public double DistanciaDireita { get; set; } = 0;
        public double DistanciaTotal { get; set; } = 0;
        public double DistanciaPercorrida { get; set; } = 0;
        public double DistanciaRestante { get; set; } = 0;
        public bool NaMargemDoCorredor { get; set; } = false;
        public bool ManobrandoEntreRuas { get; set; } = false;
        public string TempoEstimadoRestante { get; set; }
        public string TempoEstimadoOperacao { get; set; }
        public PontoTrajetoriaModel ProximoPonto { get; set; } = null;
        public PontoTrajetoriaModel PontoAtual { get; set; } = null;
        public PontoTrajetoriaModel PontoMaisProximo { get; set; } = null;
        public double ErroOrientacaoAngular { get; set; } = 0;
        public double ErroOrientacaoAngularCombinado { get; set; } = 0;
        public double ErroOrientacaoAngularCaminho { get; set; } = 0;
        public double ErroOrientacaoAngularProximoPonto { get; set; } = 0;
        public double ErroLateralAngular { get; set; } = 0;

        /// <summary>
        /// Copies the value properties directly and hands the four object properties to their own
        /// Clone methods, CorredorAtual with the argument false. Each of those four must be
        /// non-null, otherwise the call throws NullReferenceException, and all four start out null.
        /// </summary>
        public OperacaoSensoriamentoLogTrajetoriaModel Clone()
        {
            return new OperacaoSensoriamentoLogTrajetoriaModel
            {
                StatusCarro = StatusCarro,
                AnguloCaminho = AnguloCaminho,
                AnguloMedioCorredor = AnguloMedioCorredor,
                DirecaoCaminho = DirecaoCaminho,
                DistanciaDireita = DistanciaDireita,
                DistanciaEsquerda = DistanciaEsquerda,
                CorredorAtual = CorredorAtual.Clone(false),
                ProgressoTrajeto = ProgressoTrajeto,
                DistanciaTotal = DistanciaTotal,
                DistanciaPercorrida = DistanciaPercorrida,
                DistanciaRestante = DistanciaRestante,
                NaMargemDoCorredor = NaMargemDoCorredor,
                ManobrandoEntreRuas = ManobrandoEntreRuas,
                TempoEstimadoRestante = TempoEstimadoRestante,
                TempoEstimadoOperacao = TempoEstimadoOperacao,
                ErroLateralAngular = ErroLateralAngular,
                ErroOrientacaoAngularCombinado = ErroOrientacaoAngularCombinado,
                ErroOrientacaoAngular = ErroOrientacaoAngular,
                ErroOrientacaoAngularCaminho = ErroOrientacaoAngularCaminho,
                ErroOrientacaoAngularProximoPonto = ErroOrientacaoAngularProximoPonto,
                ProximoPonto = ProximoPonto.Clone(),
                PontoAtual = PontoAtual.Clone(),
                PontoMaisProximo = PontoMaisProximo.Clone()
            };
        }
    }

    /// <summary>
    /// Log entry for a module identified by Modulo_ID, holding an angle set point and reading,
    /// three Sentido values and a speed.
    /// </summary>
    public class DirSensoriamentoLogModel
    {
        public DateTime Momento { get; set; }
        public string Modulo_ID { get; set; }
        public bool Inicializado { get; set; } = false;
        public bool Controlar { get; set; } = false;

        public double Angulo_SP { get; set; } = 0;
        public double Angulo { get; set; } = 0;

        public Enums.Sentido Sentido_SP { get; set; }
        public Enums.Sentido Sentido { get; set; }
        public Enums.Sentido SentidoReal { get; set; }

        public double Velocidade { get; set; } = 0;
        /// <summary>
        /// DateTime.MinValue marks that no response has been recorded yet, so an elapsed-time check
        /// against the current time sees a very large gap.
        /// </summary>
        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;
    }

    /// <summary>
    /// Log entry for a module's RPM set point and readings, electrical values, two temperatures, an
    /// alarm code and several status flags.
    /// </summary>
    public class MovSensoriamentoLogModel
    {
        public DateTime Momento { get; set; }
        public string Modulo_ID { get; set; }
        public bool Inicializado { get; set; } = false;

        public double RPM_SP { get; set; } = 0;
        public double RPM_Motor { get; set; } = 0;
        public double RPM_Roda { get; set; } = 0;

        public double Velocidade { get; set; } = 0;
        public Enums.Sentido Sentido_SP { get; set; }
        public Enums.Sentido Sentido { get; set; }

        public double Temperatura { get; set; } = 0;
        public double TemperaturaDriver { get; set; } = 0;

        public double Corrente_Motor { get; set; } = 0;
        public double Corrente_Barramento { get; set; } = 0;
        public double Tensao { get; set; } = 0;
        public double Potencia { get; set; } = 0;
        public double CicloTrabalho { get; set; } = 0;

        public Services.OIDCanService.OidHandler.OidCodigoErro CodAlarme { get; set; }
        public bool AlarmeSensores { get; set; } = false;
        public bool AlarmeComando { get; set; } = false;
        public bool EmFreio { get; set; } = false;
        public bool Ativado { get; set; } = false;
        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;
    }

    /// <summary>
    /// Log entry whose per-nozzle details live in Bicos. QuantidadeBicos and Bicos are independent
    /// properties, and nothing here keeps the count equal to the list size.
    /// </summary>
    public class AtuSensoriamentoLogModel
    {
        public DateTime Momento { get; set; }
        public bool Inicializado { get; set; } = false;
        
        public int QualidadeWifi { get; set; } = 0;
        public int LatenciaLoop { get; set; } = 0;
        public double MassaReservatorio { get; set; } = 0;
        public double PressaoLinha_SP { get; set; } = 0;
        public double PressaoLinha { get; set; } = 0;
        public double VolumeReservatorio { get; set; } = 0;
        public double PercentualReservatorio { get; set; } = 0;
        public double PotenciaBomba { get; set; } = 0;
        public bool BombaLigada { get; set; } = false;
        public double VazaoFluxoMLpSInstantanea { get; set; } = 0;
        public double VazaoFluxoMLpSMedia { get; set; } = 0;
        public double VolumeVazaoML { get; set; } = 0;
        public int QuantidadeBicos { get; set; }
        public double TempoPulverizadorAtuado { get; set; } = 0;
        /// <summary>
        /// Starts null. Each element carries its own ID and Posicao.
        /// </summary>
        public List<AtuBicoSensoriamentoLogModel> Bicos { get; set; }
        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;
    }

    /// <summary>
    /// Per-nozzle state: command and actuation flags, plus an actuation counter and accumulated
    /// time.
    /// </summary>
    public class AtuBicoSensoriamentoLogModel
    {
        public string ID { get; set; }
        public int Posicao { get; set; } = 0;
        public bool Atuado { get; set; } = false;
        public bool Comandar { get; set; } = false;

        public bool Inicializado { get; set; } = false;
        public bool StatusBico { get; set; } = false;
        public double MediaNivelFluxo { get; set; } = 0;
        public int Atuacoes { get; set; } = 0;
        public double TempoAtuado { get; set; } = 0;
    }

    /// <summary>
    /// Pairs a timestamp with one frame reading, which stays null until a frame is stored.
    /// </summary>
    public class CamSoloSensoriamentoLogModel
    {
        public DateTime Momento { get; set; }
        public CameraCoordenadasFrameModel Leitura { get; set; } = null;
    }

    /// <summary>
    /// Log entry for a segmentation reading, with its class-to-colour map, extreme points and three
    /// angles.
    /// </summary>
    public class CamCaminhoSensoriamentoLogModel
    {
        public DateTime Momento { get; set; }
        public Dictionary<string, Color> ClassMap { get; set; }
        public List<Point> PontosExtremos { get; set; }
        public double Angulo { get; set; } = 0;
        public double AnguloEsquerdo { get; set; } = 0;
        public double AnguloDireito { get; set; } = 0;
        public CameraDeepLabV3PlusModel Leitura { get; set; }
        /// <summary>
        /// Evaluated on every read. A null Leitura, a null device_data or a pipeline flag that is
        /// not true all give false.
        /// </summary>
        public bool Inicializado => Leitura?.device_data?.Is_Pipeline_Running == true;
        public DateTime UltimaMensagemRecebida { get; set; }
    }

    /// <summary>
    /// Log entry for a link module with two byte addresses and a base position.
    /// </summary>
    public class LraSensoriamentoLogModel
    {
        public DateTime Momento { get; set; }
        public bool Conectado { get; set; } = false;
        public bool Configurado { get; set; } = false;
        public byte EnderecoCarro { get; set; } = 0;
        public byte EnderecoBase { get; set; } = 0;
        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;
        public GPSModel PosicaoBase { get; set; }

        /// <summary>
        /// PosicaoBase has no initializer, so it must be assigned before cloning; otherwise
        /// PosicaoBase.Clone() throws NullReferenceException.
        /// </summary>
        public LraSensoriamentoLogModel Clone()
        {
            return new LraSensoriamentoLogModel()
            {
                Momento = Momento,
                Conectado = Conectado,
                Configurado = Configurado,
                EnderecoCarro = EnderecoCarro,
                EnderecoBase = EnderecoBase,
                UltimoComandoRespondido = UltimoComandoRespondido,
                PosicaoBase = PosicaoBase.Clone()
            };
        }
    }

    /// <summary>
    /// Samples host load, temperatures and thread counts into nullable properties. A null value
    /// means the matching sensor was not found on the last refresh.
    /// </summary>
    public class PerformanceModel
    {
        /// <summary>
        /// Static, so one monitor object is shared by every PerformanceModel, including those made
        /// by Clone. It is created once and never closed here.
        /// </summary>
        private static OpenHardwareMonitor.Hardware.Computer computer = null;
        /// <summary>
        /// Only the first construction creates and opens the monitor; later constructions find it
        /// non-null and do nothing. If Open throws, the exception is swallowed but the monitor
        /// stays assigned, so no later constructor tries to open it again.
        /// </summary>
        public PerformanceModel()
        {
            if (computer is null)
            {
                computer = new OpenHardwareMonitor.Hardware.Computer()
                {
                    CPUEnabled = true,
                    GPUEnabled = true,
                    RAMEnabled = true,
                    HDDEnabled = true,
                };

                try
                {
                    computer.Open();
                }
                catch (ArgumentOutOfRangeException)
                {

                }
                catch (Exception ex)
                {

                }
            }
        }

        public float? CPU_load { get; set; }
        public float? GPU_load { get; set; }
        public float? HDD_load { get; set; }
        public float? RAM_usage { get; set; }
        public float? CPU_temp { get; set; }
        public float? GPU_temp { get; set; }

        public int ActiveThreads { get; set; } = 0;
        public int WorkerThreads { get; set; } = 0;
        public int CompletionPortThreads { get; set; } = 0;
        public int MaxWorkerThreads { get; set; } = 0;
        public int MaxCompletionPortThreads { get; set; } = 0;
        /// <summary>
        /// Per-instance timestamp set at construction, so a new instance's first refresh happens
        /// only once a second has passed. Clone does not copy this timestamp.
        /// </summary>
        private DateTime UltimaLeituraPerformance = DateTime.Now;
        /// <summary>
        /// Built on each read from the five latest sensor values, any of which may be null.
        /// </summary>
        public string PerformanceStr => FuncoesGlobais.MontarStringPerformance(GPU_load, CPU_load, RAM_usage, GPU_temp, CPU_temp);

        /// <summary>
        /// Refreshes all readings together at most once a second; calls within that second return
        /// with nothing changed. Each refresh starts every sensor value at null and keeps null for
        /// any sensor not found, so a sensor that disappears clears its property instead of keeping
        /// the old reading.
        /// </summary>
        public void AtualizarDadosPerformance()
        {
            // Returns early when the monitor was never created or exposes no hardware list,
            // leaving every reading as it was.
            if (computer is null || computer.Hardware is null)
            {
                return;
            }

            // If the last read was at 10:00:00.000, a call at 10:00:00.900 does nothing, while a
            // call at 10:00:01.200 reads the sensors and moves the mark forward.
            if (DateTime.Now > UltimaLeituraPerformance.AddSeconds(1))
            {
                UltimaLeituraPerformance = DateTime.Now;
                float? cpuUsage = null;
                float? gpuLoad = null;
                float? freeSpace = null;
                float? ramLoad = null;
                float? cpuTemperature = null;
                float? gpuTemperature = null;
                // Each hardware item is updated before its sensors are read. When several items
                // match, for example two GPUs, the last one visited sets the value.
                foreach (OpenHardwareMonitor.Hardware.IHardware hw in computer.Hardware)
                {
                    hw.Update();

                    if (hw.HardwareType == OpenHardwareMonitor.Hardware.HardwareType.CPU)
                    {
                        foreach (OpenHardwareMonitor.Hardware.ISensor sensor in hw.Sensors)
                        {
                            // Sensors are matched on both type and exact name, so a sensor with
                            // any other name is ignored.
                            if (sensor.SensorType == OpenHardwareMonitor.Hardware.SensorType.Load && sensor.Name == "CPU Total")
                            {
                                cpuUsage = sensor.Value;
                            }

                            if (sensor.SensorType == OpenHardwareMonitor.Hardware.SensorType.Temperature && sensor.Name == "CPU Package")
                            {
                                cpuTemperature = sensor.Value;
                            }
                        }
                    }

                    // Both GPU kinds feed the same two values. Load and temperature share the
                    // sensor name "GPU Core" and are told apart only by SensorType.
                    if (hw.HardwareType == OpenHardwareMonitor.Hardware.HardwareType.GpuNvidia || hw.HardwareType == OpenHardwareMonitor.Hardware.HardwareType.GpuAti)
                    {
                        foreach (OpenHardwareMonitor.Hardware.ISensor sensor in hw.Sensors)
                        {
                            if (sensor.SensorType == OpenHardwareMonitor.Hardware.SensorType.Load && sensor.Name == "GPU Core")
                            {
                                gpuLoad = sensor.Value;
                            }

                            if (sensor.SensorType == OpenHardwareMonitor.Hardware.SensorType.Temperature && sensor.Name == "GPU Core")
                            {
                                gpuTemperature = sensor.Value;
                            }
                        }
                    }

                    if (hw.HardwareType == OpenHardwareMonitor.Hardware.HardwareType.RAM)
                    {
                        foreach (OpenHardwareMonitor.Hardware.ISensor sensor in hw.Sensors)
                        {
                            if (sensor.SensorType == OpenHardwareMonitor.Hardware.SensorType.Load && sensor.Name == "Memory")
                            {
                                ramLoad = sensor.Value;
                            }
                        }
                    }

                    if (hw.HardwareType == OpenHardwareMonitor.Hardware.HardwareType.HDD)
                    {
                        foreach (OpenHardwareMonitor.Hardware.ISensor sensor in hw.Sensors)
                        {
                            // The value of the "Used Space" load sensor is what ends up in
                            // HDD_load.
                            if (sensor.SensorType == OpenHardwareMonitor.Hardware.SensorType.Load && sensor.Name == "Used Space")
                            {
                                freeSpace = sensor.Value;
                            }
                        }
                    }
                }

                // Counts every operating-system thread of the process, not only thread-pool
                // threads.
                int active = System.Diagnostics.Process.GetCurrentProcess().Threads.Count;
                // Reports idle capacity, not busy threads. Busy workers equal MaxWorkerThreads
                // minus WorkerThreads; for example, a maximum of 32767 with 32760 available means
                // 7 are busy.
                System.Threading.ThreadPool.GetAvailableThreads(out int availableWorkerThreads, out int availableCPThreads);
                System.Threading.ThreadPool.GetMaxThreads(out int maxWorkerThreads, out int maxCPThreads);

                // The public properties are assigned only after all hardware has been read, so
                // they change in one block at the end of a refresh.
                CPU_load = cpuUsage;
                GPU_load = gpuLoad;
                HDD_load = freeSpace;
                RAM_usage = ramLoad;
                CPU_temp = cpuTemperature;
                GPU_temp = gpuTemperature;
                ActiveThreads = active;
                WorkerThreads = availableWorkerThreads;
                MaxWorkerThreads = maxWorkerThreads;
                CompletionPortThreads = availableCPThreads;
                MaxCompletionPortThreads = maxCPThreads;
            }
        }

        /// <summary>
        /// Goes through the constructor, which finds the shared monitor already set and skips
        /// opening it. The copy holds the current readings, but its throttle timestamp is the
        /// moment of cloning.
        /// </summary>
        public PerformanceModel Clone()
        {
            return new PerformanceModel
            {
                ActiveThreads = ActiveThreads,
                CompletionPortThreads = CompletionPortThreads,
                MaxWorkerThreads = MaxWorkerThreads,
                MaxCompletionPortThreads = MaxCompletionPortThreads,
                CPU_load = CPU_load,
                GPU_load = GPU_load,
                RAM_usage = RAM_usage,
                CPU_temp = CPU_temp,
                GPU_temp = GPU_temp,
                HDD_load = HDD_load,
                WorkerThreads = WorkerThreads
            };
        }
    }
}
