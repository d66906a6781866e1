/*
 * Tracks a battery's charge by integrating measured current over time and derives from it
 * remaining charge, energy used, time left and how far the machine can still travel. Each
 * AtualizarConsumo call reads the current, voltage and power readings of one sensor from the
 * shared operation state and adds current × elapsed time to the consumed charge. When the interval
 * is valid, it also hands the odometer value to AtualizarAutonomia. That method turns energy and
 * distance deltas into a rolling energy-per-metre figure over roughly the last 50 m and projects
 * theoretical and safe distances from the remaining energy. Charge is held internally in
 * ampere-seconds, and the public *Amp properties expose it divided by 3600.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveVio.Comum;
using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Models.Modules;

namespace LanveVio.Services
{
    /// <summary>
    /// Implementa a Contagem de carga (Coulomb Counter)
    /// </summary>
    public class CoulombCounterService
    {
        /// <summary>
        /// Number of recent current samples averaged for the time-to-empty estimate.
        /// </summary>
        private const int BufferSize = 30;

        /// <summary>
        /// The argument is treated as battery capacity in ampere-hours and multiplied by 3600 to
        /// get ampere-seconds, so 10 Ah becomes 36000; the battery starts full and the safety
        /// margin defaults to 30 %.
        /// </summary>
        public CoulombCounterService(double _max_Amp)
        {
            double capacidadeBateria_Ah = _max_Amp;

            CargaMaxima = capacidadeBateria_Ah * 3600;
            Consumido = 0;
            CargaAtual = CargaMaxima - Consumido;
            MargemSegurancaAutonomia = 0.3;

            EnergiaConsumida_Wh = 0f;
            _energiaConsumidaAnterior_Wh = 0f;
            _distanciaTotalMetrosAnterior = 0f;
        }

        #region "Variáveis públicas"

        public double TempoEstimadoMinutos { get; private set; }
        public bool Iniciado { get; private set; } = false;

        // 🔋 Valores expostos
        private double CargaMaxima { get; set; }
        private double CargaAtual { get; set; }
        /// <summary>
        /// Remaining charge converted from ampere-seconds back to ampere-hours, e.g. 18000 / 3600 =
        /// 5 Ah.
        /// </summary>
        public double CargaAtualAmp => CargaAtual / 3600d;
        private double Consumido { get; set; }
        public double _Consumido => Consumido;
        public double ConsumidoAmp => Consumido / 3600d;
        /// <summary>
        /// Not clamped here, unlike PercentualConsumido; CargaAtual is always set from a Consumido
        /// that both setters keep between 0 and CargaMaxima.
        /// </summary>
        public double PercentualAtual => (CargaAtual / CargaMaxima) * 100.0;

        public double PercentualConsumido
        {
            get
            {
                double _val = ((Consumido / CargaMaxima) * 100.0);
                _val = FuncoesMatematicas.Clamp(_val, 0, 100);
                return _val;
            }
        }

        /// <summary>
        /// Voltage-based estimate, independent of the Coulomb count.
        /// </summary>
        public double PercentualBateria { get; private set; }

        public double EnergiaConsumida_Wh { get; set; }
        /// <summary>
        /// Interval reported with the latest current reading; the charge and Wh arithmetic treats
        /// it as seconds.
        /// </summary>
        public double _dt { get; private set; }
        public double CorrenteInstantanea { get; private set; }
        public double TensaoInstantanea { get; private set; }
        public double PotenciaInstantanea { get; private set; }

        // NOVAS PROPRIEDADES CALCULADAS (EM TEMPO REAL)
        public double WhRestante
        {
            get
            {
                // Remaining charge is multiplied by the maximum battery voltage, not the measured
                // one, e.g. 5 Ah × 36 V = 180 Wh.
                double _tensaoMax = VariaveisEquipamento.TensaoMaximaBateria;
                double _restante_Wh = CargaAtualAmp * _tensaoMax;
                return _restante_Wh;
            }
        }

        /// <summary>
        /// Energia média consumida por metro (janela flutuante)
        /// </summary>
        public double WhPorMetro { get; private set; }

        public double DistanciaMaximaTeorica_m { get; private set; }
        public double DistanciaMaximaSegura_m { get; private set; }
        public double DistanciaEstimadaRestante_m { get; private set; }
        public double MargemSegurancaAutonomia { get; set; }
        private Queue<double> _historicoCorrente = new Queue<double>();
        /// <summary>
        /// Paired queues: each distance delta is enqueued and dequeued together with the energy
        /// delta from the same update, so the two stay aligned.
        /// </summary>
        private Queue<double> _historicoDeltaDist_m = new Queue<double>();
        private Queue<double> _historicoDeltaWh = new Queue<double>();

        private const double JanelaAutonomia_m = 50;
        /// <summary>
        /// Running sums of the queued deltas, so the window ratio needs no re-summing.
        /// </summary>
        private double _somaDistanciaJanela_m = 0;
        private double _somaEnergiaJanela_Wh = 0;

        /// <summary>
        /// Odometer and energy totals from the previous autonomy update; new deltas are measured
        /// against them.
        /// </summary>
        private double _distanciaTotalMetrosAnterior = 0;
        private double _energiaConsumidaAnterior_Wh = 0;
        #endregion

        #region "Rotinas de operação"
        public void AtualizarConsumo(double distanciaTotalMetrosAtual)
        {
            // Without this sensor, or before it reports initialised, Iniciado is false and nothing
            // else is updated on this call.
            SensorModel? PinBatt = Variaveis.OperacaoEmAndamento.DispSen?.Dados?.Sensores?.FirstOrDefault(x => x.ID == "AB36V");
            Iniciado = PinBatt?.Inicializado ?? false;
            if (!Iniciado)
                return;

            #region "Rotinas de Contagem de carga"

            // A missing current reading gives an interval of 0, which is rejected below.
            _dt = PinBatt.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente)?.atual?.dt ?? 0;

            TensaoInstantanea = PinBatt.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0;
            // The raw current is divided by 1000, e.g. a reading of 1500 becomes 1.5.
            CorrenteInstantanea = (PinBatt.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0) / 1000d;
            PotenciaInstantanea = PinBatt.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia)?.atual?.valor ?? 0;

            // Voltage is mapped from the minimum–maximum battery range onto 0–100, rounded to two
            // decimals and clamped; this runs even when the interval is rejected.
            PercentualBateria = Math.Round(FuncoesMatematicas.Map(TensaoInstantanea, VariaveisEquipamento.TensaoMinimaBateria, VariaveisEquipamento.TensaoMaximaBateria, 0, 100), 2);
            PercentualBateria = FuncoesMatematicas.Clamp(PercentualBateria, 0, 100);

            // An interval of 0 or above 10 skips integration, the time estimate and the autonomy
            // update for this call, leaving all accumulated totals unchanged.
            if (_dt == 0 || _dt > 10) // tolerância de 10 segundos.
            {
                Console.WriteLine("[COULOMB COUNTER] Leitura inválida detectada."); // controle para evitar erros na leitura, onde há variação muito repentinas de tempo de leitura.
            }
            else
            {
                // Charge in ampere-seconds, e.g. 1.5 A over 0.5 s adds 0.75; a negative current
                // lowers the consumed total.
                double delta = CorrenteInstantanea * _dt;

                Consumido += delta;

                if (Consumido < 0) Consumido = 0;
                if (Consumido > CargaMaxima) Consumido = CargaMaxima;

                CargaAtual = CargaMaxima - Consumido;

                double potencia_W = TensaoInstantanea * CorrenteInstantanea;
                double energia_Wh = potencia_W * _dt / 3600.0;
                EnergiaConsumida_Wh += energia_Wh;

                _historicoCorrente.Enqueue(CorrenteInstantanea);
                if (_historicoCorrente.Count > BufferSize) _historicoCorrente.Dequeue();

                // Average over up to the last 30 accepted samples, which damps spikes in the
                // estimate.
                double correnteMedia = _historicoCorrente.Average();

                if (TensaoInstantanea > VariaveisEquipamento.TensaoMinimaBateria && correnteMedia > 0)
                {
                    // Ampere-hours divided by amperes gives hours, times 60 gives minutes, e.g. 5
                    // Ah / 2 A = 2.5 h = 150 min; at or below minimum voltage, or with no net
                    // discharge, the estimate is 0.
                    TempoEstimadoMinutos = (CargaAtualAmp / correnteMedia) * 60.0;
                }
                else
                {
                    TempoEstimadoMinutos = 0.0;
                }
                AtualizarAutonomia(distanciaTotalMetrosAtual);
            }
            #endregion
        }
        private void AtualizarAutonomia(double distanciaTotalMetrosAtual)
        {
            if (!Iniciado)
                return;

            // Baselines are updated before the validity check, so a rejected sample is still
            // consumed and the next delta starts from this point.
            double deltaDist_m = distanciaTotalMetrosAtual - _distanciaTotalMetrosAnterior;
            double deltaWh = EnergiaConsumida_Wh - _energiaConsumidaAnterior_Wh;

            _distanciaTotalMetrosAnterior = distanciaTotalMetrosAtual;
            _energiaConsumidaAnterior_Wh = EnergiaConsumida_Wh;

            // Samples where the machine did not move forward, or where energy fell, are left out
            // of the window.
            if (deltaDist_m <= 0 || deltaWh < 0)
                return;

            // Adiciona nas filas
            _historicoDeltaDist_m.Enqueue(deltaDist_m);
            _historicoDeltaWh.Enqueue(deltaWh);

            // Acumula na janela
            _somaDistanciaJanela_m += deltaDist_m;
            _somaEnergiaJanela_Wh += deltaWh;

            // Remove das filas coisas antigas (janela <= 50 m)
            while (_somaDistanciaJanela_m > JanelaAutonomia_m && _historicoDeltaDist_m.Count > 0)
            {
                // Oldest pairs are dropped until the window covers at most 50 m; a single step
                // longer than 50 m empties the window, leaving both sums and WhPorMetro at 0.
                double d = _historicoDeltaDist_m.Dequeue();
                double w = _historicoDeltaWh.Dequeue();
                _somaDistanciaJanela_m -= d;
                _somaEnergiaJanela_Wh -= w;
            }

            // Energia média por metro nos últimos ~50 m (janela flutuante)
            if (_somaDistanciaJanela_m > 0 && _somaEnergiaJanela_Wh > 0)
            {
                // E.g. 2 Wh spent over 40 m gives 0.05 Wh per metre.
                WhPorMetro = _somaEnergiaJanela_Wh / _somaDistanciaJanela_m;
            }
            else
            {
                WhPorMetro = 0; // não dá para projetar
            }

            // Agora estimamos modelo de avanço de plantadeira
            // Modelo usado (simplificado) Distância = Energia disponível / (Energia / Metro)
            //      => Energia disponível = W * H

            if (WhPorMetro > 0 && WhRestante > 0)
            {
                // Teórica (gasto /metro em relação a energia restante)
                DistanciaMaximaTeorica_m = WhRestante / WhPorMetro;

                // Uma margem de segurança (0 a 1) reduz um percentual caso haja margem para problemas e more as baterias de forma prematura
                // ou mude a eficiência atual
                double margem = FuncoesMatematicas.Clamp(MargemSegurancaAutonomia, 0.0, 0.9);
                // E.g. 180 Wh / 0.05 Wh/m = 3600 m theoretical; with the default 0.3 margin the
                // safe distance is 3600 × 0.7 = 2520 m, and clamping the margin to 0.9 keeps at
                // least 10 %.
                DistanciaMaximaSegura_m = DistanciaMaximaTeorica_m * (1.0 - margem);
                if (DistanciaMaximaSegura_m < 0) DistanciaMaximaSegura_m = 0;
            }
            else
            {
                DistanciaMaximaTeorica_m = 0;
                DistanciaMaximaSegura_m = 0;
            }

            // Mirrors the safe distance.
            DistanciaEstimadaRestante_m = DistanciaMaximaSegura_m;
        }
        public void AtualizarValorConsumido(double _consumo_Ah)
        {
            // Converts ampere-hours to the ampere-seconds used internally and overwrites the
            // consumed total; energy, the autonomy window and the time estimate stay as they are
            // until the next update.
            double consumoAtual_mAs = _consumo_Ah * 3600;
            Consumido = FuncoesMatematicas.Clamp(consumoAtual_mAs, 0, CargaMaxima);
            CargaAtual = CargaMaxima - Consumido;
        }
        public bool ConseguePercorrer(double distanciaRequerida_m)
        {
            // Non-positive requests always succeed; before the first successful autonomy update
            // the safe distance is 0, so any positive request fails.
            if (distanciaRequerida_m <= 0)
                return true;

            // Usa a distância segura como referência
            return DistanciaMaximaSegura_m >= distanciaRequerida_m;
        }
        #endregion
    }
}
