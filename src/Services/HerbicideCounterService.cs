/*
 * Estimates herbicide tank level and range from a mass sensor on the current operation's device,
 * converting mass to litres with the product density. Each AtualizarConsumo call turns the
 * caller's running distance and time totals into deltas. It counts volume drops as consumption
 * only while a nozzle reports Ligado. These deltas feed a 50 m and a 60 s sliding window, whose
 * ratios become litres per metre and per minute, and AtualizarAutonomia turns those into distance
 * and time left. The first usable call only records baselines, and DefinirVolumeAtual resets the
 * level and empties both windows.
 */
using LanveVio.Comum;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Services
{
    public class HerbicideCounterService
    {
        /// <summary>
        /// Trimming stops once the summed distance is at or below this, so the window can hold less
        /// than 50 m.
        /// </summary>
        private const double JanelaAutonomia_m = 50;
        private const double JanelaTempo_s = 60;

        /// <summary>
        /// Running sums kept in step with the queue contents so the rates never need to re-sum the
        /// queues.
        /// </summary>
        private double _somaDistanciaJanela_m = 0;
        private double _somaVolumeDistJanela_L = 0;

        private double _somaTempoJanela_s = 0;
        private double _somaVolumeTempoJanela_L = 0;

        private readonly Queue<(double dist_m, double vol_L)> _janelaDist = new();
        private readonly Queue<(double tempo_s, double vol_L)> _janelaTempo = new();

        /// <summary>
        /// Baselines from the previous accepted call; _inicializado stays false until the first
        /// call with the sensor initialised.
        /// </summary>
        private double _volumeAnterior_L = 0;
        private double _distanciaTotalAnterior_m = 0;
        private double _tempoTotalAnterior_s = 0;
        private bool _inicializado = false;

        /// <summary>
        /// The level stays 0 until the first sensor reading, and the safety margin defaults to 30%.
        /// </summary>
        public HerbicideCounterService(double capacidadeLitros, double densidadeProduto)
        {
            CapacidadeLitros = capacidadeLitros;
            VolumeAtual_L = 0;
            VolumeConsumido_L = 0;
            DensidadeProduto = densidadeProduto;

            // Margem de segurança de 30%
            MargemSegurancaAutonomia = 0.30;
        }

        public bool Iniciado { get; private set; } = false;

        public double CapacidadeLitros { get; }
        public double DensidadeProduto { get; }

        public double MassaAtual_Kg { get; private set; }
        public double VolumeAtual_L { get; private set; }
        public double VolumeConsumido_L { get; private set; }

        public double PercentualAtual
        {
            get
            {
                // Zero or negative capacity yields 0 rather than a division result.
                if (CapacidadeLitros <= 0) return 0;
                double p = (VolumeAtual_L / CapacidadeLitros) * 100;
                return FuncoesMatematicas.Clamp(p, 0, 100);
            }
        }

        public double PercentualConsumido
        {
            get { return 100 - PercentualAtual; }
        }

        public double HerbicidaPorAtuacao { get; private set; }

        public double MargemSegurancaAutonomia { get; set; }

        public double LPorMetro { get; private set; }
        public double DistanciaMaximaTeorica_m { get; private set; }
        public double DistanciaMaximaSegura_m { get; private set; }

        public double DistanciaEstimadaRestantePulverizando_m
            => DistanciaMaximaSegura_m;

        // Métrica temporal
        public double LPorMinuto { get; private set; }
        public double TempoEstimadoMinutosPulverizando { get; private set; }

        public void AtualizarConsumo(double distanciaTotalMetrosAtual, double tempoTotalSegundosAtual)
        {
            // False whenever any link in the chain is null. Returning early then leaves baselines
            // and rates untouched.
            Iniciado = Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.Sensores?.FirstOrDefault(x => x.Componente == S_Code.sMAS && x.ID == "MASRS")?.Inicializado ?? false;

            if (!Iniciado)
                return;

            // True if any initialised nozzle has an EstadoLeitura reading whose current value
            // equals Estado.Ligado.
            bool pulverizando = Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.BicosPulverizadores?.Any(x => x.Inicializado &&  (x.ValoresLeituras?.Any(y =>
                                    y.funcao == FuncoesPinout.EstadoLeitura &&
                                    Equals(y.atual?.valor, Estado.Ligado)
                                ) ?? false)) ?? false;

            // Missing sensor, reading or value gives a mass of 0.
            double massa = (double)(Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.Sensores?.FirstOrDefault(x => x.Componente == S_Code.sMAS && x.ID == "MASRS")?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Massa)?.atual?.valor ?? 0);

            // Example: 12 kg at density 1.2 gives 10 L.
            double volume = massa / DensidadeProduto;

            int totalAtuacoes = Variaveis.OperacaoEmAndamento.Controle?.BicosAtuados?.Sum(x => x.Atuacoes) ?? 0;

            // Clamped before it becomes a baseline, so readings outside 0..capacity never produce
            // deltas larger than the tank.
            if (volume < 0) volume = 0;
            if (volume > CapacidadeLitros) volume = CapacidadeLitros;

            // No deltas on the first call, so the gap between construction and the first reading
            // is not counted as consumption or travel.
            if (!_inicializado)
            {
                _inicializado = true;
                _volumeAnterior_L = volume;
                _distanciaTotalAnterior_m = distanciaTotalMetrosAtual;
                _tempoTotalAnterior_s = tempoTotalSegundosAtual;

                MassaAtual_Kg = massa;
                VolumeAtual_L = volume;

                return;
            }

            MassaAtual_Kg = massa;
            VolumeAtual_L = volume;

            // -------------------------------
            // Consumo físico (apenas litros)
            // -------------------------------

            double deltaVolume_L = 0;

            // A rise in level (refill) is ignored here but still becomes the new baseline below,
            // so it is never later counted as use.
            double deltaVol = _volumeAnterior_L - volume;
            if (pulverizando && deltaVol > 0)
            {
                deltaVolume_L = deltaVol;
                VolumeConsumido_L += deltaVolume_L;
            }

            // Litros por atuação em todo o operacao (Litros / Nº acumulado de atuações)
            if (totalAtuacoes > 0)
            {
                // Cumulative ratio. Example: 6 L over 300 actuations gives 0.02 L. With no
                // actuations the previous value is kept.
                HerbicidaPorAtuacao = VolumeConsumido_L / totalAtuacoes;
            }
            _volumeAnterior_L = volume;

            // -------------------------------
            // Distância nominal (instantânea) e tempo
            // -------------------------------

            double deltaDist_m = distanciaTotalMetrosAtual - _distanciaTotalAnterior_m;
            // A counter that goes backwards yields a zero delta, and the baseline still moves to
            // the new total.
            if (deltaDist_m < 0) deltaDist_m = 0;
            _distanciaTotalAnterior_m = distanciaTotalMetrosAtual;

            double deltaTempo_s = tempoTotalSegundosAtual - _tempoTotalAnterior_s;
            if (deltaTempo_s < 0) deltaTempo_s = 0;
            _tempoTotalAnterior_s = tempoTotalSegundosAtual;

            // -------------------------------
            // Janela de 50 m (distância) para taxa baixa
            // -------------------------------

            AtualizarJanelaDistancia(deltaDist_m, deltaVolume_L, pulverizando);

            // -------------------------------
            // Janela de 1 min (tempo) para taxa alta / estática
            // -------------------------------

            AtualizarJanelaTempo(deltaTempo_s, deltaVolume_L, pulverizando);

            // -------------------------------
            // Autonomia
            // -------------------------------

            AtualizarAutonomia();
        }

        private void AtualizarJanelaDistancia(double deltaDist_m, double deltaVolume_L, bool pulverizando)
        {
            // Stationary spraying adds nothing here, so LPorMetro reflects only samples taken
            // while moving and consuming.
            if (!pulverizando || deltaDist_m <= 0 || deltaVolume_L <= 0)
                return;

            _janelaDist.Enqueue((deltaDist_m, deltaVolume_L));

            _somaDistanciaJanela_m += deltaDist_m;
            _somaVolumeDistJanela_L += deltaVolume_L;

            // Example: sum 45 m plus a 10 m sample is 55 m, so the oldest (say 8 m) is dropped,
            // leaving 47 m. A single sample over 50 m removes itself, and the check below then
            // keeps the previous LPorMetro.
            while (_somaDistanciaJanela_m > JanelaAutonomia_m && _janelaDist.Count > 0)
            {
                var (d, v) = _janelaDist.Dequeue();
                _somaDistanciaJanela_m -= d;
                _somaVolumeDistJanela_L -= v;
            }

            if (_somaDistanciaJanela_m > 0 && _somaVolumeDistJanela_L > 0)
            {
                LPorMetro = _somaVolumeDistJanela_L / _somaDistanciaJanela_m;
            }
        }

        private void AtualizarJanelaTempo(double deltaTempo_s, double deltaVolume_L, bool pulverizando)
        {
            if (!pulverizando || deltaTempo_s <= 0 || deltaVolume_L <= 0)
                return;

            _janelaTempo.Enqueue((deltaTempo_s, deltaVolume_L));

            _somaTempoJanela_s += deltaTempo_s;
            _somaVolumeTempoJanela_L += deltaVolume_L;

            while (_somaTempoJanela_s > JanelaTempo_s && _janelaTempo.Count > 0)
            {
                var (t, v) = _janelaTempo.Dequeue();
                _somaTempoJanela_s -= t;
                _somaVolumeTempoJanela_L -= v;
            }

            if (_somaTempoJanela_s > 0 && _somaVolumeTempoJanela_L > 0)
            {
                // Litres per second times 60. Example: 0.5 L over 30 s gives 1 L/min.
                LPorMinuto = (_somaVolumeTempoJanela_L / _somaTempoJanela_s) * JanelaTempo_s;
            }
        }

        private void AtualizarAutonomia()
        {
            // Autonomia por distância (quando pulverizando)
            if (VolumeAtual_L > 0 && LPorMetro > 0)
            {
                // Example: 100 L at 0.05 L/m is 2000 m theoretical, and with margin 0.30 the safe
                // distance is 1400 m.
                DistanciaMaximaTeorica_m = VolumeAtual_L / LPorMetro;

                // The margin is limited to 0..0.9, so the safe distance keeps at least 10% of the
                // theoretical one.
                double margem = FuncoesMatematicas.Clamp(MargemSegurancaAutonomia, 0, 0.9);
                DistanciaMaximaSegura_m = DistanciaMaximaTeorica_m * (1 - margem);

                if (DistanciaMaximaSegura_m < 0) DistanciaMaximaSegura_m = 0;
            }
            else
            {
                DistanciaMaximaTeorica_m = 0;
                DistanciaMaximaSegura_m = 0;
            }

            // Autonomia por tempo (para aplicação estática ou referência de 1 min)
            if (VolumeAtual_L > 0 && LPorMinuto > 0)
            {
                // Minutes left at the current rate, with no safety margin applied. Example: 100 L
                // at 2 L/min gives 50.
                TempoEstimadoMinutosPulverizando =
                    VolumeAtual_L / LPorMinuto;
            }
            else
            {
                TempoEstimadoMinutosPulverizando = 0;
            }
        }

        public bool ConseguePulverizarRua(double comprimentoRua_m)
        {
            // A non-positive length always passes. Otherwise the safe distance is 0 until a rate
            // exists, so every positive length fails before that.
            if (comprimentoRua_m <= 0) return true;
            return DistanciaMaximaSegura_m >= comprimentoRua_m;
        }

        /// <summary>
        /// Setting the baseline to the new level keeps the next update from counting the change as
        /// consumption. The windows are emptied but LPorMetro and LPorMinuto keep their last values
        /// until new samples arrive.
        /// </summary>
        public void DefinirVolumeAtual(double volume_L)
        {
            volume_L = FuncoesMatematicas.Clamp(volume_L, 0, CapacidadeLitros);

            VolumeAtual_L = volume_L;
            _volumeAnterior_L = volume_L;
            // Treats the tank as filled from full. Example: capacity 200 L set to 150 L gives 50 L
            // consumed.
            VolumeConsumido_L = CapacidadeLitros - VolumeAtual_L;

            _janelaDist.Clear();
            _janelaTempo.Clear();
            _somaDistanciaJanela_m = 0;
            _somaVolumeDistJanela_L = 0;
            _somaTempoJanela_s = 0;
            _somaVolumeTempoJanela_L = 0;
        }
    }
}
