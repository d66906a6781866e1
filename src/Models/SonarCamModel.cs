/*
 * Turns depth-camera blocks into obstacles and then into one steering decision per frame.
 * DetectarObstaculos has SonarService convert the camera model into Subdivisao blocks and group
 * them into Obstaculo objects. AtualizarDadosObstaculos then derives the frame summary: the
 * critical obstacle, whether any obstacle needs avoidance, one deflection angle and direction, and
 * the free lateral space on each side. Each Obstaculo computes its own derived values in
 * AtualizarDados, which must keep its fixed order because each step reads results of earlier ones.
 * Subdivisao judges a single block by comparing measured depth with expected depth under a
 * tolerance.
 */
using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using static LanveVio.Models.Enums;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;

namespace LanveVio.Models
{
    public class SonarCamModel
    {
        /// <summary>
        /// Static tolerances handed to every SonarService built by the constructor, so changing
        /// them affects only models created afterwards.
        /// </summary>
        private static int toleranciaDeteccaoSuperior = 200;
        private static int toleranciaDeteccaoTrajetoria = 100;

        /// <summary>
        /// Added at the end of both displacement formulas in Obstaculo, after the width and
        /// percentage product, so it always widens the required sideways shift.
        /// </summary>
        public static double MargemSegurancaDesvio = 5;
        /// <summary>
        /// Caps the left angle at minus this value and the right angle at plus this value.
        /// </summary>
        public static int AnguloDesvioMaximo = 60;

        public SonarService service = null;


        /// <summary>
        /// Public and passed by value to SonarService at construction, so changing it later does
        /// not reach the service already built.
        /// </summary>
        public double minDepth = 25;
        private double maxDepth = 10000;
        private float focalLength = 440; // Distância focal em pixels (ajuste conforme calibração)
        private float sensorWidthMM = 5.76f; // Largura do sensor em milímetros (ajuste conforme câmera)
        public int depthFrameWidth = 640; // Largura do frame de profundidade (ajuste conforme câmera)
        /// <summary>
        /// Depth at which the fallback free width is measured when no obstacle limits one side.
        /// </summary>
        private float distProjetarTrajetoriaMm = 2000;

        public List<Subdivisao> Subdivisoes { get; set; } = new List<Subdivisao>();
        public List<Obstaculo> Obstaculos { get; set; } = new List<Obstaculo>();

        public double AnguloRuaCamera { get; set; } = 0;

        /// <summary>
        /// Field initializers run before this body, so the service always receives the default
        /// values of these fields.
        /// </summary>
        public SonarCamModel()
        {
            service = new SonarService(minDepth, focalLength, sensorWidthMM, depthFrameWidth, toleranciaDeteccaoSuperior, toleranciaDeteccaoTrajetoria);

        }

        public DateTime Momento { get; set; }

        public bool Iniciado { get; set; }
        private void AtualizarIniciado()
        {


        }

        public int X_Max { get; set; }//Largura da camara

        public int Y_Max { get; set; }//Altura da camara

        private void AtualizarLarguraAltura(int x_max, int y_max)
        {
            X_Max = x_max;
            Y_Max = y_max;
        }

        public Obstaculo ObstaculoCritico { get; set; }
        /// <summary>
        /// The sort puts obstacles needing avoidance first, then the nearest. Example: two
        /// obstacles needing avoidance at 800 mm and 1200 mm give the 800 mm one; an empty list
        /// gives null.
        /// </summary>
        private void AtualizarObstaculoCritico()
        {
            var objOrdenado = Obstaculos
            .OrderByDescending(o => o.DesvioNecessario)       // prioridade: quem precisa de desvio primeiro
            .ThenBy(o => o.DistanciaMedia_mm)                // mais perto vem antes
            .ThenByDescending(o => o.Largura_mm)             // maior largura mais relevante
            .ThenByDescending(o => o.Altura_mm)              // maior altura mais relevante
            .ThenByDescending(o => Math.Abs(o.AnguloParaDesvio)).FirstOrDefault(); // maior ângulo de desvio

            ObstaculoCritico = objOrdenado;
        }

        public bool DesvioNecessario { get; set; }
        private void AtualizarDesvioNecessario()
        {
            DesvioNecessario = Obstaculos.Any(x => x.DesvioNecessario);
        }

        public double AnguloDesvio { get; set; }
        public Direcao DirecaoDesvio { get; set; }
        /// <summary>
        /// Cascade from the simplest case to the general one. With no obstacle needing avoidance
        /// the result is Frente. If any obstacle wants Parado, the result is Parado. With one
        /// obstacle, its values are used directly. With several, the service simulates them and the
        /// first result wins.
        /// </summary>
        private void AtualizarAnguloDirecaoDesvio()
        {
            var obsAvaliar = Obstaculos.Where(x => x.DesvioNecessario).ToList();

            if (!obsAvaliar.Any())
            {
                AnguloDesvio = 0;
                DirecaoDesvio = Direcao.Frente;
                return;
            }

            if (obsAvaliar.Any(x => x.DirecaoDesvio == Direcao.Parado))
            {
                AnguloDesvio = 0;
                DirecaoDesvio = Direcao.Parado;
                return;
            }

            // Relies on AtualizarObstaculoCritico having run first. The sort puts DesvioNecessario
            // true ahead, so with exactly one such obstacle it is the critical one.
            if (obsAvaliar.Count() == 1)
            {
                AnguloDesvio = ObstaculoCritico.AnguloParaDesvio;
                DirecaoDesvio = ObstaculoCritico.DirecaoDesvio;
                return;
            }

            // 1. Preparar uma lista clonada (Simulação imutável)
            // Você não quer que o service altere seus objetos reais na UI.
            var listaBackup = obsAvaliar.Select(o => o.Clone()).ToList();

            // 2. Definir distância limite e risco aceitável
            float LimiteRiscoAceitavel = 0.1f;

            // The simulation works on clones, so the obstacles held in Obstaculos keep their own
            // computed values.
            var resultados = service.RealizarSimulacaoGranular(listaBackup, 10, LimiteRiscoAceitavel);

            // A single result going straight ahead or above the accepted risk is enough to stop
            // the whole decision.
            if (resultados.Any(x => x.DirecaoDesvio == Direcao.Frente || x.RiscoTotal > LimiteRiscoAceitavel))
            {
                // 3. Nenhum desvio é seguro
                AnguloDesvio = 0;
                DirecaoDesvio = Direcao.Parado;
                return;
            }

            // 4. Resolver o conflito (Left vs Right)
            // Pegamos o primeiro como o que o service julgou ótimo

            var ItemOtim = resultados.First();

            // Only the first simulation result is used; any later results are ignored.
            AnguloDesvio = ItemOtim.AnguloDesvio;
            DirecaoDesvio = ItemOtim.DirecaoDesvio;

        }

        public float EspacoLivreEsquerda { get; set; }
        private void AtualizarEspacoLivreEsquerda()
        {
            // Fallback width is half the frame in pixels times the mm-per-pixel ratio at
            // distProjetarTrajetoriaMm. With 640 columns that is 320 times the ratio at 2000 mm.
            float distLat = (depthFrameWidth / 2f);
            float pixelRatio = SonarService.CalculatePixelToMMRatio(distProjetarTrajetoriaMm);
            float maxAvaliationPixelX = distLat * pixelRatio;

            // The left space is the smallest DistanciaLivreEsquerda among obstacles whose chosen
            // deflection is Direita. DirecaoDesvio is only set to a side when DesvioNecessario is
            // true, so this set holds only obstacles needing avoidance.
            var obsParaEsquerda = Obstaculos
                .Where(o => o.DirecaoDesvio == Direcao.Direita).ToList();

            EspacoLivreEsquerda = obsParaEsquerda.Any() ? obsParaEsquerda.Min(x => x.DistanciaLivreEsquerda) : maxAvaliationPixelX;
        }

        public float EspacoLivreDireita { get; set; }
        private void AtualizarEspacoLivreDireita()
        {
            float distLat = (depthFrameWidth / 2f);
            float pixelRatio = SonarService.CalculatePixelToMMRatio(distProjetarTrajetoriaMm);
            float maxAvaliationPixelDireita = distLat * pixelRatio;

            // Mirror of the left case: the smallest DistanciaLivreDireita among obstacles
            // deflecting to Esquerda, else the fallback width.
            var obsParaDireita = Obstaculos
                .Where(o => o.DirecaoDesvio == Direcao.Esquerda).ToList();
            EspacoLivreDireita = obsParaDireita.Any() ? obsParaDireita.Min(x => x.DistanciaLivreDireita) : maxAvaliationPixelDireita;
        }

        /// <summary>
        /// The order matters, because AtualizarAnguloDirecaoDesvio reads ObstaculoCritico. With no
        /// obstacles, both free spaces are set to 0 rather than to the fallback width used when
        /// obstacles exist but none limits that side.
        /// </summary>
        private void AtualizarDadosObstaculos(int x_max, int y_max)
        {
            AtualizarIniciado();

            AtualizarLarguraAltura(x_max, y_max);

            if (Obstaculos == null || !Obstaculos.Any())
            {
                ObstaculoCritico = null;
                DesvioNecessario = false;
                DirecaoDesvio = Direcao.Frente;
                AnguloDesvio = 0;

                EspacoLivreDireita = 0;
                EspacoLivreEsquerda = 0;

                return;
            }

            AtualizarObstaculoCritico();
            AtualizarDesvioNecessario();
            AtualizarAnguloDirecaoDesvio();

            AtualizarEspacoLivreEsquerda();
            AtualizarEspacoLivreDireita();
        }

        /// <summary>
        /// Obstaculos gets a new list holding the same Obstaculo references, while ObstaculoCritico
        /// is cloned. The clone's critical obstacle is therefore not one of its own list entries.
        /// The clone's service is built by the constructor with default values, before the
        /// initializer copies the fields.
        /// </summary>
        public SonarCamModel Clone()
        {
            return new SonarCamModel
            {
                Momento = this.Momento,
                Iniciado = this.Iniciado,
                X_Max = this.X_Max,
                Y_Max = this.Y_Max,
                AnguloDesvio = this.AnguloDesvio,
                depthFrameWidth = this.depthFrameWidth,
                distProjetarTrajetoriaMm = this.distProjetarTrajetoriaMm,
                focalLength = this.focalLength,
                maxDepth = this.maxDepth,
                minDepth = this.minDepth,
                Obstaculos = new List<Obstaculo>(this.Obstaculos),
                sensorWidthMM = this.sensorWidthMM,
                Subdivisoes = new List<Subdivisao>(this.Subdivisoes),
                DesvioNecessario = this.DesvioNecessario,
                DirecaoDesvio = this.DirecaoDesvio,
                ObstaculoCritico = this.ObstaculoCritico?.Clone(),
                EspacoLivreDireita = this.EspacoLivreDireita,
                EspacoLivreEsquerda = this.EspacoLivreEsquerda,
                AnguloRuaCamera = this.AnguloRuaCamera
            };
        }

        /// <summary>
        /// The second argument reads a global setting at call time. A null modelo falls back to 640
        /// by 480 for the stored frame size.
        /// </summary>
        public void DetectarObstaculos(OAKDLiteSubdivisoesModel modelo)
        {
            Subdivisoes = service.ConverterSubdivisoes(modelo);
            Obstaculos = service.IdentificarObstaculos(Subdivisoes, Variaveis.OperacaoEmAndamento.Controle.SonarAtivado);

            AtualizarDadosObstaculos(modelo?.x_max ?? 640, modelo?.y_max ?? 480);
        }

    }

    /// <summary>
    /// Pixel box (X, Y, Width, Height) plus measured sizes in mm. Every derived property stays at
    /// its default until AtualizarDados runs.
    /// </summary>
    public class Obstaculo
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float DistanciaMedia_mm { get; set; }
        public float Largura_mm { get; set; }
        public float Altura_mm { get; set; }
        public bool ObstaculoTrajetoria { get; set; }
        public bool ObstaculoSuperior { get; set; }
        /// <summary>
        /// A single threshold compared against both Largura_mm and Altura_mm.
        /// </summary>
        public int Tolerancia { get; set; }
        public TipoObstaculo Tipo { get; set; }//Tipo de obstaculo;

        public bool DesvioNecessario { get; set; }
        private void AtualizarDesvioNecessario()
        {
            // Both sizes must reach the tolerance. Example: Tolerancia 300, width 500 and height
            // 200 give false.
            bool larguraObstruidaGrande = Largura_mm >= Tolerancia;
            bool alturaObstruidaGrande = Altura_mm >= Tolerancia;

            DesvioNecessario = larguraObstruidaGrande && alturaObstruidaGrande; // Não é seguro passar por baixo.
        }

        public float PercentualEsquerda { get; set; }
        public float PercentualDireita { get; set; }
        public Direcao DirecaoDesvio { get; set; }

        private void AtualizarDirecaoDesvio(int depthFrameWidth, double minDepth)
        {
            Direcao dir = Direcao.Frente;

            if (DesvioNecessario)
            {
                float xEsquerda = X;
                float xDireita = X + Width;
                // Integer division happens before the float conversion; 640 gives 320.
                float centroTela = (depthFrameWidth) / 2;

                float percentualEsquerda = 0;
                float percentualDireita = 0;

                if (xDireita <= centroTela)
                {
                    // Todo obstáculo está à esquerda do centro
                    percentualEsquerda = 1;
                }
                else if (xEsquerda >= centroTela)
                {
                    // Todo obstáculo está à direita do centro
                    percentualDireita = 1;
                }
                else
                {
                    // Obstáculo cruza o centro
                    float distEsquerdaDoCentro = centroTela - xEsquerda;
                    float distDireitaDoCentro = xDireita - centroTela;

                    // Width is positive in this branch because the box straddles the centre.
                    // Example: X 200, Width 200 and centre 320 give 120/200 = 0.6 left and 80/200
                    // = 0.4 right, so the result is Direita.
                    percentualEsquerda = distEsquerdaDoCentro / Width;
                    percentualDireita = distDireitaDoCentro / Width;
                }

                // DistanciaDaLateralDireita and DistanciaLivreEsquerda are computed before this
                // step in AtualizarDados. Only obstacles closer than minDepth plus 10% can trigger a
                // stop.
                if (DistanciaMedia_mm < minDepth * 1.10 && (DistanciaDaLateralDireita < VariaveisEquipamento.LarguraDireita || DistanciaLivreEsquerda < VariaveisEquipamento.LarguraEsquerda))
                {
                    dir = Direcao.Parado;
                }
                else if (percentualDireita > percentualEsquerda)
                {
                    dir = Direcao.Esquerda;
                }
                else
                {
                    // Ties, such as a box centred exactly on the frame, also steer to Direita.
                    dir = Direcao.Direita;
                }

                // The percentages are written only when avoidance is needed; otherwise they keep
                // their earlier values, which start at 0.
                PercentualEsquerda = percentualEsquerda;
                PercentualDireita = percentualDireita;
            }

            DirecaoDesvio = dir;
        }

        public float DistanciaLivreEsquerda { get; set; }
        private void AtualizarDistanciaLivreEsquerda()
        {
            // X is the pixel gap from the frame's left edge to the box, converted at the
            // obstacle's own depth.
            DistanciaLivreEsquerda = (X * SonarService.CalculatePixelToMMRatio(DistanciaMedia_mm));
        }

        public float DistanciaLivreDireita { get; set; }
        private void AtualizarDistanciaLivreDireita(int depthFrameWidth)
        {
            float multiplicadorPixelXMM = SonarService.CalculatePixelToMMRatio(DistanciaMedia_mm);

            // Pixel gap from the box's right edge to the frame's right edge, converted at the
            // obstacle's depth.
            int m_pixelDistanceToShift = (depthFrameWidth - (X + Width));
            DistanciaLivreDireita = m_pixelDistanceToShift * multiplicadorPixelXMM;
        }

        public double DistanciaDaLateralDireita { get; set; }
        private void AtualizarDistanciaLateralDireita(int depthFrameWidth)
        {
            int m_centerCameraPixelX = depthFrameWidth / 2;
            double profundidadeObstaculo = DistanciaMedia_mm;
            float multiplicadorPixelXMM = SonarService.CalculatePixelToMMRatio((float)profundidadeObstaculo);
            // Positive when the box ends right of centre, negative when it ends left of it.
            // Example: right edge 400 and centre 320 give 80 pixels times the ratio, divided by
            // 10.
            DistanciaDaLateralDireita = (((X + Width) - m_centerCameraPixelX) * multiplicadorPixelXMM) / 10;
        }

        public double DistanciaDaLateralEsquerda { get; set; }
        private void AtualizarDistanciaLateralEsquerda(int depthFrameWidth)
        {
            int m_centerCameraPixelX = depthFrameWidth / 2;
            double profundidadeObstaculo = DistanciaMedia_mm;
            float multiplicadorPixelXMM = SonarService.CalculatePixelToMMRatio((float)profundidadeObstaculo);
            // Positive when the box starts left of centre. A box lying wholly right of centre
            // gives a negative value here.
            DistanciaDaLateralEsquerda = ((m_centerCameraPixelX - X) * multiplicadorPixelXMM) / 10;
        }

        public bool Adireita { get; set; }
        private void AtualizarADireita(int depthFrameWidth)
        {
            int depthCenter = depthFrameWidth / 2;
            // A box straddling the centre makes both Adireita and Aesquerda true.
            Adireita = (X + Width) > depthCenter;
        }

        public bool Aesquerda { get; set; }
        private void AtualizarAEsquerda(int depthFrameWidth)
        {
            int depthCenter = depthFrameWidth / 2;
            Aesquerda = (X < depthCenter);
        }

        public double DeslocamentoNecessarioDesvio { get; set; }
        /// <summary>
        /// Picks the displacement for the chosen side; Parado and Frente give 0.
        /// </summary>
        private void AtualizarDeslocamentoNecessarioDesvio()
        {
            if (DirecaoDesvio == Direcao.Direita)
            {
                DeslocamentoNecessarioDesvio = DeslocamentoNecessarioDireita;
            }
            else if (DirecaoDesvio == Direcao.Esquerda)
            {
                DeslocamentoNecessarioDesvio = DeslocamentoNecessarioEsquerda;
            }
            else
            {
                DeslocamentoNecessarioDesvio = 0;
            }
        }

        public double DeslocamentoNecessarioEsquerda { get; set; }

        private void AtualizarDeslocamentoNecessarioEsquerda()
        {
            if (PercentualDireita > 0 || PercentualEsquerda > 0)
            {
                // Half the summed equipment widths plus the lateral offset, scaled by the share on
                // that side, plus the margin. Example: half width 40, lateral 12, share 0.6 and
                // margin 5 give (40 + 12) × 1.6 + 5 = 88.2. The result is clamped to 0 when a
                // negative lateral offset outweighs the rest.
                double deslocamentoEsquerda = (((VariaveisEquipamento.LarguraEsquerda + VariaveisEquipamento.LarguraDireita) / 2d) + DistanciaDaLateralEsquerda) * (1 + PercentualEsquerda) + SonarCamModel.MargemSegurancaDesvio;

                if (deslocamentoEsquerda < 0) deslocamentoEsquerda = 0;

                DeslocamentoNecessarioEsquerda = deslocamentoEsquerda;
            }
            else
            {
                DeslocamentoNecessarioEsquerda = 0;
            }
        }
        public double DeslocamentoNecessarioDireita { get; set; }
        private void AtualizarDeslocamentoNecessarioDireita()
        {
            if (PercentualDireita > 0 || PercentualEsquerda > 0)
            {
                // Same formula for the right side, using the right lateral offset and the right
                // share.
                double deslocamentoDireita = (((VariaveisEquipamento.LarguraEsquerda + VariaveisEquipamento.LarguraDireita) / 2d) + DistanciaDaLateralDireita) * (1 + PercentualDireita) + SonarCamModel.MargemSegurancaDesvio;
                if (deslocamentoDireita < 0) deslocamentoDireita = 0;

                DeslocamentoNecessarioDireita = deslocamentoDireita;
            }
            else
            {
                DeslocamentoNecessarioDireita = 0;
            }

        }

        public double AnguloParaDesvio { get; set; }
        private void AtualizarAnguloParaDesvio()
        {
            double angulo = 0;
            switch (DirecaoDesvio)
            {
                case Direcao.Esquerda:
                    angulo = AnguloParaDesvioEsquerda;
                    break;
                case Direcao.Direita:
                    angulo = AnguloParaDesvioDireita;
                    break;
            }

            AnguloParaDesvio = angulo;
        }

        public double AnguloParaDesvioEsquerda { get; set; }
        private void AtualizarAnguloParaDesvioEsquerda()
        {
            // Depth is divided by 10 before the ratio. Example: depth 1000 mm and displacement 50
            // give atan(2) = 63.43°. A displacement of 0 gives an infinite ratio in double, so
            // atan returns 90° and the angle ends at 0.
            var radianos = Math.Atan((DistanciaMedia_mm / 10) / (DeslocamentoNecessarioEsquerda));
            var grausReais = radianos * (180 / Math.PI);
            // The left angle is always 90° minus Atan, negated, so it lies between -90 and 0. The
            // 60° cap below limits it to -60. In the example it gives -26.57.
            grausReais -= 90;

            // Math.Max keeps angles above the cap. Example: depth 200 and displacement 88.2 give
            // atan(0.227) = 12.78°, so −77.22 is clamped to −60.
            AnguloParaDesvioEsquerda = Math.Max(grausReais, -SonarCamModel.AnguloDesvioMaximo);
        }


        public double AnguloParaDesvioDireita { get; set; }
        private void AtualizarAnguloParaDesvioDireita()
        {
            var radianos = Math.Atan((DistanciaMedia_mm / 10) / (DeslocamentoNecessarioDireita));
            var grausReais = radianos * (180 / Math.PI);
            // The right angle mirrors the left one and lies between 0 and 90. In the example it
            // gives +26.57. The AnguloDesvioMaximo cap of 60 applies here as an upper bound.
            grausReais = 90 - grausReais;
            // Math.Min keeps the right angle at most 60, the mirror of the left clamp.
            AnguloParaDesvioDireita = Math.Min(grausReais, SonarCamModel.AnguloDesvioMaximo);
        }

        /// <summary>
        /// Each step reads the ones before it. DesvioNecessario and the distances feed the
        /// direction. The direction and the percentages feed the displacements. The displacements
        /// feed the two angles, and AtualizarAnguloParaDesvio picks one of those. Changing the
        /// order would leave stale values in use.
        /// </summary>
        public void AtualizarDados(int depthFrameWidth, double minDepth)
        {
            AtualizarDesvioNecessario();
            AtualizarDistanciaLivreEsquerda();
            AtualizarDistanciaLivreDireita(depthFrameWidth);

            AtualizarDistanciaLateralDireita(depthFrameWidth);
            AtualizarDistanciaLateralEsquerda(depthFrameWidth);
            AtualizarDirecaoDesvio(depthFrameWidth, minDepth);

            AtualizarADireita(depthFrameWidth);
            AtualizarAEsquerda(depthFrameWidth);

            AtualizarDeslocamentoNecessarioEsquerda();
            AtualizarDeslocamentoNecessarioDireita();
            AtualizarDeslocamentoNecessarioDesvio();

            AtualizarAnguloParaDesvioEsquerda();
            AtualizarAnguloParaDesvioDireita();
            AtualizarAnguloParaDesvio();
        }

        /// <summary>
        /// Copies every public property, including the derived ones. Changing a clone leaves the
        /// original untouched.
        /// </summary>
        public Obstaculo Clone()
        {
            return new Obstaculo
            {
                // Copia propriedades básicas
                Tolerancia = this.Tolerancia,
                Altura_mm = this.Altura_mm,
                DistanciaMedia_mm = this.DistanciaMedia_mm,
                Height = this.Height,
                Largura_mm = this.Largura_mm,
                ObstaculoSuperior = this.ObstaculoSuperior,
                ObstaculoTrajetoria = this.ObstaculoTrajetoria,
                PercentualDireita = this.PercentualDireita,
                PercentualEsquerda = this.PercentualEsquerda,
                Tipo = this.Tipo,
                Width = this.Width,
                X = this.X,
                Y = this.Y,
                // Copia as propriedades calculadas para evitar reprocessamento
                AnguloParaDesvioDireita = this.AnguloParaDesvioDireita,
                AnguloParaDesvioEsquerda = this.AnguloParaDesvioEsquerda,
                AnguloParaDesvio = this.AnguloParaDesvio,
                DeslocamentoNecessarioEsquerda = this.DeslocamentoNecessarioEsquerda,
                DeslocamentoNecessarioDesvio = this.DeslocamentoNecessarioDesvio,
                Aesquerda = this.Aesquerda,
                Adireita = this.Adireita,
                DeslocamentoNecessarioDireita = this.DeslocamentoNecessarioDireita,
                DesvioNecessario = this.DesvioNecessario,
                DirecaoDesvio = this.DirecaoDesvio,
                DistanciaDaLateralDireita = this.DistanciaDaLateralDireita,
                DistanciaDaLateralEsquerda = this.DistanciaDaLateralEsquerda,
                DistanciaLivreDireita = this.DistanciaLivreDireita,
                DistanciaLivreEsquerda = this.DistanciaLivreEsquerda
            };
        }
    }

    /// <summary>
    /// One block of the depth grid, holding its grid index, its pixel rectangle, and its measured
    /// and expected depth.
    /// </summary>
    public class Subdivisao
    {
        public int idxX { get; set; }
        public int idxY { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Largura { get; set; }
        public int Altura { get; set; }
        public int ProfundidadeMedia { get; set; }
        public int ProfundidadeEsperada { get; set; }
        public int Tolerancia { get; set; } //Tolerância de profundidade para considerar um bloco como parte de um obstáculo.
        public bool IsZonaSuperior { get; set; } //Verifica se eh zona de cima, para pegar obstaculos mais em cima

        /// <summary>
        /// Positive when the block is farther than expected, negative when something is nearer.
        /// </summary>
        public int DiferencaProfundidade => ProfundidadeMedia - ProfundidadeEsperada;

        /// <summary>
        /// Example: expected 2000, measured 1850 and tolerance 100. The lower zone detects it,
        /// because |−150| &gt; 100. The upper zone also detects it, because 1850 + 100 &lt; 2000.
        /// In the upper zone a measured 0 is never detected.
        /// </summary>
        public bool ObstaculoDetectado
        {
            get
            {
                if (IsZonaSuperior)
                {
                    // Lógica para a ZONA SUPERIOR:
                    // Um obstáculo aqui é algo que OBSTRUI o caminho inferior.
                    // Isso acontece quando a profundidade medida é MENOR que a esperada (algo está na frente).
                    // Ignoramos os 'infinitos' (0) do céu.
                    return ProfundidadeMedia > 0 && (ProfundidadeMedia + Tolerancia) < ProfundidadeEsperada;
                }
                else
                {
                    // Lógica para a ZONA INFERIOR (original):
                    // Detecta QUALQUER desvio (maior longe, menor perto).
                    return Math.Abs(DiferencaProfundidade) > Tolerancia;
                }
            }
        }

        /// <summary>
        /// In the lower zone only a detected deviation that is farther than expected gives
        /// BemLonge. Blocks with no detection also return BemPerto.
        /// </summary>
        public TipoObstaculo Tipo
        {
            get
            {
                if (IsZonaSuperior)
                {
                    // Na zona superior, identificar um bloqueio é SEMPRE crítico (Bem perto).
                    // Qualquer obstáculo quebra o espaço vertical.
                    return ObstaculoDetectado ? TipoObstaculo.BemPerto : TipoObstaculo.BemLonge;
                }
                else
                {
                    // Profundidade maior que a esperada = longe
                    return ObstaculoDetectado && DiferencaProfundidade > 0 ? TipoObstaculo.BemLonge : TipoObstaculo.BemPerto;
                }
            }
        }
    }
}
