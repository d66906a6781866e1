namespace LanveVio.Models
{
    /// <summary>
    /// One-dimensional Kalman filter with a constant-value model: the prediction step only grows
    /// the uncertainty by Q.
    /// </summary>
    public class KalmanFilter
    {
        private double _valorEstimado;
        private double _erroEstimado;
        private double _erroMedicao; // R : Erro na medição (quão confiável é o dado de entrada)
        private double _erroProcesso; // Q : Quanto o sistema pode mudar (ruído do processo)

        public KalmanFilter(double erroMedicao = 2.0, double erroProcesso = 0.1)
        {
            _erroMedicao = erroMedicao;
            _erroProcesso = erroProcesso;
            _valorEstimado = 0.0;
            // The estimate starts at 0, so early outputs are pulled toward 0; call Reset with the
            // first reading to avoid that lag.
            _erroEstimado = 1.0;
        }

        public double Filtrar(double valorMedido)
        {
            // Atualiza o erro estimado com base na variação do sistema (erroProcesso)
            _erroEstimado += _erroProcesso;

            // Calcula o ganho de Kalman
            double ganhoKalman = _erroEstimado / (_erroEstimado + _erroMedicao);

            // Atualiza o valor estimado com base na nova medição
            _valorEstimado += ganhoKalman * (valorMedido - _valorEstimado);

            // Atualiza o erro estimado com base no ganho de Kalman
            _erroEstimado = (1 - ganhoKalman) * _erroEstimado;

            return _valorEstimado;
        }

        /// <summary>
        /// Reseta o filtro para um novo ponto.
        /// </summary>
        /// <param name="novoValorEstimado">O novo valor estimado para reiniciar (por exemplo, o GPS).</param>
        public void Reset(double novoValorEstimado = 0.0)
        {
            _valorEstimado = novoValorEstimado;
            _erroEstimado = 1.0; // Reinicia o erro para um valor alto, indicando incerteza inicial
        }

        /// <summary>
        /// Copies all four state fields, so the clone continues filtering independently from the
        /// same state.
        /// </summary>
        public KalmanFilter Clone()
        {
            return new KalmanFilter(2.0, 0.1) // valores base (os mesmos do construtor)
            {
                _erroEstimado = this._erroEstimado,
                _erroMedicao = this._erroMedicao,
                _erroProcesso = this._erroProcesso,
                _valorEstimado = this._valorEstimado
            };
        }
    }
}
