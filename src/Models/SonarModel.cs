/*
 * Turns sonar sweep readings into a radar picture in a PictureBox and into a list of obstacles,
 * each with a suggested steering direction and angle. AtualizarSonar draws first and then calls
 * ProcessarDados. Processing recomputes the side distances, groups the readings of the Deteccoes
 * entry for PosicaoAtual by angle and distance, keeps the groups wider than the minimum as
 * SonarObstaculoDetectadoModel objects, and assigns each one a direction. Each obstacle derives
 * its width, the lateral shift it needs and its steering angles from its start angle, end angle
 * and mean distance, together with shared static vehicle, speed and GPS values. Reading
 * SonarModel.DirecaoDesvio also writes AnguloDesvio, so that angle is only current after the
 * direction has been read.
 */
using LanveVio.Models.Modules;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DrawingPoint = System.Drawing.Point;

namespace LanveVio.Models
{
    /// <summary>
    /// Holds the PictureBox being drawn and the state that drawing and processing share. Deteccoes
    /// must contain an entry whose Posicao equals PosicaoAtual and which has at least one reading,
    /// otherwise the First calls in DrawRadar and ProcessarDados throw.
    /// </summary>
    public class SonarModel
    {
        /// <summary>
        /// Static, so it is shared by every instance. Grouping tolerates an angle gap of three
        /// times this value (5 gives 15°), and the side distances use readings within this many
        /// degrees of 0 and of 180.
        /// </summary>
        public static int anguloAcrescentar { get; set; } = 5;
        /// <summary>
        /// Cap in degrees for the steering angles: left angles are limited to +60 and right angles
        /// to -60.
        /// </summary>
        public static int AnguloDesvioMaximo { get; set; } = 60;
        private PictureBox picSonar;

        /// <summary>
        /// One entry per sonar position. Only the entry matching PosicaoAtual is drawn and grouped,
        /// while CalcularDistanciasLaterais reads the entry with Posicao 1.
        /// </summary>
        public List<SonarRegistroModel> Deteccoes { get; set; } = new List<SonarRegistroModel>();
        /// <summary>
        /// Cleared and refilled by each ProcessarDados call. Drawing reads whatever the last call
        /// left here.
        /// </summary>
        public List<SonarObstaculoDetectadoModel> ObstaculosDetectados { get; set; } = new List<SonarObstaculoDetectadoModel>();

        /// <summary>
        /// Sets the radar scale in pixels per centimetre, and grouping drops any group that has a
        /// reading beyond it.
        /// </summary>
        public int maxDistanceCm { get; set; } = 200; // Alcance máximo em centímetros
        public int PosicaoAtual { get; set; } = 0;
        /// <summary>
        /// A group becomes an obstacle only when its computed width is strictly greater than this
        /// many centimetres.
        /// </summary>
        private int LarguraMinimaObstaculo { get; set; } = 10;
        /// <summary>
        /// Centimetres added to every required lateral shift before it is clamped at zero.
        /// </summary>
        public static double MargemSegurancaDesvio { get; set; } = 5;
        /// <summary>
        /// Set by CalcularDirecaoDesvio and used by DrawTrajectory to decide whether escape lines
        /// are drawn.
        /// </summary>
        public bool DesvioNecessario { get; set; } = false;

        /// <summary>
        /// The nearest obstacle by mean distance among those marked Frente or needing a positive
        /// shift. Obstacles marked Parado have a zero shift, so they are excluded. Returns null
        /// when no obstacle qualifies. The list is sorted again on every read.
        /// </summary>
        public SonarObstaculoDetectadoModel ObstaculoCritico
        {
            get
            {
                if (ObstaculosDetectados.Any())
                {
                    return ObstaculosDetectados
                         .OrderBy(x => x.DistanciaMedia)
                         .Where(x => x.DirecaoDesvio == Enums.Direcao.Frente || x.DeslocamentoNecessarioDesvio > 0)
                         .FirstOrDefault();

                }
                return null;
            }
        }


        /// <summary>
        /// Decides in a fixed order: no obstacles gives Frente, any Parado obstacle gives Parado, a
        /// single obstacle gives its own direction, and otherwise the side count decides. An
        /// obstacle spanning 90° counts on both sides. For example, two left-only obstacles plus
        /// one spanning obstacle give 3 left against 1 right, so the result is Direita. Every
        /// branch except the multi-obstacle one with no critical obstacle also sets AnguloDesvio.
        /// </summary>
        public Enums.Direcao DirecaoDesvio
        {
            get
            {
                if (!ObstaculosDetectados.Any())
                {
                    AnguloDesvio = 0;
                    return Enums.Direcao.Frente;
                }
                else if (ObstaculosDetectados.Any(x => x.DirecaoDesvio == Enums.Direcao.Parado))
                {
                    AnguloDesvio = 0;
                    return Enums.Direcao.Parado;
                }
                else if (ObstaculosDetectados.Count() == 1)
                {
                    // With a single obstacle, that obstacle is used directly: the Parado branch
                    // above has already been ruled out, so its direction is Frente, Esquerda or
                    // Direita, and the shift for those last two may be clamped to zero.
                    var unico = ObstaculosDetectados.First();
                    AnguloDesvio = unico.AnguloParaDesvio;
                    return unico.DirecaoDesvio;
                }
                else
                {
                    // With more obstacles on the left than on the right, steer right; on a tie,
                    // steer left. The angle is the critical obstacle's angle for that side.
                    if (ObstaculosDetectados.Count(x => x.Aesquerda) > ObstaculosDetectados.Count(x => x.Adireita))
                    {
                        // If no obstacle qualifies as critical, AnguloDesvio keeps the value from
                        // an earlier read.
                        if (ObstaculoCritico != null)
                        {
                            AnguloDesvio = ObstaculoCritico.AnguloParaDesvioDireita;

                        }
                        return Enums.Direcao.Direita;
                    }
                    else
                    {
                        if (ObstaculoCritico != null)
                        {
                            AnguloDesvio = ObstaculoCritico.AnguloParaDesvioEsquerda;

                        }
                        return Enums.Direcao.Esquerda;
                    }

                }
            }
        }
        /// <summary>
        /// Written only by the DirecaoDesvio getter. Left angles come out positive and right angles
        /// negative, and DrawTrajectory adds 90 to map 0 to straight ahead.
        /// </summary>
        public double AnguloDesvio { get; set; }
        /// <summary>
        /// Filled by CalcularDistanciasLaterais. Both values stay unchanged, starting at 0, unless
        /// both sides had readings.
        /// </summary>
        public double DistanciaEsquerda { get; set; }
        public double DistanciaDireita { get; set; }

        /// <summary>
        /// Recomputed on every DrawRadar call from the current PictureBox size.
        /// </summary>
        private int radarRadiusPixels = 0; // Raio do radar em pixels
        private double pixelsPerCm = 0; // Proporção de pixels por centímetro
        private int leiturasManter = 20; // Número de leituras anteriores para suavização
        /// <summary>
        /// Only stores the PictureBox. Nothing is drawn until AtualizarSonar runs.
        /// </summary>
        public SonarModel(PictureBox pictureSonar)
        {
            this.picSonar = pictureSonar;
        }


        /// <summary>
        /// Draws before processing, so the obstacle overlay, the side distances and the steering
        /// text show the results of the previous ProcessarDados call. The first call draws no
        /// obstacles.
        /// </summary>
        public void AtualizarSonar()
        {
            DrawRadar();
            ProcessarDados();
        }

        private void DrawRadar()
        {


            // Half of the smaller side, minus a 50 px margin that leaves room for the angle
            // labels. For a 400×300 box this gives 150 - 50 = 100 px, and with the default 200 cm
            // range pixelsPerCm is 0.5.
            radarRadiusPixels = (picSonar.Height < picSonar.Width ? picSonar.Height : picSonar.Width) / 2 - 50;

            pixelsPerCm = (double)radarRadiusPixels / maxDistanceCm;

            // Cria uma nova imagem para desenhar o radar
            Bitmap radarBitmap = new Bitmap(picSonar.Width, picSonar.Height);
            Graphics g = Graphics.FromImage(radarBitmap);
            g.Clear(Color.Black); // Fundo preto

            // Centro do radar
            int centerX = picSonar.Width / 2;
            int centerY = picSonar.Height / 2;

            // Desenha as linhas de referência do radar


            DrawGrid(g, centerX, centerY);


            DrawAngles(g, centerX, centerY);

            // Newest readings come first. This is a deferred query, so each detecPos.First() call
            // below enumerates and sorts it again.
            var detecPos = Deteccoes.First(x => x.Posicao == PosicaoAtual).Leituras.OrderByDescending(d => d.Momento);
            var leiturasRecentes = detecPos.ToList();
            int i = 0;
            // Desenha os dados do radar
            foreach (var reading in leiturasRecentes)
            {
                // The newest reading is drawn as a thick beam at full range to mark where the
                // sweep is now, and older readings are drawn at their measured distance. Using 180
                // - Angulo puts sonar 0 on the left, 90 straight up and 180 on the right, and y is
                // subtracted because screen y grows downward. For example, Angulo 30 at 100 px
                // gives 150°, x = -86 and y = 50, which lands up and to the left.
                double distance = (i == 0 ? (double)maxDistanceCm : reading.Distancia) * pixelsPerCm;
                int x = (int)(Math.Cos((180 - reading.Angulo) * Math.PI / 180) * distance);
                int y = (int)(Math.Sin((180 - reading.Angulo) * Math.PI / 180) * distance);
                g.DrawLine(i == 0 ? new Pen(Color.Red, 7) : Pens.Red, centerX, centerY, centerX + x, centerY - y);
                i++;
            }

            DrawObstacles(g, centerX, centerY);
            // The angle shown in the header text is mirrored to 180 - Angulo, matching the labels
            // from DrawAngles, so a sonar reading at 30 is shown as 150.
            DrawAdditionalInfo(g, 180 - detecPos.First().Angulo, detecPos.First().Distancia);
            DrawTrajectory(g, centerX, centerY);
            // Atualiza o PictureBox com a nova imagem
            picSonar.Image?.Dispose(); // Libera a imagem antiga
            picSonar.Image = radarBitmap;
        }

        private void DrawGrid(Graphics g, int centerX, int centerY)
        {
            int step = 50; // Passo das linhas concêntricas, em cm
            // Rings are 50 cm apart. At 0.5 px/cm the step is 25 px, giving rings at 25, 50, 75
            // and 100 px labelled 50, 100, 150 and 200 cm.
            int linesStep = (int)(step * pixelsPerCm);

            for (int radius = linesStep; radius <= radarRadiusPixels; radius += linesStep)
            {
                g.DrawEllipse(Pens.Gray, centerX - radius, centerY - radius, radius * 2, radius * 2);

                // Calcula a posição para o texto da linha de referência
                int textX = centerX + 5; // Um pouco à direita do centro do radar
                int textY = centerY + radius - 10; // Um pouco acima da linha de referência

                // Escreve a distância (em cm) na linha de referência
                string label = (radius / pixelsPerCm).ToString("0") + " cm";
                g.DrawString(label, new Font("Arial", 8), Brushes.White, textX, textY);
            }

            // Desenha linhas a cada 30 graus
            for (int angle = 0; angle < 360; angle += 30)
            {
                // These spokes use standard math orientation with y flipped, covering the full
                // circle in 12 steps.
                double rad = angle * Math.PI / 180;
                int x = (int)(Math.Cos(rad) * radarRadiusPixels);
                int y = (int)(Math.Sin(rad) * radarRadiusPixels);
                g.DrawLine(Pens.Gray, centerX, centerY, centerX + x, centerY - y);
            }

            // Desenha a circunferência principal do radar (distância máxima)
            g.DrawEllipse(Pens.Green, centerX - radarRadiusPixels, centerY - radarRadiusPixels, radarRadiusPixels * 2, radarRadiusPixels * 2);
        }
        private void DrawAngles(Graphics g, int centerX, int centerY)
        {
            int anglePos = radarRadiusPixels + 10; // Distância para posicionar os ângulos ao redor da circunferência
            using (Font font = new Font("Arial", 8))
            {
                // Desenha os ângulos ao redor da circunferência a cada 30 graus
                for (int angle = 0; angle <= 180; angle += 30)
                {
                    // Here y is added rather than subtracted, so 360 - angle puts label 0 on the
                    // right, 90 at the top and 180 on the left. The labels follow the mirrored 180
                    // - Angulo scale shown in the header, not the raw sonar angle.
                    double angleRad = (360 - angle) * Math.PI / 180; // Calcula o ângulo em radianos e o ajusta para o eixo rotacionado 90°

                    int x = (int)(Math.Cos(angleRad) * anglePos) + centerX;
                    int y = (int)(Math.Sin(angleRad) * anglePos) + centerY;

                    string angleLabel = angle.ToString();
                    SizeF textSize = g.MeasureString(angleLabel, font);

                    // Ajusta a posição do texto para centralizar corretamente nos pontos ao redor da circunferência
                    g.DrawString(angleLabel, font, Brushes.White, x - textSize.Width / 2, y - textSize.Height / 2);
                }
            }
        }

        /// <summary>
        /// Outlines each obstacle by joining the readings from its start angle to its end angle.
        /// Two closing points are pushed outward along the end and start rays by the obstacle's
        /// width, and the resulting band is filled yellow. An obstacle whose edge angles have no
        /// matching reading in the current position's data is skipped.
        /// </summary>
        private void DrawObstacles(Graphics g, int centerX, int centerY)
        {

            // Desenha os obstáculos detectados
            foreach (var obstaculo in ObstaculosDetectados)
            {
                double anguloInicialRad = (180 - obstaculo.AnguloInicial) * Math.PI / 180;
                double anguloFinalRad = (180 - obstaculo.AnguloFinal) * Math.PI / 180;
                double larguraPixels = obstaculo.Largura * pixelsPerCm; // Converte a largura para pixels

                // Obtém os dados do radar (leituras completas)
                int posicao = PosicaoAtual;
                // The readings are queried again and sorted by ascending angle for each obstacle,
                // so the index range below runs from the start edge to the end edge.
                var detecPos = Deteccoes.First(x => x.Posicao == posicao).Leituras.OrderBy(x => x.Angulo).ToList();

                // Encontra os pontos do arco para o obstáculo
                SonarLeituraModel inicioObs = detecPos.FirstOrDefault(x => x.Angulo == obstaculo.AnguloInicial);
                SonarLeituraModel FimObs = detecPos.FirstOrDefault(x => x.Angulo == obstaculo.AnguloFinal);

                if (inicioObs == null || FimObs == null)
                    continue; // Pula se não encontrar pontos do obstáculo nos dados

                int inicioPosicao = detecPos.IndexOf(inicioObs);
                int fimPosicao = detecPos.IndexOf(FimObs);

                // Lista de pontos para o polígono do obstáculo
                List<DrawingPoint> pontosObstaculo = new List<DrawingPoint>();

                // Grouping sorts by angle, so AnguloInicial is not greater than AnguloFinal and
                // the start index is at or before the end index. With duplicate angles,
                // FirstOrDefault takes the first match.
                for (int i = inicioPosicao; i <= fimPosicao; i++)
                {
                    double rad = (180 - detecPos[i].Angulo) * Math.PI / 180;
                    DrawingPoint novoPonto = new DrawingPoint(centerX + (int)(Math.Cos(rad) * (detecPos[i].Distancia * pixelsPerCm)), centerY - (int)(Math.Sin(rad) * (detecPos[i].Distancia * pixelsPerCm))
                        );
                    pontosObstaculo.Add(novoPonto);
                }

                // Adiciona pontos para fechar o polígono
                pontosObstaculo.Add(new DrawingPoint(
                    pontosObstaculo[pontosObstaculo.Count - 1].X + (int)(Math.Cos(anguloFinalRad) * larguraPixels),
                    pontosObstaculo[pontosObstaculo.Count - 1].Y - (int)(Math.Sin(anguloFinalRad) * larguraPixels)));
                // The second closing point offsets the first arc point outward along the start
                // ray, so the polygon closes back to its origin with a depth equal to the width.
                pontosObstaculo.Add(new DrawingPoint(
                    pontosObstaculo[0].X + (int)(Math.Cos(anguloInicialRad) * larguraPixels),
                    pontosObstaculo[0].Y - (int)(Math.Sin(anguloInicialRad) * larguraPixels)));

                // Desenha o polígono do obstáculo
                g.FillPolygon(Brushes.Yellow, pontosObstaculo.ToArray());
            }
        }



        /// <summary>
        /// Writes the position, angle and distance at the top left, the side distances at the
        /// bottom right, and a five-line block for the critical obstacle starting 100 px above the
        /// bottom, spaced 20 px apart. "Ob" marks the obstacle's own value and "Tj" the model-wide
        /// value.
        /// </summary>
        private void DrawAdditionalInfo(Graphics g, double angulo, double distancia)
        {
            // Exibe a posição, o ângulo e a distância da detecção sob o radar
            string detectionInfo = $"Posição: {PosicaoAtual}, Ângulo: {angulo}°, Distância: {distancia} cm";
            int textPositionX = 10;
            int textPositionY = 10;
            g.DrawString(detectionInfo, new Font("Arial", 10), Brushes.White, textPositionX, textPositionY);

            string esq_Dir = $"DE: {DistanciaEsquerda.ToString("0.0")} cm, DD: {DistanciaDireita.ToString("0.0")} cm";
            g.DrawString(esq_Dir, new Font("Arial", 7), Brushes.White, picSonar.Width - 180, picSonar.Height - 20);

            // Exibe informações adicionais sobre o obstáculo crítico
            if (ObstaculosDetectados.Any())
            {

                var obstaculoCritico = ObstaculoCritico;
                if ( obstaculoCritico!= null)
                {
                    string anguloDesvioInfo = $"Ângulo de Desvio: Ob {obstaculoCritico.AnguloParaDesvio.ToString("0.00")} Tj {AnguloDesvio.ToString("0.00")}°";
                    string distanciaObstaculoInfo = $"Distância até Obstáculo: {obstaculoCritico.DistanciaMedia.ToString("0.00")} cm";
                    string larguraObstaculoInfo = $"Largura do Obstáculo: {obstaculoCritico.Largura.ToString("0.00")} cm";
                    string tempoColisaoInfo = $"Tempo até Colisão: {obstaculoCritico.TempoAteColisao.ToString("0.00")} s";
                    string direcaoDesviInfo = $"Direção para Desvio: Ob {obstaculoCritico.DirecaoDesvio.ToString()} Tj {DirecaoDesvio.ToString()}";


                    int textPos = 10;
                    int positionY = picSonar.Height - 100;
                    g.DrawString(anguloDesvioInfo, new Font("Arial", 10), Brushes.White, textPos, positionY);
                    g.DrawString(distanciaObstaculoInfo, new Font("Arial", 10), Brushes.White, textPos, positionY + 20);
                    g.DrawString(larguraObstaculoInfo, new Font("Arial", 10), Brushes.White, textPos, positionY + 40);
                    g.DrawString(tempoColisaoInfo, new Font("Arial", 10), Brushes.White, textPos, positionY + 60);
                    g.DrawString(direcaoDesviInfo, new Font("Arial", 10), Brushes.White, textPos, positionY + 80);
                }
            }
        }
        /// <summary>
        /// Draws a blue dashed line for AnguloDesvio and a cyan one for the critical obstacle's own
        /// angle, each as long as the radar radius. Adding 90 turns angle 0 straight up. For
        /// example, an angle of 30 becomes 120°, which points up and to the left, while negative
        /// right-side angles lean to the right.
        /// </summary>
        private void DrawTrajectory(Graphics g, int centerX, int centerY)
        {
            if (DesvioNecessario)
            {


                // Desenha o caminho de fuga
                double anguloDesvioRad = (AnguloDesvio + 90) * Math.PI / 180;
                double lineLength = maxDistanceCm * pixelsPerCm;
                int dx2 = (int)(Math.Cos(anguloDesvioRad) * lineLength);
                int dy2 = (int)(Math.Sin(anguloDesvioRad) * lineLength);
                Pen pen = new Pen(Color.Blue, 3) { DashPattern = new float[] { 4, 2 } };
                g.DrawLine(pen, centerX, centerY, centerX + dx2, centerY - dy2);
                // Desenha o caminho de fuga do obstáculo crítico
                double anguloDesvioRad2 = (ObstaculoCritico.AnguloParaDesvio + 90) * Math.PI / 180;
                int dx22 = (int)(Math.Cos(anguloDesvioRad2) * lineLength);
                int dy22 = (int)(Math.Sin(anguloDesvioRad2) * lineLength);
                Pen pen2 = new Pen(Color.Cyan, 3) { DashPattern = new float[] { 4, 2 } };
                g.DrawLine(pen2, centerX, centerY, centerX + dx22, centerY - dy22);
            }
        }

        /// <summary>
        /// Side distances are computed first because CalcularDirecaoDesvio compares against them.
        /// The flag and the list are reset before regrouping, so obstacles from a previous run do
        /// not carry over.
        /// </summary>
        public void ProcessarDados()
        {
            CalcularDistanciasLaterais();
            DesvioNecessario = false;
            ObstaculosDetectados.Clear();
            // Agrupa leituras próximas para identificar obstáculos
            var grupos = AgruparLeiturasPorProximidade(Deteccoes.First(x => x.Posicao == PosicaoAtual).Leituras);
            foreach (var grupo in grupos)
            {

                var ordenado = grupo.OrderBy(x => x.Angulo).ToList();
                SonarLeituraModel grupoinicial = ordenado.First();
                SonarLeituraModel grupofinal = ordenado.Last();
                double distanciaMedia = ordenado.Average(x => x.Distancia);
                
                var obstaculo = new SonarObstaculoDetectadoModel(grupoinicial.Angulo, grupofinal.Angulo, distanciaMedia);
                // The width depends only on the edge angles and the mean distance, so a group
                // whose edges lie at exactly 90° gets width 0 and is dropped.
                if (obstaculo.Largura > LarguraMinimaObstaculo)
                {
                    ObstaculosDetectados.Add(obstaculo);
                }
            }

            CalcularDirecaoDesvio();

        }

        /// <summary>
        /// Walks the readings in ascending angle order. Each reading joins the current group while
        /// its angle is within 3×anguloAcrescentar and its distance within 20 cm of the group's
        /// last member, so a group can drift gradually. For example, angles 10, 15 and 20 at 100,
        /// 110 and 135 cm: 15 joins the group, and 20 starts a new one because it is 25 cm from
        /// 110. An empty input returns an empty list.
        /// </summary>
        public List<List<SonarLeituraModel>> AgruparLeiturasPorProximidade(List<SonarLeituraModel> leituras)
        {
            int proximidadeAngular = anguloAcrescentar * 3;
            List<List<SonarLeituraModel>> grupos = new List<List<SonarLeituraModel>>();
            List<SonarLeituraModel> grupoAtual = new List<SonarLeituraModel>();

            var leiturasOrdenadas = leituras.OrderBy(l => l.Angulo).ToList();
            foreach (var leitura in leiturasOrdenadas)
            {
                if (grupoAtual.Count == 0)
                {
                    grupoAtual.Add(leitura);
                    continue;
                }

                var anterior = grupoAtual.Last();

                if (Math.Abs(leitura.Angulo - anterior.Angulo) <= proximidadeAngular &&
                    Math.Abs(leitura.Distancia - anterior.Distancia) <= 20
                    )
                {
                    grupoAtual.Add(leitura);
                }
                else
                {
                    // Copied because grupoAtual is cleared and reused. The final group is added
                    // without a copy because nothing reuses it afterward.
                    grupos.Add(new List<SonarLeituraModel>(grupoAtual));
                    grupoAtual.Clear();
                    grupoAtual.Add(leitura);
                }
            }

            if (grupoAtual.Count > 0)
            {
                grupos.Add(grupoAtual);
            }

            // A group with even one reading beyond maxDistanceCm is dropped as a whole.
            return grupos.Where(x => x.All(y => y.Distancia <= maxDistanceCm)).ToList();
        }
        /// <summary>
        /// Uses the Posicao 1 entry whatever PosicaoAtual is. Readings from 0 to anguloAcrescentar
        /// give the left distance and readings from 180 - anguloAcrescentar to 180 give the right.
        /// Both averages are updated only when both sides have readings.
        /// </summary>
        private void CalcularDistanciasLaterais()
        {


            var leituras = Deteccoes
                .Where(d => d.Posicao == 1)
                .SelectMany(d => d.Leituras.Where(l => l.Angulo <= anguloAcrescentar))
                .ToList();


            var leiturasDireita = Deteccoes
                .Where(d => d.Posicao == 1)
                .SelectMany(d => d.Leituras.Where(l => l.Angulo >= 180 - anguloAcrescentar))
                .ToList();


            if (leiturasDireita.Any() && leituras.Any())
            {
                DistanciaDireita = leiturasDireita.Any() ? leiturasDireita.Average(l => l.Distancia) : 0;
                DistanciaEsquerda = leituras.Any() ? leituras.Average(l => l.Distancia) : 0;
            }



        }

        /// <summary>
        /// For each obstacle, compares the room left on each side after its required shift. Below
        /// the sSNR sensor's first minimum the obstacle is marked Parado; when the sensor exists
        /// but has no values the threshold is 0. Otherwise right wins if its room is larger and
        /// positive, then left if positive, and otherwise Parado; ties go to the left. Example:
        /// right 80 - 50 = 30 and left 60 - 40 = 20 gives Direita.
        /// </summary>
        public void CalcularDirecaoDesvio()
        {
            foreach (var obstaculo in ObstaculosDetectados)
            {
                double DeslocamentoDireita = DistanciaDireita - obstaculo.DeslocamentoNecessarioDireita;
                double DeslocamentoEsquerda = DistanciaEsquerda - obstaculo.DeslocamentoNecessarioEsquerda;

                var sensorSNR = Variaveis.OperacaoEmAndamento.DispSen.Dados.Sensores.FirstOrDefault(x => x.Componente == Enums.S_Code.sSNR);
                if (sensorSNR != null && obstaculo.DistanciaMedia < (sensorSNR.ValoresLeituras.FirstOrDefault()?.minimo ?? 0))
                {
                    obstaculo.DirecaoDesvio = Enums.Direcao.Parado;
                }
                else if (DeslocamentoDireita > DeslocamentoEsquerda && DeslocamentoDireita > 0)
                {
                    obstaculo.DirecaoDesvio = Enums.Direcao.Direita;
                }
                else if(DeslocamentoEsquerda > 0)
                {
                    obstaculo.DirecaoDesvio = Enums.Direcao.Esquerda;
                }
                else
                {
                    obstaculo.DirecaoDesvio = Enums.Direcao.Parado;
                }
            }

            // Only directions Direita and Esquerda give a nonzero shift, so obstacles marked
            // Parado do not set this flag.
            DesvioNecessario = ObstaculosDetectados.Any(obstaculo => obstaculo.DeslocamentoNecessarioDesvio > 0);
        }

    }


    /// <summary>
    /// One sonar position's list of readings, selected by Posicao.
    /// </summary>
    public class SonarRegistroModel
    {
        public int Posicao { get; set; }
        public List<SonarLeituraModel> Leituras { get; set; }
    }



    /// <summary>
    /// One reading in degrees and centimetres. The constructor stamps the local time, which
    /// DrawRadar sorts by to find the newest reading.
    /// </summary>
    public class SonarLeituraModel
    {
        public int Angulo { get; set; }
        public int Distancia { get; set; }
        public DateTime Momento { get; set; } // Momento da leitura

        public SonarLeituraModel(int angle, int distance)
        {
            this.Angulo = angle;
            this.Distancia = distance;
            Momento = DateTime.Now;
        }
    }

    /// <summary>
    /// An obstacle described by two edge angles in sonar degrees, where 90 is straight ahead, and a
    /// mean distance in centimetres. Every other value is computed on each read from these three
    /// values and from shared static state.
    /// </summary>
    public class SonarObstaculoDetectadoModel
    {
        public double AnguloInicial { get; set; }
        public double AnguloFinal { get; set; }

        /// <summary>
        /// An obstacle on one side only gets the difference of its edges' lateral offsets, and one
        /// spanning both sides gets their sum. For 60° to 80° at 100 cm this gives |50 - 17.4| =
        /// 32.6. For 80° to 100° it gives 17.4 + 17.4 = 34.7. On neither side, the width is 0.
        /// </summary>
        public double Largura
        {
            get
            {
                double Largura = 0;

                if (Aesquerda && !Adireita || !Aesquerda && Adireita)
                {
                    Largura = DistanciaInicial - DistanciaFinal;
                }
                else if (Aesquerda && Adireita)
                {
                    Largura = DistanciaInicial + DistanciaFinal;
                }

                if (Largura < 0)
                    Largura *= -1;

                return Largura;
            }
        }
        public double DistanciaMedia { get; set; }



        /// <summary>
        /// Lateral offset of the start edge from the centre line: |cos(angle)| × mean distance. It
        /// uses the mean distance, not the edge reading, so an edge at 90° gives 0.
        /// </summary>
        public double DistanciaInicial
        {
            get
            {
                double distanciaIn = 0;

                double ayngle = (AnguloInicial - 0);
                double angle = ayngle * Math.PI / 180;//note that Math.Cos() expects radians

                distanciaIn = (Math.Cos(angle) * DistanciaMedia);

                if (distanciaIn < 0)
                    distanciaIn *= -1;

                return distanciaIn;
            }

        }
        /// <summary>
        /// Same calculation as DistanciaInicial, applied to the end edge.
        /// </summary>
        public double DistanciaFinal
        {
            get
            {
                double distanciaFin = 0;

                double ayngle = (AnguloFinal - 0);
                double angle = ayngle * Math.PI / 180;//note that Math.Cos() expects radians

                distanciaFin = (Math.Cos(angle) * DistanciaMedia);

                if (distanciaFin < 0)
                    distanciaFin *= -1;
                return distanciaFin;
            }
        }
        /// <summary>
        /// The mean distance is turned from centimetres into metres and divided by the value
        /// ConverteKmhParaMs returns for the average speed.
        /// </summary>
        public double TempoAteColisao
        {
            get
            {
                return DistanciaMedia / 100 / FuncoesMatematicas.ConverteKmhParaMs(Variaveis.OperacaoEmAndamento.Sensoriamento.Movimentacao.VelocidadeMedia);
            }
        }

        /// <summary>
        /// The shift for the chosen direction. Frente, Parado and any other value give 0.
        /// </summary>
        public double DeslocamentoNecessarioDesvio
        {
            get
            {
                if(DirecaoDesvio == Enums.Direcao.Direita)
                {
                    return DeslocamentoNecessarioDireita;
                }else if (DirecaoDesvio == Enums.Direcao.Esquerda)
                {
                    return DeslocamentoNecessarioEsquerda;
                }
                else
                {
                    return 0;
                }
            }

        }

        /// <summary>
        /// Adds the vehicle width on the obstacle's side to the end edge's offset, or subtracts
        /// that offset for a right-only obstacle, then adds the margin and clamps at zero. For
        /// example, if LarguraDireita were 40 and DistanciaFinal 50, the result is 40 - 50 + 5 =
        /// -5, clamped to 0. An obstacle on neither side gives 0.
        /// </summary>
        public double DeslocamentoNecessarioEsquerda
        {
            get
            {
                if (Adireita && !Aesquerda)
                {
                    double des = (VariaveisEquipamento.LarguraDireita - DistanciaFinal) + SonarModel.MargemSegurancaDesvio;
                    if (des < 0)
                        des = 0;
                    return des;
                }
                else if (Aesquerda && !Adireita)
                {
                    double des = VariaveisEquipamento.LarguraEsquerda + DistanciaFinal + SonarModel.MargemSegurancaDesvio;
                    if (des < 0)
                        des = 0;
                    return des;
                }
                else if (Adireita && Aesquerda)
                {
                    double des = ((VariaveisEquipamento.LarguraEsquerda + VariaveisEquipamento.LarguraDireita) / 2) + DistanciaFinal + SonarModel.MargemSegurancaDesvio;
                    if (des < 0)
                        des = 0;
                    return des;
                }
                return 0;
            }
        }

        /// <summary>
        /// Mirrors DeslocamentoNecessarioEsquerda using the start edge's offset. Here the
        /// right-only case adds the offset and the left-only case subtracts it.
        /// </summary>
        public double DeslocamentoNecessarioDireita
        {
            get
            {

                if (Adireita && !Aesquerda)
                {
                    double des = VariaveisEquipamento.LarguraDireita + DistanciaInicial + SonarModel.MargemSegurancaDesvio;
                    if (des < 0)
                        des = 0;
                    return des;
                }
                else if (Aesquerda && !Adireita)
                {
                    double des = (VariaveisEquipamento.LarguraEsquerda - DistanciaInicial) + SonarModel.MargemSegurancaDesvio;
                    if (des < 0)
                        des = 0;
                    return des;
                }
                else if (Adireita && Aesquerda)
                {
                    double des = ((VariaveisEquipamento.LarguraEsquerda + VariaveisEquipamento.LarguraDireita) / 2) + DistanciaInicial + SonarModel.MargemSegurancaDesvio;
                    if (des < 0)
                        des = 0;
                    return des;
                }
                return 0;
            }
        }

        /// <summary>
        /// Frente and Parado give 0. Math.Min only caps from above; negative right-side angles are
        /// already capped by AnguloParaDesvioDireita.
        /// </summary>
        public double AnguloParaDesvio
        {
            get
            {
                double angulo = 0;

                if (DirecaoDesvio == Enums.Direcao.Esquerda)
                {
                    angulo = AnguloParaDesvioEsquerda;
                }
                else if (DirecaoDesvio == Enums.Direcao.Direita)
                {
                    angulo = AnguloParaDesvioDireita;
                }
                return Math.Min(angulo, SonarModel.AnguloDesvioMaximo);

            }

        }

        /// <summary>
        /// 90 - atan(distance/shift) equals atan(shift/distance) in degrees. With a distance of 100
        /// and a shift of 50, atan(2) = 63.4° and the result is 26.6°. A zero shift makes the
        /// division +Infinity, atan returns 90° and the result is 0.
        /// </summary>
        public double AnguloParaDesvioEsquerda
        {
            get
            {
                var op = Math.Atan(DistanciaMedia / DeslocamentoNecessarioEsquerda);
                double angulo = (op * 180 / Math.PI);
                angulo = 90 - angulo;
                return Math.Min(angulo, SonarModel.AnguloDesvioMaximo);
            }

        }

        /// <summary>
        /// With the same numbers this gives 63.4 - 90 = -26.6°, so right-side angles come out
        /// negative and are capped at -AnguloDesvioMaximo.
        /// </summary>
        public double AnguloParaDesvioDireita
        {
            get
            {
                // As on the left side, a zero shift gives atan(+Infinity) = 90° and an angle of 0.
                var op = Math.Atan(DistanciaMedia / DeslocamentoNecessarioDireita);
                var angulo = (op * 180 / Math.PI);
                angulo = angulo - 90;
                return Math.Max(angulo, -SonarModel.AnguloDesvioMaximo);
            }

        }

        /// <summary>
        /// Assigned by SonarModel.CalcularDirecaoDesvio. Until then it holds the enum's default
        /// value.
        /// </summary>
        public Enums.Direcao DirecaoDesvio { get; set; }

        public bool Adireita
        {
            get
            {
                // With sonar angles from 0 to 180, this is true once the end angle passes 90,
                // because the start angle stays below 270.
                return AnguloFinal > 90 && AnguloInicial < 270;
            }
        }

        public bool Aesquerda
        {
            get
            {
                // Within 0 to 180 this is true when the start angle is below 90. A group from 60
                // to 120 is on both sides.
                return AnguloInicial < 90 || AnguloFinal > 270;
            }
        }
        public GPSModel Coordenadas
        {
            get
            {
                // Bearing of the obstacle from north: sonar angle 90 is straight ahead (0 left,
                // 180 right), so 90 is taken off the mean angle before adding the heading.
                double direcao = Variaveis.OperacaoEmAndamento.Sensoriamento.Gps.AnguloCarroDefinido + (AnguloInicial + AnguloFinal) / 2 - 90;

                // Converte o ângulo para radianos
                double radianos = direcao * Math.PI / 180;

                // Calcula o deslocamento em latitude e longitude
                double deslocamentoLat = DistanciaMedia / 100 * Math.Cos(radianos) / 111111; // 111111 é aproximadamente a distância em metros de um grau de latitude
                // At 60° latitude the cosine is 0.5, so the same eastward distance spans twice as
                // many degrees of longitude as at the equator.
                double deslocamentoLong = DistanciaMedia / 100 * Math.Sin(radianos) / (111111 * Math.Cos(Variaveis.OperacaoEmAndamento.Sensoriamento.Gps.Latitude * Math.PI / 180)); // Ajuste pela latitude

                // Retorna o novo ponto como coordenadas
                return new GPSModel()
                {
                    Latitude = Variaveis.OperacaoEmAndamento.Sensoriamento.Gps.Latitude + deslocamentoLat,
                    Longitude = Variaveis.OperacaoEmAndamento.Sensoriamento.Gps.Longitude + deslocamentoLong
                };
            }
        }

        /// <summary>
        /// Only stores the values. ProcessarDados passes the group's first and last angles and its
        /// mean distance.
        /// </summary>
        public SonarObstaculoDetectadoModel(double anguloInicial, double anguloFinal, double distanciaMedia)
        {
            this.AnguloInicial = anguloInicial;
            this.AnguloFinal = anguloFinal;
            this.DistanciaMedia = distanciaMedia;
        }


    }

}
