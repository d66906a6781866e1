/*
 * Builds chart data for the operation results form from logged readings. One method turns the raw
 * logs in _logsBrutos into per-rail voltage and current series. The other turns the report logs in
 * _relatorio into performance, temperature, thread saturation, weed and worker memory series. Both
 * return anonymous objects typed as dynamic, with one named member per series. Most series are
 * lazy LINQ queries, so the logs are read each time a series is enumerated, not when the method
 * returns.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LanveVio.Classes.Modules;
using LanveVio.Controllers;
using LanveVio.Controllers.Local.Interface;
using LanveVio.Forms.Common;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using LanveVio.Services;
using LanveVio.Services.Json;
using LanveVio.Services.Json.JsonModels.Pages;
using LanveVio.Services.Json.JsonModels.Sensoriamento;
using LanveVio.Services.Json.JsonModels.Tables;
using LanveVio.Classes;
using Newtonsoft.Json;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        /// <summary>
        /// Each series holds one value per raw log entry. The value comes from the first sensor
        /// whose ID contains the rail text, then from that sensor's first reading with the
        /// requested function. Any missing link in that chain yields 0, so every series has the
        /// same length as _logsBrutos and the series stay index-aligned.
        /// </summary>
        private dynamic GerarDadosGraficoCorrente()
        {
            // The member named xData is fed by the 3V current reading, not by a time axis. For
            // example, a log with no 3V sensor contributes 0 at its index.
            var map1 = _logsBrutos.Select(x => (double)((double?)x?.Sensores?.FirstOrDefault(y => y.ID.Contains("3V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0));
            // From here on the series come in pairs per rail: voltage first, then current, for 5V,
            // 7V2, 12V, 24V and 36V.
            var map2 = _logsBrutos.Select(x => (double)((double?)x?.Sensores?.FirstOrDefault(y => y.ID.Contains("5V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0));
            var map3 = _logsBrutos.Select(x => (double)((double?)x?.Sensores?.FirstOrDefault(y => y.ID.Contains("5V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0));
            var map4 = _logsBrutos.Select(x => (double)((double?)x?.Sensores?.FirstOrDefault(y => y.ID.Contains("7V2"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0));
            var map5 = _logsBrutos.Select(x => (double)((double?)x?.Sensores?.FirstOrDefault(y => y.ID.Contains("7V2"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0));
            var map6 = _logsBrutos.Select(x => (double)((double?)x?.Sensores?.FirstOrDefault(y => y.ID.Contains("12V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0));
            var map7 = _logsBrutos.Select(x => (double)((double?)x?.Sensores?.FirstOrDefault(y => y.ID.Contains("12V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0));
            var map8 = _logsBrutos.Select(x => (double)((double?)x?.Sensores?.FirstOrDefault(y => y.ID.Contains("24V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0));
            var map9 = _logsBrutos.Select(x => (double)((double?)x?.Sensores?.FirstOrDefault(y => y.ID.Contains("24V"))?.ValoresLeituras?.FirstOrDefault(z=>z.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0));
            var map10 = _logsBrutos.Select(x => (double)((double?)x?.Sensores?.FirstOrDefault(y => y.ID.Contains("36V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == FuncoesPinout.Tensao)?.atual?.valor ?? 0));
            var map11 = _logsBrutos.Select(x => (double)((double?)x?.Sensores?.FirstOrDefault(y => y.ID.Contains("36V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == FuncoesPinout.Corrente)?.atual?.valor ?? 0));

            // Member order follows the maps. yData and yData2 are 5V voltage and current, and so
            // on up to yData9 and yData10 for 36V.
            dynamic data = new
            {
                xData = map1,
                yData = map2,
                yData2 = map3,
                yData3 = map4,
                yData4 = map5,
                yData5 = map6,
                yData6 = map7,
                yData7 = map8,
                yData8 = map9,
                yData9 = map10,
                yData10 = map11
            };

            return data;
        }
        
        /// <summary>
        /// Per-log series come from each log's DadosPerformance. The weed, nozzle and worker data
        /// come only from the first log's structure.
        /// </summary>
        private dynamic GerarDadosGraficoPerformance()
        {
            // Mapeamentos para Performance
            var mapPerfCPU = _relatorio.Logs.Select(x => (double)(x?.DadosPerformance.CPU_load ?? 0));
            var mapPerfGPU = _relatorio.Logs.Select(x => (double)(x?.DadosPerformance.GPU_load ?? 0));
            var mapPerfHDD = _relatorio.Logs.Select(x => (double)(x?.DadosPerformance.HDD_load ?? 0));
            var mapPerfRAM = _relatorio.Logs.Select(x => (double)(x?.DadosPerformance.RAM_usage ?? 0));

            // Mapeamentos para Temperatura
            var mapTempCPU = _relatorio.Logs.Select(x => (double)(x?.DadosPerformance.CPU_temp ?? 0));
            var mapTempGPU = _relatorio.Logs.Select(x => (double)(x?.DadosPerformance.GPU_temp ?? 0));

            // Mapeamentos para Saturação de Threads
            var mapThreadsUsadas = _relatorio.Logs.Select(x => (double)(x?.DadosPerformance.ActiveThreads ?? 0));
            // Saturation is the share of worker threads in use, taken as (max minus available)
            // divided by max, times 100. For example, max 100 and available 75 gives 25. A missing
            // max counts as 1 and a missing available count as 0.
            var mapThreadsSaturacao = _relatorio.Logs.Select(x => (((double)(x?.DadosPerformance.MaxWorkerThreads ?? 1) - (double)(x?.DadosPerformance.WorkerThreads ?? 0)) / (double)(x?.DadosPerformance.MaxWorkerThreads ?? 1)) * 100.0);
            // Same formula applied to I/O completion port threads.
            var mapThreadsIOCPSaturacao = _relatorio.Logs.Select(x => (((double)(x?.DadosPerformance.MaxCompletionPortThreads ?? 1) - (double)(x?.DadosPerformance.CompletionPortThreads ?? 0)) / (double)(x?.DadosPerformance.MaxCompletionPortThreads ?? 1)) * 100.0);

            // Mapeamentos para Bicos e Ervas
            var primeiroLog = _relatorio.Logs.FirstOrDefault();

            // Yields one total per distinct weed type, summed over every nozzle of every log.
            var mapErvas = _relatorio.Logs
                .SelectMany(log => log.Atuador.ErvasIdentificadas)
                .SelectMany(bico => bico.Keys)
                .Distinct()
                .Select(erva => (double)_relatorio.Logs.Sum(x => x.Atuador.ErvasIdentificadas.Sum(y => y.ContainsKey(erva) ? y[erva] : 0)));

            // Builds one entry per nozzle of the first log. Each entry averages, over all logs,
            // the summed weed counts of the nozzle at the same index. For example, totals of 3 and
            // 5 in two logs give 4. Every log must have at least as many nozzles as the first log,
            // or the index lookup throws when the series is enumerated.
            var mapDadosPorBico = primeiroLog?.Atuador.ErvasIdentificadas
                .Select((bico, index) => new
                {
                    x = new string[] { "Precisão Média do Bico" },
                    y = new double[] { _relatorio.Logs.Average(l => l.Atuador.ErvasIdentificadas[index].Values.Sum()) }
                });

            // Ordenação de Workers
            var workersOrdenados = primeiroLog?.Camera.Workers
                .OrderByDescending(w => w?.performance?.memoria_usada)
                .ToList();

            // Memory values follow the descending order computed above. Workers with no memory
            // figure sort last and appear as 0.
            var mapWorkers = workersOrdenados?
                .Select(w => (double)(w?.performance?.memoria_usada ?? 0));

            // Names are index-aligned with the memory list, so bar i pairs worker i's IP with its
            // memory. A missing IP shows as N/A.
            var mapNomesWorkers = workersOrdenados?
                .Select(w => w?.IP ?? "N/A");

            // The two worker lists are materialized with ToList, while the other members stay
            // lazy. When the report has no logs, the nozzle and worker members are null.
            dynamic data = new
            {
                xDataCPU = mapPerfCPU,
                xDataGPU = mapPerfGPU,
                xDataHDD = mapPerfHDD,
                xDataRAM = mapPerfRAM,

                xDataCpuTemp = mapTempCPU,
                xDataGPUTemp = mapTempGPU,

                xDataThreadsUsadas = mapThreadsUsadas,
                barThreadsSaturacao = mapThreadsSaturacao,
                barThreadsIOCPSaturacao = mapThreadsIOCPSaturacao,

                lineErvas = mapErvas,
                barEficacia = mapDadosPorBico,

                barMemoriaUsadaWorkers = mapWorkers?.ToList(),

                barNomesWorkers = mapNomesWorkers?.ToList()
            };

            return data;
        }
    }
}
