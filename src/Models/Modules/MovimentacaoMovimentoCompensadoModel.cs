using System;
using System.Collections.Generic;
using System.Linq;


namespace LanveVio.Models.Modules
{
    public class MovimentacaoMovimentoCompensadoModel
    {
        public struct GeometriaRobo
        {
            public double L;
            public double W;
        }

        public enum PoliticaFator
        {
            ReferenciaNoCentro,
            SomenteAumentarExterna
        }

        private static readonly List<Enums.TipoMovimentoDirecional> MovimentosCompensar = new()
        {
            Enums.TipoMovimentoDirecional.RodasDianteiras,
            Enums.TipoMovimentoDirecional.RodasTraseiras,
            Enums.TipoMovimentoDirecional.MovimentoArco
        };

        /// <summary>
        /// L is the wheelbase value divided by 100 and W the width in mm divided by 1000; both are
        /// read once, when the class is initialized.
        /// </summary>
        private static GeometriaRobo g = new()
        {
            L = VariaveisEquipamento.DistanciaEntreEixos / 100d,
            W = VariaveisEquipamento.LarguraEquipamentoMm / 1000d
        };

        public static Dictionary<string, double> compensacoes { get; set; } = new Dictionary<string, double>();

        public static Dictionary<string, double> _compAnt { get; set; }

        /// <summary>
        /// Atualiza as compensações com base no modo direcional atual e nos ângulos de cada módulo.
        /// </summary>
        public static void AtualizarDados()
        {
            // evita acessos repetidos
            var controle = Variaveis.OperacaoEmAndamento?.Controle;
            var modulos = Variaveis.OperacaoEmAndamento?.DispMvd?.Dados?.Modulos;

            // StatusAtual is read through a null-conditional, so no operation in progress falls
            // through to the neutral branch.
            if (Variaveis.OperacaoEmAndamento?.StatusAtual == Enums.StatusOperacao.EmAndamento &&
                controle != null &&
                modulos != null &&
                MovimentosCompensar.Contains(controle.TipoMovimento))
            {
                // --- 1) Ângulo do EIXO = eqangle(ângulos das rodas do eixo)
                // Se só há um motor, o ângulo do eixo = ângulo daquele motor.
                var anguloFrontEixo = EqAngleEixo(modulos
                    .Where(m => m.Modulo_ID?.Contains("F") == true)
                    .Select(m => (m.DirMotor?.Angulo_SP ?? 0) * (m.DirMotor.Sentido_SP == Enums.Sentido.Antihorario ? -1 : 1)));

                // Angulo_SP already carries the sign of Sentido_SP, so the front axle reads +|SP|
                // and the rear -|SP|; the arc radius relies on this when it takes tF - tR.
                var anguloRearEixo = EqAngleEixo(modulos
                    .Where(m => m.Modulo_ID?.Contains("T") == true)
                    .Select(m => (m.DirMotor?.Angulo_SP ?? 0) * (m.DirMotor.Sentido_SP == Enums.Sentido.Antihorario ? 1 : -1)));

                // --- 2) Fatores por roda, com base no raio do centro (Rc) via eixo
                // Usa o tipo de movimento atual do controle da operação:
                compensacoes = FatoresVelocidade(
                    modo: Variaveis.OperacaoEmAndamento?.Controle?.TipoMovimento ?? Enums.TipoMovimentoDirecional.RodasTraseiras,
                    deltaFrontDeg: anguloFrontEixo,
                    deltaRearDeg: anguloRearEixo,
                    g: g,
                    politica: PoliticaFator.ReferenciaNoCentro,
                    fatorMaximo: 1.6
                );
                // Smoothing runs only when the previous map has as many entries as the new one;
                // with a 0.8/0.2 blend, a step from 1.0 to 1.5 becomes 1.1 on the first update. A
                // key missing from the previous map takes the new value unblended.
                if (_compAnt != null && _compAnt.Count == compensacoes.Count)
                    compensacoes = compensacoes.ToDictionary(kv => kv.Key, kv => _compAnt.TryGetValue(kv.Key, out var a) ? a * 0.8 + kv.Value * 0.2 : kv.Value);
                // A copy is kept so the next blend reads last cycle's smoothed values, not the
                // dictionary that gets replaced.
                _compAnt = new Dictionary<string, double>(compensacoes);
            }
            else
            {
                // sem compensação: fator 1 para todos os módulos
                compensacoes = (modulos ?? Enumerable.Empty<ModuloMvdModel>()).ToDictionary(x => x.Modulo_ID, x => 1.0);
            }
        }

        private static double Deg2Rad(double deg) => deg * Math.PI / 180.0;
        private static double EqAngleEixo(IEnumerable<double> angsDeg)
        {
            if (angsDeg == null) return 0.0;

            // materializa uma vez só; evita enumeração múltipla e duplicata de cálculos
            var angs = angsDeg.ToList();
            // Zero degrees means straight ahead, so an axle with no matching module never bends
            // the path.
            if (angs.Count == 0) return 0.0;

            // ângulo equivalente: tanφ = Σ tanθ_i / n
            var mediaTangente = angs.Select(th => Math.Tan(th * Math.PI / 180.0)).Average();
            return Math.Atan(mediaTangente) * 180.0 / Math.PI;
        }

        /// <summary>
        /// Calcula o raio do centro instantâneo (Rc) do robô.
        /// </summary>
        /// <param name="modo">Tipo de movimento direcional atual.</param>
        /// <param name="deltaFrontDeg">Ângulo aplicado nas rodas dianteiras (graus).</param>
        /// <param name="deltaRearDeg">Ângulo aplicado nas rodas traseiras (graus).</param>
        /// <param name="g">Geometria do robô (L e W).</param>
        /// <param name="Rc">Saída: raio do centro instantâneo (+ => gira para direita, − => gira para esquerda).</param>
        /// <returns>True se o cálculo foi possível; false em caso de divisão por zero.</returns>
        static private bool TryCalcularRaioCentro(
            Enums.TipoMovimentoDirecional modo,
            double deltaFrontDeg,
            double deltaRearDeg,
            GeometriaRobo g,
            out double Rc)
        {
            var tF = Math.Tan(Deg2Rad(deltaFrontDeg));
            var tR = Math.Tan(Deg2Rad(deltaRearDeg));
            Rc = double.PositiveInfinity;

            switch (modo)
            {
                case Enums.TipoMovimentoDirecional.RodasDianteiras:
                    // Below 1e-6 the tangent means straight-line travel, so the radius would be
                    // infinite; returning false makes the caller use neutral factors of 1.0.
                    if (Math.Abs(tF) < 1e-6) return false;
                    Rc = g.L / tF;
                    return true;

                case Enums.TipoMovimentoDirecional.RodasTraseiras:
                    if (Math.Abs(tR) < 1e-6) return false;
                    Rc = g.L / tR;
                    return true;

                case Enums.TipoMovimentoDirecional.MovimentoArco:
                    // In arc mode both axles steer, so the radius uses their tangent difference.
                    // For example, with L=1.2 and tangents 0.2 and -0.2, Rc = 1.2/0.4 = 3.0.
                    var denom = tF - tR;
                    if (Math.Abs(denom) < 1e-6) return false;
                    Rc = g.L / denom;
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Calcula o raio efetivo de cada roda a partir do raio do centro (Rc).
        /// </summary>
        static private void CalcularRaiosPorRoda(
            Enums.TipoMovimentoDirecional modo,
            double Rc,
            GeometriaRobo g,
            out double rFL, out double rFR, out double rRL, out double rRR)
        {
            var absRc = Math.Abs(Rc);

            if (modo == Enums.TipoMovimentoDirecional.RodasDianteiras)
            {
                // The floor of 1e-6 stops the inner wheel radius from reaching zero or going
                // negative when the center falls within half the track width.
                rRL = Math.Max(1e-6, absRc - g.W / 2.0);
                rRR = Math.Max(1e-6, absRc + g.W / 2.0);

                // Rodas dianteiras giram → raio efetivo inclui L
                rFL = Math.Sqrt(Math.Pow(absRc - g.W / 2.0, 2) + Math.Pow(g.L, 2));
                // The steered axle sits at distance L from the turn center along the length, so
                // its radius is the hypotenuse of the lateral offset and L.
                rFR = Math.Sqrt(Math.Pow(absRc + g.W / 2.0, 2) + Math.Pow(g.L, 2));
            }
            else if (modo == Enums.TipoMovimentoDirecional.RodasTraseiras)
            {
                rFL = Math.Max(1e-6, absRc - g.W / 2.0);
                rFR = Math.Max(1e-6, absRc + g.W / 2.0);

                // Rodas traseiras giram → raio efetivo inclui L
                rRL = Math.Sqrt(Math.Pow(absRc - g.W / 2.0, 2) + Math.Pow(g.L, 2));
                rRR = Math.Sqrt(Math.Pow(absRc + g.W / 2.0, 2) + Math.Pow(g.L, 2));
            }
            else // Arco completo
            {
                // Here the turn center is taken to lie halfway along the wheelbase, so all four
                // wheels are L/2 from it lengthwise.
                var d = g.L / 2.0;
                rFL = Math.Sqrt(Math.Pow(absRc - g.W / 2.0, 2) + d * d);
                rFR = Math.Sqrt(Math.Pow(absRc + g.W / 2.0, 2) + d * d);
                rRL = Math.Sqrt(Math.Pow(absRc - g.W / 2.0, 2) + d * d);
                rRR = Math.Sqrt(Math.Pow(absRc + g.W / 2.0, 2) + d * d);
            }
        }

        /// <summary>
        /// Calcula os fatores de velocidade de cada roda para manter o robô em um arco cinematicamente consistente.
        /// </summary>
        /// <param name="modo">Tipo de movimento direcional atual.</param>
        /// <param name="deltaFrontDeg">Ângulo aplicado nas rodas dianteiras (em graus).</param>
        /// <param name="deltaRearDeg">Ângulo aplicado nas rodas traseiras (em graus).</param>
        /// <param name="g">Geometria física do robô (comprimento L e largura W).</param>
        /// <param name="politica">Define se os fatores referenciam a roda central ou se só aumentam a externa.</param>
        /// <param name="fatorMaximo">Limite máximo para evitar saturação (padrão: 1.5).</param>
        /// <returns>Dicionário com fatores por módulo (Modulo_ID, fator).</returns>
        public static Dictionary<string, double> FatoresVelocidade(
            Enums.TipoMovimentoDirecional modo,
            double deltaFrontDeg,
            double deltaRearDeg,
            GeometriaRobo g,
            PoliticaFator politica,
            double fatorMaximo = 1.5)
        {
            // If no radius can be computed, every module gets a neutral factor of 1.0. Neutral
            // maps skip the smoothing step, so the output can jump.
            if (!TryCalcularRaioCentro(modo, deltaFrontDeg, deltaRearDeg, g, out var Rc))
                return Variaveis.OperacaoEmAndamento
                    .DispMvd.Dados.Modulos
                    .ToDictionary(x => x.Modulo_ID, x => 1.0);

            CalcularRaiosPorRoda(modo, Rc, g, out var FL, out var FR, out var RL, out var RR);

            var absRc = Math.Abs(Rc);

            // Turn side comes from the last direction of the Dir control, not from the sign of Rc,
            // because the radii below use only |Rc|. If no Dir control exists, FirstOrDefault
            // yields null and this line throws.
            bool curvaParaEsquerda = Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Enums.T_Code.Dir).UltimaDirecao == Enums.Direcao.Esquerda;
            var rFront = curvaParaEsquerda ? FL : FR;
            var kFront = curvaParaEsquerda ? FR : FL;
            var rRear = curvaParaEsquerda ? RL : RR;
            var kRear = curvaParaEsquerda ? RR : RL;

            double fFL, fFR, fRL, fRR;

            // Dividing by |Rc| gives the body center factor 1.0; the inner wheels drop below 1 and
            // the outer wheels rise above it.
            if (politica == PoliticaFator.ReferenciaNoCentro)
            {
                // Centro = 1.0 para todas as rodas
                fFL = rFront / absRc;
                fFR = kFront / absRc;
                fRL = rRear / absRc;
                fRR = kRear / absRc;
            }
            else
            {
                // Apenas a roda externa é aumentada; a interna fica em 1.0
                fFL = 1.0;
                // This ratio is always 1 or more, so only the outer wheel is sped up relative to
                // the inner one.
                fFR = kFront / rFront;
                fRL = 1.0;
                fRR = kRear / rRear;
            }

            // Aplica saturação em cada roda
            fFL = Math.Min(fatorMaximo, fFL);
            fFR = Math.Min(fatorMaximo, fFR);
            fRL = Math.Min(fatorMaximo, fRL);
            fRR = Math.Min(fatorMaximo, fRR);

            // retorna key/value (Modulo_ID, fator)
            return Variaveis.OperacaoEmAndamento
                .DispMvd.Dados.Modulos
                .ToDictionary(x => x.Modulo_ID, x => ((x.Modulo_ID == "ET" ? fRL : x.Modulo_ID == "DT" ? fRR : x.Modulo_ID == "EF" ? fFL : x.Modulo_ID == "DF" ? fFR : 1.0)));
        }
    }
}
