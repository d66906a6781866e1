using LanveVio.Models.Operadores;
using LanveVio.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class TrajetoriaMapaOperacaoModel
    {

        /// <summary>
        /// Lista de ruas do mapa (pontos do mapa de corredor padrão).
        /// </summary>
        /// <param name="RuasMapa"></param>
        /// 
        public TrajetoriaMapaOperacaoModel(List<List<GPSModel>> RuasMapa)
        {
            RuasPlantacao = new List<List<GPSModel>>(RuasMapa);
        }

        #region ATUALIZAÇÃO DINAMICA

        /// <summary>
        /// Distancia que projeção deve ficar da rua
        /// </summary>
        public double DistanciaProjecaoRua { get; set; } = 0.8; // ponto de projeção fora do corredor

        private double DistanciaManobraEntreRuas { get; set; } = 3; // ponto dentro do corredor proximo ao corredor ancora p/ manobra

        private bool EspacamentoPrimeirosPontosProjecao { get; set; } = false;

        private double DistanciaPrimeirosPontosProjecao { get; set; } = 3;

        /// <summary>
        /// Momento da ultima leitura do GPS processada.
        /// </summary>
        public DateTime UltimaAtualizacaoDados { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Leituras atraves da funcao LoopAtualizaDados não são feitas em tempo fixo, mas sim por tempo de execução, isso faz com que as leituras demorem mais ou menos tempo dependendo da velocidade do carro,
        /// esse atributo armazena o tempo em segundo da ultima execução do metodo.
        /// </summary>
        [JsonProperty]
        public double TempoEntreLeituras { get; private set; }

        /// <summary>
        /// Leituras atraves da funcao LoopAtualizaDados não são feitas em tempo fixo, mas sim por tempo de execução, isso faz com que as leituras demorem mais ou menos tempo dependendo da velocidade do carro,
        /// esse metodo atualiza esse VALOR.
        /// </summary>
        private void AtualizarTempoEntreLeituras()
        {
            // The elapsed time is capped at one GPS sample period, so a long pause, such as the
            // first call with UltimaAtualizacaoDados still at DateTime.MinValue, yields
            // 1/TaxaAmostragemHz seconds instead of a huge gap. Example: at 5 Hz the result never
            // exceeds 0.2 s.
            var tempo = Math.Min(1 / GPSService.TaxaAmostragemHz, (Variaveis.OperacaoEmAndamento.Sensoriamento.Gps.Momento - UltimaAtualizacaoDados).TotalSeconds);
            TempoEntreLeituras = tempo;
            // Must run after the subtraction above; updating the timestamp first would make the
            // next difference zero.
            UltimaAtualizacaoDados = Variaveis.OperacaoEmAndamento.Sensoriamento.Gps.Momento;
        }




        /// <summary>
        /// Lista de rua de corredores mapeadas a margem do equipamento.
        /// </summary>
        public List<List<GPSModel>> RuasPlantacao { get; set; }



        /// <summary>
        /// Representação da trajetória em corredores de acordo com os pontos de projeção e com os pontos de rua mapeados na margem do equipamento.
        /// </summary>
        public List<List<GPSModel>> Corredores { get; set; }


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
                else return new GPSModel();
            }
        }

        public GPSModel UltimoPontoRuaMapa
        {
            get
            {
                if (CorredorAtual != null && CorredorAtual.Idx < RuasPlantacao.Count && RuasPlantacao[CorredorAtual.Idx].Count > 0)
                {
                    return RuasPlantacao[CorredorAtual.Idx][RuasPlantacao[CorredorAtual.Idx].Count - 1];
                }
                else if (CorredorAtual == null && RuasPlantacao.Count > 0)
                {
                    return RuasPlantacao[0][RuasPlantacao[0].Count - 1];
                }
                else return new GPSModel();
            }
        }


        /// <summary>
        /// index do extremo da rua no mapa mais proximo do equipagmento (1 para ultimo da estrutura e 0 para primeiro)
        /// </summary>
        public int ExtremoMaisProximoMapa
        {
            get
            {
                var distanciaPrimeiroPonto = GPSUtils.DistanciaEntrePontos(Variaveis.OperacaoEmAndamento.Sensoriamento.Gps, PrimeiroPontoRuaMapa);
                var distanciaUltimoPonto = GPSUtils.DistanciaEntrePontos(Variaveis.OperacaoEmAndamento.Sensoriamento.Gps, UltimoPontoRuaMapa);
                return distanciaPrimeiroPonto < distanciaUltimoPonto ? 0 : 1;
            }
        }

        /// <summary>
        /// Representação da trajetória em corredores de acordo com os pontos de projeção e com os pontos de rua mapeados na margem do equipamento.
        /// </summary>
        public List<PontoTrajetoriaModel> _TrajetoriaFixa { get; set; }


        /// <summary>
        /// Verifica se os dados da trajetória já foram projetados.
        /// </summary>
        public bool _TrajetoriaFixaDefinida
        {
            get
            {

                return _TrajetoriaFixa != null && _TrajetoriaFixa.Count > 0;
            }
        }

        /// <summary>
        /// Pontos da trajetória para analise preditiva
        /// </summary>
        [JsonProperty]
        public List<PontoTrajetoriaModel> _TrajetoriaJanela { get; private set; }

        /// <summary>
        /// Atualiza pontos da trajetória para analise preditiva em janela de tempo
        /// </summary>
        private void AtualizarTrajetoriaJanela()
        {

            _TrajetoriaJanela = new List<PontoTrajetoriaModel>();


            if (!_TrajetoriaFixaDefinida)
                return;


            // Both bounds are inclusive, and AtualizarIndicesJanela must run first so that they
            // are clamped to the current list.
            for (int i = idxInicialJanela; i <= idxFinalJanela; i++)
            {
                _TrajetoriaJanela.Add(_TrajetoriaFixa[i]);
            }
        }

        /// <summary>
        /// Representação da trajetória em corredores de acordo com os pontos de projeção e com os pontos de rua mapeados na margem do equipamento.
        /// </summary>
        public List<CorredorTrajetoriaModel> _Corredores { get; set; }

        /// <summary>
        /// Lista de pontos (posições) Fixo da trajetória (Seguindo a abordagem de corredores) criada a partir dos pontos de rua do mapa, efeito prático: gera a lista de pontos a serem perseguidos durante a operação a partir do mapa de ponto de rua da corredor padrão (projetando ruas alternativas, caso a trajetória seja em zig-zag)
        /// </summary>
        public List<GPSModel> TrajetoriaFixa { get => _TrajetoriaFixa.ConvertAll(x => x.Posicao); }


        /// <summary>
        /// Lista de pontos (visitados/não-visitados) Fixo da trajetória (Seguindo a abordagem de corredores) criada a partir dos pontos de rua do mapa, efeito prático: gera a lista de pontos a serem perseguidos durante a operação a partir do mapa de ponto de rua da corredor padrão (projetando ruas alternativas, caso a trajetória seja em zig-zag)
        /// </summary>
        /// 
        public List<PontoTrajetoriaModel> _TrajetoriaDinamica { get; private set; }

        /// <summary>
        /// Lista de pontos (posições) Dinamida da trajetória (atualiza os visitados/não-visitados e desconsidera posições caso tenho desviado) criada a apartir do trajetoria FIXA
        /// </summary>
        public List<GPSModel> TrajetoriaDinamica { get => _TrajetoriaDinamica.ConvertAll(x => x.Posicao); }




        /// <summary>
        /// Atualiza o ponto no mapa que indica a atual posição do carro no mapa.
        /// </summary>
        public void AtualizarTrajetoriaDinamica()
        {
            var pontosAdicionais = new List<PontoTrajetoriaModel>
            {
                new PontoTrajetoriaModel(TipoPontoRua.PosicaoRobo)
                {
                    Posicao = Variaveis.OperacaoEmAndamento.Sensoriamento.Gps,
                    LarguraCorredor = 1,
                    idxCorredor = CorredorAtual?.Idx ?? 0,
                    Visitado = true
                }
            };

            if (!_TrajetoriaFixaDefinida)
            {
                _TrajetoriaDinamica = pontosAdicionais;
                return;
            }

            // Pontos do padrão ainda não visitados
            foreach (var ponto in _TrajetoriaFixa)
            {
                if (!ponto.Visitado)
                {
                    pontosAdicionais.Add(ponto);
                }
            }

            _TrajetoriaDinamica = pontosAdicionais;
        }


        /// <summary>
        /// Distancia máxima entre leituras (atualmente definida com base no percentual de velocidade definido para o controlador, dispensando o uso dos dados da leitura anterior).
        /// </summary>
        [JsonProperty]
        public static double DistanciaMaximaEntreLeituras { get; private set; }

        /// <summary>
        /// Atualiza os dados da variavel DistanciaMaximaEntreLeituras com base no ultima velocidade definida para o controlador.
        /// </summary>
        public void AtualizarDistanciaMaximaEntreLeituras()
        {
            var velocidadeAtual = FuncoesMatematicas.CalculaVelocidadeMsPercentual(Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP);
            // Distance covered in one sample at the setpoint speed. Example: 1.0 m/s at 5 Hz gives
            // 0.2 m.
            var distancia = velocidadeAtual / GPSService.TaxaAmostragemHz;
            DistanciaMaximaEntreLeituras = distancia;
        }

        int idxInicialJanela = 0;
        int idxFinalJanela = 0;

        /// <summary>
        /// Atualizar indices que limitam a janela de visão da trajetoria de pontos
        /// </summary>
        private void AtualizarIndicesJanela()
        {
            if (!_TrajetoriaFixaDefinida)
                return;

            // The window is centred on the current point and clamped to the list bounds. Example:
            // with 20 points in the window and the current point at index 5, the window runs from
            // 0 to 15.
            idxInicialJanela = Math.Max(0, (PontoAtual?.idxPonto ?? 0) - JanelaAtualizacaoDePontos / 2);
            idxFinalJanela = Math.Min(_TrajetoriaFixa.Count - 1, (PontoAtual?.idxPonto ?? 0) + JanelaAtualizacaoDePontos / 2);
        }



        /// <summary>
        /// Corredor Trajetoria Atual em que o operador se econtra inserido.
        /// </summary>
        [JsonProperty]
        public CorredorTrajetoriaModel CorredorAtual { get; private set; }
        private bool _CorredorAtualDefinido
        {
            get
            {
                return CorredorAtual?.Pontos?.Count > 0;
            }
        }

        /// <summary>
        /// atualiza pontos e informações pertinentes ao corredor atual
        /// </summary>
        private void AtualizarCorredorAtual()
        {

            if (_Corredores == null || _Corredores.Count == 0)
            {
                CorredorAtual = null;
            }
            else
            {
                var idxPonto = PontoAtual?.idxCorredor ?? 0;

                // The previous corridor refreshes once more before the switch, so its totals
                // include its last readings.
                if ((CorredorAtual?.Idx ?? 0) != idxPonto)
                    CorredorAtual?.AtualizarDados();

                // idxCorredor of the point is used directly as an index into _Corredores; this
                // holds because the corridors are grouped in the same index order as they are
                // projected.
                CorredorAtual = _Corredores[idxPonto];
                CorredorAtual.AtualizarDados();
            }
        }



        /// <summary>
        /// Direção do caminho atual (corresponde a direção do ponto atual = dentro do corredor; direção do ponto anterior = fora do corredor)
        /// </summary>
        public DirecaoCarroRua DirecaoCaminho
        {
            get
            {
                return PontoAtual?.Direcao ?? DirecaoCarroRua.Parado;
            }
        }

        /// <summary>
        /// Angulo médio do corredor (calculado através do ponto atual e o próximo)
        /// </summary>
        [JsonProperty]
        public double AnguloMedioCorredor { get; private set; }


        private void AtualizarAnguloMedioCorredor()
        {
            AnguloMedioCorredor = GPSUtils.CalcularOrientacao(PontoAtual.Posicao, ProximoPonto.Posicao);
        }

        /// <summary>
        /// Angulo médio do caminho (calculado através do ponto de projeção, nesse caso 001, que leva a entrada para a proxima rua)
        /// </summary>
        [JsonProperty]
        public double AnguloCaminho { get; private set; }

        private void AtualizarAnguloCaminho()
        {
            // While the vehicle is still approaching the current point it aims at that point;
            // otherwise it aims at the next point, and it falls back to the current point when
            // there is no next one.
            var pontoAnguloCaminho = PontoAtual.Aproximando ? PontoAtual : (ProximoPonto != null ? ProximoPonto : PontoAtual);
            AnguloCaminho = GPSUtils.CalcularOrientacao(Variaveis.OperacaoEmAndamento.Sensoriamento.Gps, pontoAnguloCaminho.Posicao);
        }




        /// <summary>
        /// Distancia da trajetoria atual até a borda dentro do corredor pela direita do carro/trator
        /// </summary>
        [JsonProperty]
        public double DistanciaEsquerda { get; private set; }

        /// <summary>
        /// Distancia da trajetoria atual até a borda dentro do corredor pela direita do carro/trator
        /// </summary>
        [JsonProperty]
        public double DistanciaDireita { get; private set; }

        /// <summary>
        /// Atualiza as variaveis de distancia da esquerda e direita pertinentes a borda atual dentro do corredor
        /// </summary>
        private void AtualizarDistanciasLaterais()
        {
            DistanciaEsquerda = CalcularDistanciaLateral(true, Variaveis.OperacaoEmAndamento.Sensoriamento.Gps, CorredorAtual?.idxRuaEsquerda ?? 0, PontoAtual?.Direcao ?? DirecaoCarroRua.Ida);
            DistanciaDireita = CalcularDistanciaLateral(false, Variaveis.OperacaoEmAndamento.Sensoriamento.Gps, CorredorAtual?.idxRuaDireita ?? 0, PontoAtual?.Direcao ?? DirecaoCarroRua.Ida);
        }

        /// <summary>
        /// Calcula as distancias laterais da posição atua do equipamento (no momento definida para o centro do pivo)
        /// </summary>
        /// <param name="ladoEsquerdo">Lado que está sendo calcuado (esquerdo = true)</param>
        /// <param name="posicaoAtual">Posição atual do robô</param>
        /// <param name="idxRua">indíce da rua pertinente</param>
        /// <param name="direcaoAtual">Direção que o carro está se movendo</param>
        /// <returns></returns>
        public double CalcularDistanciaLateral(bool ladoEsquerdo, GPSModel posicaoAtual, int idxRua, DirecaoCarroRua direcaoAtual)
        {
            // Selecionar a rua mais próxima como referência
            if (!_CorredorAtualDefinido)
                return 0;

            // The lateral distance is measured against a short stretch of the row around the
            // nearest mapped point, extended by DistanciaManobraEntreRuas at both ends and
            // resampled, not against the whole row.
            var rua = new List<GPSModel>(RuasPlantacao[idxRua]);
            // Calcular perpendicular para determinar qual rua está à direita
            double distanciaMinima = double.MaxValue;
            int indexMinimo = -1;

            // The scan stops at the first point that is farther than the one before it. The row is
            // therefore assumed to be ordered so that distance decreases toward the nearest point,
            // and a local minimum ends the search early.
            for (int i = 0; i < rua.Count; i++)
            {
                double distanciaAtual = GPSUtils.DistanciaEntrePontos(posicaoAtual, rua[i]);
                if (distanciaAtual < distanciaMinima)
                {
                    distanciaMinima = distanciaAtual;
                    indexMinimo = i;
                }
                else
                {
                    break;
                }
            }


            // Pegue os dois pontos de interesse
            var ponto1 = rua[indexMinimo - (indexMinimo > 0 ? 1 : 0)];
            // At either end of the row, the index is clamped so that both neighbours stay inside
            // the list; at index 0, ponto1 is the point itself.
            var ponto2 = rua[indexMinimo + (indexMinimo < rua.Count - 1 ? 1 : 0)];

            // Encontre seus índices na lista original
            int idxP1 = rua.IndexOf(ponto1);
            int idxP2 = rua.IndexOf(ponto2);

            // The two headings point in opposite directions, so each new point is pushed outward
            // from its own end of the stretch.
            double anguloRua2 = GPSUtils.CalcularOrientacao(rua[idxP2], rua[idxP1]);
            double anguloRua1 = GPSUtils.CalcularOrientacao(rua[idxP1], rua[idxP2]);

            var novoPonto0 = GPSUtils.GerarPontoDeslocado(rua[idxP1], anguloRua2, DistanciaManobraEntreRuas);
            var novoPonto1 = GPSUtils.GerarPontoDeslocado(rua[idxP2], anguloRua1, DistanciaManobraEntreRuas);


            List<GPSModel> novaLista = new List<GPSModel>
            {
                novoPonto0  // adiciona o novo ponto antes
            };

            for (int i = idxP1; i <= idxP2; i++)
            {
                novaLista.Add(rua[i]);  // adiciona os pontos do intervalo
            }

            novaLista.Add(novoPonto1);  // adiciona o novo ponto depois

            rua = novaLista;

            // About one point per metre: the value is the length of the stretch rounded to an
            // integer, for example 7.6 m gives 8 points.
            int numeroDePontos = Convert.ToInt32(GPSUtils.DistanciaDoTrecho(rua));

            rua = GPSUtils.InterpolarRota(rua, numeroDePontos);


            // Calcular distância perpendicular
            double distanciaPerpendicular = GPSUtils.CalcularMenorDistanciaAteTrecho(posicaoAtual, rua, 0.2);
            // This is the sign of the 2-D cross product of the stretch direction with the vector
            // to the vehicle, taking longitude as x and latitude as y. Its sign tells which side
            // of the stretch the vehicle is on.
            double sinal = (novoPonto1.Longitude - novoPonto0.Longitude) * (posicaoAtual.Latitude - novoPonto0.Latitude) - (novoPonto1.Latitude - novoPonto0.Latitude) * (posicaoAtual.Longitude - novoPonto0.Longitude);




            // Ajustar o sinal da distância com base na posição do carro em relação à rua mais próxima
            if (direcaoAtual == DirecaoCarroRua.Volta && ladoEsquerdo || direcaoAtual == DirecaoCarroRua.Ida && !ladoEsquerdo)
            {
                // Para lado esquerdo: negativo se à esquerda, positivo se à direita
                distanciaPerpendicular *= (sinal > 0) ? 1 : -1;
            }
            else
            {
                // Para lado direito: negativo se à esquerda, positivo se à direita
                distanciaPerpendicular *= (sinal > 0) ? -1 : 1;
            }

            double larguraDoEquipamento = ladoEsquerdo ? VariaveisEquipamento.LarguraEsquerda : VariaveisEquipamento.LarguraDireita;
            // The equipment half-widths are divided by 100, so they are taken in centimetres and
            // the result is the clearance in metres. Example: 1.20 m to the row minus 80 gives
            // 0.40 m.
            distanciaPerpendicular = distanciaPerpendicular - (larguraDoEquipamento / 100);

            return distanciaPerpendicular;
        }



        /// <summary>
        /// Ponto da trajetoria atual que o operador deveria estar agora (de acordo com a tempo da ultima leitura).
        /// </summary>
        [JsonProperty]
        public PontoTrajetoriaModel PontoAtual { get; private set; }

        /// <summary>
        /// Atualiza o Ponto da trajetoria atual que o operador deveria estar agora (de acordo com a tempo da ultima leitura).
        /// </summary>
        private void DefinirPontoAtual()
        {
            if (!_TrajetoriaFixaDefinida)
            {
                PontoAtual = null;
            }
            else
            {

                // The search walks backwards, so the current point is the last visited point
                // inside the window, not the nearest one.
                for (int
                    i = idxFinalJanela;
                    i >= idxInicialJanela;
                    i--)
                {
                    if (_TrajetoriaFixa[i].Visitado)
                    {
                        PontoAtual = _TrajetoriaFixa[i];
                        return;
                    }
                }
                // With no visited point in the window, PontoAtual becomes null, and
                // DefinirProximoPonto and the angle updates that follow read PontoAtual without a
                // null check.
                PontoAtual = null;
            }
        }

        /// <summary>
        /// Proximo ponto da trajetoria (com base no ponto atual)
        /// </summary>
        [JsonProperty]
        public PontoTrajetoriaModel ProximoPonto { get; private set; }

        /// <summary>
        /// Proximo ponto da trajetoria (com base no ponto atual)
        /// </summary>
        private void DefinirProximoPonto()
        {
            if (!_TrajetoriaFixaDefinida)
            {
                ProximoPonto = null;
                return;
            }

            // On the final point of the route the next point is the point itself, so later
            // distance and angle calculations still have a target.
            if (PontoAtual.idxPonto == _TrajetoriaFixa.Count - 1)
            {
                ProximoPonto = PontoAtual;
            }
            else
            {
                // The next point is looked up in the window, not in the full list, so it depends
                // on the window reaching at least one index past PontoAtual.
                var idx = _TrajetoriaJanela.IndexOf(PontoAtual);
                ProximoPonto = _TrajetoriaJanela[idx + 1];
            }
        }

        /// <summary>
        /// Ponto mais proximo da localização atual
        /// </summary>
        [JsonProperty]
        public PontoTrajetoriaModel PontoMaisProximo { get; private set; }

        /// <summary>
        /// Atualiza o ponto da trajetoria que está mais próximo do ponto atual de acordo com a distancia da trajetoria.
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

            // The nearest point is the one whose DistanciaTrajeto has the smallest absolute value
            // within the window. If the window yields nothing, the previous value is kept.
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


        /// <summary>
        /// Identifica se o carro está se direcionado a uma rua de bordo (bordo de procesamento de grãos) e na margem dessa rua.
        /// </summary>
        [JsonProperty]
        public bool NaMargemDoCorredor { get; private set; }


        /// <summary>
        /// Atualiza ou Identifica se o carro está se direcionado a uma rua de bordo (bordo de procesamento de grãos) e na margem dessa rua.
        /// </summary>
        private void AtualizarNaMargemDoCorredor()
        {
            NaMargemDoCorredor = false;
            foreach (var item in _TrajetoriaJanela)
            {


                if (item.NaMargem && item.PontoBorda)
                {
                    NaMargemDoCorredor = true;
                    return;
                }
            }
        }
        /// <summary>
        /// Identifica se o carro está sendo manobrado entre ruas.
        /// </summary>
        [JsonProperty]
        public bool ManobrandoEntreRuas { get; private set; }

        /// <summary>
        /// Atualiza ou Identifica se o carro está sendo manobrado entre ruas.
        /// </summary>
        private void AtualizarManobrandoEntreRuas()
        {
            ManobrandoEntreRuas = StatusAtual == StatusCarroMapa.Manobrando;
        }



        /// <summary>
        /// Status do caminho atual do carro (mover para próxima rua no corredor atual, saindo para parar próximo ou dentro do corredor atual). Enum: StatusCarroMapa().
        /// </summary>
        [JsonProperty]
        public StatusCarroMapa StatusAtual { get; private set; }

        /// <summary>
        /// atualiza Status do caminho atual do carro (mover para próxima rua no corredor atual, saindo para parar próximo ou dentro do corredor atual). Enum: StatusCarroMapa().
        /// </summary>
        private void AtualizarStatusAtual()
        {
            StatusAtual = StatusCarroMapa.Parado;

            if (ProximoPonto != null && CorredorAtual != null && Variaveis.OperacaoEmAndamento.StatusAtual == StatusOperacao.EmAndamento)
            {
                // The order of these branches sets priority: far from the next point outside the
                // corridor counts as direction first, before any manoeuvre check.
                if (!CorredorAtual.Dentro && ProximoPonto.DistanciaAtual > DistanciaManobraEntreRuas)
                {
                    StatusAtual = StatusCarroMapa.Direcionando;
                }
                else if (!CorredorAtual.Dentro && (!(!PontoAtual.PontoBorda && !PontoAtual.PontoLigacao && ProximoPonto.Tipo != TipoPontoRua.LigacaoEntrada) || PontoAtual.Tipo == TipoPontoRua.CruvaEntreCorredores))
                {
                    StatusAtual = StatusCarroMapa.Manobrando;
                }
                else if (CorredorAtual.Dentro && !NaMargemDoCorredor)
                {
                    StatusAtual = StatusCarroMapa.CaminhandoRua;
                }
                else if (_TrajetoriaFixa.Any(x => x.NaMargem && x.Tipo == TipoPontoRua.BordaEntrada))
                {
                    StatusAtual = StatusCarroMapa.EntrandoRua;
                }
                else if (_TrajetoriaFixa.Any(x => x.NaMargem && x.Tipo == TipoPontoRua.BordaSaida))
                {
                    StatusAtual = StatusCarroMapa.SaindoRua;
                }
                else if (!CorredorAtual.Dentro)
                {
                    StatusAtual = StatusCarroMapa.Direcionando;
                }
            }
        }

        /// <summary>
        /// Distancia total da trajetória FIXA
        /// </summary>
        [JsonProperty]
        public double DistanciaTotal { get; private set; }



        /// <summary>
        /// Distancia percorrida na trajetoria FIXA
        /// </summary>
        [JsonProperty]
        public double DistanciaPercorrida { get; private set; }

        /// <summary>
        /// Atualiza a Distancia percorrida na trajetoria FIXA
        /// </summary>
        private void AtualizarDistanciaPercorrida()
        {
            DistanciaPercorrida = _Corredores?.Sum(x => x.DistanciaPercorridaTotal) ?? 0;
        }



        /// <summary>
        /// Distancia restante da trajetória
        /// </summary>
        [JsonProperty]
        public double DistanciaRestante { get; private set; }


        /// <summary>
        /// Atualiza a distancia restante da trajetoria fixa
        /// </summary>
        private void AtualizarDistanciaRestante()
        {
            List<GPSModel> novaTrajetoria = (_TrajetoriaDinamica ?? new List<PontoTrajetoriaModel>()).Select(x => x.Posicao).ToList();
            DistanciaRestante = GPSUtils.DistanciaDoTrecho(novaTrajetoria);
        }



        /// <summary>
        /// Percentual da Trajetoria FIXA Executado (tempoEstimado)
        /// </summary>
        [JsonProperty]
        public double PercentualTrajetoria { get; private set; }


        /// <summary>
        /// atualiza Percentual da Trajetoria FIXA Executado (tempoEstimado)
        /// </summary>
        public void AtualizarPercentualTrajetoria()
        {
            // Zero total distance gives 0 % instead of a division by zero.
            PercentualTrajetoria = DistanciaTotal > 0 ? ((DistanciaPercorrida / DistanciaTotal) * 100) : 0;
        }



        /// <summary>
        /// Tempo estimado para operação em sua totalidade
        /// </summary>
        [JsonProperty]
        public string TempoEstimadoOperacao { get; private set; }

        /// <summary>
        /// Tempo estimado restante para operação
        /// </summary>
        [JsonProperty]
        public string TempoEstimadoRestante { get; private set; }


        /// <summary>
        /// Atualiza o Tempo estimado para operação (em ms geralmente com base na sua velocidade média, calculada com base na com erva e sem erva)
        /// </summary>
        public void AtualizarTempoEstimado(double? velocidadeSemErvasMs = null, double? velocidadeComErvasMs = null)
        {
            // Assume velocidade baixa e percentuais medianos, erva alta como worst case

            // Usando a velocidade mínima em ms
            velocidadeSemErvasMs = velocidadeSemErvasMs ?? FuncoesMatematicas.CalculaVelocidadeMsPercentual(Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeMax) * 0.8;
            velocidadeComErvasMs = velocidadeComErvasMs ?? FuncoesMatematicas.CalculaVelocidadeMsPercentual(Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeMin);

            // Cálculo para a operação completa
            double distanciaTotalComErvas = DistanciaTotal * VariaveisOperacao.PercentualComErvas;
            double distanciaTotalSemErvas = DistanciaTotal * VariaveisOperacao.PercentualSemErvas;

            // Cálculo considerando os percentuais para a operação completa
            double tempoEstimadoSegundosSemErvas = velocidadeSemErvasMs.Value > 0 ? distanciaTotalSemErvas / velocidadeSemErvasMs.Value : 0;
            double tempoEstimadoSegundosComErvas = velocidadeComErvasMs.Value > 0 ? distanciaTotalComErvas / velocidadeComErvasMs.Value : 0;
            double tempoEstimadoSegundosTotal = tempoEstimadoSegundosSemErvas + tempoEstimadoSegundosComErvas;

            TimeSpan tempoSegundosTotal = TimeSpan.FromSeconds(tempoEstimadoSegundosTotal);
            // The time is formatted through a DateTime, so HH wraps at 24 hours. Example: 90 000 s
            // is shown as 01:00:00.
            DateTime tempoTotalDT = new DateTime(tempoSegundosTotal.Ticks);
            TempoEstimadoOperacao = tempoTotalDT.ToString("HH:mm:ss");

            // Usando a velocidade inteira para cálculo do tempo restante
            double distanciaRestante = DistanciaRestante;

            // Cálculo para a distância restante
            double distanciaRestanteSemErvas = distanciaRestante * VariaveisOperacao.PercentualSemErvas;
            double distanciaRestanteComErvas = distanciaRestante * VariaveisOperacao.PercentualComErvas;

            // Cálculo considerando os percentuais para a distância restante
            double tempoCaminhoSecSemErvas = velocidadeSemErvasMs.Value > 0 ? distanciaRestanteSemErvas / velocidadeSemErvasMs.Value : 0;
            double tempoCaminhoSecComErvas = velocidadeComErvasMs.Value > 0 ? distanciaRestanteComErvas / velocidadeComErvasMs.Value : 0;

            // Soma dos tempos para a distância restante
            double tempoCaminhoSec = tempoCaminhoSecSemErvas + tempoCaminhoSecComErvas;

            TimeSpan tempoSec = TimeSpan.FromSeconds(tempoCaminhoSec);
            DateTime tempoAux = new DateTime(tempoSec.Ticks);
            TempoEstimadoRestante = tempoAux.ToString("HH:mm:ss");
        }



        /// <summary>
        /// Angulo entre o angulo atual do equipamento e o angulo do caminho da trajetoria atual.
        /// </summary>
        [JsonProperty]
        public double ErroOrientacaoAngular { get; private set; }


        /// <summary>
        /// Angulo entre o angulo atual do equipamento e o angulo da combinação da orientação do corredor e caminho da trajetoria atual.
        /// </summary>
        [JsonProperty]
        public double ErroOrientacaoAngularCombinado { get; private set; }

        /// <summary>
        /// Angulo entre o angulo atual do equipamento e o angulo ANGULO do CAMINHO da trajetoria atual.
        /// </summary>
        [JsonProperty]
        public double ErroOrientacaoAngularCaminho { get; private set; }

        /// <summary>
        /// Angulo entre o angulo atual do equipamento e o angulo do ORIENTAÇÃO do corredor ATUAL da trajetoria atual.
        /// </summary>
        [JsonProperty]
        public double ErroOrientacaoAngularProximoPonto { get; private set; }

        /// <summary>
        /// Angulo entre o angulo atual do equipamento e o angulo para corrigir o erro lateral entre duas bordas a partir da trajetoria atual.
        /// </summary>
        [JsonProperty]
        public double ErroLateralAngular { get; private set; }


        private void AtualizarErroCombinado()
        {
            // Captura dos dados
            OperacaoSensoriamentoLogModel  Sensoriamento = Variaveis.OperacaoEmAndamento.Sensoriamento;
            double anguloOrientacao = AnguloMedioCorredor;      // Ângulo da orientação do corredor
            double anguloCaminho = AnguloCaminho;               // Ângulo do caminho
            double anguloAtualCarro = Sensoriamento.Gps.AnguloCarroDefinido;             // Ângulo da direção do carro

            // Diferenças angulares
            double erroProximoPonto = GPSUtils.CalcularDiferencaAngulo(anguloAtualCarro, anguloCaminho);          // Carro ↔ Proximo Ponto
            double erroCaminho = GPSUtils.CalcularDiferencaAngulo(anguloAtualCarro, anguloOrientacao);           // Carro ↔ Caminho
            double errorAngularOrientacaoCorredorAtual = GPSUtils.CalcularDiferencaAngulo(anguloCaminho, anguloOrientacao);             // Carro ↔ Orientacao


            // Ponderação dinâmica:
            // - Corrige erro de orientação quando o desvio é pequeno
            // - Prioriza o caminho quando o desvio é alto
            double influenciaOrientacao = Math.Min(Math.Abs(erroCaminho) / 30.0, 1.0); // Normaliza até 30°
            double influenciaCaminho = 1.0 - influenciaOrientacao;

            // Ganho extra se orientação do corredor é muito diferente da orientação do caminho
            // (ajuda a evitar "ziguezague")
            double penalidadeDivergenciaCaminho = 1.0 + (Math.Abs(errorAngularOrientacaoCorredorAtual) / 45.0);  // reforço até 2x

            // Calculo do erro lateral
            double angErroDistacias = !(CorredorAtual?.Dentro ?? false) ? 0 : DistanciaEsquerda - DistanciaDireita;
            double distanciaParaProximoPonto = ProximoPonto.DistanciaAtual;
            double anguloErroDistancias = Math.Atan2(angErroDistacias, distanciaParaProximoPonto) * (180.0 / Math.PI);


            // Cálculo da distancia entre as bordas em um segmento para calculo do angulo
            double DistanciaEntreBordas = UltrasonicA05Helper.CalcularErroUltrassons();

            // Cálculo do erro combinado ponderado
            double erroCombinado =
                erroProximoPonto * influenciaCaminho +
                erroCaminho * influenciaOrientacao;

            // Atualização das propriedades
            ErroOrientacaoAngularProximoPonto = erroProximoPonto;
            ErroOrientacaoAngularCaminho = erroCaminho;
            ErroOrientacaoAngular = errorAngularOrientacaoCorredorAtual;
            ErroOrientacaoAngularCombinado = erroCombinado * penalidadeDivergenciaCaminho;
            ErroLateralAngular = anguloErroDistancias;
        }


        #endregion


        #region CALCULOS TRAJETORIA FIXA





        /// <summary>
        /// Marca como visitados os pontos intermediarios (todos exceto o atual e o anterior a ele, que deve ser aquele que ele foi por ultimo, são marcados como visitados)
        /// </summary>
        private void MarcarPontosIntermediariosNaoVisitados()
        {
            if (!_TrajetoriaFixaDefinida)
                return;

            // Every point from the current point back through JanelaAtualizacaoDePontos earlier
            // indices is marked visited, so points skipped inside that range never reappear in the
            // dynamic route.
            for (int i = PontoAtual.idxPonto; i >= Math.Max(0, PontoAtual.idxPonto - JanelaAtualizacaoDePontos); i--)
            {
                var ponto = _TrajetoriaFixa[i];
                if (!ponto.Visitado)
                {
                    ponto.Visitado = true;
                }
            }
        }



        /// <summary>
        /// Atualiza propriedades dos pontos da janela atual de trajetoria
        /// </summary>
        private void AtualizarPropriedadesPontosTrajetoria()
        {
            if (!_TrajetoriaFixaDefinida)
                return;

            foreach (var ponto in _TrajetoriaJanela)
            {
                ponto.AtualizarPropriedades();
            }
        }





        #endregion

        #region Atualiza Dados


        /// <summary>
        /// Atualiza DADOS da trajetoria e de sua estrutura de corredores e pontos de ancora.
        /// </summary>
        private void AtualizarDadosTrajetoria()
        {

            if (!_TrajetoriaFixaDefinida)
                return;

            // The order matters: the window is rebuilt before the points are searched, the current
            // point is set before the corridor and the next point, and the angles come before the
            // combined error that uses them.
            AtualizarTempoEntreLeituras();

            AtualizarDistanciaMaximaEntreLeituras();

            AtualizarIndicesJanela();

            AtualizarTrajetoriaJanela();

            // The end-of-corridor check runs before DefinirPontoAtual, so that any points it marks
            // as visited move the current point in this same cycle.
            VerificaFimCorredorSegmentacao();

            DefinirPontoAtual();

            AtualizarCorredorAtual();

            DefinirProximoPonto();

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
        }

        private int JanelaAtualizacaoDePontos { get; set; } = 20;

        private void VerificaFimCorredorSegmentacao()
        {
            // The corridor counts as finished when both the remaining corridor distance and the
            // straight distance to its last point are under 4 m.
            var distanciaAtualCorredor = 4;
            if (CorredorAtual != null)
            {
                var distanciaFinalCorredor = CorredorAtual.DistanciaRestante;
                var distanciaCorredorUltPonto = GPSUtils.DistanciaEntrePontos(Variaveis.OperacaoEmAndamento.Sensoriamento.Gps, CorredorAtual.Pontos.LastOrDefault().Posicao);

                // Melhor base se distancia entre posição atual e funo do corredor + distancia final desse corredor para cahamado de nova mensagem

                if (distanciaFinalCorredor < distanciaAtualCorredor && distanciaCorredorUltPonto < distanciaAtualCorredor)
                {
                    VisualWorkerModel Visual = Variaveis.OperacaoEmAndamento.Sensoriamento?.OperadorVisual ?? new VisualWorkerModel();
                    Enums.StatusModulo statusSnr = Variaveis.OperacaoEmAndamento.Sensoriamento.ModulosSaude
                           .FirstOrDefault(x => x.modulo == Enums.T_Code.Snr)?.status ?? Enums.StatusModulo.Desconectado;
                    var visualSegmentacao = Visual.Analises?.segmentacao ?? new VisualWorkerMessageSegmentacaoSemanticaModel();

                    // The skip only happens when the visual worker has started, the Snr module is
                    // operating, and segmentation reports Direcionando.
                    if ( Visual.Iniciado && statusSnr == StatusModulo.Operante && visualSegmentacao.status_corredor == StatusCarroMapa.Direcionando )
                    {
                        
                        var pontosNaoVisitados = CorredorAtual.Pontos.Where(x => !x.Visitado);
                        int qtdPontosMarcados = 0;
                        foreach (var ponto in pontosNaoVisitados)
                        {
                            ponto.Visitado = true;
                            qtdPontosMarcados++;
                        }
                        if (!CorredorAtual.Ultimo)
                        {
                            // The first point after the last point of this corridor in the fixed
                            // route is also marked, so that the next corridor becomes current
                            // after the recomputation below.
                            _TrajetoriaFixa[CorredorAtual.Pontos[CorredorAtual.QtdPontos - 1].idxPonto + 1].Visitado = true;
                            AtualizarIndicesJanela();
                            AtualizarTrajetoriaJanela();
                            DefinirPontoAtual();
                            AtualizarCorredorAtual();
                            // The first points of the new corridor are marked visited, as many as
                            // were marked unvisited in the old one.
                            for (int i = 0; i < qtdPontosMarcados; i++)
                            {
                                CorredorAtual.Pontos[i].Visitado = true;
                            }
                            AtualizarIndicesJanela();
                            AtualizarTrajetoriaJanela();
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Atualiza os dados da trajetoria atual no mapa de operação e no loop do controlador atraves da função LoopAtualizaDados.
        /// </summary>
        public void LoopAtualizaDados()
        {
            AtualizarPropriedadesPontosTrajetoria();

            AtualizarDadosTrajetoria();

            var dados = new
            {
                idx = ManagerWorkerCommandType.AtualizarDadosControle,
            };

            var json = JsonConvert.SerializeObject(dados);

            // Every cycle publishes a refresh command for the manager worker on this Redis
            // channel.
            RedisService.Publish("cmd_rx:manager_worker", json);
        }

        #endregion


        #region PROJEÇÃO TRAJETORIA PADRÃO



        /// <summary>
        /// Projeta as ruas (seguindo a borda da plataforma) dos corredores a partir de ruas de bordas mapeadas.
        /// </summary>
        /// <param name="corredores">Lista de corredores</param>
        /// <returns></returns>
        private List<List<GPSModel>> ProjetarRuasApartirDosCorredores(List<List<GPSModel>> corredores)
        {
            // Saida da função
            List<List<GPSModel>> ruas = new List<List<GPSModel>>();
            var larguraCorredor = LarguraCorredorPadrao;

            if (corredores.Count > 1)
            {
                // The width between the first two corridors is used as the offset for every
                // corridor, which assumes evenly spaced corridors.
                larguraCorredor = CalcularLarguraMediaDoCorredor(corredores[0], corredores[1]);
            }

            for (int i = 0; i < corredores.Count; i++)
            {
                var corredorAtual = corredores[i];
                var distanciaDeslocamento = larguraCorredor / 2;

                // Only the first corridor also gets a row on its +90° side, so N corridors produce
                // N+1 rows shared between neighbours.
                if (i == 0)
                {
                    List<GPSModel> rua = new List<GPSModel>();
                    for (int j = 0; j < corredorAtual.Count - 1; j++)
                    {
                        GPSModel ponto1 = corredorAtual[j];
                        GPSModel ponto2 = corredorAtual[j + 1];
                        double orientacao = GPSUtils.CalcularOrientacao(ponto1, ponto2);
                        var novoPonto1 = GPSUtils.ProjetarPontoDeslocado(ponto1, distanciaDeslocamento, orientacao + 90);
                        rua.Add(novoPonto1);
                    }
                    // The last point has no following segment, so it reuses the heading of the
                    // final segment. This needs at least two points in each corridor.
                    var ultimoPontoCorredor = corredorAtual[corredorAtual.Count - 1];
                    var penultimoPontoCorredor = corredorAtual[corredorAtual.Count - 2];
                    var orientacaoUltimoPontoCorredor = GPSUtils.CalcularOrientacao(penultimoPontoCorredor, ultimoPontoCorredor);
                    rua.Add(GPSUtils.ProjetarPontoDeslocado(ultimoPontoCorredor, distanciaDeslocamento, orientacaoUltimoPontoCorredor + 90));
                    ruas.Add(rua);
                }

                List<GPSModel> rua1 = new List<GPSModel>();
                // rua direita (rua "a" de borda)
                for (int j = 0; j < corredorAtual.Count - 1; j++)
                {
                    GPSModel ponto1 = corredorAtual[j];
                    GPSModel ponto2 = corredorAtual[j + 1];
                    double orientacao = GPSUtils.CalcularOrientacao(ponto1, ponto2);
                    var novoPonto1 = GPSUtils.ProjetarPontoDeslocado(ponto1, distanciaDeslocamento, orientacao - 90);
                    rua1.Add(novoPonto1);
                }
                var ultimoPonto1Corredor1 = corredorAtual[corredorAtual.Count - 1];
                var penultimoPonto1Corredor = corredorAtual[corredorAtual.Count - 2];
                var orientacaoUltimoPonto1Corredor = GPSUtils.CalcularOrientacao(penultimoPonto1Corredor, ultimoPonto1Corredor1);
                rua1.Add(GPSUtils.ProjetarPontoDeslocado(ultimoPonto1Corredor1, distanciaDeslocamento, orientacaoUltimoPonto1Corredor - 90));
                ruas.Add(rua1);



            }

            return ruas;
        }


        /// <summary>
        /// Projeta as ruas dos corredores a partir de ruas de borda jpa mapeadas.
        /// </summary>
        /// <returns></returns>
        private (List<List<GPSModel>> CorredoreProjetados, List<double> CorredoresLarguras) ProjetarCorredores()
        {
            List<List<GPSModel>> CorredoreProjetados = new List<List<GPSModel>>();
            List<double> CorredoresLarguras = new List<double>();

            double larguraTotalEquipamento = VariaveisEquipamento.LarguraEsquerda + VariaveisEquipamento.LarguraDireita;
            // This is the equipment's asymmetry as a fraction of its full width, halved. Example:
            // 60 cm left and 40 cm right give (20/100)/2 = 0.1, so the midpoint is offset by 0.15
            // m in a 1.5 m corridor.
            double centralizacaoBordas = (Math.Abs(VariaveisEquipamento.LarguraEsquerda - VariaveisEquipamento.LarguraDireita) / larguraTotalEquipamento) / 2;
            double distMax = LarguraCorredorPadrao * centralizacaoBordas;

            if (Variaveis.OperacaoEmAndamento.Mapa.TipoMapa == TipoMapaOperacao.Corredores)
            {
                // Pré processa o mapa de corredores projetando as ruas a partir dos mesmos no mapa original.
                var RuasPlantacaoProcessada = ProjetarRuasApartirDosCorredores(RuasPlantacao);
                // Substitui a Lista de pontos de rua atual pela nova lista baseada nos Corredores
                RuasPlantacao = RuasPlantacaoProcessada;
            }

            for (int i = 0; i < RuasPlantacao.Count - 1; i++)
            {
                List<GPSModel> RuaAtual = RuasPlantacao[i];
                List<GPSModel> ProximaRua = RuasPlantacao[i + 1];

                // Garantir que ambas as ruas tenham o mesmo número de pontos
                if (RuaAtual.Count != ProximaRua.Count)
                {
                    // The shorter row is resampled to the point count of the longer one, so that
                    // the points at index j pair up across both rows.
                    if (RuaAtual.Count > ProximaRua.Count)
                    {
                        ProximaRua = GPSUtils.InterpolarRota(ProximaRua, RuaAtual.Count);
                    }
                    else
                    {
                        RuaAtual = GPSUtils.InterpolarRota(RuaAtual, ProximaRua.Count);
                    }
                }

                List<GPSModel> Corredor = new List<GPSModel>();
                double distanciaPrimeiroTrecho = 0;

                for (int j = 0; j < RuaAtual.Count - 1; j++)
                {
                    GPSModel p1RuaAtual = RuaAtual[j];
                    GPSModel p2RuaAtual = RuaAtual[j + 1];

                    GPSModel p1ProxRua = ProximaRua[j];
                    GPSModel p2ProxRua = ProximaRua[j + 1];

                    // Calcula pontos médios (na direção), geralmente no centro da plantação/equipamento
                    GPSModel pontoMedioInicio = GPSUtils.PontoMedioComOffset(p1RuaAtual, p1ProxRua, distMax);
                    GPSModel pontoMedioFim = GPSUtils.PontoMedioComOffset(p2RuaAtual, p2ProxRua, distMax);

                    // Calcular a distancia entre o ponto medio inicio e fim
                    double distanciaEntrePontosMedios = GPSUtils.DistanciaEntrePontos(pontoMedioInicio, pontoMedioFim);

                    if (EspacamentoPrimeirosPontosProjecao && j == 0)
                        distanciaPrimeiroTrecho = distanciaEntrePontosMedios;

                    // Calcula quantos pontos interpolar, percorrendo um espaço base (longe do final da trajetória) e menor próximo ao final
                    double distanciaBase = (EspacamentoPrimeirosPontosProjecao && j == 0) ? DistanciaEntrePontosCurva : DistanciaEntrePontos;
                    int numeroPontos = (int)(distanciaEntrePontosMedios / distanciaBase);

                    // Each segment includes both of its endpoints, so the joints between segments
                    // are duplicated. RemoverPontosMuitoProximos later drops the duplicates.
                    for (int p = 0; p <= numeroPontos; p++)
                    {

                        double t;
                        if (numeroPontos == 0)
                        {
                            t = 0; // Evita cálculo desnecessário
                        }
                        else
                        {
                            t = (double)p / numeroPontos;
                        }

                        GPSModel novoPonto = GPSUtils.InterpolarPonto(pontoMedioInicio, pontoMedioFim, t);
                        Corredor.Add(novoPonto);
                    }
                }


                // 1) Comprimento dos três trechos
                double comprimentoMedio = GPSUtils.DistanciaDoTrecho(Corredor);
                double comprimentoRuaAtual = GPSUtils.DistanciaDoTrecho(RuaAtual);
                double comprimentoProxRua = GPSUtils.DistanciaDoTrecho(ProximaRua);



                // The midline is extended at the start only when it falls short of a row by more
                // than one point spacing, and the extension uses that length difference.
                bool espacamentoMedioDelta1 = comprimentoMedio + DistanciaEntrePontos < comprimentoRuaAtual;
                bool espacamentoMedioDelta2 = comprimentoMedio + DistanciaEntrePontos < comprimentoProxRua;

                if (espacamentoMedioDelta1)
                {
                    // Extende a lista no Inicio em direção a cabeceira da rua correspondente
                    double diferencaComprimento = Math.Abs(comprimentoRuaAtual - comprimentoMedio);
                    // This heading points from the last point back toward the previous one, and is
                    // applied to the first point to push the start outward.
                    double angulo = GPSUtils.CalcularOrientacao(Corredor[Corredor.Count - 1], Corredor[Corredor.Count - 2]);
                    GPSModel novoPontoProjetado = GPSUtils.ProjetarPontoDeslocado(Corredor[0], diferencaComprimento, angulo);
                    Corredor.Insert(0, novoPontoProjetado);
                }
                else if (espacamentoMedioDelta2)
                {
                    // Extende a lista no Final em direção a cabeceira da rua correspondente
                    double diferencaComprimento = Math.Abs(comprimentoProxRua - comprimentoMedio);
                    double angulo = GPSUtils.CalcularOrientacao(Corredor[Corredor.Count - 1], Corredor[Corredor.Count - 2]);
                    GPSModel novoPontoProjetado = GPSUtils.ProjetarPontoDeslocado(Corredor[0], diferencaComprimento, angulo);
                    Corredor.Insert(0, novoPontoProjetado);
                }

                Corredor = RemoverPontosMuitoProximos(Corredor, DistanciaEntrePontos, distanciaPrimeiroTrecho, DistanciaEntrePontosCurva);

                CorredoreProjetados.Add(Corredor);

                double larguraCorredor = CalcularLarguraMediaDoCorredor(RuaAtual, ProximaRua);
                CorredoresLarguras.Add(larguraCorredor);
            }

            return (CorredoreProjetados, CorredoresLarguras);
        }


        /// <summary>
        /// Função que garante que não existem pontos de controle dentro das curvas e nem na mesma posição.
        /// </summary>
        /// <param name="pontos"></param>
        /// <param name="distanciaMinima"></param>
        /// <returns>Pontos Percalçados!</returns>
        private List<GPSModel> RemoverPontosMuitoProximos(List<GPSModel> pontos, double distanciaMinima, double apartirDe, double distanciaMenor)
        {
            if (pontos == null || pontos.Count == 0)
                return pontos;

            pontos = pontos.Where(x => !double.IsNaN(x.Latitude) && !double.IsNaN(x.Longitude)).ToList();

            // The first and last points are always kept; interior points are kept only if they are
            // at least the required spacing from the last kept point.
            List<GPSModel> pontosFiltrados = new List<GPSModel> { pontos[0] }; // Sempre mantém o primeiro ponto

            double distanciaAcumulada = 0;

            for (int i = 1; i < pontos.Count - 1; i++)
            {
                double distanciaAtual = GPSUtils.DistanciaEntrePontos(pontosFiltrados.Last(), pontos[i]);

                distanciaAcumulada += distanciaAtual; // Acumula a distância

                // Enquanto não ultrapassar a distância inicial, usa o espaçamento menor
                double distanciaLimiteInicio = (distanciaAcumulada <= apartirDe) ? distanciaMenor : distanciaMinima;

                if (distanciaAtual >= distanciaLimiteInicio) // Se o ponto atual estiver longe o suficiente
                {
                    pontosFiltrados.Add(pontos[i]);
                }
            }

            if (!pontosFiltrados.Contains(pontos.Last()))
                pontosFiltrados.Add(pontos.Last()); // Sempre mantém o último ponto

            return pontosFiltrados;
        }

        public static double CalcularLarguraMediaDoCorredor(List<GPSModel> rua1, List<GPSModel> rua2)
        {
            // Gera pontos equidistantes em cada rua (exemplo: 10 por segundo)
            var rua1Pontos = GPSUtils.InterpolarRota(rua1, Convert.ToInt32(GPSUtils.DistanciaDoTrecho(rua1)));
            var rua2Pontos = GPSUtils.InterpolarRota(rua2, Convert.ToInt32(GPSUtils.DistanciaDoTrecho(rua2)));

            double somaDistancias = 0;
            int count = 0;

            foreach (var ponto1 in rua1Pontos)
            {
                // Encontra o ponto mais próximo em rua2 de forma eficiente
                var maisProximo = rua2Pontos
                    .OrderBy(ponto2 => GPSUtils.DistanciaEntrePontos(ponto1, ponto2))
                    .First();

                double distancia = GPSUtils.DistanciaEntrePontos(ponto1, maisProximo);
                somaDistancias += distancia;
                count++;
            }

            return count > 0 ? somaDistancias / count : 0;
        }


        #endregion

        #region PROJEÇÃO TRAJETORIA FIXA


        /// <summary>
        /// Projeta pontos de controle da trajetória com base no mapa de ruas do equipamento.
        /// </summary>
        public void ProjetarTrajetoriaFixa()
        {

            List<PontoTrajetoriaModel> novaTrajetoriaProcessada = new List<PontoTrajetoriaModel>();

            var (Corredores, CorredoresLarguras) = ProjetarCorredores();

            this.Corredores = Corredores;


            // The route starts with Ida when the first point of the row map is closer than the
            // last one, and the direction alternates every corridor.
            DirecaoCarroRua direcaoCarroRua = (ExtremoMaisProximoMapa == 0 ? DirecaoCarroRua.Ida : DirecaoCarroRua.Volta);

            var DistanciaBorda = LarguraCorredorPadrao * 0.9;

            var pontoRobo = new PontoTrajetoriaModel(TipoPontoRua.PosicaoRobo)
            {
                idxCorredor = 0,
                idxPonto = 0,
                idxPontoCorredor = 0,
                Posicao = Variaveis.OperacaoEmAndamento.Sensoriamento.Gps,
                Direcao = direcaoCarroRua,
                Orientacao = 0,
                Visitado = true,
                LarguraCorredor = 1
            };
            novaTrajetoriaProcessada.Add(pontoRobo);

            int idxEsq = 0;
            int idxDir = 0;

            // idxDir is still 0 here, so this starts at +20° for Ida and -20° for Volta. The sign
            // flips after each narrow corridor, so exits alternate their turn side.
            double anguloAppend = (idxDir % 2 == 0) && direcaoCarroRua == DirecaoCarroRua.Ida ? 20 : -20;

            for (int i = 0; i < Corredores.Count(); i++)
            {
                var fatorCorredorAtual = CorredoresLarguras[i] / LarguraCorredorPadrao;
                var corredorLargo = fatorCorredorAtual > 1.2;
                if (novaTrajetoriaProcessada.Count() > 1 && idxEsq == 0 && idxDir == 0)
                {
                    var pontosDasRuasDosCorredores = novaTrajetoriaProcessada.Where(x => x.Tipo == TipoPontoRua.Rua).ToList();
                    if (pontosDasRuasDosCorredores.Count >= 2)
                    {
                        var primeiroPontoRua = pontosDasRuasDosCorredores[0];
                        var segundoPontoRua = pontosDasRuasDosCorredores[1];

                        var (ruaEsquerda, ruaDireita) = DeterminarRuasLaterais(primeiroPontoRua.Posicao, segundoPontoRua.Posicao, RuasPlantacao[0], RuasPlantacao[1]);

                        idxEsq = RuasPlantacao.IndexOf(ruaEsquerda);
                        idxDir = RuasPlantacao.IndexOf(ruaDireita);
                    }
                    else
                    {
                        Console.WriteLine("Não há ao menos dois pontos do tipo Rua.");
                    }

                }

                var ultimoCorredor = i == Corredores.Count() - 1;

                var corredorAtual = Corredores[i];

                var distanciaParaInicioCorredor = GPSUtils.DistanciaEntrePontos(novaTrajetoriaProcessada.Last().Posicao, corredorAtual[0]);
                var distanciaParaFimCorredor = GPSUtils.DistanciaEntrePontos(novaTrajetoriaProcessada.Last().Posicao, corredorAtual[corredorAtual.Count() - 1]);

                // Each corridor is reversed in place when its far end is closer to the previous
                // point, so the route enters from the nearest end. This changes the list held in
                // Corredores.
                if (distanciaParaFimCorredor < distanciaParaInicioCorredor)
                    corredorAtual.Reverse();

                // This heading runs from the second point back toward the first, so the entry
                // point lies DistanciaProjecaoRua outside the corridor.
                var orientacaoAteProximoPonto = GPSUtils.CalcularOrientacao(corredorAtual.Skip(1).First(), corredorAtual.First());
                var primeiroPonto = GPSUtils.ProjetarPontoDeslocado(corredorAtual.First(), DistanciaProjecaoRua, orientacaoAteProximoPonto);

                var orientacaoAteUltimoPonto = GPSUtils.CalcularOrientacao(corredorAtual.Skip(corredorAtual.Count() - 2).First(), corredorAtual.Last());


                if (!ultimoCorredor && !corredorLargo)
                {
                    orientacaoAteUltimoPonto += anguloAppend;
                    anguloAppend = anguloAppend * -1;
                }

                // The final corridor exits twice as far, and it never gets the alternating turn
                // offset.
                var ultimoPonto = GPSUtils.ProjetarPontoDeslocado(corredorAtual.Last(), !ultimoCorredor ? DistanciaProjecaoRua : DistanciaProjecaoRua * 2, orientacaoAteUltimoPonto);

                var pontoProcessado = novaTrajetoriaProcessada.LastOrDefault().Posicao;
                PontoTrajetoriaModel PontoEntrada = new PontoTrajetoriaModel(TipoPontoRua.LigacaoEntrada)
                {
                    idxCorredor = i,
                    idxPonto = novaTrajetoriaProcessada.Count(),
                    idxPontoCorredor = novaTrajetoriaProcessada.Count(x => x.idxCorredor == i),
                    Posicao = primeiroPonto,
                    Direcao = direcaoCarroRua,
                    Orientacao = GPSUtils.CalcularOrientacao(pontoProcessado, primeiroPonto),
                    Visitado = false,
                    LarguraCorredor = DistanciaBorda
                };

                bool pontoSimplificado = false; // Detecta simplificação por curva (falta potencia no carro para virar até o ponto da rua)
                if (i > 0)
                {
                    var distancia = GPSUtils.DistanciaEntrePontos(pontoProcessado, PontoEntrada.Posicao);
                    // When the previous exit is closer than DistanciaManobraEntreRuas to this
                    // entry, the plain entry link is replaced by a quadratic Bezier turn.
                    bool direcionarCurva = distancia < DistanciaManobraEntreRuas;
                    if (direcionarCurva)
                    {


                        // Wider corridors get fewer points per metre. Example: width 1.5 m with
                        // factor 1 and a 0.25 m spacing gives 6 segments, which is 7 points.
                        int numeroPontosCurva = Convert.ToInt32(CorredoresLarguras[i] / (DistanciaEntrePontosCurva * fatorCorredorAtual));

                        GPSModel posicaoP0 = novaTrajetoriaProcessada[novaTrajetoriaProcessada.Count() - 2].Posicao;
                        var angulo = GPSUtils.CalcularOrientacao(Corredores[i - 1].First(), Corredores[i - 1].Last());
                        var primeiroPontoProximaRua = GPSUtils.ProjetarPontoDeslocado(Corredores[i - 1].Last(), DistanciaProjecaoRua, angulo);

                        var ControlP1 = CalcularPontoControle(posicaoP0, primeiroPontoProximaRua, primeiroPonto, DistanciaProjecaoRua * 2);
                        var pontosConexao = GerarCurvaConexao(pontoProcessado, primeiroPonto, ControlP1, numeroPontosCurva);

                        for (int pontoCurva = 0; pontoCurva < pontosConexao.Count; pontoCurva++)
                        {
                            var pontoAtualCurva = pontosConexao[pontoCurva];
                            // The first half of the curve points belongs to the previous corridor
                            // and the rest to the current corridor, which is what moves
                            // CorredorAtual partway through the turn.
                            var corredorAnterior = pontoCurva < (numeroPontosCurva / 2);
                            var corredorCurva = corredorAnterior ? i - 1 : i;
                            var ultiPontVerificar = pontosConexao.IndexOf(pontoAtualCurva) == pontosConexao.Count - 1;
                            bool primeiroCaminhoLargo = false;
                            if (primeiroCaminhoLargo & corredorAnterior || !primeiroCaminhoLargo)
                            {
                                novaTrajetoriaProcessada.Add(
                                new PontoTrajetoriaModel(ultiPontVerificar ? TipoPontoRua.CruvaEntreCorredores : TipoPontoRua.CruvaEntreCorredores_Trajetoria)
                                {
                                    idxCorredor = corredorCurva,
                                    idxPonto = novaTrajetoriaProcessada.Count(),
                                    idxPontoCorredor = novaTrajetoriaProcessada.Count(x => x.idxCorredor == i),
                                    Posicao = pontoAtualCurva,
                                    Direcao = ultiPontVerificar ? direcaoCarroRua : DirecaoCarroRua.Desconhecida,
                                    Orientacao = GPSUtils.CalcularOrientacao(novaTrajetoriaProcessada.Last().Posicao, pontoAtualCurva),
                                    Visitado = false,
                                    LarguraCorredor = DistanciaBorda
                                });

                            }

                        }

                        pontoSimplificado = true;
                    }
                }

                if (!pontoSimplificado)
                    novaTrajetoriaProcessada.Add(PontoEntrada);

                bool mudancabordaProcessada = false;

                foreach (var ponto in corredorAtual)
                {
                    // IndexOf returns the first match, so repeated positions in a corridor would
                    // all be treated as that first index.
                    var indexPonto = corredorAtual.IndexOf(ponto);
                    var pontoBorda = indexPonto == 0;
                    var pontoBordaFim = indexPonto == corredorAtual.Count() - 1;

                    var modificar = GPSUtils.DistanciaDoTrecho(novaTrajetoriaProcessada.Where(x => x.idxCorredor == i).Select(x => x.Posicao).ToList());

                    var pontoTrajetoria = new PontoTrajetoriaModel(pontoBorda ? TipoPontoRua.BordaEntrada : (pontoBordaFim ? TipoPontoRua.BordaSaida : TipoPontoRua.Rua))
                    {
                        idxCorredor = i,
                        idxPonto = novaTrajetoriaProcessada.Count(),
                        idxPontoCorredor = novaTrajetoriaProcessada.Count(x => x.idxCorredor == i),
                        Posicao = ponto,
                        Direcao = direcaoCarroRua,
                        Orientacao = GPSUtils.CalcularOrientacao(novaTrajetoriaProcessada.Last().Posicao, ponto),
                        Visitado = false,
                        LarguraCorredor = pontoBorda || pontoBordaFim ? DistanciaBorda : CorredoresLarguras[i]
                    };
                    novaTrajetoriaProcessada.Add(pontoTrajetoria);
                }



                PontoTrajetoriaModel PontoSaida = new PontoTrajetoriaModel(TipoPontoRua.LigacaoSaida)
                {
                    idxCorredor = i,
                    idxPonto = novaTrajetoriaProcessada.Count(),
                    idxPontoCorredor = novaTrajetoriaProcessada.Count(x => x.idxCorredor == i),
                    Posicao = ultimoPonto,
                    Direcao = direcaoCarroRua,
                    Orientacao = GPSUtils.CalcularOrientacao(novaTrajetoriaProcessada.Last().Posicao, ultimoPonto),
                    Visitado = false,
                    LarguraCorredor = DistanciaBorda
                };
                novaTrajetoriaProcessada.Add(PontoSaida);


                // The direction alternates after every corridor, which gives the zig-zag route.
                direcaoCarroRua = direcaoCarroRua == DirecaoCarroRua.Ida ? DirecaoCarroRua.Volta : DirecaoCarroRua.Ida;
            }

            _TrajetoriaFixa = new List<PontoTrajetoriaModel>(novaTrajetoriaProcessada);


            // This fallback reads indexes 1 and 2 of the route and rows 0 and 1, so it needs at
            // least three route points and two rows.
            if (novaTrajetoriaProcessada.Count() > 1 && idxEsq == 0 && idxDir == 0)
            {
                var (ruaEsquerda, ruaDireita) = DeterminarRuasLaterais(novaTrajetoriaProcessada[1].Posicao, novaTrajetoriaProcessada[2].Posicao, RuasPlantacao[0], RuasPlantacao[1]);

                idxEsq = RuasPlantacao.IndexOf(ruaEsquerda);
                idxDir = RuasPlantacao.IndexOf(ruaDireita);
            }


            int incEsq = 0;
            int incDir = 0;

            // Geração dos corredores

            _Corredores = _TrajetoriaFixa.Where(x => x.Tipo != TipoPontoRua.PosicaoRobo).GroupBy(x => x.idxCorredor).Select((x, i) =>
            {

                // Distancia Total por trecho do corredor
                var distanciaTotalCorredor = GPSUtils.DistanciaDoTrecho(x.Select(y => y.Posicao).ToList());

                (incDir, incEsq) = AtualizaIndiceRuaLateralCorredor(i, idxDir, incDir, incEsq);

                return new CorredorTrajetoriaModel
                {
                    Idx = x.Key,
                    Largura = CorredoresLarguras[x.Key],
                    DistanciaTotal = distanciaTotalCorredor,
                    Pontos = x.ToList(),
                    QtdPontos = x.Count(),
                    DistanciaPercorridaCorredor = 0,
                    DistanciaPercorridaTotal = 0,
                    idxRuaDireita = idxDir + incDir,
                    idxRuaEsquerda = idxEsq + incEsq,
                    FatorLarguraCorredor = CorredoresLarguras[x.Key] / LarguraCorredorPadrao
                };
            }

            ).ToList();

            // Ultimo is set by comparing Idx with the corridor count, which relies on corridor
            // indexes being contiguous from zero.
            _Corredores.ForEach(x => x.Ultimo = x.Idx == _Corredores.Count() - 1);





            // Distancia total da trajetória
            DistanciaTotal = GPSUtils.DistanciaDoTrecho(_TrajetoriaFixa.Where(x => x.Tipo != TipoPontoRua.PosicaoRobo).Select(x => x.Posicao).ToList());


            AtualizarDadosTrajetoria();


            LoopAtualizaDados();

            // Recomputing the fixed route marks the operation context as not configured.
            RedisService.AtualizarCampos("ctx:dados_operacao", ("configurado", false));
        }

        private (int, int) AtualizaIndiceRuaLateralCorredor(int i, int idxDir, int incDir, int incEsq)
        {
            // Onde esta sendo executada a operação atual (rua de equerda mudança de corredor)
            bool corredorImpar = i % 2 == 0;

            if (i > 0)
            {

                if (idxDir == 0)
                {
                    // After the first corridor, the side that changes rows alternates each
                    // corridor, stepping that side two rows ahead; which parity goes first depends
                    // on whether the right row started at index 0.
                    incDir += !corredorImpar ? 2 : 0;
                    incEsq += !corredorImpar ? 0 : 2;
                }
                else
                {
                    incDir += corredorImpar ? 2 : 0;
                    incEsq += corredorImpar ? 0 : 2;
                }
            }

            return (incDir, incEsq);
        }


        public static GPSModel CalcularPontoControle(GPSModel penultimoPontoRuaAtual, GPSModel ultimoPontoRuaAtual, GPSModel primeiroPontoProximaRua, double distancia)
        {
            // Calcular o ângulo entre penultimoPontoRuaAtual → ultimoPontoRuaAtual e ultimoPontoRuaAtual → primeiroPontoProximaRua
            double anguloEntrada = GPSUtils.CalcularOrientacao(penultimoPontoRuaAtual, ultimoPontoRuaAtual);
            double anguloSaida = GPSUtils.CalcularOrientacao(ultimoPontoRuaAtual, primeiroPontoProximaRua);

            // Calcular o ângulo relativo entre as direções
            double anguloRelativo = ((anguloSaida - anguloEntrada + 540) % 360) - 180;

            // offsets - Se o ângulo relativo estiver entre 0° e 180° → Esquerda, caso contrário, direita
            bool curvaDireita = anguloRelativo > 0; // se positivo = direita, se negativo = esquerda

            // Criar o ponto médio entre os pontos
            double latMedio = (ultimoPontoRuaAtual.Latitude + primeiroPontoProximaRua.Latitude) / 2;
            double lonMedio = (ultimoPontoRuaAtual.Longitude + primeiroPontoProximaRua.Longitude) / 2;
            var pontoMedio = new GPSModel { Latitude = latMedio, Longitude = lonMedio };

            // Calcular o ângulo de offset dependendo da direção
            double anguloOffset = curvaDireita ? -90 : 90; // 90° para esquerda e -90° para direita


            // Gera um ponto deslocado do ponto médio para representar o ponto de controle da curva
            return GPSUtils.ProjetarPontoDeslocado(pontoMedio, distancia, anguloSaida + anguloOffset);

        }

        public static List<GPSModel> GerarCurvaConexao(GPSModel ultimoPontoRuaAtual, GPSModel primeiroPontoProximaRua, GPSModel pontoControle, int numeroPontos)
        {
            List<GPSModel> pontos = new List<GPSModel>();

            for (int i = 0; i <= numeroPontos; i++)
            {
                // This returns numeroPontos+1 points including both ends. When numeroPontos is 0,
                // t becomes NaN; points with NaN are only filtered in RemoverPontosMuitoProximos.
                double t = (double)i / numeroPontos;
                GPSModel ponto = CalcularBezierQuadratica(ultimoPontoRuaAtual, pontoControle, primeiroPontoProximaRua, t);
                pontos.Add(ponto);
            }

            return pontos;
        }


        public static GPSModel CalcularBezierQuadratica(GPSModel p0, GPSModel p1, GPSModel p2, double t)
        {
            // The Bezier is blended directly in latitude and longitude, which is adequate only
            // over short distances.
            double latitude = Math.Pow(1 - t, 2) * p0.Latitude + 2 * (1 - t) * t * p1.Latitude + Math.Pow(t, 2) * p2.Latitude;
            double longitude = Math.Pow(1 - t, 2) * p0.Longitude + 2 * (1 - t) * t * p1.Longitude + Math.Pow(t, 2) * p2.Longitude;

            return new GPSModel { Latitude = latitude, Longitude = longitude };
        }


        /// <summary>
        /// Processa a TrajetoriaDinamica para ajustar os pontos de trajetoria com base no angulo de desvio e no lado que o obstaculo esta em relação ao equipamento.
        /// </summary>
        /// <param name="obstaculo">Obstaculo detectado, com angulo para desvio, distancia media e largura em milimetros.</param>
        public void AjustarTrajetoriaParaDesvio(Obstaculo obstaculo)
        {
            GPSModel posicaoRobo = Variaveis.OperacaoEmAndamento.Sensoriamento.Gps;

            // Em volta do sensor
            double distancia = obstaculo.DistanciaMedia_mm / 1000;
            double largura = obstaculo.Largura_mm / 1000;

            double anguloCarro = AnguloCaminho;
            double anguloDesvioAbsoluto = anguloCarro + obstaculo.AnguloParaDesvio;
            double anguloRetornoAbsoluto = anguloCarro - obstaculo.AnguloParaDesvio;


            // Gere os novos pontos
            GPSModel posicaoA = GPSUtils.GerarPontoDeslocado(posicaoRobo, anguloDesvioAbsoluto, distancia);
            GPSModel posicaoB = GPSUtils.GerarPontoDeslocado(posicaoA, anguloCarro, largura);
            GPSModel posicaoC = GPSUtils.GerarPontoDeslocado(posicaoB, anguloRetornoAbsoluto, distancia);



            // Criar os waypoints novos
            var pontosTrajeto = new List<PontoTrajetoriaModel>
            {
                new PontoTrajetoriaModel(TipoPontoRua.Desvio){Posicao = posicaoA},
                new PontoTrajetoriaModel(TipoPontoRua.Desvio){Posicao = posicaoB},
                new PontoTrajetoriaModel(TipoPontoRua.Desvio){Posicao = posicaoC}
            };


            // Identificar até onde o desvio deve ser removido (ponto mais próximo e logo após se afastar dele)
            int idxFim = EncontrarIndiceFinalDesvio(TrajetoriaDinamica, posicaoC, distancia);

            // Remover os pontos antigos que ficaram entre posicaoCarro e idxFim
            _TrajetoriaDinamica.RemoveRange(1, idxFim);

            // Inserir os novos waypoints no início
            _TrajetoriaDinamica.InsertRange(1, pontosTrajeto);
        }

        private int EncontrarIndiceFinalDesvio(List<GPSModel> trajetoria, GPSModel ultimoWaypointDesvio, double distanciaSeguranca)
        {
            double menorDistancia = 0;
            for (int i = 0; i < trajetoria.Count; i++)
            {
                double distancia = GPSUtils.DistanciaEntrePontos(trajetoria[i], ultimoWaypointDesvio);

                // Verifica se o ponto está se afastando ao redor do ultimo ponto de desvio
                bool crescendo = distancia > menorDistancia;

                menorDistancia = distancia;

                if (distancia < distanciaSeguranca)
                {
                    if (crescendo)
                    {

                        return i; // Esse é o último ponto do desvio — o próximo é seguro
                    }
                }
            }

            return 0; // se nunca se afastar, começa do início
        }



        #endregion

        #region AUX

        /// <summary>
        /// baseado no sentido que o robo deve fazer ao escolher o percurso da proxima rua identifica a lateral que os pontos devem apontar 
        /// </summary>
        /// <param name="robo">localização atual do carro</param>
        /// <param name="rua1">listas de pontos da rua chamo de 1</param>
        /// <param name="rua2">listas de pontos da rua chamo de 2</param>
        /// <returns></returns>
        private (List<GPSModel> RuaEsquerda, List<GPSModel> RuaDireita) DeterminarRuasLaterais(GPSModel robo, GPSModel proximoPonto, List<GPSModel> rua1, List<GPSModel> rua2)
        {
            // Centroide de cada rua
            List<GPSModel> ruaCopy = new List<GPSModel>(rua1);

            if (ExtremoMaisProximoMapa == 1)
                ruaCopy.Reverse();

            // Only the first three points of rua1 from the nearer end are used for the centroid,
            // so the side test looks at the start of the row.
            ruaCopy = ruaCopy.Take(3).ToList();

            bool rua1Esquerda = EstaEsquerda(robo, proximoPonto, Centroide(ruaCopy));
            return rua1Esquerda ? (rua1, rua2) : (rua2, rua1);
        }

        private GPSModel Centroide(List<GPSModel> rua)
        {
            double lat = rua.Average(p => p.Latitude);
            double lon = rua.Average(p => p.Longitude);
            return new GPSModel() { Latitude = lat, Longitude = lon };
        }

        private bool EstaEsquerda(GPSModel robo, GPSModel proximoPonto, GPSModel ponto)
        {
            // Produto vetorial entre proximoPonto-robo e ponto-robo
            double dx1 = proximoPonto.Longitude - robo.Longitude;
            double dy1 = proximoPonto.Latitude - robo.Latitude;
            double dx2 = ponto.Longitude - robo.Longitude;
            double dy2 = ponto.Latitude - robo.Latitude;

            // This is the 2-D cross product with longitude as x and latitude as y; a positive
            // value puts the point to the left of the robot→next direction.
            double crossProduct = dx1 * dy2 - dy1 * dx2;

            return crossProduct > 0; // Positivo = esquerda
        }


        #endregion


        /// <summary>
        /// This is the normal spacing in metres of the corridor midline points; the curve spacing
        /// is used near curve ends.
        /// </summary>
        public static double DistanciaEntrePontos { get; set; } = 0.8; // distancia entre pontos no inicio e fim da trajetoria
        public static double DistanciaEntrePontosCurva { get; set; } = 0.25; // distancia entre pontos no inicio e fim da curva
        public static double LarguraCorredorPadrao { get; set; } = 1.5; // Largura do centro do corredor
    }
}
