/*
 * Holds one potentiometer reading from a board and derives its status and limits by finding the
 * configured sensor with the same ID_Num in the running operation's sensor device. Status and both
 * limits repeat that lookup on every read, so they follow the current configuration and do not
 * keep a stored copy.
 */
using LanveVio.Services;
using System;
using System.Linq;

namespace LanveVio.Models.Modules
{
    public class FirmwareSensorPotenciometro : IFirmwareSensorBase
    {
        public DateTime Momento { get; set; }

        public string ID { get; set; }              // "ID" do “firmware”/placa (ex: "T1")

        public int ID_Num { get; set; }             // "ID" do “firmware”/placa (ex: 1)

        public bool Iniciado { get; set; }

        public int Leitura { get; set; }            // Raw value do sensor

        public double Angulo { get; set; }

        public Enums.Sentido Sentido { get; set; }

        public bool LimiteExcedido { get; set; }

        /// <summary>
        /// Limit flags take priority over direction: LimiteExcedido with Horario gives
        /// LimiteDireita, and with Antihorario gives LimiteEsquerdo. LimiteExcedido with Parado
        /// still reaches the Parado check and yields Centro. An ID_Num with no configured sensor
        /// gives Indefinido whatever the reading.
        /// </summary>
        public Enums.StatusSensorPotenciometro Status
        {
            get
            {
                SensorModel Sensor = Variaveis.OperacaoEmAndamento.DispSen?.Dados?.Sensores?.FirstOrDefault(x => x.ID_Num == ID_Num);

                if (Sensor == null)
                    return Enums.StatusSensorPotenciometro.Indefinido;

                // Prioridade: se excedeu limite
                if (LimiteExcedido && Sentido == Enums.Sentido.Horario)
                    return Enums.StatusSensorPotenciometro.LimiteDireita;

                if (LimiteExcedido && Sentido == Enums.Sentido.Antihorario)
                    return Enums.StatusSensorPotenciometro.LimiteEsquerdo;

                // Se não excedeu limite:
                if (Sentido == Enums.Sentido.Parado)
                    return Enums.StatusSensorPotenciometro.Centro;

                if (Sentido == Enums.Sentido.Antihorario)
                    return Enums.StatusSensorPotenciometro.AEsquerda;

                if (Sentido == Enums.Sentido.Horario)
                    return Enums.StatusSensorPotenciometro.ADireita;

                return Enums.StatusSensorPotenciometro.Indefinido;
            }
        }

        /// <summary>
        /// Returns the configured sensor's maximum, or 0 when the device, its data, its sensor list
        /// or a matching ID_Num is absent; LimiteMinimo below works the same way.
        /// </summary>
        public double LimiteMaximo
        {
            get
            {
                SensorModel Sensor = Variaveis.OperacaoEmAndamento.DispSen?.Dados?.Sensores?.FirstOrDefault(x => x.ID_Num == ID_Num);

                if (Sensor != null)
                    return Sensor.LimiteMaximo;

                return 0;
            }
        }

        public double LimiteMinimo
        {
            get
            {
                SensorModel Sensor = Variaveis.OperacaoEmAndamento.DispSen?.Dados?.Sensores?.FirstOrDefault(x => x.ID_Num == ID_Num);

                if (Sensor != null)
                    return Sensor.LimiteMinimo;

                return 0;
            }
        }
    }
}
