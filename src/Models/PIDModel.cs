using LanveVio.Services;
using System;

namespace LanveVio.Models
{
    /// <summary>
    /// PID controller whose integral term resets when the error changes sign and whose derivative
    /// is smoothed.
    /// </summary>
    public class PIDModel
    {
        // Setpoint e valor atual
        public double SetPoint { get; set; } = 0; // Setpoint
        public double ValorAtual { get; private set; } = 0; // Valor atual (input)
        public double Saida { get; private set; } = 0; // Saída do PID

        // Parâmetros do PID
        public double KpBase { get; set; } = 0.55; // Proporcional
        /// <summary>
        /// Only Kp, Ki and Kd go into the output; the Base values are stored and copied but never
        /// used in the calculation.
        /// </summary>
        public double Kp { get; set; } = 0.65; // Proporcional
        public double KiBase { get; set; } = 0.005; // Integral
        public double Ki { get; set; } = 0.015; // Integral
        public double KdBase { get; set; } = 0.08; // Derivativo
        public double Kd { get; set; } = 0.055; // Derivativo

        // Limites de saída
        public double LimiteSaida { get; set; } = 100; // Limite máximo da saída
        /// <summary>
        /// Caps the magnitude of the integral sum, so the integral term can add at most Ki × 50 =
        /// 0.75 to the output with the default gains.
        /// </summary>
        public double LimiteSomaErro { get; set; } = 50; // Limite do somatório de erros

        // Termos internos
        private double _erroAnterior = 0;
        private double _somaErro = 0;
        private double _erroDerivativoSuavizado = 0;
        /// <summary>
        /// Weight given to the newest derivative in the exponential smoothing; older values keep
        /// 0.8 of their weight.
        /// </summary>
        private const double FiltroDerivativo = 0.2; // Filtro para suavizar o termo derivativo

        /// <summary>
        /// MinValue means not updated since the last reset, so the next timed update uses the
        /// minimum time step.
        /// </summary>
        private DateTime _ultimaAtualizacao;

        public PIDModel()
        {
            Resetar();
        }

        /// <summary>
        /// Atualiza os cálculos do PID com base no tempo de atualização (delta time).
        /// </summary>
        /// <param name="valorAtual">Valor atual (entrada)</param>
        /// <param name="setPoint">Setpoint (alvo)</param>
        public void Atualizar(double valorAtual, double setPoint)
        {
            // On the first call deltaTime works out to 0 and is then raised to the 0.01 s floor.
            if (_ultimaAtualizacao == DateTime.MinValue)
            {
                _ultimaAtualizacao = DateTime.Now;
            }

            // Calcula o tempo desde a última atualização (em segundos)
            double deltaTime = (DateTime.Now - _ultimaAtualizacao).TotalSeconds;

            // Caps the time step at 1.5 sample periods, so at 10 Hz it is held between 0.01 s and
            // 0.15 s, which limits how much a long pause can add to the integral.
            double intervaloEsperado = 1.0 / GPSService.TaxaAmostragemHz;
            double limiteSuperior = intervaloEsperado * 1.5;

            // Garantir que o deltaTime tenha um tempo mínimo e máximo
            deltaTime = Math.Max(0.01, Math.Min(deltaTime, limiteSuperior));

            // Chama o método de atualização com o deltaTime calculado
            Atualizar(valorAtual, setPoint, deltaTime);

            // Atualiza o tempo da última atualização
            _ultimaAtualizacao = DateTime.Now;
        }

        /// <summary>
        /// Atualiza os cálculos do PID.
        /// </summary>
        /// <param name="valorAtual">Valor atual (entrada)</param>
        public void Atualizar(double valorAtual, double setPoint, double deltaTime)
        {
            // A step of zero would divide by zero in the derivative, so it is rejected.
            if (deltaTime <= 0)
            {
                throw new ArgumentException("deltaTime deve ser maior que zero.", nameof(deltaTime));
            }

            SetPoint = setPoint;
            ValorAtual = valorAtual;

            // Calcula o erro
            double erro = SetPoint - ValorAtual;

            // Reset do acúmulo integral ao cruzar setpoint
            if (Math.Sign(erro) != Math.Sign(_erroAnterior))
            {
                // Math.Sign returns 0 at zero, so reaching the setpoint exactly, or starting from
                // zero, also clears the sum.
                _somaErro = 0;
            }

            // Atualiza o acúmulo integral
            _somaErro += erro * deltaTime;
            // FuncoesMatematicas.Clamp is assumed to limit the value to the given range, keeping
            // the sum between −50 and 50 with the default limit.
            _somaErro = FuncoesMatematicas.Clamp(_somaErro, -LimiteSomaErro, LimiteSomaErro); // Previne windup

            // Calcula o termo derivativo com suavização
            var derivativo = (erro - _erroAnterior) / deltaTime;
            // Halves the derivative when the error jumps by more than 10 in one step, for example
            // a jump from 0 to 20.
            if (Math.Abs(erro - _erroAnterior) > 10) // Evitar picos
            {
                derivativo *= 0.5; // Suaviza mudanças bruscas
            }

            // Exponential moving average: with a raw derivative of 100 and a previous value of 0,
            // the new value is 20.
            _erroDerivativoSuavizado = FiltroDerivativo * derivativo + (1 - FiltroDerivativo) * _erroDerivativoSuavizado;

            // Clamp to ±500 bounds the derivative term at Kd × 500 = 27.5 with the default gain.
            _erroDerivativoSuavizado = FuncoesMatematicas.Clamp(_erroDerivativoSuavizado, -500, 500);

            // Calcula a saída do PID
            double saidaCalculada = (Kp * erro) + (Ki * _somaErro) + (Kd * _erroDerivativoSuavizado);

            // Aplica os limites na saída
            if (saidaCalculada > LimiteSaida)
            {
                saidaCalculada = LimiteSaida;
                // Takes back this step's integral contribution while the output is saturated,
                // although the clamped sum might not have grown by that full amount.
                _somaErro -= erro * deltaTime; // Reduz o acúmulo integral para evitar windup
            }
            else if (saidaCalculada < -LimiteSaida)
            {
                saidaCalculada = -LimiteSaida;
                _somaErro -= erro * deltaTime; // Reduz o acúmulo integral para evitar windup
            }

            // Atualiza a saída interna
            Saida = saidaCalculada;

            // Atualiza o erro para o próximo ciclo
            _erroAnterior = erro;
        }

        /// <summary>
        /// Reseta todos os valores internos.
        /// </summary>
        public void Resetar()
        {
            SetPoint = 0;
            ValorAtual = 0;
            _erroAnterior = 0;
            _somaErro = 0;
            _erroDerivativoSuavizado = 0;
            Saida = 0;
            _ultimaAtualizacao = DateTime.MinValue; // Reseta o tempo da última atualização
        }

        /// <summary>
        /// Copies both the gains and the internal state, so the copy continues from the same
        /// integral sum, derivative and timestamp.
        /// </summary>
        public PIDModel Clone()
        {
            return new PIDModel()
            {
                Kd = Kd,
                KdBase = KdBase,
                Ki = Ki,
                KiBase = KiBase,
                Kp = Kp,
                KpBase = KpBase,
                LimiteSaida = LimiteSaida,
                LimiteSomaErro = LimiteSomaErro,
                Saida = Saida,
                SetPoint = SetPoint,
                ValorAtual = ValorAtual,

                _erroAnterior = _erroAnterior,
                _erroDerivativoSuavizado = _erroDerivativoSuavizado,
                _somaErro = _somaErro,
                _ultimaAtualizacao = _ultimaAtualizacao
            };
        }
    }
}
