/*
 * Builds a preset sensor list for each ultrasonic mode and turns the sensor settings of the
 * running operation into one steering error. CarregarConfiguracaoPadrao fills a new
 * UltrasonicA05Configuracoes through DefineDadosSensor. CalcularErroUltrassons reads the
 * configuration from Variaveis.OperacaoEmAndamento. It combines a lateral alignment term with
 * avoidance and stop flags taken from triggered sensors, and returns double.MaxValue when the
 * robot must stop. ObterCategoriaSensor maps a position to a side name from its enum text, and
 * UltrasonicA05Configuracoes uses that name to group triggered sensors.
 */
using static LanveVio.Models.Enums;
using LanveVio.Services;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models
{
    public class UltrasonicA05Helper
    {
        /// <summary>
        /// User-facing text for each mode, keyed by the mode value; reading a mode that has no
        /// entry through the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<ConfiguracaoSensorUltrassonico, string> DescricaoConfiguracoes = new Dictionary<ConfiguracaoSensorUltrassonico, string>
    {
        {ConfiguracaoSensorUltrassonico.NaoUtilizado, "Não ultiliza os sensores ultrassonicos durante a execução da operação." },
        {ConfiguracaoSensorUltrassonico.AlinhamentoLateral, "Usa sensores nas laterais para manter o robô centralizado na entrelinha da plantação, garantindo alinhamento constante."},
        {ConfiguracaoSensorUltrassonico.DeteccaoObstaculosFrenteETras, "Configuração para detectar obstáculos na frente e atrás do robô, permitindo desvio de objetos inesperados no caminho."},
        {ConfiguracaoSensorUltrassonico.DeteccaoSulcosEBuracos, "Sensores na frente inclinados para baixo, ideais para identificar buracos ou sulcos no solo e evitar áreas acidentadas."},
        {ConfiguracaoSensorUltrassonico.NavegacaoAmbienteEstreito, "Sensores laterais nas extremidades para navegação em áreas estreitas, mantendo uma distância segura das fileiras e evitando colisões."},
        {ConfiguracaoSensorUltrassonico.SupervisaoAreaComObstaculos, "Configuração que monitora objetos ao redor do robô, oferecendo uma visão de 360 graus para navegação em áreas com alta densidade de obstáculos."}
    };
        /// <summary>
        /// Always returns a new object whose Configuracao is the argument and whose sensor list is
        /// new. A mode with no case reaches default and comes back with an empty list, which
        /// CalcularErroUltrassons treats as unused.
        /// </summary>
        public static UltrasonicA05Configuracoes CarregarConfiguracaoPadrao(ConfiguracaoSensorUltrassonico Config)
        {
            var configuracoesPadraoUltrassom = new UltrasonicA05Configuracoes
            {
                Configuracao = Config,
                Sensores = new List<UltrasonicA05ConfiguracoesSensor>(),
            };

            switch (Config)
            {
                // Four placeholder sensors, each NaoConectado and with no limits, so none can ever
                // be triggered.
                case ConfiguracaoSensorUltrassonico.NaoUtilizado:
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 1));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 2));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 3));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 4));
                    break;
                case ConfiguracaoSensorUltrassonico.AlinhamentoLateral:
                    // Band of 25 to 45 cm with 5 cm margins: a sensor triggers below 20 or above
                    // 50 cm, and its DistanciaIdeal is 35. Only avoidance is set, never a stop.
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 1, _posicao: PosicaoSensorUltrassonico.LateralEsquerdaTraseiro, _limiteMin: true, _limiteMax: true, _limiteMinVal: 25, _limiteMaxVal: 45, _margemMin: 5, _margemMax: 5, _desvio: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 2, _posicao: PosicaoSensorUltrassonico.LateralDireitaTraseiro, _limiteMin: true, _limiteMax: true, _limiteMinVal: 25, _limiteMaxVal: 45, _margemMin: 5, _margemMax: 5, _desvio: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 3, _posicao: PosicaoSensorUltrassonico.LateralEsquerdaFrontal, _limiteMin: true, _limiteMax: true, _limiteMinVal: 25, _limiteMaxVal: 45, _margemMin: 5, _margemMax: 5, _desvio: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 4, _posicao: PosicaoSensorUltrassonico.LateralDireitaFrontal, _limiteMin: true, _limiteMax: true, _limiteMinVal: 25, _limiteMaxVal: 45, _margemMin: 5, _margemMax: 5, _desvio: true));
                    break;
                case ConfiguracaoSensorUltrassonico.DeteccaoObstaculosFrenteETras:
                    // Only a lower limit is used, with LimiteMaximo off, so each corner sensor
                    // triggers below 48 cm (50 minus 2) and has no upper bound.
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 1, _posicao: PosicaoSensorUltrassonico.TraseiroEsquerdo, _limiteMin: true, _limiteMax: false, _limiteMinVal: 50, _limiteMaxVal: 0, _margemMin: 2, _margemMax: 0, _desvio: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 2, _posicao: PosicaoSensorUltrassonico.TraseiroDireito, _limiteMin: true, _limiteMax: false, _limiteMinVal: 50, _limiteMaxVal: 0, _margemMin: 2, _margemMax: 0, _desvio: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 3, _posicao: PosicaoSensorUltrassonico.FrontalEsquerdo, _limiteMin: true, _limiteMax: false, _limiteMinVal: 50, _limiteMaxVal: 0, _margemMin: 2, _margemMax: 0, _desvio: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 4, _posicao: PosicaoSensorUltrassonico.FrontalDireito, _limiteMin: true, _limiteMax: false, _limiteMinVal: 50, _limiteMaxVal: 0, _margemMin: 2, _margemMax: 0, _desvio: true));
                    break;
                case ConfiguracaoSensorUltrassonico.DeteccaoSulcosEBuracos:
                    // Only the centre sensor has an action. The two front corner sensors have
                    // neither Desvio nor Parada, so CalcularErroUltrassons skips them. In
                    // UltrasonicA05Configuracoes they still count as left and right detections,
                    // and both triggering at once makes DirecaoDesvio return Parado.
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 1, _posicao: PosicaoSensorUltrassonico.FrontalCentro, _limiteMin: true, _limiteMax: true, _limiteMinVal: 5, _limiteMaxVal: 20, _margemMin: 1, _margemMax: 1, _desvio: false, _parada: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 2, _posicao: PosicaoSensorUltrassonico.FrontalEsquerdo, _limiteMin: true, _limiteMax: true, _limiteMinVal: 5, _limiteMaxVal: 20, _margemMin: 1, _margemMax: 1, _desvio: false, _parada: false));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 3, _posicao: PosicaoSensorUltrassonico.FrontalDireito, _limiteMin: true, _limiteMax: true, _limiteMinVal: 5, _limiteMaxVal: 20, _margemMin: 1, _margemMax: 1, _desvio: false, _parada: false));
                    break;
                case ConfiguracaoSensorUltrassonico.NavegacaoAmbienteEstreito:
                    // Band of 15 to 30 cm with 3 cm margins: a sensor triggers below 12 or above
                    // 33 cm.
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 1, _posicao: PosicaoSensorUltrassonico.LateralEsquerdaFrontal, _limiteMin: true, _limiteMax: true, _limiteMinVal: 15, _limiteMaxVal: 30, _margemMin: 3, _margemMax: 3, _desvio: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 2, _posicao: PosicaoSensorUltrassonico.LateralDireitaFrontal, _limiteMin: true, _limiteMax: true, _limiteMinVal: 15, _limiteMaxVal: 30, _margemMin: 3, _margemMax: 3, _desvio: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 3, _posicao: PosicaoSensorUltrassonico.LateralEsquerdaTraseiro, _limiteMin: true, _limiteMax: true, _limiteMinVal: 15, _limiteMaxVal: 30, _margemMin: 3, _margemMax: 3, _desvio: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 4, _posicao: PosicaoSensorUltrassonico.LateralDireitaTraseiro, _limiteMin: true, _limiteMax: true, _limiteMinVal: 15, _limiteMaxVal: 30, _margemMin: 3, _margemMax: 3, _desvio: true));
                    break;
                // The front and rear centre sensors stop the robot. The side-centre sensors set the
                // avoidance direction in CalcularErroUltrassons.
                case ConfiguracaoSensorUltrassonico.SupervisaoAreaComObstaculos:
                    // This sensor has both actions, but CalcularErroUltrassons checks Parada first
                    // and stops the scan, so its avoidance flag never counts. The band triggers
                    // below 16 or above 54 cm.
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 1, _posicao: PosicaoSensorUltrassonico.FrontalCentro, _limiteMin: true, _limiteMax: true, _limiteMinVal: 20, _limiteMaxVal: 50, _margemMin: 4, _margemMax: 4, _desvio: true, _parada: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 2, _posicao: PosicaoSensorUltrassonico.LateralEsquerdaCentral, _limiteMin: true, _limiteMax: true, _limiteMinVal: 20, _limiteMaxVal: 50, _margemMin: 4, _margemMax: 4, _desvio: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 3, _posicao: PosicaoSensorUltrassonico.LateralDireitaCentral, _limiteMin: true, _limiteMax: true, _limiteMinVal: 20, _limiteMaxVal: 50, _margemMin: 4, _margemMax: 4, _desvio: true));
                    configuracoesPadraoUltrassom.Sensores.Add(DefineDadosSensor(_id: 4, _posicao: PosicaoSensorUltrassonico.TraseiroCentro, _limiteMin: true, _limiteMax: true, _limiteMinVal: 20, _limiteMaxVal: 50, _margemMin: 4, _margemMax: 4, _desvio: true, _parada: true));
                    break;
                // Leaves the sensor list empty.
                default:
                    break;
            }

            return configuracoesPadraoUltrassom;
        }

        /// <summary>
        /// With only an ID given, the defaults produce an unconnected sensor with no limits and no
        /// actions. LeituraCm stays at 0 until a reading is written.
        /// </summary>
        private static UltrasonicA05ConfiguracoesSensor DefineDadosSensor(
            int _id,
            PosicaoSensorUltrassonico _posicao = PosicaoSensorUltrassonico.NaoConectado,
            bool _limiteMin = false, bool _limiteMax = false,
            double _limiteMinVal = 0, double _limiteMaxVal = 0,
            double _margemMin = 0, double _margemMax = 0,
            bool _desvio = false, bool _parada = false)
        {
            return new UltrasonicA05ConfiguracoesSensor
            {
                ID = _id,
                Posicao = _posicao,
                LimiteMinimo = _limiteMin,
                LimiteMaximo = _limiteMax,
                LimiteMinimoVal = _limiteMinVal,
                LimiteMaximoVal = _limiteMaxVal,
                MargemMinimo = _margemMin,
                MargemMaximo = _margemMax,
                Desvio = _desvio,
                Parada = _parada
            };
        }

        /// <summary>
        /// Returns 0 when there is nothing to act on, double.MaxValue when a stop is needed, and
        /// otherwise erroTotal divided by pesoTotal. A negative result pushes toward the right and
        /// a positive one toward the left.
        /// </summary>
        public static double CalcularErroUltrassons()
        {
            // Variáveis para armazenar a soma do desvio, peso total e diferenças direcionais
            double erroTotal = 0;
            double pesoTotal = 0;
            double diferencaDirecional = 0;

            bool parada = false;
            bool desvioEsq = false;
            bool desvioDir = false;

            // The null-conditional chain yields null when the operation has no DispSen or no
            // Dados, and the next check then returns 0.
            UltrasonicA05Configuracoes config = Variaveis.OperacaoEmAndamento.DispSen?.Dados?.ConfiguracaoSensorUltrassom;

            // All on an empty sensor list is true, so a configuration with no sensors returns 0
            // here. So does one where every sensor is unconnected or has no action.
            if (!UltrasonicA05Service.Iniciado || config == null || config.Configuracao == ConfiguracaoSensorUltrassonico.NaoUtilizado || config.Sensores.All(x => x.Posicao == PosicaoSensorUltrassonico.NaoConectado) || config.Sensores.All(x => !x.Parada && !x.Desvio))
                return 0;

            // The alignment term is used only in this mode, and only sensors that are currently
            // triggered take part in it.
            if (config.Configuracao == ConfiguracaoSensorUltrassonico.AlinhamentoLateral)
            {
                // Obtém os sensores laterais que estão atuados
                var sensorEsqFrontal = config.Sensores.FirstOrDefault(s => s.Posicao == PosicaoSensorUltrassonico.LateralEsquerdaFrontal && s.SensorAtuado);
                // FirstOrDefault takes the first triggered sensor at each position; any further
                // sensor with the same position is ignored.
                var sensorEsqTraseiro = config.Sensores.FirstOrDefault(s => s.Posicao == PosicaoSensorUltrassonico.LateralEsquerdaTraseiro && s.SensorAtuado);
                var sensorDirFrontal = config.Sensores.FirstOrDefault(s => s.Posicao == PosicaoSensorUltrassonico.LateralDireitaFrontal && s.SensorAtuado);
                var sensorDirTraseiro = config.Sensores.FirstOrDefault(s => s.Posicao == PosicaoSensorUltrassonico.LateralDireitaTraseiro && s.SensorAtuado);

                // Calcula as diferenças se ambos os sensores esquerdo existirem
                if (sensorEsqFrontal != null && sensorEsqTraseiro != null)
                {
                    // Diferença entre o sensor esquerdo frontal e traseiro
                    diferencaDirecional += (sensorEsqFrontal.LeituraCm - sensorEsqTraseiro.LeituraCm) * -1;
                    // The left difference is negated, so left front 52 and rear 48 add -4 and
                    // raise pesoTotal to 0.5.
                    pesoTotal += 0.5;
                }

                // The right difference keeps its sign, so right front 18 and rear 22 add -4.
                if (sensorDirFrontal != null && sensorDirTraseiro != null)
                {
                    // Diferença entre o sensor direito frontal e traseiro
                    diferencaDirecional += sensorDirFrontal.LeituraCm - sensorDirTraseiro.LeituraCm;
                    // pesoTotal is now 0.5 or 1.0, so the next step halves the summed difference
                    // whenever any pair was used. pesoTotal then gains another 0.5, giving a
                    // divisor of 1.0 for one pair or 1.5 for two. With only the left pair above,
                    // -4 becomes -2, and -2 divided by 1.0 is -2.
                    pesoTotal += 0.5;
                }

                // Considera a média da diferença, considerando os sensores esquerdos e direitos
                erroTotal += diferencaDirecional * (pesoTotal > 0 ? 0.5 : 1);

                // Acumula o peso total da parte de alinhamento
                pesoTotal += 0.5;
            }

            // Bloco - Percorre todos os sensores para verificar se precisa desviar ou parar
            foreach (var sensor in config.Sensores.Where(s => s.SensorAtuado))
            {
                // Ignora sensores não conectados ou sem ação de desvio ou parada
                if (sensor.Posicao == PosicaoSensorUltrassonico.NaoConectado || (!sensor.Desvio && !sensor.Parada))
                    continue;

                // Verifica se o sensor exige parada
                if (sensor.Parada)
                {
                    // Any triggered sensor with Parada decides the result. The break skips the
                    // remaining sensors, so their avoidance flags are never collected.
                    parada = true;
                    break; // Pausa imediata para qualquer obstáculo crítico
                }

                // Verifica obstáculo lateral
                if (sensor.Desvio)
                {
                    // The six lateral positions (front, centre and rear) and the four front and rear
                    // corner positions set a direction. An avoid-only front or rear centre sensor is
                    // seen but does not change the result.
                    if (sensor.Posicao == PosicaoSensorUltrassonico.LateralEsquerdaFrontal || sensor.Posicao == PosicaoSensorUltrassonico.LateralEsquerdaTraseiro
                        || sensor.Posicao == PosicaoSensorUltrassonico.FrontalEsquerdo || sensor.Posicao == PosicaoSensorUltrassonico.TraseiroEsquerdo || sensor.Posicao == PosicaoSensorUltrassonico.LateralEsquerdaCentral)
                        desvioEsq = true;  // Força o movimento para a direita
                    else if (sensor.Posicao == PosicaoSensorUltrassonico.LateralDireitaFrontal || sensor.Posicao == PosicaoSensorUltrassonico.LateralDireitaTraseiro
                        || sensor.Posicao == PosicaoSensorUltrassonico.FrontalDireito || sensor.Posicao == PosicaoSensorUltrassonico.TraseiroDireito || sensor.Posicao == PosicaoSensorUltrassonico.LateralDireitaCentral)
                        desvioDir = true;  // Força o movimento para a esquerda
                }
            }

            // Triggered avoidance on both sides also counts as a stop. A single side instead
            // overwrites both erroTotal and pesoTotal, so the alignment term is dropped. In the
            // preset lateral mode the triggered pair sensors also have Desvio set, so the earlier
            // -2 becomes -1 / 0.3, about -3.33.
            if (parada || (desvioEsq && desvioDir))
                return double.MaxValue; // Retorna max value (inválido) sem peso para indicar a parada necessária
            else
                // Desvios
                if (desvioEsq)  // Força a volta para a direita (valor negativo, indicando desvio para a esquerda)
            {
                // Left-side avoidance returns -1 / 0.3, about -3.33.
                erroTotal = -1;
                pesoTotal = 0.3;
            }
            else if (desvioDir)  // Força o volta para a esquerda (valor positivo, indicando desvio para a direita)
            {
                // Right-side avoidance returns 1 / 0.3, about 3.33.
                erroTotal = 1;
                pesoTotal = 0.3;
            }

            // Calcula e retorna o erro médio para o alinhamento (se não houver paradas nem desvios)
            return pesoTotal > 0 ? erroTotal / pesoTotal : 0;
        }

        /// <summary>
        /// Names are tested in this order: Esquerd, Direit, Frontal, Traseiro. A corner such as
        /// FrontalEsquerdo therefore maps to "Esquerda" rather than "Frontal", and only the centre
        /// positions map to "Frontal" or "Traseira". A value with no match, such as NaoConectado,
        /// maps to "Desconhecida".
        /// </summary>
        public static string ObterCategoriaSensor(PosicaoSensorUltrassonico posicao)
        {
            if (posicao.ToString().Contains("Esquerd")) return "Esquerda";
            else if (posicao.ToString().Contains("Direit")) return "Direita";
            else if (posicao.ToString().Contains("Frontal")) return "Frontal";
            else if (posicao.ToString().Contains("Traseiro")) return "Traseira";
            else return "Desconhecida"; // Caso tenha um valor inesperado
        }
    }
}
