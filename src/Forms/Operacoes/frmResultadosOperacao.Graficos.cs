/*
 * Turns the form's log collections into eight GraficoInterativoModel charts. Each chart gets its
 * chart control, one shared X-label list made from every LogsOperacao Momento, titled series with
 * a starting visibility, and qtdLogs 11. Motion, temperature and supply series split
 * LogsMovimentacao by Modulo_ID, while actuator, sensing and host-performance series read
 * LogsAtuador, LogsSensoriamento and LogsOperacao entry by entry. Weed counts are first summed per
 * timestamp, and camera series are gathered per camera log list. The log fields must be filled
 * before InicializarGraficos runs, since every series copies its values into a new list at that
 * moment.
 */
using LanveVio.Models;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using Formatting = Newtonsoft.Json.Formatting;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        /// <summary>
        /// Fills the eight chart fields in a needed order: labelsX first, the weed buckets before
        /// graficoErvas, and seriesCam before graficoCameras. Labels come from DateTime.ToString(),
        /// so their text follows the current culture. A sensing point takes the first sensor whose
        /// ID contains the rail text, then that sensor's first reading with the wanted function,
        /// and gives 0 when any step is null. Null host figures also give 0. Thread percentages are
        /// (maximum - current) / maximum * 100, and the cast makes this floating point: a maximum
        /// of 100 and a current of 75 give 25.
        /// </summary>
        private void InicializarGraficos()
        {
            // Preparar os labels do eixo X
            List<string> labelsX = LogsOperacao.Select(x => x.Momento.ToString()).ToList();

            // Gráfico de Dados Gerais
            graficoMovGeral = new GraficoInterativoModel(
                _chart: chartMovGeral,
                _momentos: labelsX,
                _series: new List<GraficoInterativoSerieModel>
                {
                    new GraficoInterativoSerieModel
                    {
                        // The first series reads LogsOperacao, the wheel series below read each
                        // module's LogsMovimentacao entries. A module with fewer logged entries
                        // than the label list gives a shorter series, whose points shift against
                        // the timestamps instead of matching them by time.
                        Titulo = "RPM SP",
                        Valores = LogsOperacao.Select(x => (double)x.Controle.RPM_SP).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "EF SP",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "EF").Select(x => x.RPM_SP).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "EF Roda",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "EF").Select(x => x.RPM_Roda).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "EF Motor",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "EF").Select(x => x.RPM_Motor).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "EF km/h",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "EF").Select(x => x.Velocidade).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "ET SP",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "ET").Select(x => x.RPM_SP).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "ET Roda",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "ET").Select(x => x.RPM_Roda).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "ET Motor",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "ET").Select(x => x.RPM_Motor).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "ET km/h",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "ET").Select(x => x.Velocidade).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DT SP",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DT").Select(x => x.RPM_SP).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DT Roda",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DT").Select(x => x.RPM_Roda).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DT Motor",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DT").Select(x => x.RPM_Motor).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DT km/h",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DT").Select(x => x.Velocidade).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DF SP",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DF").Select(x => x.RPM_SP).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DF Roda",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DF").Select(x => x.RPM_Roda).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DF Motor",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DF").Select(x => x.RPM_Motor).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DF km/h",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DF").Select(x => x.Velocidade).ToList(),
                        Visivel = false, MostrarValor = true,
                    }
                },
                qtdLogs: 11
            );

            // Gráfico de Movimentação - Temperatura
            graficoMovTemperatura = new GraficoInterativoModel(
                _chart: chartMovTemperatura,
                _momentos: labelsX,
                _series: new List<GraficoInterativoSerieModel>
                {
                    new GraficoInterativoSerieModel
                    {
                        // Each temperature series holds one module's movement logs, so whether
                        // it lines up with the shared X labels depends on how many entries that
                        // module logged.
                        Titulo = "EF Motor",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "EF").Select(x => x.Temperatura).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "ET Motor",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "ET").Select(x => x.Temperatura).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DT Motor",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DT").Select(x => x.Temperatura).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DF Motor",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DF").Select(x => x.Temperatura).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "EF Driver",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "EF").Select(x => x.TemperaturaDriver).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "ET Driver",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "ET").Select(x => x.TemperaturaDriver).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DT Driver",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DT").Select(x => x.TemperaturaDriver).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "DF Driver",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DF").Select(x => x.TemperaturaDriver).ToList(),
                        Visivel = false, MostrarValor = true,
                    }
                },
                qtdLogs: 11
            );

            // Gráfico de Movimentação - Tensão
            graficoMovAlimentacao = new GraficoInterativoModel(
                _chart: chartMovTensao,
                _momentos: labelsX,
                _series: new List<GraficoInterativoSerieModel>
                {
                    new GraficoInterativoSerieModel
                    {
                        // The supply chart has five quantities for each of the four modules. V
                        // series read Tensao, AM read Corrente_Motor, AB read Corrente_Barramento,
                        // W read Potencia and % read CicloTrabalho. Titles put the quantity before
                        // the module ID, the reverse of the motion and temperature charts. Of the
                        // 20 series, only the AB and W ones (8 in all) start visible. Each series
                        // is filtered by Modulo_ID with ==, an exact case-sensitive string match,
                        // so a log whose ID differs in case or spacing lands in none of them.
                        Titulo = "V EF",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "EF").Select(x => x.Tensao).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "V ET",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "ET").Select(x => x.Tensao).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "V DT",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DT").Select(x => x.Tensao).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "V DF",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DF").Select(x => x.Tensao).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "AM EF",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "EF").Select(x => x.Corrente_Motor).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "AM ET",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "ET").Select(x => x.Corrente_Motor).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "AM DT",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DT").Select(x => x.Corrente_Motor).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "AM DF",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DF").Select(x => x.Corrente_Motor).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "AB EF",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "EF").Select(x => x.Corrente_Barramento).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "AB ET",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "ET").Select(x => x.Corrente_Barramento).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "AB DT",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DT").Select(x => x.Corrente_Barramento).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "AB DF",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DF").Select(x => x.Corrente_Barramento).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "W EF",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "EF").Select(x => x.Potencia).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "W ET",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "ET").Select(x => x.Potencia).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "W DT",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DT").Select(x => x.Potencia).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "W DF",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DF").Select(x => x.Potencia).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "% EF",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "EF").Select(x => x.CicloTrabalho).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "% ET",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "ET").Select(x => x.CicloTrabalho).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "% DT",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DT").Select(x => x.CicloTrabalho).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "% DF",
                        Valores = LogsMovimentacao.Where(x => x.Modulo_ID == "DF").Select(x => x.CicloTrabalho).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                },
                qtdLogs: 11
            );

            // Gráfico de Atuadores
            graficoAtu = new GraficoInterativoModel(
                _chart: chartAtuador,
                _momentos: labelsX,
                _series: new List<GraficoInterativoSerieModel>
                {
                    new GraficoInterativoSerieModel
                    {
                        // The actuator series read LogsAtuador with no filter, so they line up
                        // with the X labels only when that list has one entry per operation log.
                        Titulo = "Pressão SP",
                        Valores = LogsAtuador.Select(x => x.PressaoLinha_SP).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "Pressão",
                        Valores = LogsAtuador.Select(x => x.PressaoLinha).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "Potência",
                        Valores = LogsAtuador.Select(x => x.PotenciaBomba).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "Volume",
                        Valores = LogsAtuador.Select(x => x.VolumeVazaoML).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "Reservatório",
                        Valores = LogsAtuador.Select(x => x.VolumeReservatorio).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "Vazão",
                        Valores = LogsAtuador.Select(x => x.VazaoFluxoMLpSInstantanea).ToList(),
                        Visivel = true, MostrarValor = true,
                    }
                },
                qtdLogs: 11
            );

            // Gráfico de Sensoriamento
            graficoSen = new GraficoInterativoModel(
                _chart: chartSensoriamento,
                _momentos: labelsX,
                _series: new List<GraficoInterativoSerieModel>
                {
                    new GraficoInterativoSerieModel
                    {
                        // Each rail is the voltage of the sensor whose ID names it; a log without
                        // that sensor or reading gives 0. The lower-voltage rails start hidden and
                        // the 12, 24 and 36 V rails start visible.
                        Titulo = "V 3v3",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("3V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "A 3v3",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("3V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "V 5v0",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("5V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "A 5v0",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("5V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "V 7v2",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("7V2"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "A 7v2",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("7V2"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToList(),
                        Visivel = false, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "V 12v",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("12V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "A 12v",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("12V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "V 24v",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("24V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "A 24v",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("24V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "V 36v",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("36V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Tensao)?.atual?.valor ?? 0)).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = "A 36v",
                        Valores = LogsSensoriamento.Select(x => Convert.ToDouble(x.Sensores?.FirstOrDefault(y => y.ID.Contains("36V"))?.ValoresLeituras?.FirstOrDefault(z => z.funcao == Enums.FuncoesPinout.Corrente)?.atual?.valor ?? 0)).ToList(),
                        Visivel = true, MostrarValor = true,
                    }
                },
                qtdLogs: 11
            );

            // Gráfico de Dados Operacionais
            graficoCpu = new GraficoInterativoModel(
                _chart: chartCpu,
                _momentos: labelsX,
                _series: new List<GraficoInterativoSerieModel>
                {
                    new GraficoInterativoSerieModel { Titulo = "CPU %", Valores = LogsOperacao.Select(x => (double)(x.DadosPerformance.CPU_load ?? 0)).ToList(), Visivel = true, MostrarValor = true },
                    new GraficoInterativoSerieModel { Titulo = "GPU %", Valores = LogsOperacao.Select(x => (double)(x.DadosPerformance.GPU_load ?? 0)).ToList(), Visivel = true, MostrarValor = true },
                    new GraficoInterativoSerieModel { Titulo = "HDD %", Valores = LogsOperacao.Select(x => (double)(x.DadosPerformance.HDD_load ?? 0)).ToList(), Visivel = true, MostrarValor = true },
                    new GraficoInterativoSerieModel { Titulo = "RAM %", Valores = LogsOperacao.Select(x => (double)(x.DadosPerformance.RAM_usage ?? 0)).ToList(), Visivel = true, MostrarValor = true },
                    new GraficoInterativoSerieModel { Titulo = "CPU Temp", Valores = LogsOperacao.Select(x => (double)(x.DadosPerformance.CPU_temp ?? 0)).ToList(), Visivel = true, MostrarValor = true },
                    new GraficoInterativoSerieModel { Titulo = "GPU Temp", Valores = LogsOperacao.Select(x => (double)(x.DadosPerformance.GPU_temp ?? 0)).ToList(), Visivel = true, MostrarValor = true },
                    new GraficoInterativoSerieModel { Titulo = "Threads Ativas", Valores = LogsOperacao.Select(x => (double)x.DadosPerformance.ActiveThreads).ToList(), Visivel = true, MostrarValor = true },
                    new GraficoInterativoSerieModel { Titulo = "Threads de Trabalho %", Valores = LogsOperacao.Select(x => ((double)x.DadosPerformance.MaxWorkerThreads - x.DadosPerformance.WorkerThreads) / x.DadosPerformance.MaxWorkerThreads * 100.0).ToList(), Visivel = true, MostrarValor = true },
                    new GraficoInterativoSerieModel { Titulo = "Threads de Portas %", Valores = LogsOperacao.Select(x => ((double)x.DadosPerformance.MaxCompletionPortThreads - x.DadosPerformance.CompletionPortThreads) / x.DadosPerformance.MaxCompletionPortThreads * 100.0).ToList(), Visivel = true, MostrarValor = true },
                },
                qtdLogs: 11
            );

            // Preparar exclusivo para o gráfico de ervas
            Dictionary<DateTime, Dictionary<string, int>> agrupamento = new Dictionary<DateTime, Dictionary<string, int>>();
            // Merges every weed count found in LogsOperacao into agrupamento, keyed by Momento.
            // Logs sharing a timestamp fall into one inner dictionary, so their counts are added
            // together rather than plotted apart. The key is the DateTime value itself, and
            // DateTime equality compares ticks, so two logs merge only when their moments match to
            // the tick.
            foreach (OperacaoSensoriamentoLogModel log in LogsOperacao)
            {
                // Creates the bucket only for the first log with this Momento. A second Add with
                // the same key would throw ArgumentException, so this check is what lets repeated
                // timestamps share one bucket.
                if (!agrupamento.Any(x => x.Key == log.Momento))
                {
                    // The bucket is added even when the log found no weeds. That way every
                    // distinct timestamp still gives one point in each weed series, which is
                    // filled with 0 further down.
                    agrupamento.Add(log.Momento, new Dictionary<string, int>());
                }
                // ErvasIdentificadas holds several name-to-count dictionaries for one log, and all
                // of them are merged into the same bucket for that log's timestamp.
                foreach (Dictionary<string, int> erva in log.Atuador.ErvasIdentificadas)
                {
                    // An empty dictionary leaves the bucket as it is, so a log whose detections
                    // are all empty still ends up as a zero point for every weed name.
                    if (erva.Any())
                    {
                        // Example: a log at time T with [{A: 2}, {A: 1, B: 4}] leaves the bucket
                        // {A: 3, B: 4}. A later log also at T with [{B: 1}] turns that bucket into
                        // {A: 3, B: 5}.
                        foreach (KeyValuePair<string, int> ervaDetectada in erva)
                        {
                            // Caso não tenha adiciona e se tiver soma
                            if (!agrupamento[log.Momento].ContainsKey(ervaDetectada.Key))
                            {
                                // The first sighting of a name at this timestamp stores its count
                                // unchanged, which also creates the key that the += branch below
                                // needs.
                                agrupamento[log.Momento].Add(ervaDetectada.Key, ervaDetectada.Value);
                            }
                            else
                            {
                                // Later sightings add to the stored count. The sum is int
                                // arithmetic, so in an unchecked context a total beyond
                                // int.MaxValue wraps to a negative value instead of throwing.
                                agrupamento[log.Momento][ervaDetectada.Key] += ervaDetectada.Value;
                            }
                        }
                    }
                }
            }
            // Gráfico de Ervas
            List<string> ervasProcuradas = LogsOperacao.SelectMany(x => x.Atuador.ErvasIdentificadas).SelectMany(e => e.Keys).Distinct().ToList();
            // Builds one series for each distinct weed name found anywhere in LogsOperacao, so a
            // name seen at even one timestamp gets a full series. Each series has one point per
            // entry of agrupamento, that is one per distinct Momento rather than one per log,
            // while labelsX keeps one label per log. The two counts match only when no timestamps
            // repeat. When no log names any weed, ervasProcuradas is empty and the chart gets an
            // empty series list.
            graficoErvas = new GraficoInterativoModel(
                _chart: chartErvas,
                _momentos: labelsX,
                _series: new List<GraficoInterativoSerieModel>(
                    ervasProcuradas.Select(
                        erva => new GraficoInterativoSerieModel()
                        {
                            Titulo = erva,
                            Valores = agrupamento.Values.Select(x =>
                            {
                                // A name missing from a bucket plots as 0, which keeps every weed
                                // series the same length. Example: the buckets {A: 3, B: 5} and {}
                                // give A the values 3 and 0, and B the values 5 and 0, one per
                                // bucket.
                                return x.ContainsKey(erva) ? (double)x[erva] : 0;
                            }).ToList(),
                            Visivel = true,
                            MostrarValor = true
                        }
                    ).ToList()
                ),
                qtdLogs: 11
            )
            {
                // Titulo is set by an object initializer, which runs after the constructor
                // returns. This is the only chart in this method that is given a title here.
                Titulo = "Ervas Identificadas"
            };

            // Gráfico de Uso das Workers Câmera
            List<GraficoInterativoSerieModel> seriesCam = new List<GraficoInterativoSerieModel>();
            // Each element of LogsCam_Solo is a whole list of CameraWorkerItemModel entries and
            // becomes two series, one for RAM and one for CPU temperature. So n lists give 2n
            // series, placed before any Caminho series.
            foreach (List<CameraWorkerItemModel> log in LogsCam_Solo)
            {
                // The label number is the 1-based position returned by IndexOf, which for a List
                // of lists compares by reference: the third list gives "Solo 3". If the same list
                // instance sits at two positions, both get the number of the first one. IndexOf
                // scans from the start on each pass.
                string solo = "Solo " + (LogsCam_Solo.IndexOf(log) + 1).ToString();
                // AddRange keeps each pair together, so seriesCam runs Solo 1 RAM %, Solo 1 CPU
                // Temp, Solo 2 RAM %, and so on. That is the series order the chart receives.
                seriesCam.AddRange(new List<GraficoInterativoSerieModel>
                {
                    new GraficoInterativoSerieModel
                    {
                        // Points come straight from this worker list's entries, so the series
                        // length is that list's length, not the number of operation logs behind
                        // labelsX.
                        Titulo = solo + " RAM %",
                        Valores = log.Select(x => x.RAM_Usage_Percent).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = solo + " CPU Temp",
                        Valores = log.Select(x => x.CPU_Temp).ToList(),
                        Visivel = true, MostrarValor = true,
                    }
                });
            }
            // The Caminho pair is added only when at least one entry is non-null. An empty
            // LogsCam_Caminho, or one holding only nulls, adds no series.
            if (LogsCam_Caminho.Any(x => x != null))
            {
                // The variable reuses the name solo but holds "Caminho", giving the titles
                // "Caminho RAM %" and "Caminho CPU Temp".
                string solo = "Caminho";
                // Unlike LogsCam_Solo, LogsCam_Caminho is a single list of entries, so it yields
                // one pair, appended after every Solo pair.
                seriesCam.AddRange(new List<GraficoInterativoSerieModel>
                {
                    new GraficoInterativoSerieModel
                    {
                        // Every entry of LogsCam_Caminho is read here, so this series has one
                        // point per entry in that list.
                        Titulo = solo + " RAM %",
                        Valores = LogsCam_Caminho.Select(x => x.RAM_Usage_Percent).ToList(),
                        Visivel = true, MostrarValor = true,
                    },
                    new GraficoInterativoSerieModel
                    {
                        Titulo = solo + " CPU Temp",
                        Valores = LogsCam_Caminho.Select(x => x.CPU_Temp).ToList(),
                        Visivel = true, MostrarValor = true,
                    }
                });
            }
            // seriesCam is empty when LogsCam_Solo has no lists and the Caminho check fails. The
            // chart is still created, with labelsX and no series.
            graficoCameras = new GraficoInterativoModel(
                _chart: chartCameras,
                _momentos: labelsX,
                _series: seriesCam,
                qtdLogs: 11
            );
        }
    }
}
