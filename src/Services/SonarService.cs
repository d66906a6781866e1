/*
 * Turns grid cells from a depth camera into obstacles, projects how those obstacles would move as
 * the robot advances, and draws cells, obstacles and a steering arrow onto a camera frame.
 * ConverterSubdivisoes maps the camera model into Subdivisao cells. IdentificarObstaculos groups
 * detected cells first by depth and then by adjacency, turning each group into a bounding-box
 * obstacle. RealizarSimulacaoGranular then steps the robot forward, rescaling each box and scoring
 * risk until a limit is reached or no obstacle is left. Pixel-to-millimetre conversion reads
 * static camera parameters written by the constructor, so the static methods use whatever values
 * the most recently built instance set.
 */
using static LanveVio.Models.Enums;
using LanveVio.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace LanveVio.Services {
    public class SonarService
    {
        /// <summary>
        /// Depth in the same units as DistanciaMedia_mm at which the simulation treats the nearest
        /// obstacle as reached; it is also handed to Obstaculo.AtualizarDados.
        /// </summary>
        private double minDepth;
        /// <summary>
        /// Tolerance stamped on upper-zone cells and on any obstacle containing an upper-zone cell;
        /// the next field plays the same role for floor cells.
        /// </summary>
        private int toleranciaDeteccaoSuperior;
        private int toleranciaDeteccaoTrajetoria;
        /// <summary>
        /// Static, so all instances and the static methods share one set of camera parameters, and
        /// each constructor call overwrites them; until a constructor runs they stay zero and
        /// conversions give no meaningful scale.
        /// </summary>
        private static float sfocalLength = 0f;
        private static float sensorWidthMM = 0f;
        private static int depthFrameWidth = 0;

        /// <summary>
        /// _toleranciaCima feeds the upper-zone tolerance and _toleranciaBaixo the floor-zone one.
        /// </summary>
        public SonarService(double _minDepth, float _focalLeght, float _sensorWidthMM, int _depthFrameWidth, int _toleranciaCima, int _toleranciaBaixo)
        {
            minDepth = _minDepth;
            toleranciaDeteccaoSuperior = _toleranciaCima;
            toleranciaDeteccaoTrajetoria = _toleranciaBaixo;
            sfocalLength = _focalLeght;
            sensorWidthMM = _sensorWidthMM;
            depthFrameWidth = _depthFrameWidth;
        }

        /// <summary>
        /// Returns every simulated step in order and works on clones, so the caller's obstacles
        /// keep their values. Obstacles leave the list only in the near branch below, so the loop
        /// ends only through the risk limit or an empty list.
        /// </summary>
        public List<SimulacaoDesvio> RealizarSimulacaoGranular(List<Obstaculo> obstaculosSimulados, float passoSimulacaoCm, float LimiteRiscoAceitavel) {
            List<SimulacaoDesvio> Simulacoes = new List<SimulacaoDesvio>();
            List<Obstaculo> obstaculosRestantesSimulacao = obstaculosSimulados.Select(o => o.Clone()).ToList();
            int passo = 0;

            while (obstaculosRestantesSimulacao.Any()) {
                SimulacaoDesvio resultado;

                // Each step steers by the nearest obstacle's own direction and angle but moves
                // every remaining obstacle.
                var obstaculoMaisProximo = obstaculosRestantesSimulacao.OrderBy(o => o.DistanciaMedia_mm).First();

                resultado = SimularPasso(obstaculoMaisProximo.DirecaoDesvio, obstaculoMaisProximo.AnguloParaDesvio, obstaculosRestantesSimulacao, passoSimulacaoCm, ref passo);
                Simulacoes.Add(resultado);

                // Once the nearest obstacle is within minDepth after this step, obstacles already
                // passed are dropped, and one more step runs against the rest within the same
                // iteration.
                if (passoSimulacaoCm * 10 >= (obstaculoMaisProximo.DistanciaMedia_mm - minDepth)) {
                    // Example: a 5 cm step is 50 mm; with minDepth 300 and the nearest obstacle at
                    // 340 mm before the step, 50 >= 40 and this branch runs. The test uses the
                    // distance before the step, since SimularPasso changed only clones.
                    obstaculosRestantesSimulacao = resultado.Obstaculos.Where(o => o.DistanciaMedia_mm > 0).ToList();

                    if (obstaculosRestantesSimulacao.Any()) {
                        obstaculoMaisProximo = obstaculosRestantesSimulacao.OrderBy(o => o.DistanciaMedia_mm).First();
                        resultado = SimularPasso(obstaculoMaisProximo.DirecaoDesvio, obstaculoMaisProximo.AnguloParaDesvio, obstaculosRestantesSimulacao, passoSimulacaoCm, ref passo);
                        Simulacoes.Add(resultado);
                    }
                    else {
                        break;
                    }
                }

                // Runs after any extra step, so the risk tested is that of the last step added.
                if (resultado.RiscoTotal >= LimiteRiscoAceitavel || !obstaculosRestantesSimulacao.Any()) {
                    break;
                }

                // The next iteration starts from this step's moved obstacles, so each SimularPasso
                // call brings them one step closer.
                obstaculosRestantesSimulacao = resultado.Obstaculos.ToList();
            }

            return Simulacoes;
        }


        /// <summary>
        /// Moves every obstacle one step closer and rescales its box as if the camera had advanced;
        /// the passed list is left untouched and passo counts calls across the whole simulation.
        /// </summary>
        private SimulacaoDesvio SimularPasso(Direcao direcaoDesvio, double anguloDesvio, List<Obstaculo> obstaculosSimulados, float passoSimulacaoCm, ref int passo) {
            passo++;
            List<Obstaculo> obstaculosResultado = obstaculosSimulados.Select(o => o.Clone()).ToList();
            // A NaN angle is treated as straight ahead (0°).
            double angulo = double.IsNaN(anguloDesvio) ? 0 : anguloDesvio;

            // Para cara obstáculo, ajusta o tamanho baseado na distância
            foreach (var obstaculo in obstaculosResultado) {
                float passoAtualSimulacaoMM = passoSimulacaoCm * 10;

                obstaculo.DistanciaMedia_mm -= passoAtualSimulacaoMM; // Reduz a distância e aumenta como se estivesse vindo até ele

                var ratio = CalculatePixelToMMRatio(obstaculo.DistanciaMedia_mm);

                float deslocamentox = Convert.ToInt32(passoAtualSimulacaoMM * Math.Tan(angulo* (Math.PI/180)));

                // Because the ratio is linear in distance, proporcao reduces to old distance over
                // new distance. Example: 1000 mm with a 100 mm step gives 900 mm and proporcao ≈
                // 1.111, so a 90×45 px box grows to 100×50 px.
                var novoRatio = CalculatePixelToMMRatio(obstaculo.DistanciaMedia_mm+ passoAtualSimulacaoMM);
                var proporcao = novoRatio / ratio;

                var deslocamentoXdistanciaRota_mm = (obstaculo.Largura_mm * proporcao - obstaculo.Largura_mm)/2;
                var deslocamentoXdistanciaRota_px = (int)(deslocamentox / ratio);

                var widthNovo = proporcao * obstaculo.Width;
                // deslocarX is the whole width gain, while deslocarY below is already halved; in
                // the example above they are 10 and (int)2.5 = 2.
                var deslocarX = (int)(widthNovo - obstaculo.Width);

                var deslocamentoYdistancia_mm = (obstaculo.Altura_mm * proporcao - obstaculo.Altura_mm)/2;

                var heightNovo = proporcao * obstaculo.Height;
                var deslocarY = (int)((heightNovo - obstaculo.Height)/2);

                var ratioTransladado = (int)(passoAtualSimulacaoMM / ratio);

                // Y moves down by half the height gain. Deviating left moves the box right (X
                // grows), deviating right moves it left, and Frente leaves X as it was.
                obstaculo.Y += deslocarY;

                if (direcaoDesvio == Direcao.Esquerda) {
                    obstaculo.X += deslocarX / 2;
                }
                else if (direcaoDesvio == Direcao.Direita) {
                    obstaculo.X -= deslocarX / 2;
                }
                // Only the pixel size grows; Largura_mm and Altura_mm keep their measured values.
                // Convert.ToInt32 rounds to the nearest integer, ties to even.
                obstaculo.Width = Convert.ToInt32(obstaculo.Width * proporcao);
                obstaculo.Height = Convert.ToInt32(obstaculo.Height * proporcao);
            }

            // Recalcula o risco total
            double riscoTotalRecalculado = CalcularRiscoTotal(obstaculosResultado);

            // Gerar a simulação do próximo passo
            return new SimulacaoDesvio {
                DirecaoDesvio = direcaoDesvio,
                AnguloDesvio = angulo,
                RiscoTotal = riscoTotalRecalculado,
                Obstaculos = obstaculosResultado
            };
        }

        /// <summary>
        /// Adds 1/distance for each obstacle needing a side deviation and a flat 1 for each marked
        /// Frente; an empty list scores 0. Example: side obstacles at 500 and 1000 mm give 0.002 +
        /// 0.001 = 0.003, so one Frente obstacle outweighs any side obstacle farther than 1 mm.
        /// </summary>
        private double CalcularRiscoTotal(List<Obstaculo> obstaculos) {
            double riscoTotal = 0;
            foreach (var obstaculo in obstaculos) {
                if (obstaculo.DirecaoDesvio != Direcao.Frente) {
                    riscoTotal += 1f /(obstaculo.DistanciaMedia_mm);
                }
                else {
                    // É tratado como risco máximo e não entra na simulação por já ter colidido com o robô
                    riscoTotal++;
                }
            }
            return riscoTotal;
        }

        /// <summary>
        /// Millimetres covered by one depth-frame pixel at the given distance. Example: distance
        /// 1000, focal length 4, sensor width 6 and frame width 640 give 250 × 0.009375 × 10 =
        /// 23.4375.
        /// </summary>
        public static float CalculatePixelToMMRatio(float distance) {
            return ((distance / sfocalLength) * (sensorWidthMM / depthFrameWidth) * 10f);
        }

        /// <summary>
        /// Returns the input unchanged when it is null, or when an operation has started with sonar
        /// switched off; otherwise it draws on a copy and returns that copy.
        /// </summary>
        public static Bitmap ExibirObstaculos(Bitmap bitmap, SonarCamModel leitura, bool ExibirTexto = false)
        {
            if (bitmap == null || (!LanveVio.Models.Variaveis.OperacaoEmAndamento.Controle.SonarAtivado && LanveVio.Models.Variaveis.OperacaoEmAndamento.Iniciado))
            {
                return bitmap;
            }
            try
            {
                Bitmap SonarView = (Bitmap)bitmap.Clone();

                using (Graphics g = Graphics.FromImage(SonarView))
                {
                    // These factors map cell coordinates from the reading's X_Max/Y_Max range onto
                    // the bitmap; obstacle rectangles below are drawn with their own coordinates,
                    // unscaled.
                    double fatorX = (double)SonarView.Width / (double)leitura.X_Max;
                    double fatorY = (double)SonarView.Height / (double)leitura.Y_Max;

                    DesenharTrajetoriaRobo(g, leitura.Subdivisoes, fatorX, fatorY);

                    foreach (var item in leitura.Obstaculos)
                    {
                        // Ressalto is drawn in red, Rebaixo in blue, anything else in black.
                        Pen color = item.Tipo == TipoObstaculo.Ressalto ? Pens.Red : item.Tipo == TipoObstaculo.Rebaixo ? Pens.Blue : Pens.Black;


                        Rectangle rect = new Rectangle(item.X, item.Y, item.Width, item.Height);
                        g.DrawRectangle(color, rect);

                        if (ExibirTexto)
                        {
                            string displayText = $"D: {item.DistanciaMedia_mm:F1} mm, L: {item.Largura_mm:F1} mm, A: {item.Altura_mm:F1} mm";

                            // Text is centred on the box and can spill past it when the box is
                            // smaller than the text.
                            Font font = new Font("Arial", 12);
                            SizeF textSize = g.MeasureString(displayText, font);
                            PointF textLocation = new PointF(
                                item.X + (item.Width - textSize.Width) / 2,
                                item.Y + (item.Height - textSize.Height) / 2
                            );

                            g.DrawString(displayText, font, Brushes.Red, textLocation);
                        }
                    }

                    // Desenhar seta de apontamento para o ponto mais baixo
                    if (leitura.DesvioNecessario && leitura.DirecaoDesvio != Direcao.Frente)
                    {
                        // The arrow angle is measured from the positive X axis, so 90 -
                        // AnguloDesvio makes 0° point straight up; AnguloDesvio 30 gives 60°,
                        // tilting the tip to the right.
                        DesenharSeta(g, SonarView.Width, SonarView.Height, 90 - (float)leitura.AnguloDesvio);
                    }
                }

                return SonarView;
            }
            catch (Exception)
            {

            }
            // Reached only when drawing threw; the original bitmap is returned in place of the
            // partly drawn copy.
            return bitmap;
        }

        /// <summary>
        /// Draws from the bottom centre a line one third of the frame height long. Y is subtracted
        /// because image Y grows downward, so a positive sine moves the tip up.
        /// </summary>
        private static void DesenharSeta(Graphics g, int largura, int altura, float angulo)
        {
            PointF centro = new PointF(largura / 2, altura);
            float comprimento = altura / 3;

            float radianos = (float)(Math.PI * angulo / 180.0);
            PointF ponta = new PointF(
                centro.X + comprimento * (float)Math.Cos(radianos),
                centro.Y - comprimento * (float)Math.Sin(radianos)
            );

            Pen lapis = new Pen(Color.Orange, 4);
            g.DrawLine(lapis, centro, ponta);

            // Two 20 px strokes at 135° on each side of the shaft form the arrowhead.
            float comprimentoAsa = 20;

            // Calcula as pontas da seta (passando 135° e 225° da direção da seta)
            PointF asa1 = new PointF(
                ponta.X + comprimentoAsa * (float)Math.Cos(radianos + Math.PI * 0.75),
                ponta.Y - comprimentoAsa * (float)Math.Sin(radianos + Math.PI * 0.75)
            );

            PointF asa2 = new PointF(
                ponta.X + comprimentoAsa * (float)Math.Cos(radianos - Math.PI * 0.75),
                ponta.Y - comprimentoAsa * (float)Math.Sin(radianos - Math.PI * 0.75)
            );

            g.DrawLine(lapis, ponta, asa1);
            g.DrawLine(lapis, ponta, asa2);
        }

        /// <summary>
        /// Floor cells are drawn in green and upper cells in red; the tolerance falls back to 100
        /// when a zone has no cells.
        /// </summary>
        public static void DesenharTrajetoriaRobo(Graphics g, List<Subdivisao> subdivisoes, double fatorX, double fatorY)
        {
            var subdivisoes_chao = subdivisoes.Where(x => !x.IsZonaSuperior).ToList();
            DesenharSubdivisoes(g, subdivisoes_chao, subdivisoes_chao.FirstOrDefault()?.Tolerancia ?? 100, Color.Green, Color.Green, fatorX, fatorY);

            var subdivisoes_cima = subdivisoes.Where(x => x.IsZonaSuperior).ToList();
            DesenharSubdivisoes(g, subdivisoes_cima, subdivisoes_cima.FirstOrDefault()?.Tolerancia ?? 100, Color.Red, Color.Red, fatorX, fatorY);
        }

        private static void DesenharSubdivisoes(Graphics g, List<Subdivisao> subdivisoes, int tolerancia,
            Color corContorno, Color corPreenchimento, double fatorX, double fatorY)
        {
            foreach (var subdivisao in subdivisoes)
            {
                // Cells with a detection get a half-opaque fill (alpha 128); the rest are only
                // outlined.
                Color corPreenchida = subdivisao.ObstaculoDetectado ?
                    Color.FromArgb(128, corPreenchimento) : Color.Transparent;

                Brush pincelPreenchimento = new SolidBrush(corPreenchida);
                Pen caneta = new Pen(corContorno);

                // Scaling each coordinate and size before truncating to int can leave one-pixel
                // gaps or overlaps between neighbouring cells.
                int posXa = (int)(subdivisao.X * fatorX);
                int posYa = (int)(subdivisao.Y * fatorY);
                int largura = (int)(subdivisao.Largura * fatorX);
                int altura = (int)(subdivisao.Altura * fatorY);

                Rectangle retangulo = new Rectangle(posXa, posYa, largura, altura);

                g.FillRectangle(pincelPreenchimento, retangulo);
                g.DrawRectangle(caneta, retangulo);
            }
        }

        /// <summary>
        /// Works in three passes: detected cells are grouped by depth, each depth group is split
        /// into spatially connected pieces, and each piece becomes a bounding-box obstacle. Gives
        /// an empty list when sonar is off or the input is null.
        /// </summary>
        public List<Obstaculo> IdentificarObstaculos(List<Subdivisao> subdivisoes, bool sonarAtivado) {

            if (!sonarAtivado || subdivisoes == null) {
                return new List<Obstaculo>();
            }
            // Agrupar subdivisões por distância média, considerando uma tolerância
            var grupos = new List<List<Subdivisao>>();
            // Membership chains: cells at 1000, 1080 and 1160 land in one group even though the
            // ends differ by 160.
            double tolerancia = 100; // Valor de tolerância para considerar objetos próximos


            // A cell joins the first group holding a cell within 100 mm of its depth.
            foreach (var sub in subdivisoes.Where(x => x.ObstaculoDetectado)) {
                bool agrupado = false;

                foreach (var grupo in grupos) {
                    // Critério de agrupamento: distância média dentro da tolerância
                    if (grupo.Any(x => Math.Abs(x.ProfundidadeMedia - sub.ProfundidadeMedia) <= tolerancia)) {
                        grupo.Add(sub);
                        agrupado = true;
                        break;
                    }
                }

                if (!agrupado) {
                    grupos.Add(new List<Subdivisao> { sub });
                }
            }

            // Repartir os grupos por subgrupos verificando CriterioAgrupamento e atualizar os grupos
            var listaFinalObstaculos = new List<List<Subdivisao>>();
            // Flood fill: seed with the first remaining cell, keep pulling in every cell adjacent
            // to any member until a pass adds none, then start again with what is left. The depth
            // groups are emptied along the way.
            foreach (var grupo in grupos) {
                while (grupo.Any()) {
                    var subgrupo = new List<Subdivisao> { grupo[0] };
                    grupo.RemoveAt(0);

                    bool adicionou = true;

                    // Enquanto houver adições, continuar a verificar e remover itens do grupo original
                    while (adicionou) {
                        adicionou = false;

                        var proximos = grupo.Where(s => subgrupo.Any(x =>
                            {
                                // Cells are side by side when their X values differ by no more
                                // than the wider cell. In the same zone, Y may differ by at most
                                // the taller cell plus 1 px; across zones, VerificarContinuidade
                                // must find consecutive row indices.
                                bool criterioBase =
                                    Math.Abs(x.X - s.X) <= (Math.Max(x.Largura, s.Largura));

                                if (x.IsZonaSuperior != s.IsZonaSuperior)
                                {
                                    return criterioBase && VerificarContinuidade(x, s);
                                }
                                else
                                {
                                    return criterioBase && Math.Abs(x.Y - s.Y) <= (Math.Max(x.Altura, s.Altura) + 1);
                                }
                            })).ToList();
                        if (proximos.Any()) {
                            subgrupo.AddRange(proximos);
                            foreach (var subp in proximos) {
                                grupo.Remove(subp);
                            }
                            adicionou = true;
                        }
                    }

                    // Each subgroup holds at least its seed, so CriarObstaculo never gets an empty
                    // list.
                    listaFinalObstaculos.Add(subgrupo);
                }
            }

            // Criar obstáculos finais
            var obstaculos = new List<Obstaculo>();
            foreach (var subgrupo in listaFinalObstaculos) {
                var obstaculo = CriarObstaculo(subgrupo);
                // Boxes with zero or negative average depth, or not flagged DesvioNecessario, are
                // left out.
                if (obstaculo.DistanciaMedia_mm > 0 && obstaculo.DesvioNecessario)
                {
                    obstaculo.AtualizarDados(depthFrameWidth, minDepth);
                    obstaculos.Add(obstaculo);
                }
            }

            return obstaculos;
        }

        /// <summary>
        /// Cells in the same zone always pass. Across zones, the upper cell's row index must be
        /// exactly one less than the floor cell's, in either argument order: upper idxY 4 with
        /// floor idxY 5 passes, upper 4 with floor 6 does not.
        /// </summary>
        private bool VerificarContinuidade(Subdivisao sub1, Subdivisao sub2)
        {
            if (sub1.IsZonaSuperior == sub2.IsZonaSuperior)
            {
                return true;
            }

            if (sub1.IsZonaSuperior && !sub2.IsZonaSuperior)
            {
                return sub1.idxY == sub2.idxY - 1;
            }
            else if (!sub1.IsZonaSuperior && sub2.IsZonaSuperior)
            {
                return sub1.idxY - 1 == sub2.idxY;
            }

            return false;
        }

        /// <summary>
        /// Builds the bounding box of the group.
        /// </summary>
        private Obstaculo CriarObstaculo(List<Subdivisao> grupoObstaculo) {
            // The box runs from the smallest X and Y to the largest right and bottom edge of its
            // cells, in the cells' pixel coordinates.
            int minX = grupoObstaculo.Min(x => x.X);
            int minY = grupoObstaculo.Min(s => s.Y);
            int maxX = grupoObstaculo.Max(s => s.X + s.Largura);
            int maxY = grupoObstaculo.Max(s => s.Y + s.Altura);

            // Calcular as dimensões do obstáculo
            int width = maxX - minX;
            int height = maxY - minY;

            // Calcular a distância média (profundidade)
            float distanciamedia_mm = (float)grupoObstaculo.Average(s => s.ProfundidadeMedia);

            // Escalar as dimensões
            float ratio = CalculatePixelToMMRatio(distanciamedia_mm);
            // Example: a 40 px wide group at 23.4375 mm per pixel is 937.5 mm wide.
            float physicalwidth_mm = width * ratio;
            // In the object below, Tipo is Ressalto only when Ressalto cells strictly outnumber
            // Rebaixo cells, so a tie (even 0–0) gives Rebaixo. Any upper cell makes it upper and
            // selects the upper tolerance, and any floor cell puts it on the trajectory, so one
            // obstacle can be both.
            float physicalheight_mm = height * ratio;
            

            // Criar o objeto Obstaculo
            return new Obstaculo {
                X = minX,
                Y = minY,
                Width = width,
                Height = height,
                DistanciaMedia_mm = distanciamedia_mm,
                Largura_mm = physicalwidth_mm,
                Altura_mm = physicalheight_mm,
                ObstaculoSuperior = grupoObstaculo.Any(x => x.IsZonaSuperior),
                Tolerancia = grupoObstaculo.Any(x => x.IsZonaSuperior) ? toleranciaDeteccaoSuperior : toleranciaDeteccaoTrajetoria,
                ObstaculoTrajetoria = grupoObstaculo.Any(x => !x.IsZonaSuperior),
                Tipo = grupoObstaculo.Count(x => x.Tipo == TipoObstaculo.Ressalto) > grupoObstaculo.Count(x => x.Tipo == TipoObstaculo.Rebaixo) ? TipoObstaculo.Ressalto : TipoObstaculo.Rebaixo,
            };
        }

        /// <summary>
        /// Flattens both zones into one list, upper cells first, each tagged with its zone and that
        /// zone's tolerance; a null model or a null zone adds no cells.
        /// </summary>
        public List<Subdivisao> ConverterSubdivisoes(OAKDLiteSubdivisoesModel modelo)
        {
            var subdivisoes = new List<Subdivisao>();
            if (modelo == null)
            {
                return subdivisoes;
            }
            if (modelo?.subdivisoes_cima?.celulas != null)
            {
                foreach (var celula in modelo.subdivisoes_cima.celulas)
                {
                    // Depths are rounded to whole units with Math.Round, which sends .5 to the
                    // even neighbour, so 1234.5 becomes 1234.
                    subdivisoes.Add(new Subdivisao
                    {
                        idxX = celula.coluna,
                        idxY = celula.linha,
                        X = celula.x,
                        Y = celula.y,
                        Largura = celula.largura,
                        Altura = celula.altura,
                        ProfundidadeMedia = (int)Math.Round(celula.profundidade_media),
                        ProfundidadeEsperada = (int)Math.Round(celula.profundidade_calibragem),
                        Tolerancia = toleranciaDeteccaoSuperior,
                        IsZonaSuperior = true
                    });
                }
            }

            if (modelo?.subdivisoes_chao?.celulas != null)
            {
                foreach (var celula in modelo.subdivisoes_chao.celulas)
                {
                    subdivisoes.Add(new Subdivisao
                    {
                        idxX = celula.coluna,
                        idxY = celula.linha,
                        X = celula.x,
                        Y = celula.y,
                        Largura = celula.largura,
                        Altura = celula.altura,
                        ProfundidadeMedia = (int)Math.Round(celula.profundidade_media),
                        ProfundidadeEsperada = (int)Math.Round(celula.profundidade_calibragem),
                        Tolerancia = toleranciaDeteccaoTrajetoria,
                        IsZonaSuperior = false
                    });
                }
            }

            return subdivisoes;
        }
    }
}
