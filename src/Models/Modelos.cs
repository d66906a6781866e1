/*
 * Holds the data models that follow a vehicle along a planned route of corridors and points, check
 * whether a corridor can be driven with the current battery and herbicide, and collect state
 * snapshots for AI training. Points recompute their distance, bearing, margin and visited flags
 * from the shared operation in Variaveis.OperacaoEmAndamento and the current and penultimate GPS
 * readings. Corridors then summarise their points into inside, remaining-distance, progress and
 * completion values. Point updates must come before corridor updates, because corridors only read
 * the flags the points have already set. The training model builds a current state from the same
 * shared trajectory and keeps short histories plus deltas against a saved previous state.
 */
using static LanveVio.Models.Enums;
using LanveVio.Models.Operacoes;
using LanveVio.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Net.WebRequestMethods;

namespace LanveVio.Models
{
    #region Middle

    /// <summary>
    /// One corridor of the route: its ordered points plus values derived from them, which
    /// AtualizarDados recomputes after the points have been updated.
    /// </summary>
    public class CorredorTrajetoriaModel
    {
        public int Idx { get; set; }
        public double Largura { get; set; }
        public double DistanciaTotal { get; set; }
        public double DistanciaPercorridaCorredor { get; set; }
        public double DistanciaPercorridaTotal { get; set; }
        public List<PontoTrajetoriaModel> Pontos { get; set; }
        public int QtdPontos { get; set; }

        /// <summary>
        /// JsonProperty lets Json.NET serialize and restore these values even though their setters
        /// are private; outside deserialization only AtualizarDados and Clone set them.
        /// </summary>
        [JsonProperty] public bool Dentro { get; private set; }
        [JsonProperty] public double DistanciaRestante { get; private set; }
        [JsonProperty] public double Progresso { get; private set; }
        [JsonProperty] public bool Concluido { get; private set; }
        public bool Ultimo { get; set; }
        public int idxRuaEsquerda { get; set; }
        public int idxRuaDireita { get; set; }
        public double FatorLarguraCorredor { get; set; }
        public Dictionary<Enums.StatusCarroMapa, double> TempoPorStatus { get; set; }
        public DateTime UltimoTempoStatus { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Derives the corridor summary from its points' Visitado, NaMargem, Tipo and Aproximando
        /// flags, so it is only as current as the last AtualizarPropriedades call on those points.
        /// </summary>
        public void AtualizarDados()
        {
            // Dentro is reset first so that a corridor none of whose points qualify reads as
            // outside, rather than keeping a stale true.
            Dentro = false;

            foreach (var x in Pontos)
            {
                // A point counts as inside when it was visited on the margin and is a street
                // point, an entry border the vehicle is no longer approaching (already passed), or
                // an exit border it is still approaching.
                if (x.Visitado && x.NaMargem && (
                    x.Tipo == Enums.TipoPontoRua.Rua
                    || ((x.Tipo == Enums.TipoPontoRua.BordaEntrada && !x.Aproximando)
                    || x.Tipo == Enums.TipoPontoRua.BordaSaida && x.Aproximando)
                    ))
                { Dentro = true; break; }
            }

            // Remaining distance is the path length through the unvisited points in list order,
            // not the straight line to the last point.
            DistanciaRestante = GPSUtils.DistanciaDoTrecho(Pontos.Where(x => !x.Visitado).Select(x => x.Posicao).ToList());
            // Percentage of the corridor already driven, clamped to 0..100; for example 30 m
            // driven of 120 m gives 25. A zero total length gives 0 instead of dividing by zero.
            Progresso = DistanciaTotal > 0 ? FuncoesMatematicas.Clamp((DistanciaPercorridaCorredor / DistanciaTotal) * 100, 0, 100) : 0;
            // True once every point is visited, which also makes a corridor with an empty point
            // list count as finished.
            Concluido = !Pontos.Any(x => !x.Visitado);
        }

        /// <summary>
        /// Copies every scalar and a fresh TempoPorStatus dictionary, with a null source becoming
        /// an empty one. With clonarPontos false the clone has an empty point list.
        /// </summary>
        public CorredorTrajetoriaModel Clone(bool clonarPontos = true)
        {
            var clone = new CorredorTrajetoriaModel
            {
                Idx = this.Idx,
                Largura = this.Largura,
                DistanciaTotal = this.DistanciaTotal,
                DistanciaPercorridaCorredor = this.DistanciaPercorridaCorredor,
                DistanciaPercorridaTotal = this.DistanciaPercorridaTotal,
                QtdPontos = this.QtdPontos,
                Dentro = this.Dentro,
                Concluido = this.Concluido,
                idxRuaEsquerda = this.idxRuaEsquerda,
                idxRuaDireita = this.idxRuaDireita,
                DistanciaRestante = this.DistanciaRestante,
                Progresso = this.Progresso,
                Pontos = new List<PontoTrajetoriaModel>(),
                Ultimo = this.Ultimo,
                FatorLarguraCorredor = this.FatorLarguraCorredor,
                UltimoTempoStatus = this.UltimoTempoStatus,
                TempoPorStatus = new Dictionary<Enums.StatusCarroMapa, double>(this.TempoPorStatus ?? new Dictionary<Enums.StatusCarroMapa, double>()),
            };

            if (clonarPontos)
            {
                // The new list holds the same point objects as the original, so updating a point
                // through the clone also changes the original corridor's point.
                clone.Pontos = new List<PontoTrajetoriaModel>(this.Pontos);
            }

            return clone;
        }
    }

    /// <summary>
    /// A single route point whose live distance and bearing to the vehicle, margin, approach and
    /// visited flags are recomputed on each GPS reading through AtualizarPropriedades.
    /// </summary>
    public class PontoTrajetoriaModel
    {
        public int idxCorredor { get; set; }
        public int idxPonto { get; set; }
        public int idxPontoCorredor { get; set; }

        public GPSModel Posicao { get; set; }
        public double Orientacao { get; set; }
        public Enums.DirecaoCarroRua Direcao { get; set; }
        /// <summary>
        /// Get-only and set only by the constructor, so PontoBorda and PontoLigacao, derived from
        /// it there, stay consistent for the point's lifetime.
        /// </summary>
        public Enums.TipoPontoRua Tipo { get; }
        public double LarguraCorredor { get; set; }

        public double DistanciaMargem { get; private set; }
        [JsonProperty] public double OrientacaoAtual { get; private set; }
        [JsonProperty] public double OrientacaoAnterior { get; private set; }
        [JsonProperty] public double DistanciaTrajeto { get; private set; }
        [JsonProperty] public double DistanciaAtual { get; private set; }
        [JsonProperty] public double DistanciaAnterior { get; private set; }
        [JsonProperty] public bool Aproximando { get; private set; }
        [JsonProperty] public bool NaMargem { get; private set; }
        [JsonProperty] public bool PontoBorda { get; private set; }
        [JsonProperty] public bool PontoLigacao { get; private set; }
        /// <summary>
        /// Once true it stays true: AtualizarVisitado returns early and never clears it.
        /// </summary>
        public bool Visitado { get; set; } = false;

        public PontoTrajetoriaModel(Enums.TipoPontoRua tipo)
        {
            Tipo = tipo;
            PontoBorda = Tipo == Enums.TipoPontoRua.BordaEntrada || Tipo == Enums.TipoPontoRua.BordaSaida;
            PontoLigacao = Tipo == Enums.TipoPontoRua.LigacaoEntrada || Tipo == Enums.TipoPontoRua.LigacaoSaida;
        }

        /// <summary>
        /// The order matters. Margin and approach need the current and previous distances and
        /// bearings, and Visitado needs both NaMargem and DistanciaTrajeto, so those are computed
        /// last.
        /// </summary>
        public void AtualizarPropriedades()
        {
            AtualizarDistanciaAtual();
            AtualizarDistanciaAnterior();
            AtualizarOrientacaoAtual();
            AtualizarOrientacaoAnterior();
            AtualizarNaMargem();
            AtualizarAproximando();
            AtualizarDistanciaTrajeto();
            AtualizarVisitado();
        }

        /// <summary>
        /// Marks the point visited when the vehicle is within the margin and the along-route
        /// distance is under a limit. The limit is the reading spacing rounded up to whole point
        /// spacings, times 2, or 3 on curve points. For example a maximum reading gap of 5 with
        /// spacing 2 gives ceil(2.5)=3, times 2 = 6 spacings, so 12.
        /// </summary>
        private void AtualizarVisitado()
        {
            if (Visitado) return;

            var distanciaMaximaEntrePontosLeitura = Tipo == Enums.TipoPontoRua.CruvaEntreCorredores
                ? TrajetoriaMapaOperacaoModel.DistanciaEntrePontosCurva
                : TrajetoriaMapaOperacaoModel.DistanciaEntrePontos;

            var DistanciaEntreLeiturasMaximoCargaRadio = Tipo == Enums.TipoPontoRua.CruvaEntreCorredores ? 3 : 2;
            var LimiteLeitura = (Math.Ceiling(TrajetoriaMapaOperacaoModel.DistanciaMaximaEntreLeituras / distanciaMaximaEntrePontosLeitura) * DistanciaEntreLeiturasMaximoCargaRadio) * distanciaMaximaEntrePontosLeitura;

            // DistanciaTrajeto can be negative for points behind the vehicle, which also satisfies
            // the limit check.
            if (NaMargem && DistanciaTrajeto <= LimiteLeitura)
            {
                Visitado = true;
            }
        }

        /// <summary>
        /// Bearings from the latest and the penultimate GPS reading to this point;
        /// AtualizarAproximando compares them to judge whether the vehicle is heading toward it.
        /// </summary>
        private void AtualizarOrientacaoAtual() { OrientacaoAtual = GPSUtils.CalcularOrientacao(Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps, this.Posicao); }
        private void AtualizarOrientacaoAnterior() { OrientacaoAnterior = GPSUtils.CalcularOrientacao(GPSService.PenultimaLeitura, this.Posicao); }

        /// <summary>
        /// Signed along-route distance from the vehicle to this point, left unchanged until a fixed
        /// trajectory exists. idxPontoAtual is the index after the current point. Example: current
        /// idxPonto 4 gives 5; a point at 8 gives diferenca 4, summing the path over fixed points
        /// 5..8, plus the current point's distance when approaching and minus it otherwise.
        /// </summary>
        private void AtualizarDistanciaTrajeto()
        {
            if (!Variaveis.OperacaoEmAndamento.Trajetoria._TrajetoriaFixaDefinida) return;

            var PontoAtual = Variaveis.OperacaoEmAndamento.Trajetoria.PontoAtual;
            var idxPontoAtual = PontoAtual.idxPonto + 1;

            var diferenca = Math.Abs(this.idxPonto - idxPontoAtual) + 1;

            // For the point right after the current one, the straight distance from the first
            // unvisited fixed point is used instead of a path sum.
            if (diferenca == 1)
            {
                DistanciaTrajeto = GPSUtils.DistanciaEntrePontos(
                    Variaveis.OperacaoEmAndamento.Trajetoria._TrajetoriaFixa.Where(x => !x.Visitado).First().Posicao, this.Posicao
                );
            }
            else
            {
                var idx1 = Math.Min(idxPontoAtual, idxPonto);
                var idx2 = Math.Max(idxPontoAtual, idxPonto);

                // Skip and Take select the fixed points between the two indices inclusive;
                // diferenca already adds one so both ends are counted.
                var Trecho = Variaveis.OperacaoEmAndamento.Trajetoria._TrajetoriaFixa.Skip(idx1).Take(diferenca).ToList().ConvertAll(x => x.Posicao);
                var DistTrechoInteiro = GPSUtils.DistanciaDoTrecho(Trecho);

                var DistEntrePontoAtualEProximoPontoFixo =
                    PontoAtual.Aproximando
                    ? PontoAtual.DistanciaAtual
                    : -PontoAtual.DistanciaAtual;

                // For points behind the current one both parts flip sign, so distances to passed
                // points come out negative.
                if (this.idxPonto < idxPontoAtual)
                {
                    DistEntrePontoAtualEProximoPontoFixo *= -1;
                    DistTrechoInteiro *= -1;
                }

                DistanciaTrajeto = DistTrechoInteiro + DistEntrePontoAtualEProximoPontoFixo;
            }
        }

        private void AtualizarDistanciaAtual() { DistanciaAtual = GPSUtils.DistanciaEntrePontos(Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps, this.Posicao); }
        private void AtualizarDistanciaAnterior() { DistanciaAnterior = GPSUtils.DistanciaEntrePontos(GPSService.PenultimaLeitura, this.Posicao); }
        /// <summary>
        /// The bearing difference is folded into 0..180; for 350 and 5 degrees it is 345 % 360 =
        /// 345, then min(345, 15) = 15. Approaching needs that difference at most 10 degrees and
        /// the distance shrinking since the previous reading.
        /// </summary>
        private void AtualizarAproximando() { var dif = Math.Abs(OrientacaoAtual - OrientacaoAnterior) % 360; dif = Math.Min(dif, 360 - dif); Aproximando = dif <= 10 && DistanciaAtual < DistanciaAnterior && dif < 90; }

        /// <summary>
        /// The margin is 80% of the corridor width, for example 2.0 m for a 2.5 m corridor; the
        /// point is on the margin when the vehicle is closer than that.
        /// </summary>
        private void AtualizarNaMargem() { DistanciaMargem = this.LarguraCorredor * 0.8; NaMargem = DistanciaAtual < DistanciaMargem; }

        /// <summary>
        /// Unlike the corridor clone, this copies the position through GPSModel.Clone and replaces
        /// a null position with a new empty GPSModel.
        /// </summary>
        public PontoTrajetoriaModel Clone()
        {
            return new PontoTrajetoriaModel(Tipo)
            {
                Aproximando = this.Aproximando,
                Direcao = this.Direcao,
                DistanciaAnterior = this.DistanciaAnterior,
                DistanciaAtual = this.DistanciaAtual,
                DistanciaTrajeto = this.DistanciaTrajeto,
                idxCorredor = this.idxCorredor,
                idxPonto = this.idxPonto,
                idxPontoCorredor = this.idxPontoCorredor,
                LarguraCorredor = this.LarguraCorredor,
                NaMargem = this.NaMargem,
                Orientacao = this.Orientacao,
                OrientacaoAnterior = this.OrientacaoAnterior,
                OrientacaoAtual = this.OrientacaoAtual,
                PontoBorda = this.PontoBorda,
                PontoLigacao = this.PontoLigacao,
                Posicao = this.Posicao?.Clone() ?? new GPSModel(),
                Visitado = this.Visitado
            };
        }
    }

    /// <summary>
    /// Decides whether the vehicle may drive a corridor given its estimated battery and spray
    /// range, and records one decision per corridor index.
    /// </summary>
    public class AutonomiaCorredorModel
    {
        public AutonomiaCorredorStatus Status { get; private set; }

        /// <summary>
        /// Only Critico blocks the corridor; every other status counts as released.
        /// </summary>
        bool _liberado => Status == AutonomiaCorredorStatus.OkCompleto || Status == AutonomiaCorredorStatus.OkSomenteTransito || Status == AutonomiaCorredorStatus.OkSupervisionado;
        public bool Liberado { get; private set; }

        public double DistanciaCorredor_m { get; private set; }
        public double DistanciaSeguraBateria_m { get; private set; }
        public double DistanciaSeguraHerbicida_m { get; private set; }

        /// <summary>
        /// Sufficient when the estimated remaining range is at least the corridor length;
        /// AtualizarDados also requires the matching charge counter to have started.
        /// </summary>
        public bool BateriaSuficiente => DistanciaSeguraBateria_m >= DistanciaCorredor_m;
        public bool HerbicidaSuficiente => DistanciaSeguraHerbicida_m >= DistanciaCorredor_m;

        /// <summary>
        /// Per-instance cache of decisions keyed by corridor index; Clone does not copy it, so a
        /// clone starts with an empty cache.
        /// </summary>
        private Dictionary<int, AutonomiaCorredorModel> CorredoresLiberados { get; set; } = new Dictionary<int, AutonomiaCorredorModel>();
        public string Motivo { get; private set; } = "";

        /// <summary>
        /// The caller's flags are human releases. An insufficient battery becomes OkSupervisionado
        /// when released and Critico otherwise. Insufficient herbicide follows the same rule only
        /// when the sprayer module is mandatory and in use; otherwise it just downgrades to
        /// OkSomenteTransito.
        /// </summary>
        public void AtualizarDados(int idxCorredor, bool bateria_liberada, bool reservatorio_liberado)
        {
            // Does nothing without a corridor list or when the index is at or beyond the number of
            // corridors.
            if (!(Variaveis.OperacaoEmAndamento.Trajetoria?._Corredores?.Count > idxCorredor)) return;

            // A null corridor entry gives a length of 0, which any non-negative range covers.
            var DistanciaCorredor = Variaveis.OperacaoEmAndamento.Trajetoria._Corredores[idxCorredor]?.DistanciaTotal ?? 0;

            var ContadorCarga_Sen = Variaveis.OperacaoEmAndamento.DispSen?.Dados?.ContadorCarga;
            var ContadorCarga_Atu = Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.ContadorCarga;

            this.DistanciaCorredor_m = DistanciaCorredor;
            this.DistanciaSeguraBateria_m = ContadorCarga_Sen?.DistanciaEstimadaRestante_m ?? 0;
            this.DistanciaSeguraHerbicida_m = ContadorCarga_Atu?.DistanciaEstimadaRestantePulverizando_m ?? 0;

            // A missing or not yet started counter counts as insufficient whatever the distances
            // say.
            var bateria_suficiente = BateriaSuficiente && (ContadorCarga_Sen?.Iniciado ?? false);
            var herbicida_suficiente = HerbicidaSuficiente && (ContadorCarga_Atu?.Iniciado ?? false);
            bool reservatorio_mandatorio = Variaveis.OperacaoEmAndamento.Parametros?.ModulosMandatorios?.Any(x => x.Dispositivo == Enums.T_Code.Atu && x.Mandatorio && x.Utilizar) ?? false;

            var status = new List<AutonomiaCorredorStatus>();
            var motivo = "";
            var mot_bat = "Bateria " + (bateria_suficiente ? "suficiente" : "insuficiente") + $". Distância segura: {this.DistanciaSeguraBateria_m:F1} m, corredor: {DistanciaCorredor:F1} m";
            var mot_res = "Herbicida " + (herbicida_suficiente ? "suficiente" : "insuficiente") + $" para pulverizar o corredor. Distância segura pulverizando: {this.DistanciaSeguraHerbicida_m:F1} m, corredor: {DistanciaCorredor:F1} m";

            if (!bateria_suficiente)
            {
                status.Add(bateria_liberada ? AutonomiaCorredorStatus.OkSupervisionado : AutonomiaCorredorStatus.Critico);
                if (bateria_liberada) mot_bat = "Liberação humana: " + mot_bat;
                motivo += mot_bat;
            }
            if (!herbicida_suficiente)
            {
                if (reservatorio_mandatorio) status.Add(reservatorio_liberado ? AutonomiaCorredorStatus.OkSupervisionado : AutonomiaCorredorStatus.Critico);
                else status.Add(AutonomiaCorredorStatus.OkSomenteTransito);

                if (reservatorio_liberado) mot_res = "Liberação humana: " + mot_res;
                motivo += (string.IsNullOrEmpty(motivo) ? "" : "; ") + mot_res;
            }

            // The worst status wins, in the order Critico, OkSupervisionado, OkSomenteTransito,
            // OkCompleto. Example: enough battery, too little herbicide and no mandatory sprayer
            // gives only OkSomenteTransito, which is still released.
            Status = status.Contains(AutonomiaCorredorStatus.Critico) ? AutonomiaCorredorStatus.Critico
                : status.Contains(AutonomiaCorredorStatus.OkSupervisionado) ? AutonomiaCorredorStatus.OkSupervisionado
                : status.Contains(AutonomiaCorredorStatus.OkSomenteTransito) ? AutonomiaCorredorStatus.OkSomenteTransito
                : AutonomiaCorredorStatus.OkCompleto;

            var objCorredorSalvo = new AutonomiaCorredorModel { Liberado = this._liberado, Motivo = $"Corredor {idxCorredor + 1}: " + (!string.IsNullOrEmpty(motivo) ? motivo ?? "" : "Liberado"), Status = this.Status, DistanciaCorredor_m = this.DistanciaCorredor_m, DistanciaSeguraBateria_m = this.DistanciaSeguraBateria_m, DistanciaSeguraHerbicida_m = this.DistanciaSeguraHerbicida_m };
            var alterado = false;
            // The first decision for a corridor is kept, and later it is replaced only when it
            // moves from blocked to released. A released corridor therefore stays released even if
            // a later check turns critical.
            if (this.CorredoresLiberados.ContainsKey(idxCorredor))
            {
                if (!this.CorredoresLiberados[idxCorredor].Liberado && _liberado)
                {
                    this.CorredoresLiberados[idxCorredor] = objCorredorSalvo;
                    alterado = true;
                }
            }
            else
            {
                this.CorredoresLiberados.Add(idxCorredor, objCorredorSalvo);
                alterado = true;
            }

            // A log entry is written only when the cached decision is created or replaced, not on
            // every call.
            if (alterado)
            {
                Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.InserirLog(Enums.T_Code.Trj, _liberado ? Enums.StatusModulo.Ok : Enums.StatusModulo.Critico, _liberado ? 100 : 0, objCorredorSalvo.Motivo);
            }

            // Liberado and Motivo come from the cached decision, while Status and the distances
            // above always reflect this call's evaluation.
            this.Liberado = this.CorredoresLiberados[idxCorredor].Liberado;
            this.Motivo = this.CorredoresLiberados[idxCorredor].Motivo;
        }

        public AutonomiaCorredorModel Clone()
        {
            return new AutonomiaCorredorModel
            {
                Liberado = this.Liberado,
                Motivo = this.Motivo,
                Status = this.Status,
                DistanciaCorredor_m = this.DistanciaCorredor_m,
                DistanciaSeguraBateria_m = this.DistanciaSeguraBateria_m,
                DistanciaSeguraHerbicida_m = this.DistanciaSeguraHerbicida_m
            };
        }
    }
    #endregion

    #region IA
    /// <summary>
    /// Collects what a learning controller sees: the current robot state, a saved previous state,
    /// deltas between them and short histories of positions and controls.
    /// </summary>
    public class TreinamentoIAModel
    {
        public RobotState Current_State { get; set; } = new RobotState();
        public RobotState PrevioustState { get; set; } = new RobotState();
        public RobotDeltas Deltas { get; set; } = new RobotDeltas();
        public List<Position> PositionHistory { get; set; } = new List<Position>();
        public List<RobotControl> LastControls { get; set; } = new List<RobotControl>();

        /// <summary>
        /// Fills the trajectory-dependent parts of Current_State. Position and Control are expected
        /// to be set already through AddPosition and AddControl, since the next-point bearings and
        /// times read them.
        /// </summary>
        public void UpdateCurrentRobotState()
        {
            var NextPoints = new List<NextPoint>();

            var Trajetoria = Variaveis.OperacaoEmAndamento.Trajetoria;

            var PosicaoAtual = new GPSModel()
            {
                Latitude = this.Current_State.Position.Latitude,
                Longitude = this.Current_State.Position.Longitude,
                CursoVerdadeiro = this.Current_State.Position.Orientation
            };

            // Takes up to 10 dynamic points starting at the next point's index. Each must have a
            // fixed point with exactly equal coordinates, or First throws, because distance and
            // approach come from that fixed point.
            NextPoints = Trajetoria.TrajetoriaDinamica.Skip(Trajetoria.ProximoPonto.idxPonto).Take(10)
                .Select(x =>
                {
                    var ponto = Trajetoria._TrajetoriaFixa.First(y => y.Posicao.Latitude == x.Latitude && y.Posicao.Longitude == x.Longitude);
                    var velocidade = this.Current_State.Control.Speed;

                    return new NextPoint
                    {
                        Distance = ponto.DistanciaTrajeto,
                        EstimatedTime = velocidade > 0 ? ponto.DistanciaTrajeto / velocidade : 999999,
                        Latitude = x.Latitude,
                        Longitude = x.Longitude,
                        Orientation = GPSUtils.CalcularOrientacao(PosicaoAtual, x),
                        Approaching = ponto.Aproximando
                    };
                }).ToList();

            Current_State.Timestamp = DateTime.Now;
            Current_State.Status = Variaveis.OperacaoEmAndamento.Trajetoria.StatusAtual;

            Current_State.Street = new StreetStatus
            {
                Orientation = Variaveis.OperacaoEmAndamento.Trajetoria.AnguloCaminho,
                EdgeStreet = Variaveis.OperacaoEmAndamento.Trajetoria.NaMargemDoCorredor,
                InsideStreet = Variaveis.OperacaoEmAndamento.Trajetoria.CorredorAtual.Dentro,
                Street_End_Position = new Position()
                {
                    Latitude = Trajetoria.Corredores.LastOrDefault()?.LastOrDefault().Latitude ?? Current_State.Position.Latitude,
                    Longitude = Trajetoria.Corredores.LastOrDefault()?.LastOrDefault().Longitude ?? Current_State.Position.Longitude
                }
            };

            Current_State.DistanceToEdges.Right = Variaveis.OperacaoEmAndamento.Trajetoria.DistanciaDireita;
            Current_State.DistanceToEdges.Left = Variaveis.OperacaoEmAndamento.Trajetoria.DistanciaEsquerda;

            Current_State.NextPoints = NextPoints;
            // Obstacles are always reset to an empty list here.
            Current_State.Obstacles = new List<RobotObstacle>();
        }

        /// <summary>
        /// Snapshots Current_State into PrevioustState with new objects and lists, so later changes
        /// to the current state leave the snapshot alone, then recomputes Deltas.
        /// </summary>
        public void SavePreviousState()
        {
            PrevioustState = new RobotState
            {
                Control = new RobotControl
                {
                    Speed = Current_State.Control.Speed,
                    MovementType = Current_State.Control.MovementType,
                    Angle = Current_State.Control.Angle
                },
                DistanceToEdges = new DistanceToEdges
                {
                    Left = Current_State.DistanceToEdges.Left,
                    Right = Current_State.DistanceToEdges.Right
                },
                NextPoints = new List<NextPoint>(Current_State.NextPoints),
                Obstacles = new List<RobotObstacle>(Current_State.Obstacles),
                Position = new Position
                {
                    Latitude = Current_State.Position.Latitude,
                    Longitude = Current_State.Position.Longitude,
                    Orientation = Current_State.Position.Orientation
                },
                Status = Current_State.Status,
                Street = new StreetStatus
                {
                    EdgeStreet = Current_State.Street.EdgeStreet,
                    Orientation = Current_State.Street.Orientation,
                    InsideStreet = Current_State.Street.InsideStreet
                },
                Timestamp = Current_State.Timestamp
            };

            UpdateDeltas();
        }

        /// <summary>
        /// Deltas are computed only when both states carry a real timestamp; otherwise they reset
        /// to zeros. Missing edge objects or next points make their deltas 0 rather than null.
        /// </summary>
        public void UpdateDeltas()
        {
            if (
                Current_State != null
                && Current_State.Timestamp > DateTime.MinValue
                && PrevioustState != null
                && PrevioustState.Timestamp > DateTime.MinValue
            )
            {
                var deltaLat = Current_State.Position.Latitude - PrevioustState.Position.Latitude;
                var deltaLng = Current_State.Position.Longitude - PrevioustState.Position.Longitude;
                var deltaedgesLeftDistance = Current_State.DistanceToEdges?.Left - PrevioustState.DistanceToEdges?.Left ?? 0;
                var deltaDistancePoint = Current_State.NextPoints.FirstOrDefault()?.Distance - PrevioustState.NextPoints.FirstOrDefault()?.Distance ?? 0;
                var deltaedgesRightDistance = Current_State.DistanceToEdges?.Right - PrevioustState.DistanceToEdges?.Right ?? 0;

                Deltas = new RobotDeltas
                {
                    PositionDelta = new PositionDelta()
                    {
                        DeltaLatitude = deltaLat,
                        DeltaLongitude = deltaLng,
                        DeltaPositionDistance = deltaDistancePoint
                    },
                    DeltaAngle = Current_State.Control.Angle - PrevioustState.Control.Angle,
                    DeltaSpeed = Current_State.Control.Speed - PrevioustState.Control.Speed,
                    DeltaOrientation = GPSUtils.NormalizarAngulo(Current_State.Position.Orientation - PrevioustState.Position.Orientation),
                    DeltaDistanceToEdgesLeft = deltaedgesLeftDistance,
                    DeltaDistanceToEdgesRight = deltaedgesRightDistance,
                    DeltaTimestamp = (Current_State.Timestamp - PrevioustState.Timestamp).TotalSeconds
                };
            }
            else
            {
                Deltas = new RobotDeltas();
            }
        }

        /// <summary>
        /// Keeps only the 10 most recent positions by dropping the oldest, and copies the values
        /// into Current_State so later edits to the argument do not reach it.
        /// </summary>
        public void AddPosition(Position position)
        {
            PositionHistory.Add(position);
            if (PositionHistory.Count > 10)
            {
                PositionHistory.RemoveAt(0);
            }

            Current_State.Position = new Position()
            {
                Latitude = position.Latitude,
                Longitude = position.Longitude,
                Orientation = position.Orientation
            };
        }

        /// <summary>
        /// Keeps the 5 most recent controls. Any movement type other than RodasTraseiras is stored
        /// as RodasFrontais.
        /// </summary>
        public void AddControl(RobotControl control)
        {
            LastControls.Add(control);
            if (LastControls.Count > 5)
            {
                LastControls.RemoveAt(0);
            }

            Current_State.Control = new RobotControl()
            {
                Angle = control.Angle,
                MovementType = control.MovementType == Enums.TipoMovimentoDirecional.RodasTraseiras ? Enums.TipoMovimentoDirecional.RodasTraseiras : Enums.TipoMovimentoDirecional.RodasFrontais,
                Speed = Variaveis.OperacaoEmAndamento.SimulacaoRpmControle
            };
        }
    }

    /// <summary>
    /// One snapshot of the robot. A MinValue timestamp marks a state never filled, which
    /// UpdateDeltas treats as absent.
    /// </summary>
    public class RobotState
    {
        public Enums.StatusCarroMapa Status { get; set; }
        public Position Position { get; set; } = new Position();
        public StreetStatus Street { get; set; } = new StreetStatus();
        public RobotControl Control { get; set; } = new RobotControl();
        public DistanceToEdges DistanceToEdges { get; set; } = new DistanceToEdges();
        public List<RobotObstacle> Obstacles { get; set; } = new List<RobotObstacle>();
        public List<NextPoint> NextPoints { get; set; } = new List<NextPoint>();
        public DateTime Timestamp { get; set; } = DateTime.MinValue;
    }

    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Orientation { get; set; }
    }

    public class StreetStatus
    {
        public bool InsideStreet { get; set; }
        public bool EdgeStreet { get; set; }
        public double Orientation { get; set; }
        public Position Street_End_Position { get; set; } = new Position();
    }

    public class RobotControl
    {
        public double Speed { get; set; }
        public double Angle { get; set; }
        public Enums.TipoMovimentoDirecional MovementType { get; set; }
        public bool Reset { get; set; }
    }

    public class DistanceToEdges
    {
        public double Left { get; set; }
        public double Right { get; set; }
    }

    public class RobotObstacle
    {
        public double Distance { get; set; }
        public double Width { get; set; }
        public double SidePercentual { get; set; }
    }

    public class NextPoint
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Orientation { get; set; }
        public double Distance { get; set; }
        public double EstimatedTime { get; set; }
        public bool Approaching { get; set; }
    }

    /// <summary>
    /// Differences between the current and previous state; DeltaTimestamp is in seconds.
    /// </summary>
    public class RobotDeltas
    {
        public PositionDelta PositionDelta { get; set; } = new PositionDelta();
        public double DeltaSpeed { get; set; }
        public double DeltaAngle { get; set; }
        public double DeltaOrientation { get; set; }
        public double DeltaDistanceToEdgesLeft { get; set; }
        public double DeltaDistanceToEdgesRight { get; set; }
        public double DeltaTimestamp { get; set; }
    }

    public class PositionDelta
    {
        public double DeltaLatitude { get; set; }
        public double DeltaLongitude { get; set; }
        /// <summary>
        /// Difference in along-route distance to the first next point, not the distance between the
        /// two GPS positions.
        /// </summary>
        public double DeltaPositionDistance { get; set; }
    }
    #endregion
}
