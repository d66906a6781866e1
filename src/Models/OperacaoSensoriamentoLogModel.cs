/*
 * Builds and stores a timestamped snapshot of the running operation. It draws on the IMU,
 * actuator, traction, battery, trajectory, GPS, LoRa, control, performance and module-health data.
 * AtualizarDados reads the global Variaveis.OperacaoEmAndamento and first refreshes its context,
 * the visual and weed analyses, performance and curve compensation. It then maps each subsystem
 * into a log sub-model, using an empty model or default values when a source is null. Finally it
 * publishes a new instance to the operation and updates the consumption counters. InserirLog adds
 * error entries to a list that it creates on first use, and Clone copies a snapshot without camera
 * frames.
 */
using static LanveVio.Models.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;

using LanveVio.Comum;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using static System.Net.Mime.MediaTypeNames;

namespace LanveVio.Models
{
    /// <summary>
    /// One sensing snapshot of the current operation, plus any error entries added to it;
    /// AtualizarDados builds a separate instance rather than filling this one.
    /// </summary>
    public class OperacaoSensoriamentoLogModel
    {
        /// <summary>
        /// Set to DateTime.Now when AtualizarDados builds the snapshot.
        /// </summary>
        public DateTime Momento { get; set; }

        public Enums.ModoOperacao Modo { get; set; }

        /// <summary>
        /// Starts as Parado until a snapshot copies the operation's current status.
        /// </summary>
        public Enums.StatusOperacao StatusOperacao { get; set; } = Enums.StatusOperacao.Parado;

        /// <summary>
        /// AtualizarDados never sets this, so it stays 0 there; Clone carries it over.
        /// </summary>
        public ulong CodigoFalha { get; set; }

        public bool OperacaoLiberada { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime DataFim { get; set; }

        /// <summary>
        /// Elapsed operation time in seconds, copied from the operation's TempoDecorridoSegs.
        /// </summary>
        public double TempoDecorridoSeg { get; set; }

        /// <summary>
        /// Adds the seconds to DateTime's minimum value, so the time-of-day part reads as elapsed
        /// time: 3725 seconds gives 01:02:05; past 86400 seconds the surplus moves into the day
        /// part.
        /// </summary>
        public DateTime TempoDecorrido { get { return new DateTime().AddSeconds(TempoDecorridoSeg); } }

        public OperacaoSensoriamentoLogImuModel IMU { get; set; }

        public OperacaoSensoriamentoLogAtuModel Atuador { get; set; }

        public OperacaoSensoriamentoLogMvdModel Movimentacao { get; set; }

        public OperacaoSensoriamentoLogBateriaModel Bateria { get; set; }

        public OperacaoSensoriamentoLogTrajetoriaModel Trajetoria { get; set; }

        public LraSensoriamentoLogModel DadosLoRa { get; set; }

        public GPSModel Gps { get; set; }

        public OperacaoControleModel Controle { get; set; }

        public VisualWorkerModel OperadorVisual { get; set; }

        public WeedWorkerModel OperadorErvas { get; set; }

        public List<ManagerWorkerMessageResponseModulosPendentesModel> ModulosSaude { get; set; }

        /// <summary>
        /// Starts as an empty object, so readers get a non-null value before any snapshot is
        /// assigned.
        /// </summary>
        public PerformanceModel DadosPerformance { get; set; } = new PerformanceModel();

        public SonarCamModel Sonar { get; set; } = new SonarCamModel();

        public LivoxModel LivoxLidar { get; set; }

        /// <summary>
        /// Stays null until the first InserirLog call, so readers must handle null when no error
        /// was logged.
        /// </summary>
        public List<OperacaoSensoriamentoLogErrosModel> Logs { get; set; } = null;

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
            // Creates the list on the first entry; later calls append to the same list, and
            // duplicate messages are kept as separate entries.
            if (Logs == null) Logs = new List<OperacaoSensoriamentoLogErrosModel>();

            // Each entry is stamped with local time at insertion, not with the snapshot's Momento.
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
        /// Metodo responsavel por copiar ou atualizar os valores do módulo selecionado para o objeto OperacaoEmAndamento.Sensoriamento
        /// </summary>
        public void AtualizarDados()
        {
            // Context and both worker analyses are refreshed first so that every read below sees
            // the current cycle's values.
            Variaveis.OperacaoEmAndamento.AtualizarDadosContexto();
            VisualWorkerService.AtualizarAnalise();
            WeedWorkerService.AtualizarAnalise();
            // Local aliases for the operation's subsystems; objCtrl is used without a null check
            // in the movement status and clone steps below, so Controle must be set before this
            // runs.
            var objTrajetoria = Variaveis.OperacaoEmAndamento.Trajetoria;
            var objMvd = Variaveis.OperacaoEmAndamento.DispMvd;
            var objAtu = Variaveis.OperacaoEmAndamento.DispAtu;
            var objSen = Variaveis.OperacaoEmAndamento.DispSen;
            var objCtrl = Variaveis.OperacaoEmAndamento.Controle;

            // Performance data is refreshed here because it is cloned into the snapshot further
            // down.
            Variaveis.OperacaoEmAndamento.DadosPerformance.AtualizarDadosPerformance();
            // The traction's curve compensation reads this cycle's factor per module.
            MovimentacaoMovimentoCompensadoModel.AtualizarDados();

            #region CALCULOS AUXILIARES
            // With the count at zero, the guard on the next line returns 0 and never divides, so
            // HerbicidaPorErva is recorded as 0.
            var numPlantasAfetadas = 0;
            double mlHerbicidaPorPlanta = numPlantasAfetadas > 0 ? objAtu.Dados.VolumeVazaoML / numPlantasAfetadas : 0;
            #endregion

            #region LEITURA DOS SENSORES

            // VisualWorkerService.DadosLeitura is accessed directly, while a null Imu reading is
            // handled on the next statement.
            VisualWorkerMessageIMUModel imuLeitura = VisualWorkerService.DadosLeitura.Imu;

            // A missing IMU reading yields an empty model; otherwise Iniciado is true only for a
            // positive timestamp, and roll, pitch, yaw and corrected yaw are copied.
            var varImu = imuLeitura == null ? new OperacaoSensoriamentoLogImuModel() :
                    new OperacaoSensoriamentoLogImuModel
                    {
                        Iniciado = imuLeitura.timestamp > 0,
                        InclinacaoLateral = imuLeitura.roll,
                        InclinacaoFrontal = imuLeitura.pitch,
                        Rotacao = imuLeitura.yaw,
                        RotacaoCorrigida = imuLeitura.yaw_fixed,
                    };

            // The actuator snapshot is empty when there is no actuator module. Weed counts fall
            // back to 0 or an empty list when the weed analysis is missing. Pump power comes from
            // the first pump's Potencia reading, with 0 when absent, clamped to 0..100.
            var varAtu = objAtu == null ? new OperacaoSensoriamentoLogAtuModel() :
                    new OperacaoSensoriamentoLogAtuModel
                    {
                        QtdCamerasSolo = objSen?.Dados?.CamerasSolo?.Count ?? 0,
                        HerbicidaConsumido = objAtu.Dados.VolumeVazaoML,
                        PercentualErvasTerreno = objAtu.Dados.PercentualErvasTerreno,
                        HerbicidaPorErva = mlHerbicidaPorPlanta,
                        ErvasNoRadar = WeedWorkerService.DadosLeitura?.Analise?.deteccoes?.Count ?? 0,
                        ErvasIdentificadas = WeedWorkerService.DadosLeitura?.Analise?.ervas_identificadas ?? new List<Dictionary<string, int>>(),
                        PercentualReservatorio = FuncoesMatematicas.Clamp(objAtu.Dados.PercentualReservatorio),
                        VolumeReservatorio = objAtu.Dados.VolumeReservatorio,
                        PressaoLinha = objAtu.Dados.PressaoLinha,
                        VazaoInstantanea = objAtu.Dados.VazaoFluxoMLpSInstantanea,
                        VazaoMedia = objAtu.Dados.VazaoFluxoMLpSMedia,
                        LeituraPotenciaBomba = FuncoesMatematicas.Clamp(Convert.ToDouble(objAtu.Dados.BombasPressurizadoras.FirstOrDefault()?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia)?.atual?.valor ?? 0),0,100),
                        VolumeVazaoMl = objAtu.Dados.VolumeVazaoML,
                    };

            // RPMMedio averages wheel RPM over initialized motors only. When none are initialized,
            // DefaultIfEmpty supplies one null entry that counts as 0, so Average returns 0
            // instead of throwing. With 100 and 120 RPM the average is 110. Direction status
            // depends on the control's current movement type.
            var varMvd = objMvd == null ? new OperacaoSensoriamentoLogMvdModel() :
                    new OperacaoSensoriamentoLogMvdModel
                    {
                        VelocidadeMedia = objMvd.Dados.VelocidadeMedia,
                        RPMMedio = objMvd.Dados.Modulos.Where(x => x.MovMotor.Inicializado).DefaultIfEmpty().Average(x => x?.MovMotor?.RPM_Roda ?? 0),
                        TempoMovimentoSegs = objMvd.Dados.TempoEmAtividade,
                        DistanciaPercorridaTotal = objMvd.Dados.DistanciaPercorridaTotal,
                        DistanciaPercorridaParcial = objMvd.Dados.DistanciaPercorridaParcial,
                        Dir_Status = objMvd.Dados.StatusModulosDIR(objCtrl.TipoMovimento),
                        MovEsq_Status = objMvd.Dados.StatusModulosMOV(Enums.Direcao.Esquerda),
                        MovDir_Status = objMvd.Dados.StatusModulosMOV(Enums.Direcao.Direita)
                    };

            // The battery is the sensor whose ID is "AB36V"; when no such sensor exists the
            // battery snapshot below is an empty model.
            var objBateria = objSen?.Dados?.Sensores?.FirstOrDefault(x => x.ID == "AB36V");

            // Each reading is looked up by pinout function and defaults to 0 when absent. The
            // current value is divided by 1000, so a reading of 2500 is stored as 2.5. Percentages
            // are clamped, and the remaining time comes from the charge counter.
            var varBat = objBateria == null ? new OperacaoSensoriamentoLogBateriaModel() :
                    new OperacaoSensoriamentoLogBateriaModel
                    {
                        Iniciado = objBateria.Inicializado,
                        _dt = objBateria.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente)?.atual?.dt ?? 0,
                        PorcentagemBateria = FuncoesMatematicas.Clamp(objSen.Dados.ContadorCarga.PercentualBateria),
                        BateriaConsumida = FuncoesMatematicas.Clamp(objSen.Dados.ContadorCarga.PercentualConsumido),
                        CorrenteInstantanea = Convert.ToDouble(objBateria.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0) / 1000.0,
                        TensaoInstantanea = Convert.ToDouble(objBateria.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0),
                        PotenciaInstantanea = Convert.ToDouble(objBateria.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia)?.atual?.valor ?? 0),
                        PotenciaAcumulada = Convert.ToDouble(objBateria.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Temperatura)?.atual?.valor ?? 0),
                        TempoEstimadoRestanteMinutos = objSen.Dados.ContadorCarga.TempoEstimadoMinutos,
                    };

            // Always built, even without a trajectory: each field falls back to a default. Points
            // default to a new PosicaoRobo point, the corridor to a new corridor, and text
            // estimates to an empty string.
            var varTrajetoria = new OperacaoSensoriamentoLogTrajetoriaModel
            {
                StatusCarro = objTrajetoria?.StatusAtual ?? Enums.StatusCarroMapa.Parado,
                DistanciaDireita = objTrajetoria?.DistanciaDireita ?? 0,
                DistanciaEsquerda = objTrajetoria?.DistanciaEsquerda ?? 0,
                ProgressoTrajeto = FuncoesMatematicas.Clamp(objTrajetoria?.PercentualTrajetoria ?? 0),
                CorredorAtual = objTrajetoria?.CorredorAtual?.Clone(false) ?? new CorredorTrajetoriaModel(),
                DirecaoCaminho = objTrajetoria?.DirecaoCaminho ?? Enums.DirecaoCarroRua.Parado,
                AnguloCaminho = objTrajetoria?.AnguloCaminho ?? 0,
                AnguloMedioCorredor = objTrajetoria?.AnguloMedioCorredor ?? 0,
                DistanciaTotal = objTrajetoria?.DistanciaTotal ?? 0,
                DistanciaPercorrida = objTrajetoria?.DistanciaPercorrida ?? 0,
                DistanciaRestante = objTrajetoria?.DistanciaRestante ?? 0,
                NaMargemDoCorredor = objTrajetoria?.NaMargemDoCorredor ?? false,
                ManobrandoEntreRuas = objTrajetoria?.ManobrandoEntreRuas ?? false,
                TempoEstimadoRestante = objTrajetoria?.TempoEstimadoRestante ?? "",
                TempoEstimadoOperacao = objTrajetoria?.TempoEstimadoOperacao ?? "",
                ProximoPonto = objTrajetoria?.ProximoPonto?.Clone() ?? new PontoTrajetoriaModel(Enums.TipoPontoRua.PosicaoRobo),
                PontoMaisProximo = objTrajetoria?.PontoMaisProximo?.Clone() ?? new PontoTrajetoriaModel(Enums.TipoPontoRua.PosicaoRobo),
                PontoAtual = objTrajetoria?.PontoAtual?.Clone() ?? new PontoTrajetoriaModel(Enums.TipoPontoRua.PosicaoRobo),

                ErroLateralAngular = objTrajetoria?.ErroLateralAngular ?? 0,
                ErroOrientacaoAngular = objTrajetoria?.ErroOrientacaoAngular ?? 0,
                ErroOrientacaoAngularCombinado = objTrajetoria?.ErroOrientacaoAngularCombinado ?? 0,
                ErroOrientacaoAngularCaminho = objTrajetoria?.ErroOrientacaoAngularCaminho ?? 0,
                ErroOrientacaoAngularProximoPonto = objTrajetoria?.ErroOrientacaoAngularProximoPonto ?? 0,
            };

            // The last GPS reading, control and performance data are cloned with no null guard, so
            // all three must exist at this point.
            var varGps = GPSService.UltimaLeitura.Clone();
            var varCtrl = objCtrl.Clone();
            var varPerf = Variaveis.OperacaoEmAndamento.DadosPerformance.Clone();
            // Addresses fall back to 0 when the LoRa service or its parameters are missing; the
            // base position and last answered command both come from
            // VariaveisOperacao.PosicaoBase.
            var varLoRa = new LraSensoriamentoLogModel
            {
                Momento = DateTime.Now,
                Conectado = objSen?.Dados?.loRaService?.Conectado ?? false,
                Configurado = objSen?.Dados?.loRaService?.Configurado ?? false,
                EnderecoCarro = objSen?.Dados?.loRaService?.ParametrosGet?.address ?? 0,
                EnderecoBase = objSen?.Dados?.LoRaParametrosBase?.address ?? 0,
                PosicaoBase = VariaveisOperacao.PosicaoBase.Clone(),
                UltimoComandoRespondido = VariaveisOperacao.PosicaoBase.Momento
            };
            #endregion
            // Assembles the new snapshot from the pieces above; the worker readings are cloned,
            // and the health list is copied with ToList so later changes to that list do not alter
            // this snapshot.
            var opeLog = new OperacaoSensoriamentoLogModel
            {
                Momento = DateTime.Now,
                Modo = Variaveis.OperacaoEmAndamento.Modo,
                OperacaoLiberada = Variaveis.OperacaoEmAndamento.OperacaoLiberada,
                StatusOperacao = Variaveis.OperacaoEmAndamento.StatusAtual,
                DataInicio = Variaveis.OperacaoEmAndamento.DataInicio,
                DataFim = Variaveis.OperacaoEmAndamento.DataFim,
                TempoDecorridoSeg = Variaveis.OperacaoEmAndamento.TempoDecorridoSegs,
                IMU = varImu,
                Atuador = varAtu,
                Movimentacao = varMvd,
                Bateria = varBat,
                Trajetoria = varTrajetoria,

                Gps = varGps,
                OperadorVisual = VisualWorkerService.DadosLeitura.Clone(),
                OperadorErvas = WeedWorkerService.DadosLeitura.Clone(),
                Controle = varCtrl,
                DadosPerformance = varPerf,
                DadosLoRa = varLoRa,
                ModulosSaude = HealthWorkerService.ModulosSaude.ToList()
            };

            // The same snapshot object is published both as the operation's Sensoriamento and as
            // its parameters' DadosLeitura.
            Variaveis.OperacaoEmAndamento.Sensoriamento = opeLog;
            Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura = opeLog;
            // Charge and herbicide consumption are updated only after the snapshot is taken, so
            // this log reflects the values from before the update.
            Variaveis.OperacaoEmAndamento.DispSen?.Dados?.ContadorCarga?.AtualizarConsumo();
            // Actuator consumption is computed from total distance travelled, which is 0 without a
            // movement module, together with elapsed seconds.
            objAtu?.Dados?.ContadorCarga?.AtualizarConsumo(objMvd?.Dados?.DistanciaPercorridaTotal ?? 0, Variaveis.OperacaoEmAndamento.TempoDecorridoSegs);
        }

        /// <summary>
        /// Copies the snapshot field by field through each sub-model's Clone. Modo, Logs and
        /// LivoxLidar are not set on the copy, and its Sonar is a new default object.
        /// </summary>
        public OperacaoSensoriamentoLogModel Clone(bool comSonar = false)
        {
            // The visual and weed worker copies get a new, empty CameraFrames collection, so the
            // copy carries no camera frame data.
            VisualWorkerModel op = OperadorVisual?.Clone();
            if (op != null)
                op.CameraFrames = new();
            WeedWorkerModel ev = OperadorErvas?.Clone();
            if (ev != null)
                ev.CameraFrames = new();
            // ModulosSaude is copied into a new list that holds the same element objects as the
            // source.
            return new OperacaoSensoriamentoLogModel
            {
                Momento = this.Momento,
                CodigoFalha = this.CodigoFalha,
                OperacaoLiberada = this.OperacaoLiberada,
                StatusOperacao = this.StatusOperacao,
                DataInicio = this.DataInicio,
                DataFim = this.DataFim,
                TempoDecorridoSeg = this.TempoDecorridoSeg,

                Atuador = Atuador?.Clone(),
                Movimentacao = Movimentacao?.Clone(),
                Bateria = Bateria?.Clone(),
                Trajetoria = Trajetoria?.Clone(),

                Gps = Gps?.Clone(),
                OperadorVisual = op,
                OperadorErvas = ev,
                Controle = Controle?.Clone(),

                DadosPerformance = DadosPerformance?.Clone(),
                IMU = IMU?.Clone(),
                DadosLoRa = DadosLoRa?.Clone(),
                ModulosSaude = new List<ManagerWorkerMessageResponseModulosPendentesModel>(ModulosSaude),
            };
        }
    }
}
