/*
 * Builds a periodic telemetry snapshot of the running operation and keeps a list of error entries.
 * AtualizarDados first asks the context, vision, weed, GPS and lidar services to refresh. It then
 * updates performance, compensated-motion, brake, battery and herbicide counters, reads the global
 * current-operation state into per-subsystem log models (IMU, sprayer, drive, steering, battery,
 * trajectory, LoRa) and publishes a new instance as
 * Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura. InserirLog appends entries to Logs, which
 * the next snapshot copies. Clone rebuilds an instance from each sub-model's Clone and new
 * collections, with the operators' camera frames emptied.
 */
using LanveVio.Comum;
using LanveVio.Models.Modules;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static LanveVio.Enums;
using static LanveVio.Services.LoRaCarroService;

namespace LanveVio.Models
{

    public class OperacaoSensoriamentoLogModel
    {
        /// <summary>
        /// Timestamp taken with DateTime.Now when AtualizarDados assembles the snapshot.
        /// </summary>
        public DateTime Momento { get; set; }
        public ModoOperacao Modo { get; set; }
        public Enums.StatusModulo Status { get; set; }
        /// <summary>
        /// Copied as-is from the current operation; nothing here sets or checks it.
        /// </summary>
        public string ErroOperacaoLiberada { get; set; }
        public bool OperacaoLiberada { get; set; } = false;
        public bool OperacaoIniciada { get; set; } = false;
        public bool Emergencia { get; set; } = false;
        public bool Pausa { get; set; } = false;
        /// <summary>
        /// Starts as Parado; AtualizarDados overwrites it with the operation's StatusAtual.
        /// </summary>
        public Enums.StatusOperacao StatusOperacao { get; set; } = Enums.StatusOperacao.Parado;

        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }
        public double TempoAguardandoSeg { get; set; }
        public double TempoDecorridoSeg { get; set; }
        /// <summary>
        /// Turns the elapsed seconds into a DateTime counted from DateTime's default value, so only
        /// the time part is meaningful. For example, 3725 s gives 01:02:05 on day one. From 86400 s
        /// onward the day advances and the clock restarts at 00:00:00.
        /// </summary>
        public DateTime TempoDecorrido
        {
            get
            {
                return (new DateTime()).AddSeconds(TempoDecorridoSeg);
            }
        }


        /// <summary>
        /// Starts null, but AtualizarDados always assigns it, using an empty model when the lidar
        /// has no IMU reading.
        /// </summary>
        public OperacaoSensoriamentoLogImuModel IMU { get; set; } = null;
        public OperacaoSensoriamentoLogAtuModel Atuador { get; set; }
        public OperacaoSensoriamentoLogMovModel Movimentacao { get; set; }
        public OperacaoSensoriamentoLogDirModel Direcional { get; set; }
        public OperacaoSensoriamentoLogBateriaModel Bateria { get; set; }
        public OperacaoSensoriamentoLogTrajetoriaModel Trajetoria { get; set; }
        public LraSensoriamentoLogModel DadosLoRa { get; set; }
        public GPSModel Gps { get; set; }
        public OperacaoControleModel Controle { get; set; }
        public Models.Operadores.VisualWorkerModel OperadorVisual { get; set; }
        public Models.Operadores.WeedWorkerModel OperadorErvas { get; set; }
        public LivoxModel LivoxLidar { get; set; }
        /// <summary>
        /// Starts as a fresh instance; the snapshot replaces it with a Clone of the operation's
        /// performance data.
        /// </summary>
        public PerformanceModel DadosPerformance { get; set; } = new PerformanceModel();
        public List<OperacaoModulosMandatoriosModel> ModulosMandatorios { get; set; }
        public List<OperacaoParametrosMandatoriosModel> ParametrosMandatorios { get; set; }
        /// <summary>
        /// Starts null. Clone passes it straight to a List constructor, so it must be set before
        /// Clone is called.
        /// </summary>
        public List<Models.Operadores.ManagerWorkerMessageResponseModulosPendentesModel> ModulosSaude { get; set; } = null;
        public List<DispositivoDetalhesModel> DispositivosMapeados { get; set; }
        /// <summary>
        /// Keyed by NTC sensor ID; -1 marks a sensor that has no temperature reading.
        /// </summary>
        public Dictionary<string, double> Temperaturas { get; set; }
        /// <summary>
        /// Outer key is the device code; the inner map goes from string key to a flag. Copies made
        /// here rebuild only the outer dictionary, so the inner dictionaries are shared with the
        /// source.
        /// </summary>
        public Dictionary<T_Code, Dictionary<string, bool>> ModsCalibragem { get; set; }
        public bool CanSerialAtivado { get; set; } = false;
        public Dictionary<string, bool> Iniciados { get; set; }
        /// <summary>
        /// Stays null until the first InserirLog call creates the list.
        /// </summary>
        public List<OperacaoSensoriamentoLogErrosModel> Logs { get; set; } = null;
        /// <summary>
        /// DateTime.MinValue means no response time was available from the sensor device.
        /// </summary>
        public DateTime UltimoComandoRespondido { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Registra um novo log
        /// </summary>
        /// <param name="dispositivo">Dispositivo</param>
        /// <param name="status">Status</param>
        /// <param name="saude">Saúde</param>
        /// <param name="mensagem">Mensagem</param>
        /// <param name="id">Identificador do dispositivo com erro(não mandatório caso seja erro geral de dispositivo)</param>
        /// <param name="condicoes">Condições em que esse erro aconteceu</param>
        public void InserirLog(T_Code dispositivo, Enums.StatusModulo status, double saude, string mensagem, string id = null, string condicoes = null)
        {
            // Creates the list on first use, so callers never need to initialise Logs themselves.
            if (Logs == null) Logs = new List<OperacaoSensoriamentoLogErrosModel>();

            // Appends without deduplication. The same device and message logged twice produce two
            // entries, each stamped with the local time of the call.
            Logs.Add(new OperacaoSensoriamentoLogErrosModel()
            {
                Momento = DateTime.Now,
                Dispositivo = dispositivo,
                ID = id,
                Status = status,
                Saude = saude,
                Mensagem = mensagem,
                Condicoes = condicoes
            });
        }

        /// <summary>
        /// Runs the whole refresh-then-capture cycle. It reads only from global services and
        /// Variaveis.OperacaoEmAndamento; the single piece of this instance's state it uses is
        /// Logs.
        /// </summary>
        public void AtualizarDados()
        {
            // The service refreshes come first so that every read below sees the latest context,
            // analysis, GPS and lidar values rather than those of the previous cycle.
            Variaveis.OperacaoEmAndamento.AtualizarDadosContexto();
            VisualWorkerService.AtualizarAnalise();
            WeedWorkerService.AtualizarAnalise();
            GPSService.AtualizaDadosRedis();
            LivoxManagerProcess.AtualizarLeitura();

            var trajetoria = Variaveis.OperacaoEmAndamento.Trajetoria;
            var mvd = Variaveis.OperacaoEmAndamento.DispMvd;
            var atu = Variaveis.OperacaoEmAndamento.DispAtu;
            var sen = Variaveis.OperacaoEmAndamento.DispSen;
            var controle = Variaveis.OperacaoEmAndamento.Controle;
            // Battery and herbicide counters are taken from the sensor and sprayer devices; either
            // becomes null when its device or data is missing, and later steps then fall back to
            // defaults.
            var batSensorBase = sen?.Dados?.ContadorCarga;
            var herbicida = atu?.Dados?.ContadorCarga;
            // Counters are updated before any value is read, so the snapshot reflects consumption
            // up to this moment.
            Variaveis.OperacaoEmAndamento.DadosPerformance.AtualizarDadosPerformance();
            MovimentacaoMovimentoCompensadoModel.AtualizarDados();
            mvd?.Dados?.AtualizarDadosFreio();
            // Consumption is fed the drive's total distance, or 0 when the drive device or its
            // data is missing. The herbicide counter also receives the elapsed operation time.
            batSensorBase?.AtualizarConsumo(mvd?.Dados?.DistanciaPercorridaTotal ?? 0);
            herbicida?.AtualizarConsumo(mvd?.Dados?.DistanciaPercorridaTotal ?? 0, Variaveis.OperacaoEmAndamento.TempoDecorridoSegs);

            var imu = LivoxManagerProcess.DadosLeitura.imu;
            // IMU counts as started only when its timestamp is positive and the health list does
            // not report it Desconectado. A missing health entry defaults to Conectado, so then
            // the timestamp alone decides: timestamp 0 gives false whatever the health.
            var logImu = imu == null ? new OperacaoSensoriamentoLogImuModel() : new OperacaoSensoriamentoLogImuModel
            {
                Iniciado = imu?.timestamp > 0 && (HealthWorkerService.ModulosSaude.FirstOrDefault(x => x.modulo == Enums.T_Code.Imu)?.status ?? Enums.StatusModulo.Conectado) != Enums.StatusModulo.Desconectado,
                InclinacaoLateral = imu.roll,
                InclinacaoFrontal = imu.pitch,
                Rotacao = imu.yaw,
                RotacaoCorrigida = imu.yaw_fixed
            };

            // Without a sprayer device the sprayer section is an empty model. Otherwise it mixes
            // device readings, herbicide counter estimates (0 when the counter is missing) and
            // weed-analysis results (false or 0 when absent).
            var logAtu = atu == null ? new OperacaoSensoriamentoLogAtuModel() : new OperacaoSensoriamentoLogAtuModel
            {
                QtdCamerasSolo = sen?.Dados?.CamerasSolo?.Count ?? 0,
                CapacidadeReservatorio = VariaveisEquipamento.CapacidadeReservatorio,
                HerbicidaConsumido = atu.Dados.VolumeVazaoML,
                PercentualErvasTerreno = atu.Dados.PercentualErvasTerreno,
                HerbicidaPorErva = herbicida?.HerbicidaPorAtuacao ?? 0,
                ErvasNoRadar = WeedWorkerService.DadosLeitura?.Analise?.ervas_no_radar ?? false,
                PercentualErvasNoRadar = WeedWorkerService.DadosLeitura?.Analise?.estatisticas?.erva?.ema_global ?? 0,
                PercentualReservatorio = herbicida?.PercentualAtual ?? 0,
                VolumeReservatorio = herbicida?.VolumeAtual_L ?? 0,

                PressaoLinha = atu.Dados.PressaoLinha,
                VazaoInstantanea = atu.Dados.VazaoFluxoMLpSInstantanea,
                VazaoMedia = atu.Dados.VazaoFluxoMLpSMedia,
                TempoBombaAtuada = atu.Dados.TempoAtuado,
                ComandoBomba = atu.Dados.BombasPressurizadoras.FirstOrDefault()?.ComandoAtuar ?? false,
                LeituraComandoBomba = ((atu.Dados.BombasPressurizadoras.FirstOrDefault()?.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura)?.atual?.valor ?? Enums.Estado.Desligado) == Enums.Estado.Ligado),
                LeituraPotenciaBomba = FuncoesMatematicas.Clamp((atu.Dados.BombasPressurizadoras.FirstOrDefault()?.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia)?.atual?.valor ?? 0), 0, 100),
                VolumeVazaoMl = atu.Dados.VolumeVazaoML,
                Iniciados = atu.Dados.Sensores.Select(s => new { s.ID, s.Inicializado })
                                     .Union(atu.Dados.BicosPulverizadores.Select(b => new { b.ID, b.Inicializado }))
                                     .Union(atu.Dados.BombasPressurizadoras.Select(b => new { b.ID, b.Inicializado }))
                                     .ToDictionary(x => x.ID, x => x.Inicializado),
                AnguloBarraEsquerda = atu.Dados.AnguloBarraEsquerda,
                AnguloBarraDireita = atu.Dados.AnguloBarraDireita,
                AnguloBarraAltura = atu.Dados.AnguloBarraAltura,
                UltimoComandoRespondido = atu.Dados.DadosLeitura?.UltimoComandoRespondido ?? DateTime.MinValue,
                LPorMetro = herbicida?.LPorMetro ?? 0,
                LPorMinuto = herbicida?.LPorMinuto ?? 0,
                TempoEstimadoRestanteMinutos = herbicida?.TempoEstimadoMinutosPulverizando ?? 0,
                DistanciaEstimadaRestanteMetros = herbicida?.DistanciaEstimadaRestantePulverizando_m ?? 0,
                Bicos = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores
                .Select(Bico => new AtuBicoSensoriamentoLogModel
                {
                    ID = Bico.ID,
                    Inicializado = Bico.Inicializado,
                    Comandar = Bico.Comandar,
                    Atuado = Bico.ComandoAtuar,
                    MediaNivelFluxo = Bico.MediaNivelFluxo,
                    Posicao = Bico.Posicao,
                    StatusBico = (Bico.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura)?.atual?.valor == Enums.Estado.Ligado),
                    Atuacoes = Bico.Atuacoes,
                    TempoAtuado = Bico.TempoAtuado,
                    AnguloAbertura = Bico.AnguloAbertura,
                    AnguloControle = Bico.AnguloControle,
                }).ToList()
            };

            // Without a drive device both the drive and steering sections are empty models.
            var logMov = mvd == null ? new OperacaoSensoriamentoLogMovModel() : new OperacaoSensoriamentoLogMovModel
            {
                VelocidadeMedia = mvd.Dados.VelocidadeMedia,
                RPMMedio = mvd.Dados.Modulos.Where(x => x.MovMotor.Inicializado).DefaultIfEmpty()?.Average(x => x?.MovMotor?.RPM_Roda ?? 0) ?? 0,
                TemperaturaMedia = mvd.Dados.Modulos.Where(x => x.MovMotor.Inicializado).DefaultIfEmpty()?.Average(x => x?.MovMotor?.Temperatura ?? 0) ?? 0,
                TempoMovimentoSegs = mvd.Dados.TempoEmAtividade,
                DistanciaPercorridaTotal = mvd.Dados.DistanciaPercorridaTotal,
                DistanciaPercorridaParcial = mvd.Dados.DistanciaPercorridaParcial,
                Esq_Status = mvd.Dados.StatusModulosMOV(Direcao.Esquerda),
                Dir_Status = mvd.Dados.StatusModulosMOV(Direcao.Direita),
                Dados = mvd.Dados.Modulos.Select(x => new OperacaoSensoriamentoLogMovDadosModel()
                {
                    ID = x.MovMotor.Mod_ID,
                    Iniciado = x.MovMotor.Inicializado,
                    Tensao = x.MovMotor.Tensao,
                    Corrente_Barramento = x.MovMotor.Corrente_Barramento,
                    Corrente_Motor = x.MovMotor.Corrente_Motor,
                    Potencia = x.MovMotor.Potencia,
                    CicloTrabalho = x.MovMotor.CicloTrabalho,
                    TemperaturaDriver = x.MovMotor.TemperaturaDriver,
                    RPM_Motor = x.MovMotor.RPM_Motor,
                    RPM_Roda = x.MovMotor.RPM_Roda,
                    VelocidadeInstantanea = x.MovMotor.VelocidadeInstantanea,
                    UltimoComandoRespondido = x.MovMotor.Leitura?.UltimoComandoRecebido ?? DateTime.MinValue
                }).ToList()
            };

            // Averages the absolute reading angle of steering motors that are both started and
            // commanded, so -10 and 20 give 15. With none, the same DefaultIfEmpty fallback gives
            // 0.
            var logDir = mvd == null ? new OperacaoSensoriamentoLogDirModel() : new OperacaoSensoriamentoLogDirModel
            {
                AnguloMedio = mvd.Dados.Modulos.Where(x => x.DirMotor.Inicializado && x.DirMotor.Comandar).DefaultIfEmpty().Average(x => Math.Abs(x?.DirMotor?.AnguloLeitura ?? 0)),
                Status = mvd.Dados.StatusModulosDIR(controle.TipoMovimento),
                Dados = mvd.Dados.Modulos.Select(x => new DirSensoriamentoLogModel()
                {
                    Modulo_ID = x.DirMotor.Mod_ID,
                    Inicializado = x.DirMotor.Inicializado,
                    AnguloDriver = x.DirMotor.AnguloDriver,
                    AnguloReal = x.DirMotor.AnguloReal,
                    Angulo_SP = x.DirMotor.Angulo_SP,
                    Sentido = x.DirMotor.Sentido,
                    Sentido_SP = x.DirMotor.Sentido_SP,
                    SentidoReal = x.DirMotor.SentidoReal,
                    FolgaMecanica = x.DirMotor.FolgaMecanica,
                    AnguloFolgaCompensar = x.DirMotor.AnguloFolgaCompensar,
                    AnguloLeitura = x.DirMotor.AnguloLeitura,
                    Controlar = x.DirMotor.Comandar,
                    UltimoComandoRespondido = x.DirMotor.Leitura?.UltimoComandoRecebido ?? DateTime.MinValue,
                    Velocidade = x.DirMotor.Velocidade
                }).ToList(),
            };

            // Battery figures come from the sensor device's charge counter, already updated with
            // distance above; without that counter the section is an empty model.
            var logBat = batSensorBase == null ? new OperacaoSensoriamentoLogBateriaModel() : new OperacaoSensoriamentoLogBateriaModel
            {
                Iniciado = batSensorBase.Iniciado,
                _dt = batSensorBase._dt,
                PercentualBateria = batSensorBase.PercentualBateria,
                PercentualBateriaConsumida = batSensorBase.PercentualConsumido,
                TempoEstimadoRestanteMinutos = batSensorBase.TempoEstimadoMinutos,
                CorrenteInstantanea = batSensorBase.CorrenteInstantanea,
                TensaoInstantanea = batSensorBase.TensaoInstantanea,
                PotenciaInstantanea = batSensorBase.PotenciaInstantanea,
                EnergiaConsumida_Wh = batSensorBase.EnergiaConsumida_Wh,
                WhPorMetro = batSensorBase.WhPorMetro,
                DistanciaEstimadaRestanteMetros = batSensorBase.DistanciaEstimadaRestante_m,

                Barramentos = sen?.Dados?.Sensores?
                .Where(x => x.Componente == Enums.S_Code.sCOR)?
                .Select(x => new OperacaoSensoriamentoLogBateriaBarramentoModel
                {
                    ID = x.ID,
                    Iniciado = x.Inicializado,
                    Descricao = x.Descricao,
                    Tensao = (x.ValoresLeituras?.FirstOrDefault(y => y.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? -1),
                    Corrente = (x.ValoresLeituras?.FirstOrDefault(y => y.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? -1),
                    Potencia = (x.ValoresLeituras?.FirstOrDefault(y => y.funcao == FuncoesPinout.Potencia)?.atual?.valor ?? -1),
                    Energia = (x.ValoresLeituras?.FirstOrDefault(y => y.funcao == FuncoesPinout.Energia)?.atual?.valor ?? -1),
                    Temperatura = (x.ValoresLeituras?.FirstOrDefault(y => y.funcao == FuncoesPinout.Temperatura)?.atual?.valor ?? -1),
                }).ToList()
            };

            // Always built. When there is no trajectory every field takes a neutral default:
            // Parado status, zero distances, empty strings, and new PosicaoRobo points or empty
            // GPS models in place of the cloned points.
            var logTraj = new OperacaoSensoriamentoLogTrajetoriaModel
            {
                StatusCarro = trajetoria?.StatusAtual ?? Enums.StatusCarroMapa.Parado,
                DistanciaDireita = trajetoria?.DistanciaDireita ?? 0,
                DistanciaEsquerda = trajetoria?.DistanciaEsquerda ?? 0,
                ProgressoTrajeto = FuncoesMatematicas.Clamp(trajetoria?.PercentualTrajetoria ?? 0, 0, 100),
                PercentualRuaAtual = trajetoria?.CorredorAtual?.Progresso ?? 0,
                IdxRuaAtual = (int)(trajetoria?.CorredorAtual?.Idx ?? 0),
                CorredorAtual = trajetoria?.CorredorAtual?.Clone(false) ?? new CorredorTrajetoriaModel(),
                QtdPontos = trajetoria?.TrajetoriaFixa?.Count ?? 0,
                DirecaoCaminho = trajetoria?.DirecaoCaminho ?? Enums.DirecaoCarroRua.Parado,
                AnguloCaminho = trajetoria?.AnguloCaminho ?? 0,
                AnguloMedioCorredor = trajetoria?.AnguloMedioCorredor ?? 0,
                DistanciaTotal = trajetoria?.DistanciaTotal ?? 0,
                DistanciaPercorrida = trajetoria?.DistanciaPercorrida ?? 0,
                DistanciaRestante = trajetoria?.DistanciaRestante ?? 0,
                NaMargemDoCorredor = trajetoria?.NaMargemDoCorredor ?? false,
                ManobrandoEntreRuas = trajetoria?.ManobrandoEntreRuas ?? false,
                TempoEstimadoRestante = trajetoria?.TempoEstimadoRestante ?? "",
                TempoEstimadoOperacao = trajetoria?.TempoEstimadoOperacao ?? "",
                ProximoPonto = trajetoria?.ProximoPonto?.Clone() ?? new PontoTrajetoriaModel(Enums.TipoPontoRua.PosicaoRobo),
                PontoMaisProximo = trajetoria?.PontoMaisProximo?.Clone() ?? new PontoTrajetoriaModel(Enums.TipoPontoRua.PosicaoRobo),
                PontoAtual = trajetoria?.PontoAtual?.Clone() ?? new PontoTrajetoriaModel(Enums.TipoPontoRua.PosicaoRobo),
                ErroLateralAngular = trajetoria?.ErroLateralAngular ?? 0,
                ErroOrientacaoAngular = trajetoria?.ErroOrientacaoAngular ?? 0,
                ErroOrientacaoAngularCombinado = trajetoria?.ErroOrientacaoAngularCombinado ?? 0,
                ErroOrientacaoAngularCaminho = trajetoria?.ErroOrientacaoAngularCaminho ?? 0,
                ErroOrientacaoAngularProximoPonto = trajetoria?.ErroOrientacaoAngularProximoPonto ?? 0,
                PercentualOperacao = trajetoria?.PercentualTrajetoria ?? 0,
                DistanciaErroMapaCana = trajetoria?.DistanciaErroMapaPlantacao ?? 0,
                PrimeiroPontoDentroMapa = trajetoria?.PrimeiroPontoDentroMapa?.Clone() ?? new GPSModel(),
                PrimeiroPontoDentroCana = trajetoria?.PrimeiroPontoDentroCana?.Clone() ?? new GPSModel(),
                AutonomiaCooredor = trajetoria?.AutonomiaCorredor?.Clone()
            };

            // GPS, control and performance data are taken through their Clone methods for the
            // snapshot instead of being referenced directly.
            var gps = GPSService.UltimaLeitura.Clone();
            var ctl = controle.Clone();
            var performance = Variaveis.OperacaoEmAndamento.DadosPerformance.Clone();
            // LoRa addresses default to 0 when the service or parameters are missing. The
            // last-response time is the moment of the stored base position.
            var logLora = new LraSensoriamentoLogModel()
            {
                Momento = System.DateTime.Now,
                Conectado = sen?.Dados?.loRaService?.Conectado ?? false,
                Configurado = sen?.Dados?.loRaService?.Configurado ?? false,
                EnderecoCarro = sen?.Dados?.loRaService?.ParametrosGet?.address ?? 0,
                EnderecoBase = sen?.Dados?.LoRaParametrosBase?.address ?? 0,
                PosicaoBase = VariaveisOperacao.PosicaoBase.Clone(),
                UltimoComandoRespondido = VariaveisOperacao.PosicaoBase.Momento,
            };
            var dadosLivox = LivoxManagerProcess.DadosLeitura.Clone();

            // Copies the operation flags and times directly and collects the section models built
            // above. Lists are rebuilt with new List or Dictionary constructors, so later
            // additions to or removals from the source collections do not change the snapshot,
            // while the elements themselves are shared.
            var novoLog = new OperacaoSensoriamentoLogModel()
            {
                Momento = DateTime.Now,

                Modo = Variaveis.OperacaoEmAndamento.Modo,
                Status = Variaveis.OperacaoEmAndamento.Status,
                OperacaoLiberada = Variaveis.OperacaoEmAndamento.OperacaoLiberada,
                OperacaoIniciada = Variaveis.OperacaoEmAndamento.Iniciado,
                Emergencia = Variaveis.OperacaoEmAndamento.Emergencia,
                Pausa = Variaveis.OperacaoEmAndamento.Pausa,
                ErroOperacaoLiberada = Variaveis.OperacaoEmAndamento.ErroOperacaoLiberada,
                StatusOperacao = Variaveis.OperacaoEmAndamento.StatusAtual,
                DataInicio = Variaveis.OperacaoEmAndamento.DataInicio,
                DataFim = Variaveis.OperacaoEmAndamento.DataFim,
                TempoAguardandoSeg = Variaveis.OperacaoEmAndamento.TempoAguardandoSegs,
                TempoDecorridoSeg = Variaveis.OperacaoEmAndamento.TempoDecorridoSegs,
                CanSerialAtivado = CanManager.UseCanSerial,
                IMU = logImu,
                Atuador = logAtu,
                Movimentacao = logMov,
                Direcional = logDir,
                Bateria = logBat,
                Trajetoria = logTraj,
                Gps = gps,
                OperadorVisual = VisualWorkerService.DadosLeitura.Clone(),
                OperadorErvas = WeedWorkerService.DadosLeitura.Clone(),
                Controle = ctl,
                DadosPerformance = performance,
                DadosLoRa = logLora,
                LivoxLidar = dadosLivox,
                ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>(Variaveis.OperacaoEmAndamento.Parametros.ModulosMandatorios),
                ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>(Variaveis.OperacaoEmAndamento.Parametros.ParametrosMandatorios),
                ModulosSaude = HealthWorkerService.ModulosSaude.ToList(),
                DispositivosMapeados = new List<DispositivoDetalhesModel>(SerialService.DispositivosMapeados),
                Temperaturas = sen?.Dados?.Sensores?
                                .Where(x => x.Componente == Enums.S_Code.sNTC)?
                                .ToDictionary(x => x.ID, y => (double?)(y.ValoresLeituras?.FirstOrDefault(v => v.funcao == FuncoesPinout.Temperatura)?.atual?.valor) ?? -1),
                ModsCalibragem = new Dictionary<T_Code, Dictionary<string, bool>>(Variaveis.OperacaoEmAndamento.ModsCalibragem),
                Iniciados = sen?.Dados?.Servos?.Select(s => new { s.ID, s.Inicializado })
                                              .Union(sen?.Dados?.Reles?.Select(r => new { r.ID, r.Inicializado }))
                                              .Union(sen?.Dados?.Sinaleiros?.Select(s => new { s.ID, s.Inicializado }))
                                              .Union(sen?.Dados?.Sensores?.Select(s => new { s.ID, s.Inicializado }))
                                              .ToDictionary(x => x.ID, x => x.Inicializado),
                Logs = Logs == null ? new List<OperacaoSensoriamentoLogErrosModel>() : new List<OperacaoSensoriamentoLogErrosModel>(Logs),
                UltimoComandoRespondido = sen?.Dados?.DadosLeitura?.UltimoComandoRespondido ?? DateTime.MinValue
            };

            // Publishing is a single reference swap, so readers of DadosLeitura see either the
            // previous snapshot or this complete new one.
            Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura = novoLog;
        }

        /// <summary>
        /// Builds a new instance from this one's values and each sub-model's own Clone.
        /// </summary>
        public OperacaoSensoriamentoLogModel Clone(bool comSonar = false)
        {
            // Operator data is cloned first and given empty camera-frame dictionaries, so the copy
            // carries no camera frames.
            var ole = OperadorVisual?.Clone();
            if (ole != null) ole.CameraFrames = new Dictionary<Models.Operadores.CameraFrameType, OAKCameraFrameModel>();
            var owe = OperadorErvas?.Clone();
            if (owe != null) owe.CameraFrames = new Dictionary<Models.Operadores.CameraFrameType, OAKCameraFrameModel>();
            OperacaoSensoriamentoLogModel novoLog = new OperacaoSensoriamentoLogModel()
            {
                Modo = Modo,
                Status = Status,
                Momento = Momento,
                ErroOperacaoLiberada = ErroOperacaoLiberada,
                OperacaoLiberada = OperacaoLiberada,
                OperacaoIniciada = OperacaoIniciada,
                Emergencia = Emergencia,
                Pausa = Pausa,
                StatusOperacao = StatusOperacao,
                DataInicio = DataInicio,
                DataFim = DataFim,
                TempoAguardandoSeg = TempoAguardandoSeg,
                TempoDecorridoSeg = TempoDecorridoSeg,
                CanSerialAtivado = CanSerialAtivado,

                Atuador = Atuador?.Clone(),
                Movimentacao = Movimentacao?.Clone(),
                Direcional = Direcional?.Clone(),
                Bateria = Bateria?.Clone(),
                Trajetoria = Trajetoria?.Clone(),
                Gps = Gps?.Clone(),
                OperadorVisual = ole,
                OperadorErvas = owe,
                Controle = Controle?.Clone(),
                DadosPerformance = DadosPerformance?.Clone(),
                IMU = IMU?.Clone(),
                DadosLoRa = DadosLoRa?.Clone(),
                LivoxLidar = LivoxLidar?.Clone(),

                ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>(ModulosMandatorios),
                ParametrosMandatorios = new List<OperacaoParametrosMandatoriosModel>(ParametrosMandatorios),
                ModulosSaude = new List<Models.Operadores.ManagerWorkerMessageResponseModulosPendentesModel>(ModulosSaude),
                DispositivosMapeados = new List<DispositivoDetalhesModel>(DispositivosMapeados),
                ModsCalibragem = new Dictionary<T_Code, Dictionary<string, bool>>(ModsCalibragem),
                Temperaturas = new Dictionary<string, double>(Temperaturas ?? new Dictionary<string, double>()),
                Iniciados = new Dictionary<string, bool>(Iniciados ?? new Dictionary<string, bool>()),
                Logs = new List<OperacaoSensoriamentoLogErrosModel>(Logs ?? new List<OperacaoSensoriamentoLogErrosModel>()),
                UltimoComandoRespondido = UltimoComandoRespondido
            };

            return novoLog;
        }
    }
}
