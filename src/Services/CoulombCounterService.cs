/*
 * Estimates battery charge by coulomb counting. Each AtualizarConsumo call reads the current
 * battery sample, adds current times elapsed time to the consumed charge, and subtracts the same
 * amount from the remaining charge. It also keeps a moving average of the last 30 currents to
 * estimate the minutes left. Charges are held in coulombs and exposed in ampere-hours by dividing
 * by 3600.
 */
using LanveVio.Models;
using System;
using System.Collections.Generic;

namespace LanveVio.Services
{
    public class CoulombCounterService
    {
        private const int BufferSize = 30;
        private readonly Queue<double> _historicoCorrente = new Queue<double>();

        // Tempo estimado até descarregar totalmente
        public double TempoEstimadoMinutos { get; private set; }
        public bool Iniciado { get; private set; } = false;
        private double CargaMaxima { get; set; } // em Coulombs

        private double CargaAtual { get; set; }  // em Coulombs

        public double CargaAtualAmp => (CargaAtual / 3600);  // Amp/h atuais
        private double Consumido { get; set; }                 // em Coulombs
        public double _Consumido => Consumido;
        public double ConsumidoAmp => (Consumido / 3600);  // Amp/h atuais

        public double PercentualAtual => ((CargaAtual / CargaMaxima) * 100);
        public double PercentualConsumido => ((Consumido / CargaMaxima) * 100);
        public double PercentualBateria { get; private set; }

        public double ConsumidoWatts { get; set; }
        public double DistanciaEstimadaRestante_m { get; private set; }

        public CoulombCounterService(double _max_Amp)
        {
            // Capacity in Ah is converted to coulombs, e.g. 10 Ah gives 36000 C, and the counter
            // starts full.
            CargaMaxima = (_max_Amp) * 3600;
            Consumido = 0;
            CargaAtual = CargaMaxima - Consumido;
        }

        public void AtualizarConsumo()
        {
            var bateria = Variaveis.OperacaoEmAndamento.Sensoriamento.Bateria;

            Iniciado = bateria.Iniciado;
            if (!Iniciado)
                return;

            // The voltage-based percentage is updated before the time-step check, so it changes
            // even for samples that are then rejected.
            PercentualBateria = Math.Round(FuncoesMatematicas.Map(bateria.TensaoInstantanea, VariaveisEquipamento.TensaoMinimaBateria, VariaveisEquipamento.TensaoMaximaBateria, 0, 100), 2);

            // Samples with a _dt of 0 or above 10 are skipped, leaving the charge totals
            // unchanged.
            if (bateria._dt == 0 || bateria._dt > 10)
            {
                Console.WriteLine("Erro: Leitura inválida detectada.");
                return;
            }

            // Example: 2 A over a _dt of 0.5 adds 1 C to Consumido and removes 1 C from
            // CargaAtual.
            double _Consumido = bateria.CorrenteInstantanea * bateria._dt;

            Consumido += _Consumido;
            CargaAtual -= (_Consumido);
            // Adding the difference leaves ConsumidoWatts equal to bateria.PotenciaAcumulada.
            ConsumidoWatts += bateria.PotenciaAcumulada- ConsumidoWatts ;

            // Atualiza buffer e estatísticas
            _historicoCorrente.Enqueue(bateria.CorrenteInstantanea);
            if (_historicoCorrente.Count > BufferSize)
                _historicoCorrente.Dequeue();

            // Média simples da corrente
            double CorrenteMedia = System.Linq.Enumerable.Average(_historicoCorrente);

            // Estimativa de tempo restante
            if (bateria.TensaoInstantanea > VariaveisEquipamento.TensaoMinimaBateria && CorrenteMedia > 0)
            {
                // Example: 5 Ah remaining at an average of 2.5 A gives 120 minutes. A non-positive
                // average current, or a voltage at or below the minimum, gives 0.
                TempoEstimadoMinutos = (CargaAtualAmp / CorrenteMedia) * 60;
            }
            else
            {
                TempoEstimadoMinutos = 0;
            }
        }

        public void AtualizarValorConsumido(double _consumo_Amp)
        {
            // Only Consumido is overwritten here; CargaAtual and PercentualAtual keep their
            // values.
            Consumido = (_consumo_Amp) * 3600;
        }
    }
}
