using System;

namespace LanveVio.Models {
    /// <summary>
    /// Representa um obstáculo detectado pelo sonar com informações de ângulo, distância e características como tronco e galho.
    /// </summary>
    public class SonarObstaculoDetectadoModel {

        /// <summary>
        /// Ângulo inicial do obstáculo detectado (em graus).
        /// </summary>
        public double AnguloInicial {
            get; set;
        }

        /// <summary>
        /// Ângulo final do obstáculo detectado (em graus).
        /// </summary>
        public double AnguloFinal {
            get; set;
        }

        /// <summary>
        /// Width across the vehicle's path. With the obstacle on one side only, it is the
        /// difference of the two projected distances. With the obstacle spanning both sides, it is
        /// their sum. If neither side flag is set, the width is 0.
        /// </summary>
        public double Largura {
            get {
                double a = 0;

                if ((Aesquerda && !Adireita) || (!Aesquerda && Adireita)) {
                    a = DistanciaInicial - DistanciaFinal;
                }
                else if (Aesquerda && Adireita) {
                    a = DistanciaInicial + DistanciaFinal;
                }

                // The absolute value is taken so that a one-sided obstacle gives the same width
                // whichever edge projects farther.
                if (a < 0) {
                    a = a * -1;
                }

                return a;
            }
        }

        /// <summary>
        /// Distância média do obstáculo detectado.
        /// Justamente a distancia + global que o sonar detectou
        /// </summary>
        public double DistanciaMedia {
            get; set;
        }

        /// <summary>
        /// Distância inicial do obstáculo detectado (em distância).
        /// </summary>
        public double DistanciaInicial {
            // This is the projection of DistanciaMedia by the cosine of the start angle. For
            // example, 60° at 4 gives 2. The sign is dropped, so angles beyond 90° still give a
            // positive distance.
            get {
                double angulo = AnguloInicial - 0;
                double anguloConvertido = angulo * (Math.PI / 180);
                double distanciaOrigin = Math.Cos(anguloConvertido) * DistanciaMedia;

                if (distanciaOrigin < 0) {
                    distanciaOrigin = distanciaOrigin * -1;
                }

                return distanciaOrigin;
            }
        }

        /// <summary>
        /// Distância final do obstáculo detectado (em distância).
        /// </summary>
        public double DistanciaFinal {
            // This uses the same projection as DistanciaInicial, but with the end angle.
            get {
                double angulo = AnguloFinal - 0;
                double anguloConvertido = angulo * (Math.PI / 180);
                double distanciaOrigin = Math.Cos(anguloConvertido) * DistanciaMedia;

                if (distanciaOrigin < 0) {
                    distanciaOrigin = distanciaOrigin * -1;
                }

                return distanciaOrigin;
            }
        }

        /// <summary>
        /// Calcula o tempo estimado até a colisão com base na velocidade média de movimentação.
        /// </summary>
        /// <returns>Tempo até colisão em segundos.</returns>
        public double TempoAteColisao {
            // The distance is converted from cm to m and the speed from km/h to m/s before
            // dividing. A converted speed of zero gives a double infinity, or NaN when
            // DistanciaMedia is also zero, instead of throwing.
            get {
                return DistanciaMedia / 100 / FuncoesMatematicas.ConverteKmhParaMs(
                    Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Movimentacao.VelocidadeMedia
                );
            }
        }

        /// <summary>
        /// This returns 0 when DirecaoDesvio is neither Direita nor Esquerda.
        /// </summary>
        public double DeslocamentoNecessarioDesvio {
            get {
                if (DirecaoDesvio == Enums.Direcao.Direita) {
                    return DeslocamentoNecessarioDireita;
                }
                else if (DirecaoDesvio == Enums.Direcao.Esquerda) {
                    return DeslocamentoNecessarioEsquerda;
                }

                return 0;
            }
        }

        /// <summary>
        /// Each branch is clamped at 0, so the shift is never negative. This returns 0 when neither
        /// side flag is set.
        /// </summary>
        public double DeslocamentoNecessarioEsquerda {
            get {
                //Caso o obstáculo seja detectado apenas do lado direito, o deslocamento para a esquerda é LarguraDireita - DistanciaFinal + SonarModel.MargemSegurancaDesvio
                if (Adireita && !Aesquerda) {
                    // An obstacle only on the right needs less shift to the left the farther its
                    // final edge lies.
                    double a = VariaveisEquipamento.LarguraDireita - DistanciaFinal + SonarModel.MargemSegurancaDesvio;
                    
                    if (a < 0) {
                        a = 0;
                    }

                    return a;
                }

                //Caso o obstáculo seja detectado apenas do lado esquerdo, o deslocamento para a esquerda é LarguraEsquerda + DistanciaFinal + SonarModel.MargemSegurancaDesvio
                else if (Aesquerda && !Adireita) {
                    double a = VariaveisEquipamento.LarguraEsquerda + DistanciaFinal + SonarModel.MargemSegurancaDesvio;

                    if (a < 0) {
                        a = 0;
                    }

                    return a;
                }

                //Caso o obstáculo seja detectado dos dois lados, o deslocamento para a esquerda é ((LarguraEsquerda + LarguraDireita) / 2) + DistanciaFinal + SonarModel.MargemSegurancaDesvio
                else if (Adireita && Aesquerda) {
                    double a = ((VariaveisEquipamento.LarguraEsquerda + VariaveisEquipamento.LarguraDireita) / 2) + DistanciaFinal + SonarModel.MargemSegurancaDesvio;

                    if (a < 0) {
                        a = 0;
                    }

                    return a;
                }

                return 0;
            }
        }

        /// <summary>
        /// Each branch is clamped at 0, so the shift is never negative. This returns 0 when neither
        /// side flag is set.
        /// </summary>
        public double DeslocamentoNecessarioDireita {
            get {
                //Caso o obstáculo seja detectado apenas do lado direito, o deslocamento para a direita é LarguraDireita + DistanciaInicial + SonarModel.MargemSegurancaDesvio
                if (Adireita && !Aesquerda) {
                    double a = VariaveisEquipamento.LarguraDireita + DistanciaInicial + SonarModel.MargemSegurancaDesvio;

                    if (a < 0) {
                        a = 0;
                    }

                    return a;
                }

                //Caso o obstáculo seja detectado apenas do lado esquerdo, o deslocamento para a direita é LarguraEsquerda - DistanciaInicial + SonarModel.MargemSegurancaDesvio
                else if (Aesquerda && !Adireita) {
                    // An obstacle only on the left needs less shift to the right the farther its
                    // start edge lies.
                    double a = VariaveisEquipamento.LarguraEsquerda - DistanciaInicial + SonarModel.MargemSegurancaDesvio;

                    if (a < 0) {
                        a = 0;
                    }

                    return a;
                }

                //Caso o obstáculo seja detectado dos dois lados, o deslocamento para a direita é ((LarguraEsquerda + LarguraDireita) / 2) + DistanciaInicial + SonarModel.MargemSegurancaDesvio
                else if (Adireita && Aesquerda) {
                    double a = ((VariaveisEquipamento.LarguraEsquerda + VariaveisEquipamento.LarguraDireita) / 2) + DistanciaInicial + SonarModel.MargemSegurancaDesvio;

                    if (a < 0) {
                        a = 0;
                    }

                    return a;
                }

                return 0;
            }
        }

        /// <summary>
        /// The steering angle is capped from above by AnguloDesvioMaximo. It is 0 when no direction
        /// is set.
        /// </summary>
        public double AnguloParaDesvio {
            get {
                double a = 0;
                Enums.Direcao direcao = DirecaoDesvio;

                if (direcao == Enums.Direcao.Esquerda) {
                    a = AnguloParaDesvioEsquerda;
                }
                else if (direcao == Enums.Direcao.Direita) {
                    a = AnguloParaDesvioDireita;
                }

                return Math.Min(a, SonarModel.AnguloDesvioMaximo);
            }
        }

        /// <summary>
        /// For example, DistanciaMedia 4 with a shift of 4 gives atan(1) = 45°, and 90 - 45 = 45°.
        /// A zero shift makes the division give infinity, atan gives 90° and the result is 0°.
        /// </summary>
        public double AnguloParaDesvioEsquerda {
            get {
                // Calcula o ângulo necessário para desviar do obstáculo
                double a = Math.Atan(DistanciaMedia / DeslocamentoNecessarioEsquerda);
                double aGraus = a * (180 / Math.PI);

                // Calcula o ângulo para ir para o outro lado(definido como 90°)
                aGraus = 90 - aGraus;

                // Only the upper bound is applied here. Negative values pass through.
                return Math.Min(aGraus, SonarModel.AnguloDesvioMaximo);
            }
        }
        /// <summary>
        /// For positive inputs atan stays below 90°, so this result is zero or negative. The right
        /// side is therefore signed negative and capped at -AnguloDesvioMaximo. For example, a
        /// distance of 4 and a shift of 4 give 45 - 90 = -45°.
        /// </summary>
        public double AnguloParaDesvioDireita {
            get {
                // Calcula o ângulo necessário para desviar do obstáculo
                double a = Math.Atan(DistanciaMedia / DeslocamentoNecessarioDireita);
                double aGraus = a * (180 / Math.PI);

                // Calcula o ângulo para ir para o outro lado(definido como 90°)
                aGraus = aGraus - 90;

                // The right angle is negative, so it is capped at -AnguloDesvioMaximo.
                return Math.Max(aGraus, -SonarModel.AnguloDesvioMaximo);
            }
        }

        public Enums.Direcao DirecaoDesvio {
            get; set;
        }

        public bool Adireita {
            get {
                // This flag and Aesquerda can both be true at once. The shift and width formulas
                // then use their two-sided branches.
                return AnguloFinal > 90 && AnguloInicial < 270;
            }
        }

        public bool Aesquerda {
            get {
                return AnguloInicial < 90 || AnguloFinal > 270;
            }
        }

        /// <summary>
        /// Coordenadas do centro do obstáculo
        /// </summary>
        public GPSModel Coordenadas {
            get {
                // Sonar angle 90 is straight ahead (0 left, 180 right), so 90 is taken off to get
                // the bearing from north. It is converted to radians below for the north and east
                // components.
                double anguloMedio = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps.AnguloCarroDefinido + (AnguloInicial + AnguloFinal) / 2 - 90;
                double anguloMedioConvertido = anguloMedio * (Math.PI / 180);


                // One degree of latitude is taken as 111111 m, so 111.111 m along the cosine axis
                // adds 0.001° of latitude.
                double deltaLatitude = (DistanciaMedia / 100 * Math.Cos(anguloMedioConvertido)) / 111111.0;
                // A degree of longitude shrinks with the cosine of the vehicle's current latitude.
                // Near ±90° this denominator approaches zero.
                double deltaLongitude = (DistanciaMedia / 100 * Math.Sin(anguloMedioConvertido)) / (111111.0 * Math.Cos(Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps.Latitude * (Math.PI / 180)));

                return new GPSModel() {
                    Latitude = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps.Latitude + deltaLatitude,
                    Longitude = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.Gps.Longitude + deltaLongitude
                };
            }
        }



        /// <summary>
        /// Inicializa uma nova instância de <see cref="SonarObstaculoDetectadoModel"/> com base nos ângulos, distâncias e tamanho da leitura do sonar.
        /// </summary>
        /// <param name="anguloInicial">O ângulo inicial do cone de detecção (em graus).</param>
        /// <param name="anguloFinal">O ângulo final do cone de detecção (em graus).</param>
        /// <param name="distanciaMedia">Distância média do obstáculo detectado.</param>
        public SonarObstaculoDetectadoModel(double anguloInicial, double anguloFinal, double distanciaMedia) {
            // Only the two angles and the distance are stored. Every other value is recomputed on
            // each read from these and from the current operation and equipment settings.
            this.AnguloInicial = anguloInicial;
            this.AnguloFinal = anguloFinal;
            this.DistanciaMedia = distanciaMedia;
        }
    }
}
