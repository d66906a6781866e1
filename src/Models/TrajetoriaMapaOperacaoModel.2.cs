/*
 * Builds and tracks a GPS driving path for a robot that travels the lanes between crop rows.
 * ProjetarTrajetoriaFixa starts from the row polylines in RuasPlantacao. It projects a center line
 * between each pair of adjacent rows and chains these into one ordered waypoint list, flipping
 * direction on every lane. It then groups the waypoints into per-lane records. On each cycle,
 * LoopAtualizaDados, in GPS-map mode, slides an index window around the current waypoint and picks
 * the current and next points. From these it derives status, lateral distances, progress, time
 * estimates and heading errors, all tied to the shared Variaveis.OperacaoEmAndamento state. It
 * finishes by reading the control command from Redis, applying it, and lowering the speed setpoint
 * or zeroing it when the command heartbeat stalls.
 */
using LanveVio.Models.Operadores;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LanveVio.Models
{
    /// <summary>
    /// Members marked JsonProperty keep private setters, so they can only be written by the update
    /// methods below or by Newtonsoft when deserializing.
    /// </summary>
    public class TrajetoriaMapaOperacaoModel
    {
        /// <summary>
        /// Distance from a lane's end point to its entry and exit link waypoints. The exit link is
        /// placed at 0.8 times this (1.2 m by default), or twice this (3 m) after the last lane.
        /// </summary>
        public double DistanciaProjecaoRua { get; set; } = 1.5; // metros
        /// <summary>
        /// Serves two roles: how far CalcularDistanciaLateral extends the row stretch past each
        /// end, and the distance to the next waypoint above which an outside-lane robot counts as
        /// Direcionando.
        /// </summary>
        private double DistanciaManobraEntreRuas { get; set; } = 3; // metros

       
        /// <summary>
        /// When true, the first segment of each projected lane is sampled at
        /// DistanciaEntrePontosCurva. That segment's length is also passed to
        /// RemoverPontosMuitoProximos as the stretch where the finer spacing is kept.
        /// </summary>
        private bool EspacamentoPrimeirosPontosProjecao { get; set; } = false;
        private double DistanciaPrimeirosPontosProjecao { get; set; } = 3; // metros

        /// <summary>
        /// Static, so every instance shares it. It sets the spacing of projected lane points: a 4 m
        /// segment gives (int)(4 / 0.8) = 5 intervals, which is 6 points.
        /// </summary>
        public static double DistanciaEntrePontos { get; set; } = 0.8; // metros
        public static double DistanciaEntrePontosCurva { get; set; } = 0.25; // metros
        /// <summary>
        /// -1 means not yet measured. AtualizarDistanciaErroMapaPlantacao sets it at most once, and
        /// VerificaFimCorredorSegmentacao then uses it as its trigger distance in place of 5 m.
        /// </summary>
        [JsonProperty]
        public double DistanciaErroMapaPlantacao { get; private set; } = -1;


        /// <summary>
        /// First GPS fix taken while the map says the robot is inside lane 0. It is kept even if
        /// the camera check has not yet confirmed the row.
        /// </summary>
        public GPSModel PrimeiroPontoDentroMapa = null;
        /// <summary>
        /// Fix taken when camera segmentation first confirms the robot is in the row. Its distance
        /// to PrimeiroPontoDentroMapa becomes DistanciaErroMapaPlantacao.
        /// </summary>
        public GPSModel PrimeiroPontoDentroCana = null;

    
        /// <summary>
        /// Nominal lane width in meters. Margin widths (0.9x), the inside-lane tolerance (0.8x),
        /// the equipment offset and every lane width ratio are scaled from it.
        /// </summary>
        public static double LarguraCorredorPadrao { get; set; } = 1.5;
       
        /// <summary>
        /// Total window width in points. The window reaches qtdPontos / 2 = 10 points on each side
        /// of the current point, and MarcarPontosIntermediariosNaoVisitados looks back this many
        /// points.
        /// </summary>
        private int JanelaAtualizacaoDePontos { get; set; } = 20;
        /// <summary>
        /// Gate for lane changes: AtualizarCorredorAtual switches CorredorAtual only while
        /// AutonomiaCorredor.Liberado is true.
        /// </summary>
        public AutonomiaCorredorModel AutonomiaCorredor = new();
        /// <summary>
        /// Set the first time VerificaInicioOperacaoMeioRua runs in a qualifying state, so the
        /// mid-lane start check happens at most once per instance.
        /// </summary>
        private bool VerificacaoInicialMeioRuaConcluida { get; set; } = false;
        /// <summary>
        /// Inclusive bounds into _TrajetoriaFixa, written by AtualizarIndicesJanela and read by
        /// every window-based method.
        /// </summary>
        private int idxInicialJanela = 0, idxFinalJanela = 0;

        /// <summary>
        /// The List copy constructor copies only the outer list. Adding or removing rows does not
        /// touch the caller's list, but the row lists inside are still shared.
        /// </summary>
        public TrajetoriaMapaOperacaoModel(List<List<GPSModel>> RuasMapa)
        {
            RuasPlantacao = new(RuasMapa);
        }

        public DateTime UltimaAtualizacaoDados { get; set; } = DateTime.MinValue;
        [JsonProperty]
        public double TempoEntreLeituras { get; private set; }
        private void AtualizarTempoEntreLeituras()
        {
            // Subtracts the current GPS timestamp from the previously stored one and caps the
            // result at one sampling period with Math.Min. Without a GPS fix, DateTime.MinValue
            // stands in for the timestamp.
            double novoTempo = Math.Min(1.0 / GPSService.TaxaAmostragemHz, (UltimaAtualizacaoDados - (Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps?.Momento ?? DateTime.MinValue)).TotalSeconds);
            TempoEntreLeituras = novoTempo;
            

            // The timestamp is stored only after the subtraction above, so the next call measures
            // against this reading.
            UltimaAtualizacaoDados = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps?.Momento ?? DateTime.MinValue;
        }


        /// <summary>
        /// One polyline per crop row, in order across the field. For a Corredores-type map,
        /// ProjetarCorredores replaces these with rows rebuilt from the lane center lines.
        /// </summary>
        public List<List<GPSModel>> RuasPlantacao { get; set; }
        /// <summary>
        /// Projected lane center lines, one fewer than rows. ProjetarTrajetoriaFixa reverses the
        /// Volta lanes in place, so afterwards each list is in driving order.
        /// </summary>
        public List<List<GPSModel>> Corredores { get; set; }
        /// <summary>
        /// Returns the first point of the row whose index matches the current lane index. With no
        /// lane yet it uses row 0, and it falls back to an empty GPSModel when neither case
        /// applies.
        /// </summary>
        public GPSModel PrimeiroPontoRuaMapa
        {
            get
            {

                if (CorredorAtual != null && CorredorAtual.Idx < RuasPlantacao.Count && RuasPlantacao[CorredorAtual.Idx].Count > 0)
                {
                    return RuasPlantacao[CorredorAtual.Idx][0];
                }
                else if (CorredorAtual == null && RuasPlantacao.Count > 0)
                {
                    return RuasPlantacao[0][0];
                }
                else
                    return new GPSModel();
            }
        }
        /// <summary>
        /// Same selection as PrimeiroPontoRuaMapa, but returns the last point of the chosen row.
        /// </summary>
        public GPSModel UltimoPontoRuaMapa
        {
            get
            {
                if (CorredorAtual != null && CorredorAtual.Idx < RuasPlantacao.Count && RuasPlantacao[CorredorAtual.Idx].Count > 0)
                {
                    return RuasPlantacao[CorredorAtual.Idx][RuasPlantacao[CorredorAtual.Idx].Count - 1];
                }
                else if (CorredorAtual == null && RuasPlantacao.Count>0)
                {
                    return RuasPlantacao[0][RuasPlantacao[0].Count - 1];
                }
                else
                    return new GPSModel();
            }
        }
        /// <summary>
        /// Compares the live GPS position with both ends of the chosen row. Returns 0 when the
        /// first end is strictly closer, so a tie gives 1.
        /// </summary>
        public int ExtremoMaisProximoMapa
        {
            get
            {
                double distanciaPrimeiroPonto = GPSUtils.DistanciaEntrePontos(Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps, PrimeiroPontoRuaMapa);
                double distanciaUltimoPonto = GPSUtils.DistanciaEntrePontos(Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps, UltimoPontoRuaMapa);

                // Retorna o índice com a menor distância
                return distanciaPrimeiroPonto < distanciaUltimoPonto ? 0 : 1;
            }
        }

        /// <summary>
        /// Full ordered waypoint list. ProjetarTrajetoriaFixa sets each point's idxPonto to its
        /// position in this list, and DefinirProximoPonto and AtualizarIndicesJanela rely on that.
        /// </summary>
        public List<PontoTrajetoriaModel> _TrajetoriaFixa { get; set; }
        public bool _TrajetoriaFixaDefinida => _TrajetoriaFixa != null && _TrajetoriaFixa.Count > 0;

        [JsonProperty]
        public List<PontoTrajetoriaModel> _TrajetoriaJanela { get; private set; }
        /// <summary>
        /// Rebuilds the window as a new list holding the fixed-path points from idxInicialJanela to
        /// idxFinalJanela. The points are the same objects, so flags set through the window show up
        /// in the fixed path. With no fixed path the window is left empty.
        /// </summary>
        private void AtualizarTrajetoriaJanela()
        {
            _TrajetoriaJanela = new List<PontoTrajetoriaModel>();
            
            if (!_TrajetoriaFixaDefinida)
                return;

            for (int i = idxInicialJanela; i <= idxFinalJanela; i++)
            {                
                _TrajetoriaJanela.Add(_TrajetoriaFixa[i]);
            }
            
        }

        /// <summary>
        /// One record per lane, built in ProjetarTrajetoriaFixa by grouping waypoints on
        /// idxCorredor. Each record's Idx equals its position in this list.
        /// </summary>
        public List<CorredorTrajetoriaModel> _Corredores { get; set; }

        /// <summary>
        /// Null while no fixed path has been built.
        /// </summary>
        public List<GPSModel> TrajetoriaFixa => _TrajetoriaFixa?.ConvertAll(x => x.Posicao);

        public List<PontoTrajetoriaModel> _TrajetoriaDinamica { get; private set; }
        /// <summary>
        /// Reads _TrajetoriaDinamica directly, so AtualizarTrajetoriaDinamica must have run first
        /// or ConvertAll is called on null.
        /// </summary>
        public List<GPSModel> TrajetoriaDinamica => _TrajetoriaDinamica.ConvertAll(x => x.Posicao);

        /// <summary>
        /// The dynamic path is the live robot position followed by every not-yet-visited fixed
        /// waypoint, in path order. DistanciaRestante measures it and AjustarTrajetoriaParaDesvio
        /// edits it. It is rebuilt from scratch each cycle, so any detour spliced in lasts only
        /// until the next rebuild.
        /// </summary>
        public void AtualizarTrajetoriaDinamica()
        {
            List<PontoTrajetoriaModel> novaTrajetoria = new()
            {
                new(Enums.TipoPontoRua.PosicaoRobo)
                {
                    Posicao = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps,
                    LarguraCorredor = 1,
                    idxCorredor = CorredorAtual?.Idx ?? 0,
                    Visitado = true,
                }
            };
            // Without a fixed path, the dynamic path is just the robot's own position.
            if (!_TrajetoriaFixaDefinida)
            {
                _TrajetoriaDinamica = novaTrajetoria;
                return;
            }

            foreach(PontoTrajetoriaModel ponto in _TrajetoriaFixa)
            {
                
                if(ponto.Visitado == false)
                {
                    novaTrajetoria.Add(ponto);
                }
                
            }

            _TrajetoriaDinamica = novaTrajetoria;

        }

        [JsonProperty]
        public static double DistanciaMaximaEntreLeituras { get; private set; }

        /// <summary>
        /// Per-reading travel limit is setpoint speed in m/s divided by the GPS rate: for example
        /// 1.2 m/s at 10 Hz gives 0.12 m. The property is static, so the last instance to run sets
        /// it for all.
        /// </summary>
        public void AtualizarDistanciaMaximaEntreLeituras()
        {
            double velocidadeMaximaIda = FuncoesMatematicas.CalculaVelocidadeMsPercentual(Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP);
            double distanciaMaximaPorLeitura = velocidadeMaximaIda / GPSService.TaxaAmostragemHz;
            DistanciaMaximaEntreLeituras = distanciaMaximaPorLeitura;
        }

        /// <summary>
        /// Centers the window on PontoAtual, or on index 0 when there is none, and clamps it to the
        /// list bounds. Example: idxPonto 5 with 20 points gives 0..15 on a long path. An odd
        /// qtdPontos such as 7 reaches 3 points each side because of integer division.
        /// </summary>
        private void AtualizarIndicesJanela(int qtdPontos = -1)
        {
            if (!_TrajetoriaFixaDefinida)
                return;

            if (qtdPontos == -1)
                qtdPontos = JanelaAtualizacaoDePontos;

            // Define início e fim com base em clampagem dos limites
            idxInicialJanela = Math.Max(0, (PontoAtual?.idxPonto ?? 0) - qtdPontos / 2);
            idxFinalJanela = Math.Min(_TrajetoriaFixa.Count - 1, (PontoAtual?.idxPonto ?? 0) + qtdPontos / 2);
        }

        [JsonProperty]
        public CorredorTrajetoriaModel CorredorAtual { get; private set; }
        private bool _CorredorAtualDefinido => CorredorAtual?.Pontos?.Count > 0;
        /// <summary>
        /// Takes the lane index from PontoAtual. When that differs from the current lane's Idx (a
        /// null lane counts as 0), it first refreshes the old lane's data and re-evaluates autonomy
        /// for the new index. The switch itself happens only when autonomy allows it, so until then
        /// CorredorAtual stays on the previous lane while PontoAtual may already be in the next.
        /// </summary>
        private void AtualizarCorredorAtual()
        {

            if (_Corredores == null || _Corredores.Count == 0)
            {
                CorredorAtual = null;
                return;
            }

            int idxCorredorAtual = PontoAtual?.idxCorredor ?? 0;

            if ((CorredorAtual?.Idx ?? 0) != idxCorredorAtual)
            {
                CorredorAtual?.AtualizarDados();
                AtualizarDadosAutonomiaCorredor(idxCorredorAtual);
            }


            if (AutonomiaCorredor.Liberado)
            {
                CorredorAtual = _Corredores[idxCorredorAtual];
                CorredorAtual.AtualizarDados();
            }

        }
        /// <summary>
        /// Reports Parado when no current waypoint exists.
        /// </summary>
        public Enums.DirecaoCarroRua DirecaoCaminho => PontoAtual?.Direcao ?? Enums.DirecaoCarroRua.Parado;

        [JsonProperty]
        public double AnguloMedioCorredor { get; private set; }
        /// <summary>
        /// Heading of the path segment from the current waypoint to the next. Both must be set; the
        /// loop in AtualizarDadosTrajetoria guarantees PontoAtual, and DefinirProximoPonto sets
        /// ProximoPonto.
        /// </summary>
        private void AtualizarAnguloMedioCorredor()
        {
            AnguloMedioCorredor = GPSUtils.CalcularOrientacao(PontoAtual.Posicao, ProximoPonto.Posicao);
        }

        [JsonProperty]
        public double AnguloCaminho { get; private set; }
        private void AtualizarAnguloCaminho()
        {
            // Aims at the current waypoint while the robot is still approaching it. Once it has
            // passed, it aims at the next waypoint, or back at the current one when there is no
            // next.
            PontoTrajetoriaModel _PontoAtual = PontoAtual.Aproximando ? PontoAtual : (ProximoPonto != null ? ProximoPonto : PontoAtual);
            AnguloCaminho = GPSUtils.CalcularOrientacao(Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps, _PontoAtual.Posicao);
        }

        [JsonProperty]
        public double DistanciaEsquerda { get; private set; }
        [JsonProperty]
        public double DistanciaDireita { get; private set; }
        /// <summary>
        /// Each side uses the row index the current lane assigns to that side. Row 0 and direction
        /// Ida are used when no lane or waypoint is set.
        /// </summary>
        private void AtualizarDistanciasLaterais()
        {
            DistanciaEsquerda = CalcularDistanciaLateral(true, Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps, CorredorAtual?.idxRuaEsquerda ?? 0, PontoAtual?.Direcao ?? Enums.DirecaoCarroRua.Ida);
            DistanciaDireita = CalcularDistanciaLateral(false, Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps, CorredorAtual?.idxRuaDireita ?? 0, PontoAtual?.Direcao ?? Enums.DirecaoCarroRua.Ida);
        }
        /// <summary>
        /// Finds the near part of one row, stretches it past both ends and resamples it. It then
        /// measures the robot's distance to it, signs the result by which side the robot is on, and
        /// subtracts the equipment width for that side. It returns 0 when there is no position or
        /// the current lane has no points.
        /// </summary>
        public double CalcularDistanciaLateral(bool ladoEsquerdo, GPSModel posicaoAtual, int idxRua, Enums.DirecaoCarroRua direcaoAtual)
        {

            if (posicaoAtual == null) return 0;
            if (!_CorredorAtualDefinido) return 0;

            // Works on a copy, so reassigning and resampling the local list never changes the
            // stored row.
            List<GPSModel> _ruaLocal = new(RuasPlantacao[idxRua]);
            double _menorDistanciaTemp = double.MaxValue;
            int idxPontoMaisProximo = -1;

            // Walks from the row's first point and stops at the first distance that does not
            // shrink. The result is the first local minimum seen from the row start, not a search
            // of the whole row.
            for (int i = 0; i < _ruaLocal.Count; i++)
            {
                double distanciaTemp = GPSUtils.DistanciaEntrePontos(posicaoAtual, _ruaLocal[i]);
                if (distanciaTemp < _menorDistanciaTemp)
                {
                    _menorDistanciaTemp = distanciaTemp;
                    idxPontoMaisProximo = i;
                }
                else
                    break;
            }


            // Estende o trecho com um ponto antes e depois
            GPSModel pontoAntesAntes = _ruaLocal[idxPontoMaisProximo - ((idxPontoMaisProximo > 0)? 1 : 0)];
            GPSModel pontoDepoisDepois = _ruaLocal[idxPontoMaisProximo + ((idxPontoMaisProximo < _ruaLocal.Count - 1) ? 1 : 0)];

            int idxInicial = _ruaLocal.IndexOf(pontoAntesAntes);
            int idxFinal = _ruaLocal.IndexOf(pontoDepoisDepois);

            // The "before" heading points from the far end back toward the start, so the shifted
            // point lands beyond the start. The "after" heading points forward past the far end.
            double orientacaoAntes = GPSUtils.CalcularOrientacao(_ruaLocal[idxFinal], _ruaLocal[idxInicial]);
            double orientacaoDepois = GPSUtils.CalcularOrientacao(_ruaLocal[idxInicial], _ruaLocal[idxFinal]);

            // Gera os novos pontos
            GPSModel pontoAntes = GPSUtils.GerarPontoDeslocado(_ruaLocal[idxInicial], orientacaoAntes, DistanciaManobraEntreRuas);
            GPSModel pontoDepois = GPSUtils.GerarPontoDeslocado(_ruaLocal[idxFinal], orientacaoDepois, DistanciaManobraEntreRuas);


            // Cria o trecho expandido
            List<GPSModel> trechoExpandido = new List<GPSModel>();
            trechoExpandido.Add(pontoAntes);         // Ponto anterior deslocado
            for (int i = idxInicial; i <= idxFinal; i++)
                trechoExpandido.Add(_ruaLocal[i]);       // Pontos originais
            trechoExpandido.Add(pontoDepois);         // Ponto posterior deslocado

            _ruaLocal = trechoExpandido;

            // About one resampled point per meter: a 7.6 m stretch gives Convert.ToInt32(7.6) = 8
            // points.
            int qtdPontos = Convert.ToInt32(GPSUtils.DistanciaDoTrecho(_ruaLocal));
            _ruaLocal = GPSUtils.InterpolarRota( _ruaLocal, qtdPontos );

            double distanciaMenorFinal = GPSUtils.CalcularMenorDistanciaAteTrecho(posicaoAtual, _ruaLocal, 0.2);
            // Two-dimensional cross product with longitude as x and latitude as y. It is positive
            // when the robot lies to the left of the line from pontoAntes to pontoDepois.
            double crossProduct = (pontoDepois.Longitude - pontoAntes.Longitude) * (posicaoAtual.Latitude - pontoAntes.Latitude) -
                          (pontoDepois.Latitude - pontoAntes.Latitude) * (posicaoAtual.Longitude - pontoAntes.Longitude);


            // The sign of the result depends on the requested side and the travel direction. For
            // Volta-left and Ida-right, a robot to the left of the line gives a positive distance;
            // for the other two cases a robot to the right gives a positive distance.
            if ((direcaoAtual == Enums.DirecaoCarroRua.Volta && ladoEsquerdo)
            || (direcaoAtual == Enums.DirecaoCarroRua.Ida && !ladoEsquerdo))
            {
                distanciaMenorFinal *= (crossProduct > 0) ? 1 : -1; // Sentido invertido lado esquerdo
            }
            else
            {
                distanciaMenorFinal *= (crossProduct > 0) ? -1 : 1;
            }

            // Ajuste da distancia através dos fatores de offset instalado nos equipamentos (costado trator)
            double larguraNecessaria = ladoEsquerdo ? VariaveisEquipamento.LarguraEsquerda : VariaveisEquipamento.LarguraDireita;
            // The configured width is divided by 100 before it is subtracted. For example, a
            // measured 2.1 with width 50 returns 1.6.
            distanciaMenorFinal -= larguraNecessaria / 100;

            return distanciaMenorFinal;
        }

        [JsonProperty]
        public PontoTrajetoriaModel PontoAtual { get; private set; }
        /// <summary>
        /// Scans the window from its far end back and takes the furthest visited point. Returns
        /// null when nothing in the window is visited, which makes AtualizarDadosTrajetoria go
        /// round its loop again.
        /// </summary>
        private void DefinirPontoAtual()
        {
            if (!_TrajetoriaFixaDefinida)
            {
                PontoAtual = null;
                return;
            }

            for (int i = idxFinalJanela; i >= idxInicialJanela; i--)
            {
                if (_TrajetoriaFixa[i].Visitado)
                {
                    PontoAtual = _TrajetoriaFixa[i];
                    return;
                }
            }

            PontoAtual = null;
        }

        [JsonProperty]
        public PontoTrajetoriaModel ProximoPonto { get; private set; }
        /// <summary>
        /// The next waypoint is the one after the current one. At the last index it stays equal to
        /// the current one. If PontoAtual is null, IndexOf returns -1 and the first path point is
        /// taken.
        /// </summary>
        private void DefinirProximoPonto()
        {
            if (!_TrajetoriaFixaDefinida)
            {
                ProximoPonto = null;
                return;
            }

            if (PontoAtual?.idxPonto == (_TrajetoriaFixa.Count-1))
            {
                ProximoPonto = PontoAtual;
                return;
            }

            int idxPosicaoAtual = _TrajetoriaFixa.IndexOf(PontoAtual);
            ProximoPonto = _TrajetoriaFixa[idxPosicaoAtual + 1];

        }

        [JsonProperty]
        public PontoTrajetoriaModel PontoMaisProximo { get; private set; }
        /// <summary>
        /// Keeps the window point with the smallest absolute DistanciaTrajeto. Because the
        /// comparison is strict, the earliest of equal values wins. If the window yields no
        /// candidate, the previous PontoMaisProximo is kept.
        /// </summary>
        private void DefinirPontoMaisProximo()
        {

            if (!_TrajetoriaFixaDefinida)
            {
                PontoMaisProximo = null;
                return;
            }

            double menorDistancia = double.MaxValue;
            PontoTrajetoriaModel pontoMaisProximo = null;

            for (int i = idxInicialJanela; i <= idxFinalJanela && i < _TrajetoriaFixa.Count; i++)
            {
                if (Math.Abs(_TrajetoriaFixa[i].DistanciaTrajeto) < menorDistancia)
                {
                    pontoMaisProximo = _TrajetoriaFixa[i];
                    menorDistancia = Math.Abs(pontoMaisProximo.DistanciaTrajeto);
                }
            }

            if (pontoMaisProximo != null)
            {
                PontoMaisProximo = pontoMaisProximo;
            }
        }
        [JsonProperty]
        public bool NaMargemDoCorredor { get; private set; }
        /// <summary>
        /// True as soon as any window point is both inside its margin and a lane border point.
        /// Needs _TrajetoriaJanela to be set, which the update loop does first.
        /// </summary>
        private void AtualizarNaMargemDoCorredor()
        {
            NaMargemDoCorredor = false;
            foreach(PontoTrajetoriaModel ponto in _TrajetoriaJanela)
            {
                if(ponto.NaMargem && ponto.PontoBorda)
                {
                    NaMargemDoCorredor = true;
                    return;
                }
            }
            
        }
        [JsonProperty]
        public bool ManobrandoEntreRuas { get; private set; }
        private void AtualizarManobrandoEntreRuas()
        {
            // AtualizarDadosTrajetoria calls this before AtualizarStatusAtual, so the flag
            // reflects the status from the previous cycle.
            ManobrandoEntreRuas = (StatusAtual == Enums.StatusCarroMapa.Manobrando);
        }


        [JsonProperty]
        public Enums.StatusCarroMapa StatusAtual { get; private set; }
        /// <summary>
        /// Starts from Parado and is only evaluated while there is a next waypoint and a lane and
        /// the operation is EmAndamento. The branches are tested in order and the first match wins.
        /// For example, outside the lane with the next waypoint 5 m away gives Direcionando even
        /// when the current point is a border.
        /// </summary>
        private void AtualizarStatusAtual()
        {
            StatusAtual = Enums.StatusCarroMapa.Parado;
            
            if (ProximoPonto != null && CorredorAtual != null && Variaveis.OperacaoEmAndamento.StatusAtual == Enums.StatusOperacao.EmAndamento)
            {
                // Outside the lane, a next waypoint farther than DistanciaManobraEntreRuas means
                // the robot is still heading toward the lane rather than turning.
                if (!CorredorAtual.Dentro && ProximoPonto.DistanciaAtual > DistanciaManobraEntreRuas)
                {
                    StatusAtual = Enums.StatusCarroMapa.Direcionando;
                }
                else if (!CorredorAtual.Dentro && (PontoAtual.PontoBorda || PontoAtual.PontoLigacao || ProximoPonto.Tipo == Enums.TipoPontoRua.LigacaoEntrada || PontoAtual.Tipo == Enums.TipoPontoRua.CruvaEntreCorredores))
                {
                    StatusAtual = Enums.StatusCarroMapa.Manobrando;
                }
                else if (!CorredorAtual.Dentro && PontoAtual.Tipo == Enums.TipoPontoRua.Rua && ProximoPonto.Tipo == Enums.TipoPontoRua.Rua && ProximoPonto.OrientacaoAtual > 7)
                {
                    StatusAtual = Enums.StatusCarroMapa.Manobrando;
                }
                else if (CorredorAtual.Dentro && !NaMargemDoCorredor)
                {
                    StatusAtual = Enums.StatusCarroMapa.CaminhandoRua;
                }
                else if (_TrajetoriaFixa.Any(x => (x.NaMargem) && (x.Tipo == Enums.TipoPontoRua.BordaEntrada)))
                {
                    StatusAtual = Enums.StatusCarroMapa.EntrandoRua;
                }
                else if (_TrajetoriaFixa.Any(x => (x.NaMargem) && (x.Tipo == Enums.TipoPontoRua.BordaSaida)))
                {
                    StatusAtual = Enums.StatusCarroMapa.SaindoRua;
                }
                else if (!CorredorAtual.Dentro)
                {
                    StatusAtual = Enums.StatusCarroMapa.Direcionando;
                }

            }
            

        }


        [JsonProperty]
        public double DistanciaTotal { get; private set; }
        [JsonProperty]
        public double DistanciaPercorrida { get; private set; }
        private void AtualizarDistanciaPercorrida()
        {
            // Sum of every lane's traveled total; 0 when no lanes exist.
            DistanciaPercorrida = _Corredores?.Sum(x => x.DistanciaPercorridaTotal) ?? 0;

        }

        [JsonProperty]
        public double DistanciaRestante { get; private set; }
        private void AtualizarDistanciaRestante()
        {

            // Lista dos pontos de trajetória ainda não passados
            // Adiciona a distância do carro até o próximo ponto de trajetória

            List<GPSModel> TrajetoriasRestantes = (_TrajetoriaDinamica ?? new()).Select(x => x.Posicao).ToList();
            // Polyline length from the robot through the unvisited waypoints. In the update cycle
            // this runs before AtualizarTrajetoriaDinamica, so it measures the previous cycle's
            // dynamic path.
            DistanciaRestante = GPSUtils.DistanciaDoTrecho(TrajetoriasRestantes);
        }

        [JsonProperty]
        public double PercentualTrajetoria { get; private set; }
        public void AtualizarPercentualTrajetoria()
        {
            // Percentage of the planned length already traveled: 120 m of 400 m gives 30. It stays
            // 0 until DistanciaTotal is set.
            PercentualTrajetoria = DistanciaTotal > 0 ? (DistanciaPercorrida / DistanciaTotal) * 100 : 0;
        }


        [JsonProperty]
        public string TempoEstimadoOperacao { get; private set; }
        [JsonProperty]
        public string TempoEstimadoRestante { get; private set; }
        /// <summary>
        /// Splits a distance into weed-free and weedy shares, each driven at its own speed; the
        /// default weed-free speed is 80% of its configured speed. Example: 1000 m with shares 0.7
        /// and 0.3 at 0.8 and 0.5 m/s gives 875 s + 600 s = 1475 s, shown as 00:24:35. A share with
        /// zero speed adds no time to the total estimate.
        /// </summary>
        public void AtualizarTempoEstimado(double? velocidadeSemErvasMs = null, double? velocidadeComErvasMs = null)
        {

            if (velocidadeSemErvasMs == null)
                velocidadeSemErvasMs = FuncoesMatematicas.CalculaVelocidadeMsPercentual(Variaveis.OperacaoEmAndamento.Parametros.Controle.MovVelocidadeSErvasPercent) * 0.8;

            if (velocidadeComErvasMs == null)
                velocidadeComErvasMs = FuncoesMatematicas.CalculaVelocidadeMsPercentual(Variaveis.OperacaoEmAndamento.Parametros.Controle.MovVelocidadeCErvasPercent);

            double distanciaComErvasM = DistanciaTotal * VariaveisOperacao.PercentualComErvas;
            double distanciaSemErvasM = DistanciaTotal * VariaveisOperacao.PercentualSemErvas;

            double tempoSemErvasSegundos = velocidadeSemErvasMs.Value > 0 ? distanciaSemErvasM / velocidadeSemErvasMs.Value : 0;
            double tempoComErvasSegundos = velocidadeComErvasMs.Value > 0 ? distanciaComErvasM / velocidadeComErvasMs.Value : 0;

            double tempoTotalSegundos = tempoSemErvasSegundos + tempoComErvasSegundos;

            TimeSpan tempoOperacao = TimeSpan.FromSeconds(tempoTotalSegundos);
            // The duration is formatted as a time of day built from its ticks, so a duration of 24
            // h or more wraps; 25 h would show as 01:00:00.
            DateTime tempoFormatado = new DateTime(tempoOperacao.Ticks);
            TempoEstimadoOperacao = tempoFormatado.ToString("HH:mm:ss");


            // The remaining estimate uses the same split as the total: the PercentualSemErvas
            // share at the weed-free speed and the PercentualComErvas share at the weedy speed,
            // whatever the local variable names say.
            double distanciaRestante = DistanciaRestante;

            double distanciaComErvasRestanteM = distanciaRestante * VariaveisOperacao.PercentualSemErvas;
            double distanciaSemErvasRestanteM = distanciaRestante * VariaveisOperacao.PercentualComErvas;

            double tempoSemErvasRestanteSegundos = distanciaComErvasRestanteM / velocidadeSemErvasMs.Value;
            double tempoComErvasRestanteSegundos = distanciaSemErvasRestanteM / velocidadeComErvasMs.Value;

            double tempoTotalRestanteSegundos = (tempoSemErvasRestanteSegundos + tempoComErvasRestanteSegundos);

            TimeSpan tempoRestante = TimeSpan.FromSeconds(tempoTotalRestanteSegundos);
            DateTime tempoRestanteFormatado = new DateTime(tempoRestante.Ticks);
            TempoEstimadoRestante = tempoRestanteFormatado.ToString("HH:mm:ss");
        }

        /// <summary>
        /// Measures once, only while the robot is in lane 0, how far past the mapped lane start the
        /// camera first sees the row. Once DistanciaErroMapaPlantacao leaves -1, every later call
        /// returns at once.
        /// </summary>
        public void AtualizarDistanciaErroMapaPlantacao()
        {
            if (DistanciaErroMapaPlantacao > -1)
                return;

            if (CorredorAtual == null)
                return;

            if (CorredorAtual.Idx > 0)
                return;

            if (CorredorAtual.Dentro)
            {
                GPSModel gpsAtual = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps.Clone();

                // Only the first inside-lane fix is kept, so the measurement always starts where
                // the map first said "inside".
                if (PrimeiroPontoDentroMapa == null)
                    PrimeiroPontoDentroMapa = gpsAtual;

                VisualWorkerModel operadorVisual = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura?.OperadorVisual ?? new();
                Enums.StatusModulo snrStatus = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.ModulosSaude.FirstOrDefault(x => x.modulo == Enums.T_Code.Snr)?.status ?? Enums.StatusModulo.Desconectado;

                // Without an operating SNR module, the camera result is not trusted and the
                // measurement waits for a later cycle.
                if (snrStatus != Enums.StatusModulo.Operante)
                    return;

                VisualWorkerMessageSegmentacaoSemanticaModel segmentDados = operadorVisual.Analises?.segmentacao ?? new();

                // Segmentation must report entering, walking or leaving a row to count as
                // confirming that the robot is in the crop.
                bool segmentacaoAtivaDentroCorredor = new List<Enums.StatusCarroMapa>() { 
                    Enums.StatusCarroMapa.EntrandoRua,
                    Enums.StatusCarroMapa.CaminhandoRua,
                    Enums.StatusCarroMapa.SaindoRua,
                }.Contains(segmentDados.status_corredor);

                if (!segmentacaoAtivaDentroCorredor)
                    return;

                PrimeiroPontoDentroCana = gpsAtual;

                DistanciaErroMapaPlantacao = GPSUtils.DistanciaEntrePontos(PrimeiroPontoDentroMapa, PrimeiroPontoDentroCana);
            }


        }

        // --- Erros calculados ---
        [JsonProperty]
        public double ErroOrientacaoAngular { get; private set; }
        [JsonProperty]
        public double ErroOrientacaoAngularCombinado { get; private set; }
        [JsonProperty]
        public double ErroOrientacaoAngularCaminho { get; private set; }
        [JsonProperty]
        public double ErroOrientacaoAngularProximoPonto { get; private set; }
        [JsonProperty]
        public double ErroLateralAngular { get; private set; }

        /// <summary>
        /// Mixes two heading errors by how far the robot is off the lane heading, then scales the
        /// result by how much the path heading and the lane heading disagree. It also derives a
        /// lateral angle from the left and right clearances.
        /// </summary>
        private void AtualizarErroCombinado()
        {

            OperacaoSensoriamentoLogModel leituraAtual = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura;

            double anguloCorredor = AnguloMedioCorredor;
            double anguloCaminho = AnguloCaminho;
            double anguloCarro = leituraAtual.Gps?.AnguloCarroDefinido ?? 0;

            double erroProximoPonto = GPSUtils.CalcularDiferencaAngulo(anguloCarro, anguloCaminho);
            double erroCaminho = GPSUtils.CalcularDiferencaAngulo(anguloCarro, anguloCorredor);
            double diferencaCaminhoCorredor = GPSUtils.CalcularDiferencaAngulo(anguloCaminho, anguloCorredor);

            // Fator de progressão (inversamente proporcional ao erro dos caminhos)
            // Em vez de usar um exponencial, usamos uma proporção direta se o erro estiver acima, então vai dando peso maior aos últimos waypoints
            // Isso evita overshoot
            // Quando a diferença entre os dois caminhos está grande, dá mais peso ao erroCaminho, evitando overshoot causado pelo erroProximoPonto

            double fatorProgressao = Math.Min(Math.Abs(erroCaminho) / Variaveis.OperacaoEmAndamento.Parametros.Controle.DirAnguloMaximo, 1);
            double fatorErroProximoPonto = 1 - fatorProgressao;

            // Ajuste do erro baseado na orientação entre os caminhos
            // Quanto maior a diferença entre os caminhos, maior o fator (sempre ≥ 1)
            double fatorAlinhamento = 1 + Math.Abs(diferencaCaminhoCorredor) / 45;

            // Outside a lane both clearances count as 0, so the lateral angle is atan2(0, d),
            // which is 0 for any positive frontal distance.
            double distanciaEsquerda = !(CorredorAtual?.Dentro ?? false) ? 0 : DistanciaEsquerda;
            double distanciaDireita = !(CorredorAtual?.Dentro ?? false) ? 0 : DistanciaDireita;
            double distanciaLateralDiff = distanciaEsquerda - distanciaDireita;
            double distanciaFrontal = ProximoPonto.DistanciaAtual;

            // Example: left 0.4 and right 0.2 give a difference of 0.2; with the next waypoint 2 m
            // ahead the angle is atan2(0.2, 2), about 5.7 degrees, positive toward more left
            // clearance.
            double anguloLateralDiff = Math.Atan2(distanciaLateralDiff, distanciaFrontal) * (180.0 / Math.PI); 

            double erroUltrassons = UltrasonicA05Helper.CalcularErroUltrassons();

            // Erro combinado com fatores dinâmicos
            double erroCombinado = (erroProximoPonto * fatorErroProximoPonto) + (erroCaminho * fatorProgressao);
            ErroOrientacaoAngularProximoPonto = erroProximoPonto;
            ErroOrientacaoAngularCaminho = erroCaminho;
            // ErroOrientacaoAngular receives the path-versus-lane difference, not an error
            // relative to the vehicle heading.
            ErroOrientacaoAngular = diferencaCaminhoCorredor;
            ErroOrientacaoAngularCombinado = erroCombinado * fatorAlinhamento;
            ErroLateralAngular = anguloLateralDiff;

        }



        /// <summary>
        /// Marks the current point and up to 20 points behind it as visited. This closes gaps left
        /// when the current point jumps ahead, so those points drop out of the dynamic path and the
        /// remaining distance. Needs a non-null PontoAtual.
        /// </summary>
        private void MarcarPontosIntermediariosNaoVisitados()
        {
            if (!_TrajetoriaFixaDefinida) return;

            for (int i = PontoAtual.idxPonto; i >= Math.Max(0, PontoAtual.idxPonto - JanelaAtualizacaoDePontos); i--)
            {
                PontoTrajetoriaModel ponto = _TrajetoriaFixa[i];
                if (ponto.Visitado == false)
                {
                    ponto.Visitado = true;
                }
            }
        }

        
        /// <summary>
        /// Refreshes per-point derived data only for window points.
        /// VerificaEquipamentoDentroCorredor temporarily widens the window to the whole path so
        /// every point gets refreshed once.
        /// </summary>
        private void AtualizarPropriedadesPontosTrajetoria()
        {
            if (!_TrajetoriaFixaDefinida) return;

            foreach (PontoTrajetoriaModel ponto in _TrajetoriaJanela)
            {
                ponto.AtualizarPropriedades();
            }
        }

        /// <summary>
        /// Each step reads what the previous ones set: the window needs the last PontoAtual, the
        /// lane needs PontoAtual, the angles need both points, the status needs NaMargemDoCorredor,
        /// and the time estimate needs DistanciaRestante.
        /// </summary>
        private void AtualizarDadosTrajetoria()
        {
            
            if (!_TrajetoriaFixaDefinida) return;


            // Busca Janela de pesquisa pré-definida, caminhando com o carro
            // Evita que qualquer ponto seja varrido do inicio ao fim e evita problemas de repetição de operação / viradas antes de completar vaga do lado atual
            AtualizarDadosAutonomiaCorredor();
            AtualizarTempoEntreLeituras();
            AtualizarDistanciaMaximaEntreLeituras();

            // Repeats the window and point selection until a current point exists and the mid-lane
            // start check changed nothing. The check can return true only once, so after it marks
            // points visited, a single extra pass recenters the window.
            while (true)
            {
                AtualizarIndicesJanela();
                AtualizarTrajetoriaJanela();
                VerificaFimCorredorSegmentacao();
                DefinirPontoAtual();
                AtualizarCorredorAtual();
                DefinirProximoPonto();

                if(PontoAtual == null || VerificaInicioOperacaoMeioRua())
                    continue;

                break;
            }
            
            
            // Runs after the loop, where PontoAtual is known to be set.
            MarcarPontosIntermediariosNaoVisitados();
            DefinirPontoMaisProximo();
            AtualizarAnguloMedioCorredor();
            AtualizarAnguloCaminho();
            AtualizarDistanciasLaterais();
            AtualizarNaMargemDoCorredor();
            AtualizarManobrandoEntreRuas();
            AtualizarStatusAtual();
            AtualizarDistanciaPercorrida();
            AtualizarDistanciaRestante();
            AtualizarPercentualTrajetoria();
            AtualizarTempoEstimado();
            AtualizarErroCombinado();
            AtualizarTrajetoriaDinamica();
            AtualizarDistanciaErroMapaPlantacao();
        }
        

        /// <summary>
        /// Tests the position against every lane center line. It is inside a lane when closer than
        /// 1.2 m (1.5 * 0.8). It returns the nearest such lane index, or -1 when none qualifies or
        /// any lane yields no nearest point. Example: distances 0.5, 1.0 and 3.0 give lanes 0 and 1
        /// inside, and 0 is returned. Dictionary keys are added in order, so they match lane
        /// indices.
        /// </summary>
        private int VerificaEquipamentoDentroCorredor(GPSModel posicaoAtual)
        {
            Dictionary<int, (bool, double)> CorredoresDist = new Dictionary<int, (bool, double)>();

            foreach (List<GPSModel> corredor in Corredores)
            {
                (GPSModel pontoMaisProximo, double distanciaParaPontoMaisProximo) = GPSUtils.CalcularPontoMaisProximoTrajetoria(posicaoAtual, corredor);
                if (pontoMaisProximo == null)
                    return -1;
             
                double larguraPermitida = LarguraCorredorPadrao * 0.8;
                bool dentroDoCorredor = distanciaParaPontoMaisProximo < larguraPermitida;
                CorredoresDist.Add(CorredoresDist.Count, (dentroDoCorredor, distanciaParaPontoMaisProximo));
            }

            return (CorredoresDist.Any(x => x.Value.Item1)) ?
                CorredoresDist.Where(x => x.Value.Item1).OrderBy(x => x.Value.Item2).FirstOrDefault().Key :
                -1;
            
        }        
        /// <summary>
        /// Widens the window to the whole path so every point's properties are refreshed, then
        /// restores the normal window from the stored indices. For each lane it finds the center
        /// point nearest the robot start point and locates the waypoint at exactly those
        /// coordinates. Lane waypoints are placed on the same center-line positions, so exact
        /// matching finds them. It returns whether any match is inside its margin, plus the
        /// idxPonto of the closest such match.
        /// </summary>
        private (bool, int) VerificaEquipamentoDentroCorredor()
        {
            _TrajetoriaJanela = _TrajetoriaFixa;
            AtualizarPropriedadesPontosTrajetoria();
            AtualizarTrajetoriaJanela();

            List<PontoTrajetoriaModel> pontosMaisProximosPorCorredor = new List<PontoTrajetoriaModel>();

            foreach (List<GPSModel> corredor in Corredores)
            {
                (GPSModel pontoMaisProximo, double distanciaParaPontoMaisProximo) = GPSUtils.CalcularPontoMaisProximoTrajetoria(_TrajetoriaFixa[0].Posicao, corredor);
                if (pontoMaisProximo == null)
                    return (false, -1);

                PontoTrajetoriaModel pontoCorrespondente = _TrajetoriaFixa.FirstOrDefault(x => (x.Posicao.Latitude == pontoMaisProximo.Latitude) && (x.Posicao.Longitude == pontoMaisProximo.Longitude));
                pontosMaisProximosPorCorredor.Add(pontoCorrespondente);

            }

            bool dentroDeCorredor = pontosMaisProximosPorCorredor.Any(x => x.NaMargem);
            int idxCorredorFinal = (!dentroDeCorredor)? 0 : pontosMaisProximosPorCorredor.Where(x => x.NaMargem).OrderBy(x => x.DistanciaAtual).FirstOrDefault().idxPonto;

            return (dentroDeCorredor, idxCorredorFinal);
        }
        
        /// <summary>
        /// Runs once, while the operation is Aguardando or EmAndamento. If the robot starts inside
        /// a lane, every waypoint before its position is marked visited, so tracking resumes
        /// mid-lane. Example: position 57 marks indices 0 to 56. Returning true makes the caller
        /// rebuild the window around the new current point.
        /// </summary>
        private bool VerificaInicioOperacaoMeioRua()
        {
            if (!VerificacaoInicialMeioRuaConcluida && (new List<Enums.StatusOperacao>() { Enums.StatusOperacao.Aguardando, Enums.StatusOperacao.EmAndamento}).Contains(Variaveis.OperacaoEmAndamento.StatusAtual))
            {
                VerificacaoInicialMeioRuaConcluida = true;
                (bool noCorredor, int posicaoNoCorredor) = VerificaEquipamentoDentroCorredor();
                if (noCorredor)
                {
                    for (int i = 0; i < posicaoNoCorredor; i++)
                        _TrajetoriaFixa[i].Visitado = true;
                    
                    return true;
                }
                
            }
                

            return false;
        } 

        /// <summary>
        /// Adds up the time the camera spends in each status for the current lane. When the robot
        /// is near the lane end and the camera says it is outside the row, it ends the lane early:
        /// all remaining lane points are marked visited, the robot moves on to the next lane, and a
        /// full-lock turn is commanded. Finally it writes back the current status as the previous
        /// one.
        /// </summary>
        private void VerificaFimCorredorSegmentacao()
        {

            if (CorredorAtual == null)
                return;

            bool definindoCaminhoSaida = true;
            // With no measured map error yet, the robot must be within 5 m of the lane end, and
            // the lane must be at least 5 m long, to trigger.
            double distanciaGatilhoMapa = (DistanciaErroMapaPlantacao > -1) ? DistanciaErroMapaPlantacao : 5;
            double distanciaTotalCorredor = CorredorAtual.DistanciaTotal;
            double restanteDistanciaCorredor = CorredorAtual.DistanciaRestante;
            double distanciaPontoFimCorredor = GPSUtils.DistanciaEntrePontos(Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps, CorredorAtual.Pontos.LastOrDefault().Posicao);

            VisualWorkerModel operadorVisual = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura?.OperadorVisual ?? new();
            Enums.StatusModulo snrStatus = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.ModulosSaude.FirstOrDefault(x => x.modulo == Enums.T_Code.Snr)?.status ?? Enums.StatusModulo.Desconectado;
            VisualWorkerMessageSegmentacaoSemanticaModel segmentDados = operadorVisual.Analises?.segmentacao ?? new();
            // Time is only accumulated while the SNR module is operating, or while simulating.
            if (snrStatus == Enums.StatusModulo.Operante || Variaveis.OperacaoEmAndamento.Simulando)
            {
                if (CorredorAtual.TempoPorStatus == null)
                    CorredorAtual.TempoPorStatus = new();

                Enums.StatusCarroMapa status = segmentDados.status_corredor;
                Enums.StatusCarroMapa statusAnterior = segmentDados.status_corredor_anterior;

                if (!CorredorAtual.TempoPorStatus.TryGetValue(status, out double _))
                {
                    CorredorAtual.TempoPorStatus.Add(status, 0);
                }
                // The first call for a lane only stamps the time. Each later call adds the seconds
                // since the previous call to the status reported now.
                if (CorredorAtual.UltimoTempoStatus > DateTime.MinValue)
                    CorredorAtual.TempoPorStatus[status] += (DateTime.Now - CorredorAtual.UltimoTempoStatus).TotalSeconds;

                CorredorAtual.UltimoTempoStatus = DateTime.Now;


                double tempoTotal = CorredorAtual.TempoPorStatus.Sum(x => x.Value);
                double tempoNaoParado = CorredorAtual.TempoPorStatus.Where(x => x.Key != Enums.StatusCarroMapa.Parado).Sum(x => x.Value);
                CorredorAtual.TempoPorStatus.TryGetValue(Enums.StatusCarroMapa.CaminhandoRua, out double tempoCaminhando);
                CorredorAtual.TempoPorStatus.TryGetValue(Enums.StatusCarroMapa.EntrandoRua, out double tempoEntrando);
                CorredorAtual.TempoPorStatus.TryGetValue(Enums.StatusCarroMapa.SaindoRua, out double tempoSaindo);
                CorredorAtual.TempoPorStatus.TryGetValue(Enums.StatusCarroMapa.Direcionando, out double tempoDirecionando);

                // Example: 12 s walking, 3 s entering, 5 s Direcionando and 4 s Parado give 20 s
                // not stopped, of which 15 s are in the row: a share of 0.75, which passes the 0.4
                // limit.
                double tempoRua = tempoEntrando + tempoCaminhando + tempoSaindo;
                double percentualTempoNaRua = (tempoNaoParado == 0 ? 0 : tempoRua / tempoNaoParado);
                double percentualTempoEntreRuas = (tempoNaoParado == 0 ? 0 : tempoDirecionando / tempoNaoParado);

                // 2 segundos máximo, para que andar por muito tempo sem nova leitura (cortar plantio por exemplo), seja ignorado com percentualTempoNaRua cada vez maior

                if ((Variaveis.OperacaoEmAndamento.Simulando || ((((DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0) - segmentDados.timestamp < 2) && (percentualTempoNaRua > 0.4)))) // Garantir qe é realmente um robo fora do corredor, não apenas boleando no fim do corredor
                    && distanciaTotalCorredor >= distanciaGatilhoMapa && restanteDistanciaCorredor < distanciaGatilhoMapa && distanciaPontoFimCorredor < distanciaGatilhoMapa // Robo chegou perto do fim do corredor
                    && status == Enums.StatusCarroMapa.Direcionando // Está fora do corredor
                    )
                {
                    // For a lane that is not the last, the steering setpoint becomes the full
                    // DirAnguloMaximo. It is negative when the right row index is above the left
                    // one, otherwise positive.
                    double anguloControle = Variaveis.OperacaoEmAndamento.Controle.Angulo;
                    if (definindoCaminhoSaida && !CorredorAtual.Ultimo)
                    {
                        anguloControle = (CorredorAtual.idxRuaDireita > CorredorAtual.idxRuaEsquerda) ? -Variaveis.OperacaoEmAndamento.Parametros.Controle.DirAnguloMaximo : +Variaveis.OperacaoEmAndamento.Parametros.Controle.DirAnguloMaximo;
                    }


                    int qtdPontosPopar = 0;
                    // Every unvisited point of the current lane is marked visited; their count
                    // sets the window size used to cross into the next lane.
                    List<PontoTrajetoriaModel> pontosPopados = CorredorAtual.Pontos.Where(x => x.Visitado == false).ToList();

                    foreach (PontoTrajetoriaModel ponto in pontosPopados)
                    {
                        ponto.Visitado = true;
                        qtdPontosPopar++;
                    }

                    if (!CorredorAtual.Ultimo)
                    {
                        // Also marks the point right after this lane's last point, which is the
                        // next lane's entry link.
                        _TrajetoriaFixa[CorredorAtual.Pontos[CorredorAtual.QtdPontos-1].idxPonto+1].Visitado = true;

                        // A wider temporary window reaches the next lane: 6 marked points give (6
                        // + 2) * 2 = 16, which is 8 each side.
                        AtualizarIndicesJanela((qtdPontosPopar + 2) * 2);
                        AtualizarTrajetoriaJanela();
                        DefinirPontoAtual();
                        AtualizarCorredorAtual();

                        // Marks the same number of leading points in the lane now current,
                        // assuming AutonomiaCorredor let the switch happen. Then the normal window
                        // and points are rebuilt.
                        for (int i = 0; i < qtdPontosPopar; i++)
                            CorredorAtual.Pontos[i].Visitado = true;


                        AtualizarIndicesJanela();
                        AtualizarTrajetoriaJanela();
                        DefinirPontoAtual();
                        DefinirProximoPonto();

                        if (definindoCaminhoSaida)
                        {
                            Console.WriteLine($"Angulo de controle definido de {Variaveis.OperacaoEmAndamento.Controle.Angulo} para {anguloControle}");
                            // Pushes an arc move at the weedy-speed setpoint with the turn angle.
                            // Extra command delays of 1500 ms for steering and 2000 ms for motion
                            // are set before the update is sent.
                            Variaveis.OperacaoEmAndamento.Controle.Angulo = anguloControle;
                            Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP = Variaveis.OperacaoEmAndamento.Parametros.Controle.MovVelocidadeCErvasPercent;
                            Variaveis.OperacaoEmAndamento.Controle.TipoMovimento = Enums.TipoMovimentoDirecional.MovimentoArco;
                            Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Enums.T_Code.Dir).DelayEnvioComandoExtra = 1500;
                            Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Enums.T_Code.Mov).DelayEnvioComandoExtra = 2000;

                            Variaveis.OperacaoEmAndamento.AtualizarDadosControle(true, new() { Enums.T_Code.Mov, Enums.T_Code.Dir });
                        }
                    }

                    
                }


                // Storing the current status as the previous one in Redis and in the local copy
                // lets the next reading be compared against it.
                RedisService.AtualizarCampos("ctx:dados_visual_worker", 
                    ("segmentacao.status_corredor_anterior", (int)status)
                );
                if (VisualWorkerService.DadosLeitura.Analises.segmentacao != null)
                    VisualWorkerService.DadosLeitura.Analises.segmentacao.status_corredor_anterior = status;
            }


            
        }

        /// <summary>
        /// Any argument left null takes a default: the current lane index (or 0), and the Simulando
        /// flag for both battery and herbicide clearance.
        /// </summary>
        public void AtualizarDadosAutonomiaCorredor(int? idxCorredor = null, bool? bat_liberada = null, bool? herb_liberado = null)
        {
            if (idxCorredor == null)
                idxCorredor = CorredorAtual?.Idx ?? 0;

            if (bat_liberada == null)
                bat_liberada = Variaveis.OperacaoEmAndamento.Simulando;

            if (herb_liberado == null)
                herb_liberado = Variaveis.OperacaoEmAndamento.Simulando;

            AutonomiaCorredor.AtualizarDados((int)idxCorredor, (bool)bat_liberada, (bool)herb_liberado);
        }

        /// <summary>
        /// Only acts in GPS-map mode. Window point properties are refreshed first, using the
        /// previous window, then the path state, then the Redis control exchange.
        /// </summary>
        public void LoopAtualizaDados()
        {
            if (Variaveis.OperacaoEmAndamento.Modo != Enums.ModoOperacao.MapaGPS)
                return;

            AtualizarPropriedadesPontosTrajetoria();
            AtualizarDadosTrajetoria();
            AtualizarDadosControleRedis();
        }

        /// <summary>
        /// Does nothing until the operation has started. It then reads the command the manager
        /// worker last wrote to Redis and applies it when it changed or a new heartbeat arrives.
        /// Based on how long the heartbeat has stood still, it lowers or zeroes the speed setpoint
        /// in Redis.
        /// </summary>
        private void AtualizarDadosControleRedis()
        {
            if (!Variaveis.OperacaoEmAndamento.Iniciado)
                return;


            int timeoutApenasVelMs = 500;
            int timeoutForcaParadaMs = 2000;

            Models.Operadores.ManagerWorkerMessageResponseComandoModel resposta = null;
            // Any parse failure leaves resposta null. That skips applying a command and counts as
            // no response for the stall timer below.
            try
            {
                string json = RedisService.Get("ctx:dados_controle");
                JObject obj = JObject.Parse(json);

                // Acessa os valores dentro do obj
                obj.TryGetValue("angulo_sp", out JToken angulo);
                obj.TryGetValue("velocidade_sp", out JToken velocidade);
                obj.TryGetValue("em_freio", out JToken em_freio);
                obj.TryGetValue("tipo_movimento_direcional", out JToken tipo_movimento);
                obj.TryGetValue("simulacao", out JToken simulacao);
                obj.TryGetValue("heartbeat", out JToken heartbeat);
                obj.TryGetValue("latencia", out JToken latencia);
                obj.TryGetValue("erro_lateral", out JToken erro_lateral);
                obj.TryGetValue("debug_custo", out JToken debug_custo);

                resposta = new Models.Operadores.ManagerWorkerMessageResponseComandoModel()
                {
                    angulo = Convert.ToDouble(angulo),
                    percentual_velocidade = Convert.ToDouble(velocidade),
                    em_freio = Convert.ToBoolean(em_freio),
                    tipo_movimento = (Enums.TipoMovimentoDirecional)Convert.ToInt32(tipo_movimento),
                    simulacao = JsonConvert.DeserializeObject<List<double[]>>((simulacao ?? "").ToString()),
                    heartbeat = Convert.ToInt32(heartbeat),
                    latencia = Convert.ToDouble(latencia.ToString().Replace(".",",")),
                    erro_lateral = Convert.ToDouble(erro_lateral.ToString().Replace(".", ",")),
                    debug_custo = JsonConvert.DeserializeObject<Dictionary<string, Models.Operadores.ManagerWorkerMessageResponseDebugCustoModel>>(debug_custo.ToString()),
                };


            }
            catch (Exception)
            {

            }

            DateTime timestampAtual = DateTime.Now;
            OperacaoControleModel controle = Variaveis.OperacaoEmAndamento.Controle;

            // A command counts as changed when angle, speed or movement type differ, or when the
            // brake flag differs.
            bool comandoAlterado = resposta != null && 
                (!(controle.Angulo == resposta.angulo && controle.PercentualVelocidadeSP == resposta.percentual_velocidade && controle.TipoMovimento == resposta.tipo_movimento ) 
                || !(controle.EmFreio == resposta.em_freio)
            );

            // While the stall timer is cleared (MinValue), the time check always passes, so any
            // new heartbeat alone causes the command to be applied again.
            bool mensagemNaoRecebidaHeartbeatZerado = resposta != null && 
                (controle.ticks_sem_resposta.AddMilliseconds(timeoutApenasVelMs) < timestampAtual && !(resposta.heartbeat == controle.heartbeat)); // Se não recebeu e o anterior ainda estava contando, sem reset para zero

            if (resposta != null && (comandoAlterado || mensagemNaoRecebidaHeartbeatZerado))
            {

                controle.Angulo = resposta.angulo;
                controle.TipoMovimento = resposta.tipo_movimento;
                controle.PercentualVelocidadeSP = resposta.percentual_velocidade;
                controle.EmFreio = resposta.em_freio;
                // Each simulated row is read by position as latitude, longitude and orientation;
                // with no simulation data the list is emptied.
                controle.SimulacaoMPC = resposta.simulacao?.Select(x => new MPCSimulacaoModel() { latitude = x[0], longitude = x[1], orientacao = x[2]}).ToList() ?? new List<MPCSimulacaoModel>();
                controle.Latencia = resposta.latencia;
                controle.ErroLateral = resposta.erro_lateral;
                controle.DebugCustoMpc = resposta.debug_custo;
                
                Variaveis.OperacaoEmAndamento.AtualizaInformacoesControleOperacao();
            }

            // An unchanged heartbeat, or no response, starts the stall timer once and keeps its
            // first timestamp. A changed heartbeat clears it.
            if (resposta == null || resposta.heartbeat == controle.heartbeat)
            {
                if (controle.ticks_sem_resposta == DateTime.MinValue)
                {
                    controle.ticks_sem_resposta = timestampAtual;
                }
            }
            else
            {
                controle.ticks_sem_resposta = DateTime.MinValue;
            }

            // The heartbeat is updated after the stall check above, so that check compares against
            // the previous value.
            if (resposta != null)
                controle.heartbeat = resposta.heartbeat;

            // Example: heartbeat frozen since t0 lowers the speed setpoint from t0 + 0.5 s and
            // zeroes it from t0 + 2 s. The write repeats on every cycle while the stall lasts.
            if (controle.ticks_sem_resposta != DateTime.MinValue)
            {
                if (controle.ticks_sem_resposta.AddMilliseconds(timeoutForcaParadaMs) < timestampAtual)
                {
                    Console.WriteLine("Muito tempo sem receber novo comando do Manager Worker! Parando Movimento!");
                    RedisService.AtualizarCampos("ctx:dados_controle", new("velocidade_sp", 0));
                }
                else if (controle.ticks_sem_resposta.AddMilliseconds(timeoutApenasVelMs) < timestampAtual)
                {
                    Console.WriteLine("Muito tempo sem receber novo comando do Manager Worker! Reduzindo Velocidade!");
                    RedisService.AtualizarCampos("ctx:dados_controle", new("velocidade_sp", Variaveis.OperacaoEmAndamento.Parametros.Controle.MovVelocidadeCErvasPercent));
                }
            }
        }


        /// <summary>
        /// Returns one center line and one mean width per adjacent row pair, so n rows give n - 1
        /// lanes. Each line is built from offset midpoints of matching row points, densified,
        /// stretched back to the row length when short, and thinned.
        /// </summary>
        private (List<List<GPSModel>>, List<double>) ProjetarCorredores()
        {
            List<List<GPSModel>> corredoresProjetados = new List<List<GPSModel>>();
            List<double> CorredoresLarguras = new List<double>();
            double larguraEquipamento = VariaveisEquipamento.LarguraEsquerda + VariaveisEquipamento.LarguraDireita;

            // Calculando o ponto de origem (dinamico) com a larguraEsquerda e Direita
            // Em caso de LarguraEsq = 2.50, Larg Dir = 0.50, COnsiderando que o ponto de origem (onde o GPS estará posicionado), é o meio da pancada do trator, para comparar na mesma linha

            double razaoDistancia = (Math.Abs(VariaveisEquipamento.LarguraEsquerda - VariaveisEquipamento.LarguraDireita) / larguraEquipamento) / 2;
            double distanciaOffset = LarguraCorredorPadrao * razaoDistancia; // 1.5m * 0.33 = 0.5m

            // For a Corredores-type map the given polylines are lane center lines, so rows are
            // rebuilt from them before any lane is projected.
            if (Variaveis.OperacaoEmAndamento.Mapa.TipoMapa == Enums.TipoMapaOperacao.Corredores)
            {
                List<List<GPSModel>> novasRuas = ProjetarRuasApartirDosCorredores(RuasPlantacao);
                RuasPlantacao = novasRuas;
            }


            for (int ruaIdx = 0; ruaIdx < RuasPlantacao.Count - 1; ruaIdx++)
            {

                List<GPSModel> rua1 = RuasPlantacao[ruaIdx];
                List<GPSModel> rua2 = RuasPlantacao[ruaIdx + 1];

                // The shorter row is resampled to the longer row's point count so that index i on
                // both rows can be paired.
                if (rua1.Count != rua2.Count)
                {
                    if (rua1.Count > rua2.Count)
                    {
                        rua2 = GPSUtils.InterpolarRota(rua2, rua1.Count);
                    }
                    else
                    {
                        rua1 = GPSUtils.InterpolarRota(rua1, rua2.Count);
                    }
                }



                List<GPSModel> corredorProjetado = new List<GPSModel>();
                double distanciaEntreDoisPrimeirosPontos = 0;

                for (int i = 0; i < rua1.Count - 1; i++)
                {
                    GPSModel ponto1Rua1 = rua1[i];
                    GPSModel ponto2Rua1 = rua1[i + 1];
                    GPSModel ponto1Rua2 = rua2[i];
                    GPSModel ponto2Rua2 = rua2[i + 1];

                    GPSModel ponto1Meio = GPSUtils.PontoMedioComOffset(ponto1Rua1, ponto1Rua2, distanciaOffset);
                    GPSModel ponto2Meio = GPSUtils.PontoMedioComOffset(ponto2Rua1, ponto2Rua2, distanciaOffset);
                
                    double distanciaEntrePontosCorredorAtual = GPSUtils.DistanciaEntrePontos(ponto1Meio, ponto2Meio);
                    if (EspacamentoPrimeirosPontosProjecao && i == 0)
                    {
                        distanciaEntreDoisPrimeirosPontos = distanciaEntrePontosCorredorAtual;
                    }


                    double distanciaEntrePontos = (EspacamentoPrimeirosPontosProjecao && (i == 0)) ? DistanciaEntrePontosCurva : DistanciaEntrePontos;
                    // Example: a 2.0 m segment at 0.8 m spacing gives 2 intervals, which adds
                    // points at fractions 0, 0.5 and 1. Each segment's end repeats the next
                    // segment's start, and RemoverPontosMuitoProximos later drops such duplicates.
                    int qtdPontosEntre = (int)(distanciaEntrePontosCorredorAtual / distanciaEntrePontos);

                    for (int j = 0; j <= qtdPontosEntre; j++)
                    {
                        double fatorInterpol = ((qtdPontosEntre == 0) ? 0 : (double)j / qtdPontosEntre);
                        GPSModel pontoCentral = GPSUtils.InterpolarPonto(ponto1Meio, ponto2Meio, fatorInterpol);
                        corredorProjetado.Add(pontoCentral);
                    }

                }


                double distanciaAntesCorredorProjetado = GPSUtils.DistanciaDoTrecho(corredorProjetado);
                double distanciaAntesRua1 = GPSUtils.DistanciaDoTrecho(rua1);
                double distanciaAntesRua2 = GPSUtils.DistanciaDoTrecho(rua2);

                // When the center line is more than one spacing shorter than the first row (or
                // else the second), a point is prepended. It sits that length difference before
                // the first point, along the reversed heading of the last segment.
                if ((distanciaAntesCorredorProjetado + DistanciaEntrePontos) < distanciaAntesRua1)
                {
                    double diferenca = Math.Abs(distanciaAntesRua1 - distanciaAntesCorredorProjetado);
                    double orientacao = GPSUtils.CalcularOrientacao(corredorProjetado[corredorProjetado.Count - 1], corredorProjetado[corredorProjetado.Count - 2]);
                    GPSModel pontoDistanciaRua1 = GPSUtils.ProjetarPontoDeslocado(corredorProjetado[0], diferenca, orientacao);
                    corredorProjetado.Insert(0, pontoDistanciaRua1);
                }
                else if ((distanciaAntesCorredorProjetado + DistanciaEntrePontos) < distanciaAntesRua2)
                {
                    double diferenca = Math.Abs(distanciaAntesRua2 - distanciaAntesCorredorProjetado);
                    double orientacao = GPSUtils.CalcularOrientacao(corredorProjetado[corredorProjetado.Count - 1], corredorProjetado[corredorProjetado.Count - 2]);
                    GPSModel pontoDistanciaRua1 = GPSUtils.ProjetarPontoDeslocado(corredorProjetado[0], diferenca, orientacao);
                    corredorProjetado.Insert(0, pontoDistanciaRua1);
                }

                corredorProjetado = RemoverPontosMuitoProximos(corredorProjetado, DistanciaEntrePontos, distanciaEntreDoisPrimeirosPontos, DistanciaEntrePontosCurva);


                // The mean width is taken from the rows as paired and resampled above.
                double larguraMediaCorredorAtual = CalcularLarguraMediaDoCorredor(rua1, rua2);


                corredoresProjetados.Add(corredorProjetado);
                CorredoresLarguras.Add(larguraMediaCorredorAtual);
            }

            return (corredoresProjetados, CorredoresLarguras);

        }
        /// <summary>
        /// Rebuilds rows from lane center lines by offsetting each line by half the lane spacing,
        /// at +90 and -90 degrees from its heading. Only the first lane also gets a +90 row, so n
        /// lanes yield n + 1 rows, and each lane needs at least two points.
        /// </summary>
        private List<List<GPSModel>> ProjetarRuasApartirDosCorredores(List<List<GPSModel>> corredores)
        {
            List<List<GPSModel>> ruas = new List<List<GPSModel>>();

            // Define a largura inicial das ruas principais
            double larguraCorredor = LarguraCorredorPadrao;

            // Se há mais de um corredor, tenta calcular a largura entre os dois primeiros
            if (corredores.Count > 1)
            {
                // The mean distance between the first two center lines is used as the lane
                // spacing; with a single lane the 1.5 m default is used.
                larguraCorredor = CalcularLarguraMediaDoCorredor(corredores[0], corredores[1]);
            }

            // Itera por todos os corredores recebidos
            for (int i = 0; i < corredores.Count; i++)
            {
                List<GPSModel> corredorAtual = corredores[i];
                double distanciaDoPonto = larguraCorredor / 2; // Afastamento das ruas em relação ao corredor central

                // ===> Ponto 1: Para o primeiro corredor, gera a primeira rua inicial (lado esquerdo do corredor)
                if (i == 0)
                {
                    List<GPSModel> ruaEsquerda = new List<GPSModel>();

                    // Each point except the last is offset using the heading to the next point;
                    // the last point reuses the heading of the final segment.
                    for (int j = 0; j < corredorAtual.Count - 1; j++)
                    {
                        // Calcula a orientação entre o ponto atual e o próximo
                        GPSModel pontoAtual = corredorAtual[j];
                        GPSModel proximoPonto = corredorAtual[j + 1];

                        double orientacao =
                            GPSUtils.CalcularOrientacao(pontoAtual, proximoPonto);

                        // Projeta um ponto deslocado ATRÁS (esquerda) do corredor
                        GPSModel pontoNaRua =
                            GPSUtils.ProjetarPontoDeslocado(pontoAtual, distanciaDoPonto, orientacao + 90);

                        ruaEsquerda.Add(pontoNaRua);
                    }

                    // Adiciona o último ponto da rua, a partir do último ponto do corredor
                    GPSModel ultimoPontoCorredor = corredorAtual[corredorAtual.Count - 1];
                    GPSModel penultimoPontoCorredor = corredorAtual[corredorAtual.Count - 2];
                    double orientacaoReferencia = GPSUtils.CalcularOrientacao(penultimoPontoCorredor, ultimoPontoCorredor);
                    GPSModel pontoExtraRua = GPSUtils.ProjetarPontoDeslocado(ultimoPontoCorredor, distanciaDoPonto, orientacaoReferencia + 90);

                    ruaEsquerda.Add(pontoExtraRua);

                    ruas.Add(ruaEsquerda); // Adiciona a primeira rua gerada
                }

                // ===> Ponto 2: Gera a segunda rua (lado direito do corredor)
                List<GPSModel> ruaDireita = new List<GPSModel>();
                for (int j = 0; j < corredorAtual.Count - 1; j++)
                {
                    // Calcula a orientação entre o ponto atual e o próximo
                    GPSModel pontoAtual = corredorAtual[j];
                    GPSModel proximoPonto = corredorAtual[j + 1];

                    double orientacao =
                        GPSUtils.CalcularOrientacao(pontoAtual, proximoPonto);

                    // Projeta um ponto deslocado à FRENTE (direita) do corredor
                    GPSModel pontoNaRua =
                        GPSUtils.ProjetarPontoDeslocado(pontoAtual, distanciaDoPonto, orientacao - 90);

                    ruaDireita.Add(pontoNaRua); // Lista de pontos da segunda rua
                }

                // Calcula a orientação com os dois últimos pontos do corredor
                GPSModel ultimoPontoDaRua = corredorAtual[corredorAtual.Count - 1];
                GPSModel penultimoPontoDaRua = corredorAtual[corredorAtual.Count - 2];

                double orientacaoDaRua = GPSUtils.CalcularOrientacao(penultimoPontoDaRua, ultimoPontoDaRua);
                ruaDireita.Add(GPSUtils.ProjetarPontoDeslocado(ultimoPontoDaRua, distanciaDoPonto, orientacaoDaRua - 90));
                ruas.Add(ruaDireita); // Adiciona a segunda rua ao mapa de ruas
            }

            return ruas; // Retorna todas as ruas projetadas
        }



        /// <summary>
        /// Drops points with NaN coordinates, keeps the first and last points, and keeps an
        /// interior point only if it lies at least the minimum spacing from the last kept point.
        /// The finer spacing applies while the running total stays within apartirDe. Example at 0.8
        /// m with points 0, 0.4, 0.8 and 1.2 m along a line: 0.4 is dropped, 0.8 is kept, and 1.2
        /// is kept as the last point.
        /// </summary>
        private List<GPSModel> RemoverPontosMuitoProximos(List<GPSModel> pontos, double distanciaMinima, double apartirDe, double distanciaMenor)
        {
            if (pontos == null || pontos.Count == 0) return pontos;

            // Remover pontos inválidos (NaN)
            pontos = pontos.Where(x => !double.IsNaN(x.Latitude) && !double.IsNaN(x.Longitude)).ToList();

            List<GPSModel> pontosFiltrados = new List<GPSModel>() { pontos[0] };
            double distanciaAcumulada = 0;

            for (int i = 1; i < pontos.Count - 1; i++)
            {
                double distanciaAtual = GPSUtils.DistanciaEntrePontos(pontosFiltrados.Last(), pontos[i]);

                // The running total adds the distance from the last kept point for every point
                // tested, dropped ones included.
                distanciaAcumulada += distanciaAtual;

                double distanciaMinAtual = (distanciaAcumulada <= apartirDe) ? distanciaMenor : distanciaMinima;

                if (distanciaAtual >= distanciaMinAtual)
                {
                    pontosFiltrados.Add(pontos[i]);
                }
            }

            // The last point is appended unless it is already in the kept list.
            if (!pontosFiltrados.Contains(pontos.Last()))
            {
                pontosFiltrados.Add(pontos.Last());
            }

            return pontosFiltrados;
        }



        /// <summary>
        /// Resamples both rows at about one point per meter, pairs each point of the first row with
        /// the nearest point of the second, and averages those gaps. Each point sorts the whole
        /// second row, so 100 m rows cost about 100 sorts of 100 points. It returns 0 when nothing
        /// is paired.
        /// </summary>
        public static double CalcularLarguraMediaDoCorredor(List<GPSModel> rua1, List<GPSModel> rua2)
        {


            // 1. Interpolar pontos para aumentar a resolução
            List<GPSModel> rua1Interpolada = GPSUtils.InterpolarRota(rua1, Convert.ToInt32(GPSUtils.DistanciaDoTrecho(rua1)));
            List<GPSModel> rua2Interpolada = GPSUtils.InterpolarRota(rua2, Convert.ToInt32(GPSUtils.DistanciaDoTrecho(rua2)));

            // 2. Calcular distâncias entre os pontos mais próximos
            double distanciaTotal = 0;
            int contadorDistancias = 0;

            foreach (var ponto1 in rua1Interpolada)
            {
                var ponto2MaisProximo = rua2Interpolada
                    .OrderBy(ponto2 => GPSUtils.DistanciaEntrePontos(ponto1, ponto2))
                    .First();

                double distancia = GPSUtils.DistanciaEntrePontos(ponto1, ponto2MaisProximo);
                distanciaTotal += distancia;
                contadorDistancias++;
            }

            // 3. Calcular a média
            return contadorDistancias > 0 ? distanciaTotal / contadorDistancias : 0;
        }





        /// <summary>
        /// Builds the fixed path: the robot's start point, then for each lane an entry link, the
        /// lane points, and an exit link, with direction flipping every lane. It then groups the
        /// points into lane records with their left and right row indices, sets the total length,
        /// and runs a full update cycle.
        /// </summary>
        public void ProjetarTrajetoriaFixa(GPSModel posicaoRobo = null)
        {

            List<PontoTrajetoriaModel> novaTrajetoria = new();

            (List<List<GPSModel>> CorredoresProjetados, List<double> CorredoresLarguras) = ProjetarCorredores();
            Corredores = CorredoresProjetados;

            double larguraPontosMargem = LarguraCorredorPadrao * 0.9; // Para não colocar alguns pontos como na borda apenas pelo passo de projeção

            // Default direction comes from which map end is nearer: the first row's start gives
            // Ida.
            Enums.DirecaoCarroRua direcao = (ExtremoMaisProximoMapa == 0) ? Enums.DirecaoCarroRua.Ida : Enums.DirecaoCarroRua.Volta;

            PontoTrajetoriaModel PontoRoboInicio = new PontoTrajetoriaModel(Enums.TipoPontoRua.PosicaoRobo)
            {
                idxCorredor = 0,
                idxPonto = 0,
                idxPontoCorredor = 0,
                Posicao = posicaoRobo ?? Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps,
                Orientacao = 0,
                Direcao = direcao,
                Visitado = true,
                LarguraCorredor = 1,
            };

            // When the robot already sits in a lane, its heading decides the direction instead. On
            // an even lane, driving with the lane's drawn sense is Ida; on an odd lane it is
            // Volta. Example: lane 1 with the robot 170 degrees off the lane heading gives Ida.
            int idxCorredorAtual = VerificaEquipamentoDentroCorredor(PontoRoboInicio.Posicao);
            if (idxCorredorAtual > -1)
            {
                List<GPSModel> corredorEmOperacao = Corredores[idxCorredorAtual];
                double orientacaoCorredor = GPSUtils.CalcularOrientacao(corredorEmOperacao[0], corredorEmOperacao[1]);

                // The difference is taken in -180..180. An unknown position counts as a difference
                // of 0, which means the same direction.
                double diferencaAngulo = Math.Abs(PontoRoboInicio.Posicao == null ? 0 : GPSUtils.CalcularDiferencaAngulo(orientacaoCorredor, PontoRoboInicio.Posicao.OrientacaoReal));
                bool caminhandoMesmoSentidoCorredor = (diferencaAngulo < 90);


                if (idxCorredorAtual % 2 == 0)
                {
                    direcao = caminhandoMesmoSentidoCorredor ? Enums.DirecaoCarroRua.Ida : Enums.DirecaoCarroRua.Volta;
                }
                else
                {
                    direcao = caminhandoMesmoSentidoCorredor ? Enums.DirecaoCarroRua.Volta : Enums.DirecaoCarroRua.Ida;
                }

                PontoRoboInicio.Direcao = direcao;
            }


            novaTrajetoria.Add(PontoRoboInicio);

            int idxEsq = 0;
            int idxDir = 0;

            // Para obter a direção que caminhando o dentro do corredor seria a esquerda ou direita
            double direcaoEntreCorredores = direcao == Enums.DirecaoCarroRua.Ida ? 45 : -45;

            

            for (int idx = 0; idx < Corredores.Count(); idx++)
            {

                double razaoLarguraCorredor = CorredoresLarguras[idx] / LarguraCorredorPadrao;
                // A lane more than 1.2 times the nominal width, such as 1.95 / 1.5 = 1.3, gets its
                // exit link straight ahead with no 45-degree turn toward the next lane.
                bool larguraEntreRuaAlta = razaoLarguraCorredor > 1.2;
                
                // From the second lane on, while both indices are still 0, the first two row
                // waypoints of the path fix which of the first two rows lies on the left. Once
                // that succeeds, one index is 1, so this runs only until it works.
                if (novaTrajetoria.Count() > 1 && idxEsq == 0 && idxDir == 0)
                {
                    // Buscar duas primeiras ruas do corredor
                    List<PontoTrajetoriaModel> pontosRua = novaTrajetoria.Where(x => (x.Tipo == Enums.TipoPontoRua.Rua)).ToList();
                    if (pontosRua.Count < 2)
                    {
                        Console.WriteLine("Não há ao menos dois pontos do tipo Rua.");
                    }
                    else
                    {
                        // Adquire as duas primeiras ruas da trajetoria
                        var ponto1Rua = pontosRua[0];
                        var ponto2Rua = pontosRua[1];

                        (List<GPSModel> RuaEsquerda, List<GPSModel> RuaDireita) = DeterminarRuasLaterais(
                            ponto1Rua.Posicao,
                            ponto2Rua.Posicao,
                            RuasPlantacao[0],
                            RuasPlantacao[1]
                        );

                        idxEsq = RuasPlantacao.IndexOf(RuaEsquerda);
                        idxDir = RuasPlantacao.IndexOf(RuaDireita);
                    }
                }

                // Identifica novo ponto referência para o primeiro ponto do próximo corredor (inverso), conforme orientação do último ponto do corredor anterior
                bool ultimoCorredorIdx = idx == (Corredores.Count() - 1);
                List<GPSModel> corredor = Corredores[idx];
                // Reversing in place also changes the list stored in Corredores, which then holds
                // the lane in driving order.
                if (direcao == Enums.DirecaoCarroRua.Volta)
                {
                    corredor.Reverse();
                }

                // Heading from the second point to the first, so the entry link is projected
                // outward, before the lane start.
                double orientacaoInicial = GPSUtils.CalcularOrientacao(corredor.Skip(1).First(), corredor.First());
                GPSModel ponto1Esq = GPSUtils.ProjetarPontoDeslocado(corredor.First(), DistanciaProjecaoRua, orientacaoInicial);

                #region MANOBRA entre ruas
                PontoTrajetoriaModel pontoAnterior = novaTrajetoria.LastOrDefault();
                // idxPonto is taken from the list count before adding, which keeps idxPonto equal
                // to the point's position in the path.
                PontoTrajetoriaModel pontoLigacao = new(Enums.TipoPontoRua.LigacaoEntrada)
                {
                    idxCorredor = idx,
                    idxPonto = novaTrajetoria.Count(),
                    idxPontoCorredor = novaTrajetoria.Count(x => x.idxCorredor == idx),
                    Posicao = ponto1Esq,
                    Direcao = direcao,
                    Orientacao = GPSUtils.CalcularOrientacao(pontoAnterior.Posicao, ponto1Esq),
                    Visitado = false,
                    LarguraCorredor = larguraPontosMargem
                };
                bool adicionouCurvaEntreCorredores = false;
                if (idx > 0)
                {
                    double distTemp = GPSUtils.DistanciaEntrePontos(pontoAnterior.Posicao, pontoLigacao.Posicao);
                    if (false && distTemp < DistanciaManobraEntreRuas)
                    {
                        int qtdPontosPermitidos = Convert.ToInt32(CorredoresLarguras[idx] / (DistanciaEntrePontosCurva * razaoLarguraCorredor));

                        GPSModel optionalLastPointCorridor = novaTrajetoria[novaTrajetoria.Count() - 2].Posicao;
                        double orientacaoReferencia = GPSUtils.CalcularOrientacao(Corredores[idx - 1].First(), Corredores[idx - 1].Last());
                        GPSModel primeiroPontoReferenciaProximaCurva = GPSUtils.ProjetarPontoDeslocado(Corredores[idx - 1].Last(), DistanciaProjecaoRua, orientacaoReferencia);

                        GPSModel pontoControle = CalcularPontoControle(optionalLastPointCorridor, primeiroPontoReferenciaProximaCurva, ponto1Esq, DistanciaProjecaoRua * 2);

                        List<GPSModel> curvaBezier = GerarCurvaConexao(pontoAnterior.Posicao, ponto1Esq, pontoControle, qtdPontosPermitidos);

                        for (int x = 0; x < curvaBezier.Count(); x++)
                        {
                            GPSModel pontoCurva = curvaBezier[x];
                            bool primeiraMetadeCurva = (x < (qtdPontosPermitidos / 2));
                            int idxCorredorCurva = (primeiraMetadeCurva) ? idx - 1 : idx;
                            bool ultimoPontoCurva = curvaBezier.IndexOf(pontoCurva) == (curvaBezier.Count() - 1);

                            bool ignorarPontosCurva = false && primeiraMetadeCurva;

                            if ((ignorarPontosCurva && primeiraMetadeCurva) || (!ignorarPontosCurva))
                            {
                                novaTrajetoria.Add(new(!ultimoPontoCurva ? Enums.TipoPontoRua.CruvaEntreCorredores : Enums.TipoPontoRua.LigacaoEntrada)
                                {
                                    idxCorredor = idxCorredorCurva,
                                    idxPonto = novaTrajetoria.Count(),
                                    idxPontoCorredor = novaTrajetoria.Count(x => x.idxCorredor == idx),
                                    Posicao = pontoCurva,
                                    Direcao = ultimoPontoCurva ? direcao : Enums.DirecaoCarroRua.Parado,
                                    Orientacao = GPSUtils.CalcularOrientacao(novaTrajetoria.Last().Posicao, pontoCurva),
                                    Visitado = false,
                                    LarguraCorredor = larguraPontosMargem * 0.9
                                });
                            }

                        }

                        adicionouCurvaEntreCorredores = true;
                    }
                }

                if (!adicionouCurvaEntreCorredores)
                {
                    novaTrajetoria.Add(pontoLigacao);
                }

                

                #endregion


                // Rastreia cada ponto do corredor, adicionando na lista, adicionado também sua orientação em outro ponto, para construir as manobras
                foreach (GPSModel ponto in corredor)
                {
                    // The first and last lane positions become entry and exit borders with the
                    // narrower margin width; the rest use the lane's mean width.
                    bool primeiroPonto = (corredor.IndexOf(ponto) == 0);
                    bool ultimoPonto = (corredor.IndexOf(ponto) == (corredor.Count() - 1));


                    double distanciaPercorridaCorredor = GPSUtils.DistanciaDoTrecho(
                        novaTrajetoria
                        .Where(x => x.idxCorredor == idx)
                        .Select(x => x.Posicao).ToList());

                    PontoTrajetoriaModel novoPonto = new(primeiroPonto ? Enums.TipoPontoRua.BordaEntrada : ultimoPonto ? Enums.TipoPontoRua.BordaSaida : Enums.TipoPontoRua.Rua)
                    {
                        idxCorredor = idx,
                        idxPonto = novaTrajetoria.Count(),
                        idxPontoCorredor = novaTrajetoria.Count(x => x.idxCorredor == idx),
                        Posicao = ponto,
                        Direcao = direcao,
                        Orientacao = GPSUtils.CalcularOrientacao(novaTrajetoria.Last().Posicao, ponto),
                        Visitado = false,
                        LarguraCorredor = (primeiroPonto || ultimoPonto) ? larguraPontosMargem : CorredoresLarguras[idx],
                    };

                    novaTrajetoria.Add(novoPonto);
                }

                // Pontos de Ligação entre corredores
                double orientacao = GPSUtils.CalcularOrientacao(corredor.Skip(corredor.Count()-2).First(), corredor.Last());
                if (!ultimoCorredorIdx && !larguraEntreRuaAlta)
                {
                    orientacao += direcaoEntreCorredores;
                    direcaoEntreCorredores *= -1;
                }

                double fatorReducaoProximoPonto = 0.8;
                // Before another lane, the exit link is 1.2 m out (1.5 * 0.8); after the last lane
                // it is 3 m out.
                GPSModel ponto1Dir = GPSUtils.ProjetarPontoDeslocado(corredor.Last(), (!ultimoCorredorIdx ? DistanciaProjecaoRua * fatorReducaoProximoPonto : DistanciaProjecaoRua * 2), orientacao);
                PontoTrajetoriaModel pontoLigacao2 = new(Enums.TipoPontoRua.LigacaoSaida)
                {
                    idxCorredor = idx,
                    idxPonto = novaTrajetoria.Count(),
                    idxPontoCorredor = novaTrajetoria.Count(x => x.idxCorredor == idx),
                    Posicao = ponto1Dir,
                    Direcao = direcao,
                    Orientacao = GPSUtils.CalcularOrientacao(novaTrajetoria.Last().Posicao, ponto1Dir),
                    Visitado = false,
                    LarguraCorredor = ultimoCorredorIdx? larguraPontosMargem : larguraPontosMargem * fatorReducaoProximoPonto,
                };
                novaTrajetoria.Add(pontoLigacao2);

                // Inverte lado comprimento do corredor
                direcao = (direcao == Enums.DirecaoCarroRua.Ida ? Enums.DirecaoCarroRua.Volta : Enums.DirecaoCarroRua.Ida);

            }


            _TrajetoriaFixa = new(novaTrajetoria);

            // Runs when the in-loop side check never got two row waypoints, for example with a
            // single lane. It then uses the second and third path points.
            if (novaTrajetoria.Count() > 1 && idxEsq == 0 && idxDir == 0)
            {
                // Buscar duas primeiras ruas do corredor

                // Adquire as duas primeiras ruas da trajetoria
                var ponto1Rua = novaTrajetoria[1];
                var ponto2Rua = novaTrajetoria[2];

                (List<GPSModel> RuaEsquerda, List<GPSModel> RuaDireita) = DeterminarRuasLaterais(
                    ponto1Rua.Posicao,
                    ponto2Rua.Posicao,
                    RuasPlantacao[0],
                    RuasPlantacao[1]
                );

                idxEsq = RuasPlantacao.IndexOf(RuaEsquerda);
                idxDir = RuasPlantacao.IndexOf(RuaDireita);
            }


            int incEsq = 0;
            int incDir = 0;
            // The robot start point is left out. Groups come in order of first appearance, so each
            // group's position matches its key, and both index CorredoresLarguras.
            _Corredores = _TrajetoriaFixa
                .Where(x => x.Tipo != Enums.TipoPontoRua.PosicaoRobo)
                .GroupBy(x => x.idxCorredor)
                .Select((x, i) =>
            {
                double distTrecho = GPSUtils.DistanciaDoTrecho(x.Select(y => y.Posicao).ToList());

                (incDir, incEsq) = AtualizaIndiceRuaLateralCorredor(i, idxDir, incDir, incEsq);

                CorredorTrajetoriaModel corredor = new()
                {
                    Idx = x.Key,
                    Largura = CorredoresLarguras[x.Key],
                    DistanciaTotal = distTrecho,
                    Pontos = x.ToList(),
                    QtdPontos = x.Count(),
                    DistanciaPercorridaCorredor = 0,
                    DistanciaPercorridaTotal = 0,
                    idxRuaDireita = idxDir + incDir,
                    idxRuaEsquerda = idxEsq + incEsq,
                    FatorLarguraCorredor = CorredoresLarguras[x.Key] / LarguraCorredorPadrao,
                };

                return corredor;
            }).ToList();

            // Only the lane whose Idx equals the last position is flagged, so the lane-end logic
            // skips the switch to a next lane there.
            _Corredores.ForEach(x => x.Ultimo = (x.Idx == _Corredores.Count() - 1));
            // Total planned length runs from the first entry link onward, without the leg from the
            // robot's start position.
            DistanciaTotal = GPSUtils.DistanciaDoTrecho(_TrajetoriaFixa.Where(x => x.Tipo != Enums.TipoPontoRua.PosicaoRobo).Select(x => x.Posicao).ToList());


            // AtualizarDadosTrajetoria runs directly; LoopAtualizaDados then runs it again in
            // GPS-map mode, together with the Redis control exchange.
            AtualizarDadosTrajetoria();
            LoopAtualizaDados();

            RedisService.AtualizarCampos("ctx:dados_operacao", new("configurado", false));
        }

        /// <summary>
        /// Side rows alternate because the shared row flips sides as the direction flips. Example
        /// with right row 1 and left row 0: lane 1 gets right 1 and left 2, lane 2 gets right 3 and
        /// left 2, and lane 3 gets right 3 and left 4. With right row 0, the parity roles are
        /// swapped.
        /// </summary>
        private (int incDir, int incEsq) AtualizaIndiceRuaLateralCorredor(int i, int idxDir, int incDir, int incEsq)
        {
            bool corredorPar = (i % 2 == 0);
            if(i > 0)
            {
                if (idxDir == 0)
                {
                    incDir += (!corredorPar) ? 2 : 0;
                    incEsq += (!corredorPar) ? 0 : 2;
                }
                else
                {
                    incDir += (corredorPar) ? 2 : 0;
                    incEsq += (corredorPar) ? 0 : 2;
                }
            }

           
            return (incDir, incEsq);
        }
        /// <summary>
        /// Normalizes the turn into -180..180: current heading 350 and next heading 10 give (10 -
        /// 350 + 540) % 360 - 180 = 20, a positive turn. It then shifts the midpoint of the gap
        /// perpendicular to the next heading by distancia: by -90 degrees for positive turns and
        /// +90 otherwise.
        /// </summary>
        public static GPSModel CalcularPontoControle(GPSModel penultimoPontoRuaAtual, GPSModel ultimoPontoRuaAtual, GPSModel primeiroPontoProximaRua, double distancia)
        {
            // Definir os pontos de controle perpendiculares
            double orientacaoRuaAtual = GPSUtils.CalcularOrientacao(penultimoPontoRuaAtual, ultimoPontoRuaAtual);
            double orientacaoProximaRua = GPSUtils.CalcularOrientacao(ultimoPontoRuaAtual, primeiroPontoProximaRua);

            // Normalizar ângulo da manobra entre -180 e 180 graus
            double anguloManobra = ((orientacaoProximaRua - orientacaoRuaAtual + 540) % 360) - 180;

            bool viradaPositiva = anguloManobra > 0;

            // Ponto médio entre ultimoPontoRuaAtual e primeiroPontoProximaRua
            double midLat = (ultimoPontoRuaAtual.Latitude + primeiroPontoProximaRua.Latitude) / 2.0;
            double midLon = (ultimoPontoRuaAtual.Longitude + primeiroPontoProximaRua.Longitude) / 2.0;

            // Deslocar o ponto médio para criar o ponto de controle perpendicular
            GPSModel pontoMedio = new GPSModel { Latitude = midLat, Longitude = midLon };
            double orientacaoPerpProx = (viradaPositiva ? -90 : 90);
            return GPSUtils.ProjetarPontoDeslocado(pontoMedio, distancia, orientacaoProximaRua + orientacaoPerpProx);
        }
        /// <summary>
        /// Samples t = i / n for i from 2 to n, so the curve skips the start point and the first
        /// step but includes the end point. For n = 4 it yields t = 0.5, 0.75 and 1.0; for n below
        /// 2 the list is empty.
        /// </summary>
        public static List<GPSModel> GerarCurvaConexao(GPSModel ultimoPontoRuaAtual, GPSModel primeiroPontoProximaRua, GPSModel pontoControle, int numeroPontos)
        {
            List<GPSModel> curva = new();

            for (int i = 2; i <= numeroPontos; i++)
            {
                double t = i / (double)numeroPontos;
                curva.Add(CalcularBezierQuadratica(ultimoPontoRuaAtual, pontoControle, primeiroPontoProximaRua, t));
            }

            return curva;
        }
        /// <summary>
        /// Works directly on latitude and longitude. At t = 0.5 the point is 0.25 * p0 + 0.5 * p1 +
        /// 0.25 * p2; t = 0 gives p0 and t = 1 gives p2.
        /// </summary>
        public static GPSModel CalcularBezierQuadratica(GPSModel p0, GPSModel p1, GPSModel p2, double t)
        {
            // Fórmula do Bézier quadrático para calcular X e Y no parâmetro t
            double x = Math.Pow(1 - t, 2) * p0.Latitude + 2 * (1 - t) * t * p1.Latitude + Math.Pow(t, 2) * p2.Latitude;
            double y = Math.Pow(1 - t, 2) * p0.Longitude + 2 * (1 - t) * t * p1.Longitude + Math.Pow(t, 2) * p2.Longitude;

            return new GPSModel { Latitude = x, Longitude = y };
        }


        /// <summary>
        /// Builds three detour points from the obstacle's distance and width, given in millimeters.
        /// It swaps them into the dynamic path after the robot's own point, in place of the points
        /// up to where the path leaves the detour's end. Example: a final index of 4 removes
        /// entries 1 to 4 and inserts the detour at 1 to 3. The next rebuild of the dynamic path
        /// discards it.
        /// </summary>
        public void AjustarTrajetoriaParaDesvio(Obstaculo obstaculo)
        {
            GPSModel posicaoAtual = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps;

            // Distância frontal do obstáculo
            double distanciaFrontal = obstaculo.DistanciaMedia_mm / 1000.0; // Converter para metros
            double larguraRobo = obstaculo.Largura_mm / 1000.0; // Converter para metros

            // Ângulo atual de orientação do robô
            double anguloAtual = this.AnguloCaminho;

            // Calcular os deslocamentos baseados no ângulo do robô
            double anguloParaDesvioEsquerda = anguloAtual + obstaculo.AnguloParaDesvio;
            double anguloParaDesvioDireita = anguloAtual - obstaculo.AnguloParaDesvio;

            // Criar os pontos na nova direção ajustada
            GPSModel pontoFrontalDesvio = GPSUtils.GerarPontoDeslocado(posicaoAtual, anguloParaDesvioEsquerda, distanciaFrontal);
            GPSModel pontoLateralDesvio = GPSUtils.GerarPontoDeslocado(pontoFrontalDesvio, anguloAtual, larguraRobo);
            GPSModel pontoRetornoDesvio = GPSUtils.GerarPontoDeslocado(pontoLateralDesvio, anguloParaDesvioDireita, distanciaFrontal);

            List<PontoTrajetoriaModel> desvioTemporario = new List<PontoTrajetoriaModel> {
                new(Enums.TipoPontoRua.Desvio)
                {
                    Posicao = pontoFrontalDesvio,
                },
                new(Enums.TipoPontoRua.Desvio)
                {
                    Posicao = pontoLateralDesvio,
                },
                new(Enums.TipoPontoRua.Desvio)
                {
                Posicao = pontoRetornoDesvio,
                }
            };

            int idxFinal = EncontrarIndiceFinalDesvio(TrajetoriaDinamica, pontoRetornoDesvio, distanciaFrontal);

            _TrajetoriaDinamica.RemoveRange(1, idxFinal);
            _TrajetoriaDinamica.InsertRange(1, desvioTemporario);
        }

        /// <summary>
        /// Returns the first index whose distance to the detour's end is below the safety distance
        /// and larger than the previous point's distance, which means the path has started moving
        /// away. Example with safety 2: distances 5, 3, 1.5 and 1.8 give 3. The first point always
        /// counts as increasing, since the previous distance starts at 0. The result is 0 if no
        /// point qualifies.
        /// </summary>
        private int EncontrarIndiceFinalDesvio(List<GPSModel> trajetoria, GPSModel ultimoWaypointDesvio, double distanciaSeguranca)
        {
            double menorDist = 0;
            for (int i = 0; i < trajetoria.Count; i++)
            {
                double dist = GPSUtils.DistanciaEntrePontos(trajetoria[i], ultimoWaypointDesvio);

                // menorDist ends up holding the previous point's distance, not the smallest one
                // seen.
                bool distanciaPontoAtual = dist > menorDist;
                menorDist = dist;

                if (dist < distanciaSeguranca)
                {
                    if (distanciaPontoAtual)
                    {
                        return i;
                    }

                }
            }

            return 0; // Retorna o primeiro ponto se não encontrar um ideal
        }


        /// <summary>
        /// Uses the centroid of the three points of the first row nearest the robot's map end as
        /// the row's reference. Whichever side that centroid falls on decides the order. The given
        /// list objects themselves are returned, so IndexOf on RuasPlantacao finds them.
        /// </summary>
        private (List<GPSModel>, List<GPSModel>) DeterminarRuasLaterais(GPSModel robo, GPSModel proximoPonto, List<GPSModel> rua1, List<GPSModel> rua2)
        {
            // Definir rua principal com base no extremo mais próximo do robô
            List<GPSModel> ruaPrincipal = new List<GPSModel>(rua1);
            if (ExtremoMaisProximoMapa == 1)
            {
                ruaPrincipal.Reverse();
            }

            // Identificar os três primeiros pontos da rua principal
            ruaPrincipal = ruaPrincipal.Take(3).ToList();
            GPSModel pontoReferencia = Centroide(ruaPrincipal);

            // Identificar qual rua fica à esquerda em relação ao sentido do robô
            return EstaEsquerda(robo, proximoPonto, pontoReferencia) ?
                (rua1, rua2) :  // rua1 está à esquerda, rua2 está à direita
                (rua2, rua1);   // rua2 está à esquerda, rua1 está à direita
        }
        
        /// <summary>
        /// Plain average of degrees; the list must hold at least one point.
        /// </summary>
        private GPSModel Centroide(List<GPSModel> rua)
        {
            double midLat = rua.Average(p => p.Latitude);
            double midLon = rua.Average(p => p.Longitude);
            return new GPSModel { Latitude = midLat, Longitude = midLon };
        }

       

        /// <summary>
        /// Cross product with longitude as x and latitude as y; positive means the point is
        /// counterclockwise of the travel direction. Example: robot at (0, 0), next point due north
        /// and reference due west give 0 * 0 - 1 * (-1) = 1, which is left. Scaling longitude by a
        /// positive factor does not change the sign, so raw degrees give the same answer.
        /// </summary>
        private bool EstaEsquerda(GPSModel robo, GPSModel proximoPonto, GPSModel ponto)
        {
            // Calcular o vetor direção e o vetor posição
            double x1 = proximoPonto.Longitude - robo.Longitude;
            double y1 = proximoPonto.Latitude - robo.Latitude;

            double x2 = ponto.Longitude - robo.Longitude;
            double y2 = ponto.Latitude - robo.Latitude;

            // Calcular o produto vetorial para determinar posição
            double produtoVetorial = x1 * y2 - y1 * x2;

            return produtoVetorial > 0; // Se positivo, o ponto está à esquerda
        }




         
    }
}
