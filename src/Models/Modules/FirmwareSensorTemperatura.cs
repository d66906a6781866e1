/*
 * Holds a temperature reading from a board and updates the highest and lowest values seen each
 * time Temperatura is assigned. The limits come from the configured sensor with the same ID_Num.
 */
using LanveVio.Services;
using System;
using System.Linq;

namespace LanveVio.Models.Modules
{
    public class FirmwareSensorTemperatura : IFirmwareSensorBase
    {
        public DateTime Momento { get; set; }

        public string ID { get; set; }              // "ID" do “firmware”/placa (ex: "T1")

        public int ID_Num { get; set; }             // "ID" do “firmware”/placa (ex: 1)

        public bool Iniciado { get; set; }

        private double _temperatura;

        public double Temperatura
        {
            get => _temperatura;
            set
            {
                _temperatura = value;
                AtualizarExtremos();
            }
        }

        public double ValorMaximo { get; set; }

        public double ValorMinimo { get; set; }

        /// <summary>
        /// Looks up the configured sensor by ID_Num on each read, and returns 0 when none matches.
        /// </summary>
        public double LimiteMaximo
        {
            get
            {
                SensorModel Sensor = Variaveis.OperacaoEmAndamento.DispSen.Dados.Sensores.FirstOrDefault(x => x.ID_Num == ID_Num);

                if (Sensor != null)
                    return Sensor.LimiteMaximo;

                return 0;
            }
        }

        public double LimiteMinimo
        {
            get
            {
                SensorModel Sensor = Variaveis.OperacaoEmAndamento.DispSen.Dados.Sensores.FirstOrDefault(x => x.ID_Num == ID_Num);

                if (Sensor != null)
                    return Sensor.LimiteMinimo;

                return 0;
            }
        }

        private void AtualizarExtremos()
        {
            if (_temperatura > ValorMaximo)
                ValorMaximo = _temperatura;

            // A minimum of 0 counts as unset, so the next reading replaces it. The maximum only
            // moves when a reading exceeds the stored value: readings 25 then 22 leave the maximum
            // at 25 and the minimum at 22.
            if (_temperatura < ValorMinimo || ValorMinimo == 0)
                ValorMinimo = _temperatura;
        }
    }
}
