/*
 * Builds the interactive charts of the operation results form from log lists the form already
 * holds. InicializarGraficos takes the Time values of LogsOperacao as one shared list of labels.
 * It turns logged fields from LogsOperacao, LogsMovimentacao, LogsAtuador, LogsSensoriamento and
 * the camera logs into titled series of doubles. Each group of series goes, with those labels, to
 * a chart wrapper kept in a form field. Each series holds a list made by ToList when the method
 * runs, so the logs must be filled before it is called.
 */
using LanveVio.Models;
using LanveVio.Models.Modules;
using LanveVio.Web32.Repositorios;
using LanveVio.Web32.Tecnologias;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        /// <summary>
        /// Creates seven chart wrappers and assigns them to form fields, replacing any wrapper
        /// those fields held before: graficoMovGeral, graficoMovTemperatura, graficoMovAlimentacao,
        /// graficoAtu, graficoSen, graficoCpu and graficoCameras. Apart from the wrapper
        /// constructors, the work is LINQ projection. Each series is one field of one log list,
        /// cast to double where needed, plus a title and two flags. Calling it again rebuilds every
        /// wrapper from the logs' current contents.
        /// </summary>
        private void InicializarGraficos()
        {
            // The labels are the Time values of LogsOperacao, made into a list once. That same
            // list is passed to all seven constructors. The other log lists supply no times of
            // their own here.
            var labels = LogsOperacao.Select(x => x.Time).ToList();

            // General movement chart with 17 series. The first comes from LogsOperacao. The other
            // 16 come from LogsMovimentacao in four blocks of four: SP, Roda, Motor and km/h.
            // There is one block for each Log_Id value from 1 to 4, with field prefixes EF, ET, DT
            // and DF. Only RPM SP and the four Roda series have Visivel set to true.
            graficoMovGeral = new(
                chart: chartMovGeral,
                labels: labels,
                series: [
                    new()
                    {
                        // RPM SP is cast from Op_RPM_SP of each operation-log row. Each movement
                        // series below first filters LogsMovimentacao by Log_Id, so a row with
                        // Log_Id 2 feeds only ET series. For example, if the log holds 40 rows
                        // split 10 per Log_Id, every EF series has 10 values, while RPM SP has one
                        // value per operation-log row. The series titled Motor read the Mov_XX_PV
                        // field.
                        Titulo = "RPM SP",
                        Valores = LogsOperacao.Select(x => (double)x.Op_RPM_SP).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },

                    new()
                    {
                        Titulo = "EF SP",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 1).Select(x => (double)x.Mov_EF_SP).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "EF Roda",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 1).Select(x => (double)x.Mov_EF_Roda).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "EF Motor",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 1).Select(x => (double)x.Mov_EF_PV).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "EF km/h",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 1).Select(x => (double)x.Mov_EF_Velocidade).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },

                    new()
                    {
                        Titulo = "ET SP",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 2).Select(x => (double)x.Mov_ET_SP).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "ET Roda",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 2).Select(x => (double)x.Mov_ET_Roda).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "ET Motor",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 2).Select(x => (double)x.Mov_ET_PV).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "ET km/h",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 2).Select(x => (double)x.Mov_ET_Velocidade).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },

                    new()
                    {
                        Titulo = "DT SP",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 3).Select(x => (double)x.Mov_DT_SP).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "DT Roda",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 3).Select(x => (double)x.Mov_DT_Roda).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "DT Motor",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 3).Select(x => (double)x.Mov_DT_PV).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "DT km/h",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 3).Select(x => (double)x.Mov_DT_Velocidade).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },

                    new()
                    {
                        Titulo = "DF SP",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 4).Select(x => (double)x.Mov_DF_SP).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "DF Roda",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 4).Select(x => (double)x.Mov_DF_Roda).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "DF Motor",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 4).Select(x => (double)x.Mov_DF_PV).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "DF km/h",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 4).Select(x => (double)x.Mov_DF_Velocidade).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    }
                ],
                frequencia: 11);

            // Temperature chart with eight series from LogsMovimentacao, two for each Log_Id: 1 is
            // EF, 2 is ET, 3 is DT and 4 is DF. The four series whose titles end in Motor read
            // Mov_XX_Temperatura and have Visivel set to true. The four Driver series read
            // Mov_XX_Temperatura_Driver and have Visivel set to false.
            graficoMovTemperatura = new(
                chart: chartMovTemperatura,
                labels: labels,
                series: [
                    new()
                    {
                        // Titles here repeat titles used in graficoMovGeral, such as EF Motor, but
                        // the values differ. Here EF Motor is the temperature field, while in the
                        // general chart it is Mov_EF_PV. Titles are distinct within this chart but
                        // not across charts.
                        Titulo = "EF Motor",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 1).Select(x => (double)x.Mov_EF_Temperatura).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },

                    new()
                    {
                        Titulo = "ET Motor",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 2).Select(x => (double)x.Mov_ET_Temperatura).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    
                    new()
                    {
                        Titulo = "DT Motor",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 3).Select(x => (double)x.Mov_DT_Temperatura).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    
                    new()
                    {
                        Titulo = "DF Motor",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 4).Select(x => (double)x.Mov_DF_Temperatura).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },

                    new()
                    {
                        Titulo = "EF Driver",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 1).Select(x => (double)x.Mov_EF_Temperatura_Driver).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },

                    new()
                    {
                        Titulo = "ET Driver",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 2).Select(x => (double)x.Mov_ET_Temperatura_Driver).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    
                    new()
                    {
                        Titulo = "DT Driver",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 3).Select(x => (double)x.Mov_DT_Temperatura_Driver).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    
                    new()
                    {
                        Titulo = "DF Driver",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 4).Select(x => (double)x.Mov_DF_Temperatura_Driver).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    }
                ],
                frequencia: 11);

            // Supply chart, stored in graficoMovAlimentacao but drawn on chartMovTensao. It has 20
            // series in five groups of four, ordered by measure rather than by unit. V reads
            // Mov_XX_Volume, AM reads Mov_XX_Alimentacao_Motor and AB reads
            // Mov_XX_Alimentacao_Bomba. W reads Mov_XX_Alimentacao_Bomba_VEL_MOTOR and % reads
            // Mov_XX_Alimentacao_Percentual. Only the AB and W groups, eight series in all, have
            // Visivel set to true.
            graficoMovAlimentacao = new(
                chart: chartMovTensao,
                labels: labels,
                series: [
                    new()
                    {
                        // Within each group the order is EF, ET, DT, DF, matching Log_Id 1, 2, 3
                        // and 4. When adding a unit or a measure, keep the Log_Id filter and the
                        // field prefix in step. The compiler checks only that the field exists,
                        // not that it belongs to the filtered Log_Id.
                        Titulo = "V EF",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 1).Select(x => (double)x.Mov_EF_Volume).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "V ET",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 2).Select(x => (double)x.Mov_ET_Volume).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "V DT",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 3).Select(x => (double)x.Mov_DT_Volume).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "V DF",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 4).Select(x => (double)x.Mov_DF_Volume).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "AM EF",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 1).Select(x => (double)x.Mov_EF_Alimentacao_Motor).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "AM ET",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 2).Select(x => (double)x.Mov_ET_Alimentacao_Motor).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "AM DT",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 3).Select(x => (double)x.Mov_DT_Alimentacao_Motor).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "AM DF",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 4).Select(x => (double)x.Mov_DF_Alimentacao_Motor).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "AB EF",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 1).Select(x => (double)x.Mov_EF_Alimentacao_Bomba).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "AB ET",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 2).Select(x => (double)x.Mov_ET_Alimentacao_Bomba).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "AB DT",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 3).Select(x => (double)x.Mov_DT_Alimentacao_Bomba).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "AB DF",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 4).Select(x => (double)x.Mov_DF_Alimentacao_Bomba).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "W EF",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 1).Select(x => (double)x.Mov_EF_Alimentacao_Bomba_VEL_MOTOR).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "W ET",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 2).Select(x => (double)x.Mov_ET_Alimentacao_Bomba_VEL_MOTOR).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "W DT",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 3).Select(x => (double)x.Mov_DT_Alimentacao_Bomba_VEL_MOTOR).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "W DF",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 4).Select(x => (double)x.Mov_DF_Alimentacao_Bomba_VEL_MOTOR).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "% EF",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 1).Select(x => (double)x.Mov_EF_Alimentacao_Percentual).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "% ET",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 2).Select(x => (double)x.Mov_ET_Alimentacao_Percentual).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "% DT",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 3).Select(x => (double)x.Mov_DT_Alimentacao_Percentual).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "% DF",
                        Valores = LogsMovimentacao.Where(x => x.Log_Id == 4).Select(x => (double)x.Mov_DF_Alimentacao_Percentual).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    }
                ],
                frequencia: 11);

            // Actuator chart with six series read straight from LogsAtuador without any filter, so
            // each series has one value per actuator-log row. These selectors have no (double)
            // cast, unlike the movement and operation ones. The actuator fields therefore already
            // have the element type that Valores takes. If one of them changes to an integer type,
            // a cast has to be added here, as in the other charts.
            graficoAtu = new(
                chart: chartAtuador,
                labels: labels,
                series: [
                    new()
                    {
                        // Only Pressão SP starts with Visivel set to false; the other five are
                        // true. Reservatório reads Atu_Reservatorio_NIVEL, not a field named after
                        // its title.
                        Titulo = "Pressão SP",
                        Valores = LogsAtuador.Select(x => x.Atu_Pressao_SP).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "Pressão",
                        Valores = LogsAtuador.Select(x => x.Atu_Pressao).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "Potência",
                        Valores = LogsAtuador.Select(x => x.Atu_Potencia).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "Volume",
                        Valores = LogsAtuador.Select(x => x.Atu_Volume).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "Reservatório",
                        Valores = LogsAtuador.Select(x => x.Atu_Reservatorio_NIVEL).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "Vazão",
                        Valores = LogsAtuador.Select(x => x.Atu_Vazao).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    }
                ],
                frequencia: 11);

            // Sensing chart with twelve series from LogsSensoriamento. There is one V series and
            // one A series for each of six rails titled 3v3, 5v0, 7v2, 12v, 24v and 36v, reading
            // the fields V33/A33 through V36/A36 without a cast. The first three rail pairs have
            // Visivel set to false and the last three have it set to true.
            graficoSen = new(
                chart: chartSensoriamento,
                labels: labels,
                series: [
                    new()
                    {
                        // Each V series is followed by the A series of the same rail, so series 2k
                        // and 2k+1 belong to one rail. For example, series 6 and 7 are V 12v and A
                        // 12v.
                        Titulo = "V 3v3",
                        Valores = LogsSensoriamento.Select(x => x.V33).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "A 3v3",
                        Valores = LogsSensoriamento.Select(x => x.A33).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "V 5v0",
                        Valores = LogsSensoriamento.Select(x => x.V50).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "A 5v0",
                        Valores = LogsSensoriamento.Select(x => x.A50).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "V 7v2",
                        Valores = LogsSensoriamento.Select(x => x.V72).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "A 7v2",
                        Valores = LogsSensoriamento.Select(x => x.A72).ToList(),
                        Visivel = false,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "V 12v",
                        Valores = LogsSensoriamento.Select(x => x.V12).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "A 12v",
                        Valores = LogsSensoriamento.Select(x => x.A12).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "V 24v",
                        Valores = LogsSensoriamento.Select(x => x.V24).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "A 24v",
                        Valores = LogsSensoriamento.Select(x => x.A24).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "V 36v",
                        Valores = LogsSensoriamento.Select(x => x.V36).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "A 36v",
                        Valores = LogsSensoriamento.Select(x => x.A36).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    }
                ],
                frequencia: 11);

            // Computer chart with nine series from LogsOperacao, the same source as the labels, so
            // each series has one value per label. All nine have Visivel set to true, and every
            // field is cast to double.
            graficoCpu = new(
                chart: chartCpu,
                labels: labels,
                series: [
                    new()
                    {
                        // The three thread series read Power_User_Threads, Power_User_Percent and
                        // Power_LP_Percent. Their titles do not follow the field names, so match a
                        // displayed curve to its source by these selectors.
                        Titulo = "CPU %",
                        Valores = LogsOperacao.Select(x => (double)x.CPU_Uso).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "GPU %",
                        Valores = LogsOperacao.Select(x => (double)x.GPU_Uso).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "HDD %",
                        Valores = LogsOperacao.Select(x => (double)x.HDD_Uso).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "RAM %",
                        Valores = LogsOperacao.Select(x => (double)x.RAM_Uso).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "CPU Temp",
                        Valores = LogsOperacao.Select(x => (double)x.CPU_Temperatura).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "GPU Temp",
                        Valores = LogsOperacao.Select(x => (double)x.GPU_Temperatura).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "Threads Ativas",
                        Valores = LogsOperacao.Select(x => (double)x.Power_User_Threads).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "Threads de Trabalho %",
                        Valores = LogsOperacao.Select(x => (double)x.Power_User_Percent).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = "Threads de Portas %",
                        Valores = LogsOperacao.Select(x => (double)x.Power_LP_Percent).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    }
                ],
                frequencia: 11);

            // Camera series go into a list first because their number depends on the data. Each
            // entry of LogsCam_Solo adds two series, and LogsCam_Caminho adds two more when it has
            // rows. Three solo entries and a non-empty path log give 8 series. If both are empty,
            // the list stays empty and the chart is still built with no series.
            List<GraficoInterativoSerieModel> seriesCam = [];

            // Each element of LogsCam_Solo is itself a collection of rows, one camera's log. The
            // loop projects each one field by field below.
            foreach (var serie in LogsCam_Solo)
            {
                // IndexOf gives the zero-based position of this element in LogsCam_Solo, and
                // adding one makes a 1-based name. The first entry becomes Solo 1 and the third
                // becomes Solo 3.
                string titulo = "Solo " + (LogsCam_Solo.IndexOf(serie) + 1);

                // Both series of a camera are appended together, RAM first and then CPU
                // temperature. The order is therefore Solo 1 RAM %, Solo 1 CPU Temp, Solo 2 RAM %,
                // and so on.
                seriesCam.AddRange([
                    new()
                    {
                        // Each camera series has as many values as that camera's own log has rows.
                        // This count does not depend on the label count or on the other cameras.
                        Titulo = $"{titulo} RAM %",
                        Valores = serie.Select(x => (double)x.RAM_Uso).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = $"{titulo} CPU Temp",
                        Valores = serie.Select(x => (double)x.CPU_Temperatura).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    }
                ]);
            }

            // The path series are added only when LogsCam_Caminho has at least one row, so an
            // empty path log adds no curves. When present, they come after all the solo series.
            if (LogsCam_Caminho.Any())
            {
                // A local alias so that the two series below have the same form as the body of the
                // solo loop.
                var serie = LogsCam_Caminho;
                // This fixed title gives the series names Caminho RAM % and Caminho CPU Temp.
                string titulo = "Caminho";

                // Keeps the same pair order as the solo cameras: RAM first, then CPU temperature.
                seriesCam.AddRange(
                [
                    new()
                    {
                        // Reads RAM_Uso and CPU_Temperatura, the same field names the computer
                        // chart reads from LogsOperacao, cast to double in the same way.
                        Titulo = $"{titulo} RAM %",
                        Valores = serie.Select(x => (double)x.RAM_Uso).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    },
                    new()
                    {
                        Titulo = $"{titulo} CPU Temp",
                        Valores = serie.Select(x => (double)x.CPU_Temperatura).ToList(),
                        Visivel = true,
                        MostrarValor = true
                    }
                ]);
            }

            // The camera chart gets the assembled list, the same labels list and frequencia 11,
            // like every other chart in this method. It is the only chart here whose number of
            // series depends on the data.
            graficoCameras = new(
                chart: chartCameras,
                labels: labels,
                series: seriesCam,
                frequencia: 11);
        }
    }
}
