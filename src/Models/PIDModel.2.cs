using System;
using LanveVio.Services;

namespace LanveVio.Models
{
    /// <summary>
    /// PID controller. The integral resets on a sign change of the error and is limited two ways,
    /// and the derivative is filtered.
    /// </summary>
    public class PIDModel
    {
        // Propriedades para os valores atuais
        public double SetPoint { get; set; } = 0;
        public double ValorAtual { get; private set; } = 0;
        public double Saida { get; private set; } = 0;

        // Ganhos do PID
        public double KpBase { get; set; } = 0.55;
        public double Kp { get; set; } = 0.65;
        public double KiBase { get; set; } = 0.005;
        public double Ki { get; set; } = 0.015;
        public double KdBase { get; set; } = 0.08;
        public double Kd { get; set; } = 0.055;

        // Limitadores
        public double LimiteSaida { get; set; } = 100; // Limite máximo para a saída
        public double LimiteSomaErro { get; set; } = 50; // Limite máximo para o integrador

        // Variáveis internas
        private double _erroAnterior = 0; // Erro no ciclo anterior
        private double _somaErro = 0; // Integral acumulada

        // Filtro para o termo derivativo
        private const double FiltroDerivativo = 0.2; // Coeficiente de amortecimento (0 a 1)
        private double _erroDerivativoSuavizado = 0; // Valor filtrado do termo derivativo

        private DateTime _ultimaAtualizacao; // Timestamp da última chamada de Atualizar

        // Construtor padrão
        public PIDModel()
        {
            // Sets _ultimaAtualizacao to DateTime.MinValue, which marks the next Atualizar as the
            // first call.
            Resetar();
        }

        // Método principal para calcular a saída
        public void Atualizar(double valorAtual, double setPoint)
        {
            // On the first call the elapsed time comes out as zero, and the 0.01 s floor below
            // then applies.
            if (_ultimaAtualizacao == DateTime.MinValue)
            {
                _ultimaAtualizacao = DateTime.Now;
            }

            // Calcula o deltaTime dinamicamente com base no tempo real
            var deltaTime = (DateTime.Now - _ultimaAtualizacao).TotalSeconds;

            // Período de atualização (em segundos)
            double GPSFrequenciaAtualizao = 1.0 / GPSService.TaxaAmostragemHz;

            // Tolerância para lidar com atrasos de threads (50% a mais do tempo de atualização)
            double tolerancia = GPSFrequenciaAtualizao * 1.5;

            // Garantir que o deltaTime não seja muito pequeno ou absurdamente grande
            deltaTime = Math.Max(0.01, Math.Min(deltaTime, tolerancia)); // Limite de segurança

            // Example: at 10 Hz the period is 0.1 s and the ceiling is 0.15 s. A 2 s stall is
            // therefore treated as 0.15 s, and a 1 ms gap as 0.01 s.
            Atualizar(valorAtual, setPoint, deltaTime);

            // Taken after the calculation, so the time spent inside Atualizar counts toward the
            // next interval.
            _ultimaAtualizacao = DateTime.Now;
        }

        /// <summary>
        /// Does the calculation with a caller-supplied interval. Throws ArgumentException when
        /// deltaTime is zero or negative.
        /// </summary>
        public void Atualizar(double valorAtual, double setPoint, double deltaTime)
        {
            if (deltaTime <= 0)
            {
                throw new ArgumentException("deltaTime deve ser maior que zero.", nameof(deltaTime));
            }

            SetPoint = setPoint;
            ValorAtual = valorAtual;

            // Calcula o erro
            double erro = SetPoint - ValorAtual;

            // Detecta mudança de sinal no erro
            if (Math.Sign(erro) != Math.Sign(_erroAnterior))
            {
                // Reseta o integrador para evitar acúmulo indevido
                _somaErro = 0;
            }

            // Integral acumulada
            _somaErro += erro * deltaTime;

            // Limita o acúmulo do integrador (Anti-Windup)
            _somaErro = FuncoesMatematicas.Clamp(_somaErro, -LimiteSomaErro, LimiteSomaErro);

            // Termo derivativo com filtro
            double erroDerivativo = (erro - _erroAnterior) / deltaTime;

            // Suprime o termo derivativo caso o erro seja muito alto
            if (Math.Abs(erro - _erroAnterior) > 10)
            {
                // Reduce the derivative impact for large error differences
                erroDerivativo *= 0.5;
            }

            // Low-pass filter that keeps 20% of the new derivative and 80% of the previous value.
            // From 0, a step derivative of 100 gives 20, then 36.
            _erroDerivativoSuavizado = FiltroDerivativo * erroDerivativo + (1 - FiltroDerivativo) * _erroDerivativoSuavizado;

            // Prevenção de overflow no termo derivativo
            _erroDerivativoSuavizado = FuncoesMatematicas.Clamp(_erroDerivativoSuavizado, -500, 500);

            // Calcula a saída do PID
            double saida = (Kp * erro) + (Ki * _somaErro) + (Kd * _erroDerivativoSuavizado);

            // Limita a saída para evitar saturação
            if (saida > LimiteSaida)
            {
                saida = LimiteSaida;
                // Removes this cycle's contribution to the integral while the output is saturated.
                // Because the integral was clamped before this, the result can land away from its
                // previous value.
                _somaErro -= erro * deltaTime; // Anti-Windup
            }
            else if (saida < -LimiteSaida)
            {
                saida = -LimiteSaida;
                _somaErro -= erro * deltaTime; // Anti-Windup
            }

            Saida = saida;

            // Atualiza o erro anterior
            _erroAnterior = erro;
        }

        // Método para resetar os valores internos do PID
        public void Resetar()
        {
            SetPoint = 0;
            ValorAtual = 0;
            _erroAnterior = 0;
            _somaErro = 0;
            _erroDerivativoSuavizado = 0;
            Saida = 0;
            _ultimaAtualizacao = DateTime.MinValue; // Reinicia o timestamp
        }

        /// <summary>
        /// The constructor runs Resetar first, and the initializer then overwrites every state
        /// field. The copy therefore continues exactly where the source was, timestamp included.
        /// </summary>
        public PIDModel Clone()
        {
            PIDModel novo = new PIDModel()
            {
                Kd = this.Kd,
                KdBase = this.KdBase,
                Ki = this.Ki,
                KiBase = this.KiBase,
                Kp = this.Kp,
                KpBase = this.KpBase,
                LimiteSaida = this.LimiteSaida,
                LimiteSomaErro = this.LimiteSomaErro,
                Saida = this.Saida,
                SetPoint = this.SetPoint,
                ValorAtual = this.ValorAtual,
                _erroAnterior = this._erroAnterior,
                _erroDerivativoSuavizado = this._erroDerivativoSuavizado,
                _somaErro = this._somaErro,
                _ultimaAtualizacao = this._ultimaAtualizacao,
            };

            return novo;
        }
    }
}
