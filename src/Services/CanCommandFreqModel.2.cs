/*
 * Holds the latest value of a reading, how often it arrives, and the smallest and largest numeric
 * values seen. Each assignment to valor stores the value, recomputes dt and frequencia from the
 * time since the previous assignment, and then updates the extremes.
 */
using LanveVio.Models.Enums;
using System;


namespace LanveVio.Services
{
    public class CanCommandFreqModel<T>
    {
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
        public double frequencia { get; private set; } // Em Hz
        public double dt { get; private set; } // Em segundos
        public DateTime lidoEm { get; set; } = DateTime.MinValue;

        public double ValorMaximo { get; private set; } = double.MinValue;
        public double ValorMinimo { get; private set; } = double.MaxValue;

        private void CalcularFrequencia()
        {
            // The first assignment has no earlier time, so frequencia is 0 and dt stays 0; a
            // second value 0.05 s later gives dt 0.05 and frequencia 20 Hz.
            if (lidoEm == DateTime.MinValue)
            {
                frequencia = 0;
            }
            else
            {
                var agora = DateTime.Now;
                dt = (agora - lidoEm).TotalSeconds;
                if (dt > 0)
                    frequencia = 1.0 / dt;
                else
                    frequencia = 0;
            }
            lidoEm = DateTime.Now;
        }

        private void AtualizarExtremos()
        {
            try
            {
                var num = Convert.ToDouble(valor);

                if(num > ValorMaximo) ValorMaximo = num;
                if(num < ValorMinimo) ValorMinimo = num;
            }
            catch
            {
                return;
            }
        }

        public CanCommandFreqModel<T> Clone()
        {
            return new CanCommandFreqModel<T>
            {
                _valor = this._valor,
                lidoEm = this.lidoEm,
                frequencia = this.frequencia,
                dt = this.dt,
                ValorMaximo = this.ValorMaximo,
                ValorMinimo = this.ValorMinimo
            };
        }
    }
}
