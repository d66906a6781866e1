/*
 * Computes the steering, speed and nozzle commands for GPS-map mode and writes them into the
 * running operation's control object. Steering uses either a PID fed by trajectory errors, with
 * gains scaled by the speed setpoint, or an awaited MPC controller. Speed falls to the minimum
 * while entering, leaving or maneuvering; otherwise it drops with the angular error through a
 * filter. All entry points read and write shared state under Variaveis.OperacaoEmAndamento.
 * Outside a running operation they zero the angle and speed and clear the nozzle commands.
 */
using LanveVio.Comum;
using LanveVio.Models.Modules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models.Operacoes
{
    public class OperacaoMapaGPSModel
    {
        public OperacaoMapaGPSSensoriamentoModel Sensoriamento { get; set; } = new OperacaoMapaGPSSensoriamentoModel();

        #region CONTROLE
        /// <summary>
        /// This method is async void, so the caller does not wait for the MPC result, and the angle
        /// is written when Compute completes. A null MPC result gives angle 0 with front-wheel
        /// movement. A controller type other than PID or MPC leaves the previous commands in place.
        /// </summary>
        public async void DefinirDadosControleDir()
        {
            if (Variaveis.OperacaoEmAndamento.Modo != Enums.ModoOperacao.MapaGPS)
                return;

            OperacaoControleModel Controle = Variaveis.OperacaoEmAndamento.Controle;

            if (Variaveis.OperacaoEmAndamento.StatusAtual != Enums.StatusOperacao.EmAndamento || Variaveis.OperacaoEmAndamento.Finalizando)
            {
                // Only the angle is zeroed here; TipoMovimento keeps its last value.
                Controle.Angulo = 0;
                return;
            }

            switch (Controle.TipoControleDirecional)
            {
                case Enums.TiposControladorDirecional.PID:
                    DefinirAnguloSP();
                    break;
                case Enums.TiposControladorDirecional.MPC:
                    OperacaoSensoriamentoLogModel Sensoriamento = Variaveis.OperacaoEmAndamento.Sensoriamento;
                    var resultado = await Variaveis.OperacaoEmAndamento.Controle.ControladorMPC.Compute(Sensoriamento.Gps.Latitude, Sensoriamento.Gps.Longitude, Sensoriamento.Gps.AnguloCarroDefinido, Sensoriamento.Movimentacao.VelocidadeMedia);
                    Controle.Angulo = resultado?.angulo ?? 0;
                    Controle.TipoMovimento = resultado?.tipo ?? Enums.TipoMovimentoDirecional.RodasDianteiras;
                    break;
            }
        }

        private void DefinirAnguloSP()
        {
            CalcularAnguloInclinacao();
            DefinirTipoMovimento();
        }

        /// <summary>
        /// Chooses SobRodas when the car is maneuvering between streets, is entering or leaving
        /// one, or when the relevant heading error reaches Angulo_Max. That is the path error
        /// inside the corridor and the next-point error outside it. Every other case uses
        /// front-wheel steering.
        /// </summary>
        private void DefinirTipoMovimento()
        {
            OperacaoSensoriamentoLogTrajetoriaModel Trajetoria = Variaveis.OperacaoEmAndamento.Sensoriamento.Trajetoria;
            OperacaoControleModel Controle = Variaveis.OperacaoEmAndamento.Controle;

            bool MovimentarSobRua = false;

            //Caso esteja manobrando entre as ruas, entrando ou saindo de rua, ou com erro angular acima do máximo, realiza movimento sob rodas.
            if (Trajetoria.ManobrandoEntreRuas ||
                Trajetoria.StatusCarro == Enums.StatusCarroMapa.SaindoRua ||
                Trajetoria.StatusCarro == Enums.StatusCarroMapa.EntrandoRua ||
                (Trajetoria.CorredorAtual.Dentro && Math.Abs(Trajetoria.ErroOrientacaoAngularCaminho) >= Controle.Angulo_Max) ||
                (!Trajetoria.CorredorAtual.Dentro && Math.Abs(Trajetoria.ErroOrientacaoAngularProximoPonto) >= Controle.Angulo_Max))
                MovimentarSobRua = true;

            Controle.TipoMovimento = MovimentarSobRua ? Enums.TipoMovimentoDirecional.SobRodas : Enums.TipoMovimentoDirecional.RodasDianteiras;
        }

        private void CalcularAnguloInclinacao()
        {
            // Transfere as variáveis
            OperacaoSensoriamentoLogTrajetoriaModel Trajetoria = Variaveis.OperacaoEmAndamento.Sensoriamento.Trajetoria;
            OperacaoControleModel Controle = Variaveis.OperacaoEmAndamento.Controle;

            // Define o erro para prosseguir com o cálculo no controlador PID baseado no status da trajetória
            double Erro = (Trajetoria.CorredorAtual.Dentro && Math.Abs(Trajetoria.ErroLateralAngular) < 30 && Trajetoria.PontoAtual.Tipo != Enums.TipoPontoRua.BordaSaida) || Trajetoria.PontoAtual.Tipo == Enums.TipoPontoRua.BordaEntrada || Trajetoria.PontoAtual.Tipo == Enums.TipoPontoRua.LigacaoEntrada
                            ? Trajetoria.ErroOrientacaoAngularCombinado
                            : Trajetoria.ErroOrientacaoAngularProximoPonto;

            PIDModel PIDDirecional = Controle.PIDdirecional;

            // Evita acionamento com o carro parado
            if (Trajetoria.StatusCarro != Enums.StatusCarroMapa.Parado)
            {
                AjustarGanhosPID(Controle); //Ajusta os ganhos do PID conforme a velocidade definida
                PIDDirecional.LimiteSaida = Controle.Angulo_Max;
                PIDDirecional.Atualizar(Erro, 0);
            }

            // The output is clamped to the range from Angulo_Min to Angulo_Max and rounded: with
            // limits -30 and 30, a Saida of 37.456 gives 30 and 12.3456 gives 12.35.
            double NovoAngulo = PIDDirecional.Saida;
            NovoAngulo = Math.Min(Controle.Angulo_Max, NovoAngulo); // Limita para o angulo máximo permitido
            NovoAngulo = Math.Max(Controle.Angulo_Min, NovoAngulo); // Limita para o angulo mínimo permitido
            NovoAngulo = Math.Round(NovoAngulo, 2);

            Controle.Angulo = NovoAngulo;
        }

        private void AjustarGanhosPID(OperacaoControleModel Controle)
        {
            PIDModel PIDDirecional = Controle.PIDdirecional;

            // Maps the setpoint onto the span between the speed limits: Max 80, Min 20 and SP 50
            // give 60 × 50 / 100 = 30, so velNorm is 0.3.
            double PercentualVelocidade = (Controle.PercentualVelocidadeMax - Controle.PercentualVelocidadeMin) * Controle.PercentualVelocidadeSP / 100;
            double velNorm = FuncoesMatematicas.Clamp((PercentualVelocidade) / 100.0, 0.0, 1.0);

            // At velNorm 0.3, Kp is 0.964 × KpBase, Ki is about 0.836 × KiBase and Kd is about
            // 1.283 × KdBase. Ki stays 0 for any velNorm of 0.6 or more.
            PIDDirecional.Kp = PIDDirecional.KpBase * (1.0 - 0.4 * Math.Pow(velNorm, 2.0)); // reduz Kp até -40% em alta velocidade
            PIDDirecional.Ki = velNorm >= 0.6 ? 0.0 : PIDDirecional.KiBase * (1.0 - Math.Pow(velNorm, 1.5)); // zera Ki a partir de 60% (sem I) e reduz suavemente o resto da velocidade
            PIDDirecional.Kd = PIDDirecional.KdBase * (1.0 + 1.2 * Math.Pow(velNorm, 1.2)); // aumenta Kd até +120% com a velocidade

            // Debug
            Console.WriteLine($"[PID ADAPT] Vel={PercentualVelocidade:F1}% | Kp={PIDDirecional.Kp:F3}, Ki={PIDDirecional.Ki:F3}, Kd={PIDDirecional.Kd:F3}");
        }

        /// <summary>
        /// Sets the speed setpoint from the trajectory status, then clamps it between
        /// PercentualVelocidadeMin and PercentualVelocidadeMax. Only the Direcionando and
        /// CaminhandoRua branches pass through the speed filter. A status not listed keeps the
        /// previous setpoint before the clamp.
        /// </summary>
        public void DefinirDadosControleMov()
        {
            if (Variaveis.OperacaoEmAndamento.Modo != Enums.ModoOperacao.MapaGPS)
                return;

            OperacaoControleModel Controle = Variaveis.OperacaoEmAndamento.Controle;

            if (Variaveis.OperacaoEmAndamento.StatusAtual != Enums.StatusOperacao.EmAndamento || Variaveis.OperacaoEmAndamento.Finalizando)
            {
                Controle.PercentualVelocidadeSP = 0;
                Controle.FiltroVelocidade.Reset(Controle.PercentualVelocidadeSP);
                return;
            }

            switch (Variaveis.OperacaoEmAndamento.Trajetoria.StatusAtual)
            {
                case Enums.StatusCarroMapa.Parado:
                    Controle.PercentualVelocidadeSP = 0;
                    break;

                case Enums.StatusCarroMapa.Direcionando:
                    SonarCamModel Sonar = Variaveis.OperacaoEmAndamento.Sensoriamento.Sonar;

                    bool Manobrando = Variaveis.OperacaoEmAndamento.Trajetoria.ManobrandoEntreRuas;
                    bool DesvioSonar = Sonar.Iniciado && Sonar.DesvioNecessario;

                    if (Manobrando || DesvioSonar)
                        Controle.PercentualVelocidadeSP = (Controle.PercentualVelocidadeMin); // Valor minimo velocidade
                    else
                        Controle.PercentualVelocidadeSP = (CalcularVelocidadeRelativa(Controle));

                    break;

                case Enums.StatusCarroMapa.EntrandoRua:
                    Controle.PercentualVelocidadeSP = Controle.PercentualVelocidadeMin; // Valor minimo velocidade
                    break;

                case Enums.StatusCarroMapa.SaindoRua:
                    Controle.PercentualVelocidadeSP = Controle.PercentualVelocidadeMin; // Valor minimo velocidade
                    break;

                case Enums.StatusCarroMapa.CaminhandoRua:
                    // This reads this model's own Sensoriamento counter, so any weed on radar
                    // holds the car at minimum speed while it moves along the street.
                    if (Sensoriamento.ErvasNoRadar > 0)
                        Controle.PercentualVelocidadeSP = Controle.PercentualVelocidadeMin; // Valor minimo velocidade
                    else
                        Controle.PercentualVelocidadeSP = CalcularVelocidadeRelativa(Controle);

                    break;

                case Enums.StatusCarroMapa.Manobrando:
                    Controle.PercentualVelocidadeSP = Controle.PercentualVelocidadeMin; // Valor minimo velocidade
                    break;
            }

            // Limita à velocidade mínima
            Controle.PercentualVelocidadeSP = Math.Max(Controle.PercentualVelocidadeMin, Controle.PercentualVelocidadeSP);

            // Limita à velocidade máxima
            Controle.PercentualVelocidadeSP = Math.Min(Controle.PercentualVelocidadeMax, Controle.PercentualVelocidadeSP);

            // Reseta o filtro destinado a misturar e filtrar valores de velocidades caso esteja na velocidade mínima
            if (Controle.PercentualVelocidadeSP == Controle.PercentualVelocidadeMin)
                Controle.FiltroVelocidade.Reset(Controle.PercentualVelocidadeSP);
        }

        /// <summary>
        /// Scales speed down linearly with the combined heading error up to 30 degrees, removing at
        /// most 85% of the range between the limits. With Max 80 and Min 20, an error of 15 gives a
        /// factor of 0.425 and a target of 80 − 60 × 0.425 = 54.5, while an error of 30 or more
        /// gives 29. The target then goes through FiltroVelocidade, and the result is rounded to 2
        /// decimals.
        /// </summary>
        private double CalcularVelocidadeRelativa(OperacaoControleModel Controle)
        {
            double erroAngular = Variaveis.OperacaoEmAndamento.Sensoriamento.Trajetoria.ErroOrientacaoAngularCombinado;

            double intensidadeErro = Math.Min(Math.Abs(erroAngular) / 30.0, 1.0);
            double fator = intensidadeErro * 0.85; // Fator máximo de desconto de velocidade: X% em curvas muito fechadas (30°+)

            // Faixa total de variação da velocidade
            double amplitude = Controle.PercentualVelocidadeMax - Controle.PercentualVelocidadeMin;

            // Calcula a redução proporcional
            double velocidadeAlvo = Controle.PercentualVelocidadeMax - (amplitude * fator);

            double velocidadeFinal = Math.Max(Controle.PercentualVelocidadeMin, velocidadeAlvo);

            return Math.Round(Controle.FiltroVelocidade.Filtrar(velocidadeFinal), 2);
        }

        /// <summary>
        /// Unlike the steering and speed methods, this one does not check the operation mode.
        /// </summary>
        public void DefinirDadosControleAtu()
        {
            OperacaoControleModel Controle = Variaveis.OperacaoEmAndamento.Controle;

            if (Variaveis.OperacaoEmAndamento.StatusAtual != Enums.StatusOperacao.EmAndamento || Variaveis.OperacaoEmAndamento.Finalizando)
            {
                // The new list holds the same nozzle objects as the device, so clearing
                // ComandoAtuar here also changes the device's own nozzles; null entries are
                // skipped.
                List<AtuadorBicoModel> BicosAtuados = new List<AtuadorBicoModel>(Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.BicosPulverizadores ?? new List<AtuadorBicoModel>());

                BicosAtuados.ForEach(x => { if (x != null) x.ComandoAtuar = false; });

                Controle.BicosAtuados = new List<AtuadorBicoModel>(BicosAtuados.ToList());
                return;
            }

            // While the operation runs, each nozzle is cloned, and a null entry becomes a new
            // default nozzle. An empty nozzle list yields a one-element list holding null through
            // DefaultIfEmpty. A missing device or missing data gives null.
            Controle.BicosAtuados = Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.BicosPulverizadores?.Select(x => x?.Clone() ?? new AtuadorBicoModel())?.DefaultIfEmpty()?.ToList();
        }
        #endregion
    }
}
