/*
 * Holds one snapshot of Kinect sensor readings and the obstacles found in it, and works out from
 * those obstacles whether and where to dodge. The obstacle list drives every derived property.
 * ObstaculoCritico ranks the obstacles, the free-space properties take the tightest clearance on
 * each side, and DirecaoDesvio either answers directly or runs a step-by-step simulation on cloned
 * obstacles that moves them 100 mm closer per step and scores the risk. Reading DirecaoDesvio also
 * writes AnguloDesvio, so that angle is only current after the direction has been read. Frame
 * width and projection distance come from the shared KinectService parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static LanveVio.Services.KinectService;

namespace LanveVio.Models
{

    public class KinectModel
    {

        /// <summary>
        /// Reads the static service flag on every access, so all instances, clones included, report
        /// the same value.
        /// </summary>
        public bool Iniciado => LanveVio.Services.KinectService.Iniciado;
        public DateTime Momento { get; set; }

        public DateTime UltimoCalculo { get; set; }

        public int AnguloElevacao { get; set; }

        public float AccX { get; set; }

        public float AccY { get; set; }

        public float AccZ { get; set; }
        public float AccW { get; set; }
        public double Pitch { get; set; }

        public double Roll { get; set; }

        public double Yaw { get; set; }

        public double VelX { get; set; }
        public double VelY { get; set; }
        public double VelZ { get; set; }
        public bool Colisao { get; set; } = false;

        public double DistanciaDaEsquerda { get; set; }

        public double DistanciaDaDireita { get; set; }

        public List<Obstaculo> Obstaculos { get; set; }

        /// <summary>
        /// Obstacles that need a dodge sort first, because true ranks above false when sorting
        /// descending. Ties go to the nearest, then the widest, then the tallest, then the one with
        /// the largest absolute dodge angle. A null or empty list gives null.
        /// </summary>
        public Obstaculo ObstaculoCritico
        {
            get
            {

                if (Obstaculos is null || !Obstaculos.Any())
                    return null;

                return Obstaculos
                       .OrderByDescending(o => o.DesvioNecessario)
                       .ThenBy(o => o.DistanciaMedia_mm)
                       .ThenByDescending(o => o.Largura_mm)
                       .ThenByDescending(o => o.Altura_mm)
                       .ThenByDescending(o => Math.Abs(o.AnguloParaDesvio))
                       .FirstOrDefault();
            }
        }

        public List<Subdivisao> Subdivisoes { get; set; }

        public float EspacoLivreEsquerda
        {

            get
            {
                // depthFrameWidth / 2 is integer division done before the conversion, so a width
                // of 641 gives 320. That half-width times the ratio at distProjetarTrajetoriaMm is
                // the fallback when no obstacle limits this side.
                float larguraFrame = Convert.ToSingle(LanveVio.Services.KinectService.Parametros.depthFrameWidth / 2);
                float ArcoCamera = CalculatePixelToMMRatio(LanveVio.Services.KinectService.Parametros.distProjetarTrajetoriaMm);

                float distanciaMaximaKinect = larguraFrame * ArcoCamera;

                // Left clearance comes from obstacles whose dodge direction is Direita, taking the
                // smallest DistanciaLivreEsquerda among them.
                List<Obstaculo> ObstaculosEsquerda = Obstaculos.Where(o => o.DirecaoDesvio == Enums.Direcao.Direita).ToList();

                return ObstaculosEsquerda.Any() ? ObstaculosEsquerda.Min(x => x.DistanciaLivreEsquerda) : distanciaMaximaKinect;
            }

        }
        public float EspacoLivreDireita
        {
            get
            {

                float larguraFrame = Convert.ToSingle(LanveVio.Services.KinectService.Parametros.depthFrameWidth / 2);
                float ArcoCamera = CalculatePixelToMMRatio(LanveVio.Services.KinectService.Parametros.distProjetarTrajetoriaMm);

                float distanciaMaximaKinect = larguraFrame * ArcoCamera;

                // Mirrors the left side: obstacles with dodge direction Esquerda supply the
                // smallest DistanciaLivreDireita.
                List<Obstaculo> ObstaculosDireita = Obstaculos.Where(o => o.DirecaoDesvio == Enums.Direcao.Esquerda).ToList();

                return ObstaculosDireita.Any() ? ObstaculosDireita.Min(x => x.DistanciaLivreDireita) : distanciaMaximaKinect;
            }

        }

        public bool DesvioNecessario => Obstaculos.Any(x => x.DesvioNecessario);

        public double AnguloDesvio { get; set; }

        /// <summary>
        /// Decides the dodge direction and, as a side effect, sets AnguloDesvio; both are
        /// recomputed on every read. The checks run in order: no obstacle needing a dodge gives
        /// Frente, any such obstacle marked Parado stops at once, a single one is answered
        /// directly, and only two or more go through the simulation.
        /// </summary>
        public Enums.Direcao DirecaoDesvio
        {

            get
            {

                float LimiteRiscoAceitavel;

                List<Obstaculo> ObstaculosComDesvio = Obstaculos.Where(x => x.DesvioNecessario).ToList();

                if (!ObstaculosComDesvio.Any())
                {
                    AnguloDesvio = 0;
                    return Enums.Direcao.Frente;
                }


                if (ObstaculosComDesvio.Any(x => x.DirecaoDesvio == Enums.Direcao.Parado))
                {
                    AnguloDesvio = 0;
                    return Enums.Direcao.Parado;
                }

                // With exactly one obstacle needing a dodge, ObstaculoCritico returns that same
                // obstacle, since the ranking puts DesvioNecessario obstacles first.
                if (ObstaculosComDesvio.Count() == 1)
                {
                    AnguloDesvio = ObstaculoCritico.AnguloParaDesvio;
                    return ObstaculoCritico.DirecaoDesvio;
                }


                // Vamos simular desvios
                List<Obstaculo> ObstaculoCloned = ObstaculosComDesvio.Select(o => o.Clone()).ToList();


                // A total risk of 0.1 is reached by a single obstacle at 10 mm (1/10) or by two at
                // 20 mm (0.05 each).
                LimiteRiscoAceitavel = 0.1f;

                // Steps are 10 cm, which is 100 mm per simulated step. Two or more obstacles enter
                // the loop, so at least one simulation comes back and First below never meets an
                // empty list.
                var sims = RealizarSimulacaoGranular(ObstaculoCloned, 10, LimiteRiscoAceitavel);


                // Any step that ends as Parado, or whose risk is above the limit, stops the
                // vehicle. A step at exactly 0.1 ends the simulation loop, which breaks on >=, but
                // still passes this check.
                if (sims.Any(x => x.DirecaoDesvio == Enums.Direcao.Parado || x.RiscoTotal > LimiteRiscoAceitavel))
                {

                    AnguloDesvio = 0;
                    return Enums.Direcao.Parado;
                }

                // The first simulated step, taken toward the nearest obstacle, sets the reported
                // direction and angle.
                var DesvioSelecionado = sims.First();

                AnguloDesvio = DesvioSelecionado.AnguloDesvio;


                return DesvioSelecionado.DirecaoDesvio;
            }
        }

        /// <summary>
        /// Plays out dodges one obstacle at a time. Each pass hands the current list to
        /// SimularDesvio, which drops the nearest obstacle, so N obstacles yield at most N
        /// simulations. The loop stops early once a simulation's risk reaches the limit.
        /// </summary>
        private List<SimulacaoDesvio> RealizarSimulacao(List<Obstaculo> obstaculosSimulados, float LimiteRiscoAceitavel)
        {
            // Chamar a função que calcula o risco para cada simulação, armazenando o risco

            List<SimulacaoDesvio> simulacoes = new List<SimulacaoDesvio>();

            while (obstaculosSimulados.Any())
            {

                var obst = obstaculosSimulados.OrderBy(x => x.DistanciaMedia_mm).First();

                SimulacaoDesvio sim = new SimulacaoDesvio
                {
                    Obstaculos = obstaculosSimulados.Select(o => o.Clone()).ToList()
                };


                if (!sim.Obstaculos.Any())
                    break;

                sim = SimularDesvio(sim.Obstaculos);

                simulacoes.Add(sim);

                if (sim.RiscoTotal >= LimiteRiscoAceitavel)
                {
                    break;
                }

                obstaculosSimulados = sim.Obstaculos;

            }

            return simulacoes;
        }

        /// <summary>
        /// Simulates dodging the nearest obstacle: removes it from a cloned list, re-expresses each
        /// remaining obstacle relative to it, and returns the summed dodge angles together with the
        /// risk of what is left.
        /// </summary>
        private SimulacaoDesvio SimularDesvio(List<Obstaculo> obstaculosSimulados)
        {
            List<Obstaculo> nextobstaculosSimulados = obstaculosSimulados.Select(o => o.Clone()).ToList();

            Obstaculo proximoObstaculo = nextobstaculosSimulados.OrderBy(o => o.DistanciaMedia_mm).First();

            nextobstaculosSimulados.Remove(proximoObstaculo);

            // Definir o ângulo de desvio com base no obstáculo mais próximo
            double SomaAngulos = proximoObstaculo.AnguloParaDesvio;

            // Aplicar o desvio: alterar coordenadas e tamanho dos obstáculos
            // Ajustar coordenadas e dimensões dos obstáculos restantes
            foreach (Obstaculo obstaculo in nextobstaculosSimulados)
            {

                // This is the distance left after reaching the nearest obstacle. For example, 1500
                // mm minus 1000 mm leaves 500 mm, which becomes the obstacle's new
                // DistanciaMedia_mm.
                float distanciaParaAtingir = obstaculo.DistanciaMedia_mm - proximoObstaculo.DistanciaMedia_mm;

                float ArcoPonto = CalculatePixelToMMRatio(obstaculo.DistanciaMedia_mm);
                float ArcoAlvo = CalculatePixelToMMRatio(distanciaParaAtingir);

                // Width and height are scaled by the ratio at the original distance over the ratio
                // at the remaining distance. X moves by half the width change and Y by the
                // opposite of half the height change. The halving truncates toward zero, so -5 / 2
                // is -2.
                float ArcoDivisao = ArcoPonto / ArcoAlvo;

                int NovaLargura_px = System.Convert.ToInt32(obstaculo.Width * ArcoDivisao);
                int NovaAltura_px = System.Convert.ToInt32(obstaculo.Height * ArcoDivisao);

                int Dif_Largura = obstaculo.Width - NovaLargura_px;
                int Dif_Altura = obstaculo.Height - NovaAltura_px;

                int NovoX = obstaculo.X + (Dif_Largura / 2);
                int NovoY = obstaculo.Y - (Dif_Altura / 2);

                obstaculo.X = NovoX;
                obstaculo.Y = NovoY;

                obstaculo.Width = NovaLargura_px;
                obstaculo.Height = NovaAltura_px;
                obstaculo.DistanciaMedia_mm = distanciaParaAtingir;
               

                SomaAngulos += obstaculo.AnguloParaDesvio;
            }

            // Recalcular o risco total com base nos obstáculos ajustados
            double riscoTotal = CalcularRiscoTotal(nextobstaculosSimulados);

            // Retornar um objeto representando o desvio realizado
            return new SimulacaoDesvio
            {
                DirecaoDesvio = proximoObstaculo.DirecaoDesvio,
                AnguloDesvio = SomaAngulos,
                RiscoTotal = riscoTotal,
                Obstaculos = nextobstaculosSimulados
            };
        }

        /// <summary>
        /// Adds 1 for each obstacle marked Parado and 1/distance in mm for every other obstacle, so
        /// nearer obstacles weigh more: 500 mm adds 0.002 and 100 mm adds 0.01. One Parado obstacle
        /// alone already exceeds the 0.1 limit used by DirecaoDesvio.
        /// </summary>
        private double CalcularRiscoTotal(List<Obstaculo> obstaculos)
        {

            double Risco = 0;

            foreach (var obs in obstaculos)
            {

                if (obs.DirecaoDesvio == Enums.Direcao.Parado)
                {
                    Risco += 1;
                }
                else
                {
                    Risco += (1.0f / obs.DistanciaMedia_mm) * 1.0f;
                }
            }

            return Risco;
        }

        /// <summary>
        /// Advances in fixed steps toward the current nearest obstacle and records each step. Every
        /// step moves all obstacles passoSimulacaoCm*10 mm closer. The loop ends when risk reaches
        /// the limit or no obstacles are left.
        /// </summary>
        private List<SimulacaoDesvio> RealizarSimulacaoGranular(List<Obstaculo> obstaculosSimulados, float passoSimulacaoCm, float LimiteRiscoAceitavel)
        {
            List<SimulacaoDesvio> simulacoes = new List<SimulacaoDesvio>();

            List<Obstaculo> obstaculosOriginais = obstaculosSimulados.Select(o => o.Clone()).ToList();

            int passo = 0;

            while (obstaculosOriginais.Any())
            { // Continua simulando até um ponto de calada


                // The nearest obstacle is picked before the step, and its pre-step distance is
                // what the threshold check below compares.
                var obsMaisPerto = obstaculosOriginais.OrderBy(o => o.DistanciaMedia_mm).First();

                SimulacaoDesvio sim = SimularPasso(obsMaisPerto.DirecaoDesvio, obsMaisPerto.AnguloParaDesvio, obstaculosOriginais, passoSimulacaoCm,ref passo);

                simulacoes.Add(sim);


                // Once the nearest obstacle is within minDepth after this step, obstacles
                // already passed are dropped and one extra step is taken towards the new nearest.
                if (passoSimulacaoCm * 10 >= obsMaisPerto.DistanciaMedia_mm - Parametros.minDepth)
                {
                    // Atualiza obstaculosSimulados para um novo mais perto que ainda esteja perto

                    obstaculosOriginais = sim.Obstaculos.Where(o => o.DistanciaMedia_mm > 0).ToList();

                    // Obstacles at zero distance or below count as passed. With example values of
                    // minDepth 500 and 100 mm steps, a nearest obstacle at 600 mm enters this
                    // branch and one at 601 mm does not.
                    if (obstaculosOriginais.Any())
                    {
                        obsMaisPerto = obstaculosOriginais.OrderBy(o => o.DistanciaMedia_mm).First();

                        sim = SimularPasso(obsMaisPerto.DirecaoDesvio, obsMaisPerto.AnguloParaDesvio, obstaculosOriginais, passoSimulacaoCm,ref passo);

                        simulacoes.Add(sim);
                    }
                    else
                    {
                        break;
                    }
                }

                // Checks the last recorded step, which is the extra step whenever the branch above
                // ran.
                if (sim.RiscoTotal >= LimiteRiscoAceitavel)
                    break;

                if (!obstaculosOriginais.Any())
                    break;

                // The next iteration starts from the stepped positions. Outside the branch above,
                // obstacles are carried forward without the zero-distance filter.
                obstaculosOriginais = sim.Obstaculos.ToList();

            }


            return simulacoes;
        }

        /// <summary>
        /// Moves every cloned obstacle passoSimulacaoCm*10 mm closer and rescales its pixel box.
        /// passo is passed by ref, so the caller's step count grows across calls.
        /// </summary>
        private SimulacaoDesvio SimularPasso(Enums.Direcao direcaoDesvio, double anguloDesvio, List<Obstaculo> obstaculosSimulados, float passoSimulacaoCm,ref int passo)
        {




            passo++;


            List<Obstaculo> stepObstaculosSimulados = obstaculosSimulados.Select(o => o.Clone()).ToList();

            // A NaN angle is replaced by 0, which keeps the radian value and its tangent finite.
            anguloDesvio = double.IsNaN(anguloDesvio) ? 0 : anguloDesvio;

            double radiano = anguloDesvio * (Math.PI / 180);


            foreach (Obstaculo obstaculo in stepObstaculosSimulados)
            {

                float distanciaParaAtingir = passoSimulacaoCm * 10;

                // With a 10 cm step, an obstacle at 1000 mm moves to 900 mm.
                obstaculo.DistanciaMedia_mm -= distanciaParaAtingir;


                // Ajustar coordenadas e dimensões dos obstáculos restantes
                float distanciaPercorridaNaPerspectiva = System.Convert.ToInt32(distanciaParaAtingir * Math.Tan(radiano)); // em mm

                float ArcoPonto = CalculatePixelToMMRatio(obstaculo.DistanciaMedia_mm);
                float ArcoDepoisPonto = CalculatePixelToMMRatio(obstaculo.DistanciaMedia_mm + distanciaParaAtingir);

                // The scale factor is the ratio at the old distance over the ratio at the new one.
                // Width and height are multiplied by it, and Y shifts by half the height growth,
                // truncated to an int.
                float ArcoDivisao = ArcoDepoisPonto / ArcoPonto;


                //Calcular proporção que deve estar na imagem pós a impossição de x centi metros no plano 3D

                float DimHorInPlanoMm = ((obstaculo.Largura_mm * ArcoDivisao) - obstaculo.Largura_mm) / 2;
                int pxPx = (int)(distanciaPercorridaNaPerspectiva / ArcoPonto);

                float novaLargura = ArcoDivisao * obstaculo.Width;
                int novaLarguraDif = (int)(novaLargura - obstaculo.Width);

                float DimVerInPlanoMm = ((obstaculo.Altura_mm * ArcoDivisao) - obstaculo.Altura_mm) / 2;

                float novaAltura = ArcoDivisao * obstaculo.Height;

                int yCorrecao = (int)((novaAltura - obstaculo.Height) / 2);

                int DimVerInpx_ = (int)(distanciaParaAtingir / ArcoPonto);




                obstaculo.Y += yCorrecao;

                // The horizontal shift depends on direction. Esquerda adds half the width growth
                // to X, Direita subtracts twice the growth, and Frente or Parado leave X
                // unchanged.
                if (direcaoDesvio == Enums.Direcao.Esquerda)
                {
                    obstaculo.X += novaLarguraDif / 2;
                }
                else if (direcaoDesvio == Enums.Direcao.Direita)
                {
                    obstaculo.X -= novaLarguraDif * 2;
                }

                // Convert.ToInt32 rounds to the nearest integer with halves going to even, so 10.5
                // becomes 10 and 11.5 becomes 12.
                obstaculo.Width = System.Convert.ToInt32(obstaculo.Width * ArcoDivisao);
                obstaculo.Height = System.Convert.ToInt32(obstaculo.Height * ArcoDivisao);

            }

            // Recalcular o risco total com base nos obstáculos ajustados
            double riscoTotal = CalcularRiscoTotal(stepObstaculosSimulados);


            return new SimulacaoDesvio
            {
                DirecaoDesvio = direcaoDesvio,
                AnguloDesvio = anguloDesvio,
                RiscoTotal = riscoTotal,
                Obstaculos = stepObstaculosSimulados
            };
        }


        /// <summary>
        /// Because &amp;&amp; short-circuits, DirecaoDesvio is evaluated, and AnguloDesvio updated,
        /// only when some obstacle needs a dodge.
        /// </summary>
        public bool StatusDetecao => DesvioNecessario && DirecaoDesvio != Enums.Direcao.Frente;
        public bool UltimoStatusDetecao { get; set; } = false;

        public DateTime UltimoComandoRespondido { get; set; }



        /// <summary>
        /// When the status changed, StatusDetecao is computed twice, and each time it reruns
        /// DirecaoDesvio and its simulation.
        /// </summary>
        public void AtualizarUltimoStatusDeteccao()
        {

            if (StatusDetecao != UltimoStatusDetecao)
            {
                UltimoStatusDetecao = StatusDetecao;
            }
        }



        /// <summary>
        /// Copies the stored values. Obstaculos and Subdivisoes get new lists that hold the same
        /// element references, so editing an obstacle through the clone also changes it here. A
        /// null Subdivisoes becomes an empty list. Computed properties such as DirecaoDesvio
        /// recompute from the copied lists.
        /// </summary>
        public KinectModel Clone()
        {
            return new KinectModel
            {
                AccW = AccW,
                AccX = AccX,
                AccY = AccY,
                AccZ = AccZ,
                AnguloDesvio = AnguloDesvio,
                AnguloElevacao = AnguloElevacao,
                Colisao = Colisao,
                DistanciaDaDireita = DistanciaDaDireita,
                DistanciaDaEsquerda = DistanciaDaEsquerda,

                Momento = Momento,
                Obstaculos = new List<Obstaculo>(this.Obstaculos),


                Pitch = Pitch,
                Roll = Roll,
                Subdivisoes = new List<Subdivisao>(this.Subdivisoes ?? new List<Subdivisao>()),
                UltimoCalculo = UltimoCalculo,
                UltimoComandoRespondido = UltimoComandoRespondido,
                UltimoStatusDetecao = UltimoStatusDetecao,
                VelX = VelX,
                VelY = VelY,
                VelZ = VelZ,
                Yaw = Yaw

            };
        }

    }
    public class KinectParametrosModel
    {
        public int Angulo { get; set; }



        public float focalLength { get; set; }// mm

        public float sensorWidthMM { get; set; } // mm

        public int maxDepth { get; set; }

        public int minDepth { get; set; }

        public int distProjetarTrajetoriaMm { get; set; }

        public int depthFrameWidth { get; set; }
        public int depthFrameHeight { get; set; }

        public int toleranciaDeteccaoTrajetoria { get; set; }
        public int toleranciaDeteccaoSuperior { get; set; }

        public int subdivisoesX { get; set; }
        public int subdivisoesY { get; set; }

        /// <summary>
        /// Both views filter Subdivisoes by IsZonaSuperior on every read and return a new list, so
        /// adding to them does not change Subdivisoes.
        /// </summary>
        public List<Subdivisao> SubdivisoesTrajetoria => this.Subdivisoes.Where(x => !x.IsZonaSuperior).ToList();

        public List<Subdivisao> SubdivisoesSuperior => Subdivisoes.Where(x => x.IsZonaSuperior).ToList();
        public List<Subdivisao> Subdivisoes { get; set; } = new List<Subdivisao>();

    }

    /// <summary>
    /// Describes one simulated step or dodge: direction, angle, summed risk and the obstacle
    /// positions after it, which the next step starts from.
    /// </summary>
    public class SimulacaoDesvio
    {

        public Enums.Direcao DirecaoDesvio { get; set; }
        public double AnguloDesvio { get; set; }
        public double RiscoTotal { get; set; }

        public List<Obstaculo> Obstaculos { get; set; }
    }
}
