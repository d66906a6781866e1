/*
 * Wraps a value of type T and, on every assignment, records the time since the previous
 * assignment, the resulting rate in Hz, and the largest and smallest values seen so far.
 */
using System;

namespace LanveVio.Services
{
    public class CanCommandFreqModel<T>
    {
        public DateTime lidoEm { get; set; } = DateTime.MinValue;

        private T _valor;

        public T valor
        {
            get => _valor;
            set
            {
                _valor = value;
                CalcularFrequencia();
                AtualizarExtremos();
            }
        }
        public double frequencia { get; private set; }  // Frequência em Hz
        public double dt { get; private set; }          // Tempo desde a última leitura

        private void CalcularFrequencia()
        {
            DateTime agora = DateTime.Now;

            // The first assignment only stamps lidoEm and reports 0 Hz, leaving dt at 0. After
            // that, two assignments 0.2 s apart give dt = 0.2 and frequencia = 5.
            if (lidoEm == DateTime.MinValue)
            {
                frequencia = 0;
            }
            else
            {
                dt = (agora - lidoEm).TotalSeconds;
                if (dt > 0)
                    frequencia = 1 / dt;
                else
                    frequencia = 0;
            }

            lidoEm = DateTime.Now;
        }

        /// <summary>
        /// These start values let the first convertible value become both the maximum and the
        /// minimum.
        /// </summary>
        public double ValorMaximo { get; private set; } = double.MinValue;
        public double ValorMinimo { get; private set; } = double.MaxValue;

        private void AtualizarExtremos()
        {
            try
            {
                var atual = Convert.ToDouble(valor);
                if (atual > ValorMaximo)
                    ValorMaximo = atual;
                if (atual < ValorMinimo)
                    ValorMinimo = atual;
            }
            catch
            {
            
            }
        }
    }
}
