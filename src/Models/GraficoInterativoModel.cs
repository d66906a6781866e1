/*
 * Shows logged values on a WinForms Chart around a selected log index. Line series show a window
 * of _qtdLogs points, and a pie series shows every series' value at that index. AtualizarDados is
 * the entry point: it resets the chart, may refill Momentos and Series in place, picks the window
 * with DefineInicioFimLogs, then draws each series. Minimo, Maximo and _idxMeio are set there and
 * read while drawing lines. Clicking a legend item redraws at the current Idx, and double-clicking
 * resets zoom.
 */
using LanveVio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace LanveVio.Models
{
    public class GraficoInterativoModel
    {
        /// <summary>
        /// Half the window span, set in AtualizarDados and used as the index into each line's value
        /// subset for its legend label. A window of 0..10 gives 5.
        /// </summary>
        private int _idxMeio = 0;


        /// <summary>
        /// Nothing is drawn until AtualizarDados is called. The lists are kept by reference, and
        /// AtualizarDados clears and refills them, so the caller's lists change as well.
        /// </summary>
        public GraficoInterativoModel(Chart _chart, List<string> _momentos, List<GraficoInterativoSerieModel> _series, int qtdLogs = 11)
        {
            _qtdLogs = qtdLogs;

            chart = _chart;
            chart.MouseClick += chart_MouseClick;
            chart.MouseDoubleClick += chart_MouseDoubleClick;
            Momentos = _momentos;
            Series = _series;
        }

        private int _qtdLogs { get; set; }
        public Chart chart { get; set; }
        public string Titulo { get; set; }
        public double Minimo { get; set; }
        public double Maximo { get; set; }
        public List<string> Momentos { get; set; }
        public List<GraficoInterativoSerieModel> Series { get; set; }
        public int Idx { get; set; } //Index da refencia atual

        /// <summary>
        /// Needs at least one ChartArea. It returns the same chart instance after clearing its
        /// titles and series and enabling cursor selection and zoom.
        /// </summary>
        private Chart Inicializar(Chart chart)
        {
            chart.Titles.Clear();
            chart.Series.Clear();
            chart.ChartAreas[0].CursorX.IsUserEnabled = true;
            chart.ChartAreas[0].CursorX.IsUserSelectionEnabled = true;
            chart.ChartAreas[0].CursorX.Interval = 0;
            chart.ChartAreas[0].CursorY.IsUserEnabled = true;
            chart.ChartAreas[0].CursorY.IsUserSelectionEnabled = true;
            chart.ChartAreas[0].CursorY.Interval = 0;
            chart.ChartAreas[0].AxisX.ScaleView.Zoomable = true;
            chart.ChartAreas[0].AxisY.ScaleView.Zoomable = true;
            chart.ChartAreas[0].AxisX.ScrollBar.IsPositionedInside = true;
            chart.ChartAreas[0].AxisY.ScrollBar.IsPositionedInside = true;
            chart.ChartAreas[0].AxisY.LabelStyle.Format = "0.00";

            return chart;
        }

        private void chart_MouseClick(object sender, MouseEventArgs e)
        {
            var chart = sender as Chart;
            if (chart == null) return;

            var result = chart.HitTest(e.X, e.Y);

            if (result.ChartElementType == ChartElementType.LegendItem)
            {
                if (result.Series.ChartType == SeriesChartType.Line)
                {
                    // Pega o nome da série
                    var serieNome = result.Series.Name;

                    // Acha o índice da série na lista
                    var serie = chart.Series[serieNome];
                    // The position in chart.Series is used directly as an index into Series. This
                    // lines up because line drawing adds one chart series per Series entry, in the
                    // same order.
                    int indice = chart.Series.IndexOf(serie);

                    // Alterna o valor dela na sua lista interna
                    Series[indice].Visivel = !Series[indice].Visivel;
                }

 
                // Every series is rebuilt, so a toggled Visivel takes effect. Clicks on pie legend
                // items also redraw, without toggling anything.
                AtualizarDados(Idx);
            }
        }

        private void chart_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var chart = sender as System.Windows.Forms.DataVisualization.Charting.Chart;
            if (chart != null)
            {
                chart.ChartAreas[0].AxisX.ScaleView.ZoomReset();
                chart.ChartAreas[0].AxisY.ScaleView.ZoomReset();
            }
        }

        /// <summary>
        /// Any exception, such as an Idx past the end of a Valores list, is caught and written to
        /// the console. The chart can then be left partly drawn.
        /// </summary>
        public void AtualizarDados(int _idx, List<string> momentos = null, List<GraficoInterativoSerieModel> series = null)
        {
            try
            {
                //Para chamada direta do método sem 'momentos' e 'series', garantindo que o grafico seja redesenhado com as configurações mexidas pelo usuario.


                Idx = _idx;

                // Resetting the bounds makes the Y axis follow only the series drawn on this call.
                Minimo = double.MaxValue;
                Maximo = double.MinValue;

                chart = Inicializar(chart);


                // Replacement happens before the window is computed, so a changed length uses
                // the new Momentos count on this call.
                if (momentos != null && !momentos.SequenceEqual(Momentos))
                {
                    Momentos.Clear();
                    Momentos.AddRange(momentos.ToList());
                }

                if (series != null && !series.SequenceEqual(Series))
                {
                    Series.Clear();
                    Series.AddRange(series.ToList());
                }

                var (inicio, fim) = DefineInicioFimLogs(Idx, Momentos.Count());
                _idxMeio = (fim - inicio) / 2;

                foreach (var serie in Series)
                {

                    if (serie.ChartType == SeriesChartType.Pie)
                    {
                        // Builds one slice per Series entry from its value at Idx. Two entries
                        // that produce the same label throw, and the error is caught below. The
                        // break ensures only one pie is drawn.
                        var acumuladoErvas = Series.ToDictionary(s => s.Titulo + (s.MostrarValor ? " - " + s.Valores[Idx].ToString("0.00") : ""), s => s.Valores[Idx]);
                        PopularSerieGraficoPizza(chart, acumuladoErvas);
                        break;
                    }
                    else
                    {
                        // The range is inclusive, hence the +1. Each Valores list must cover the
                        // same indexes as Momentos.
                        List<string> momentosSubset = Momentos.GetRange(inicio, fim - inicio + 1).ToList();
                        List<double> valoresSubset = serie.Valores.GetRange(inicio, fim - inicio + 1).ToList();

                        PopularSerieGraficoLinha(chart, serie.Titulo, momentosSubset, valoresSubset, serie.Visivel, serie.MostrarValor);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Erro ao atualizar dados do grafico: " + e.Message);
            }
        }



        /// <summary>
        /// Centres a window on idxLog and shifts it at the ends to keep _qtdLogs points. With 11
        /// points and 100 logs, idx 2 gives 0..7, which widens to 0..10. Idx 98 gives 93..99, which
        /// becomes 89..99. When the total is below _qtdLogs, the whole range is used.
        /// </summary>
        private (int inicio, int fim) DefineInicioFimLogs(int idxLog, int total)
        {
            int inicio = Math.Max(idxLog - (_qtdLogs / 2), 0);
            int fim = Math.Min(idxLog + (_qtdLogs / 2), total - 1);

            // Ajuste para garantir _qtdLogs pontos se possível
            if ((fim - inicio + 1) < _qtdLogs)
            {
                if (inicio == 0)
                    fim = Math.Min(inicio + _qtdLogs - 1, total - 1);
                else if (fim == total - 1)
                    inicio = Math.Max(fim - _qtdLogs + 1, 0);
            }

            return (inicio, fim);
        }

        private void PopularSerieGraficoLinha(Chart chart, string titulo, List<string> momentos, List<double> valores, bool visivel, bool mostrarValor)
        {
            // The legend label optionally includes the value at _idxMeio within this window's
            // subset.
            var serie = new Series(titulo + (mostrarValor ? " - " + valores[_idxMeio].ToString("0.00") : ""))
            {
            };

            serie.Points.DataBindXY(momentos, valores);
            serie.ChartType = SeriesChartType.Line;
            // A hidden series is still added, with zero width and a dotted style, so its values
            // still affect the Y range.
            serie.BorderWidth = visivel ? 1 : 0;
            serie.BorderDashStyle = visivel ? ChartDashStyle.Solid : ChartDashStyle.Dot;


            chart.Series.Add(serie);

            // Minimo and Maximo accumulate across every line series on this call. The axis is
            // padded by 5 units on each side.
            Minimo = valores.Min() < Minimo ? valores.Min() : Minimo;
            Maximo = valores.Max() > Maximo ? valores.Max() : Maximo;
            chart.ChartAreas[0].AxisY.Minimum = Minimo - 5;
            chart.ChartAreas[0].AxisY.Maximum = Maximo + 5;

        }

        private void PopularSerieGraficoPizza(Chart chart, Dictionary<string, double> acumuladoErvas)
        {
            var serie = new Series(Titulo);
            serie.ChartType = SeriesChartType.Pie;
            serie["PieLabelStyle"] = "Outside";
            serie["PieStartAngle"] = "270"; // Começa do topo, sentido horário
            serie.Points.DataBindXY(acumuladoErvas.Keys, acumuladoErvas.Values);
            // Clears the line series added earlier in this call, leaving only the pie. The last
            // legend must exist.
            chart.Series.Clear();

            chart.Series.Add(serie);

            chart.Legends.Last().Docking = Docking.Right;
        }

    }

    /// <summary>
    /// Describes one data series. Valores is indexed in parallel with Momentos. Visivel starts
    /// false, so a line begins hidden until its legend item is clicked.
    /// </summary>
    public class GraficoInterativoSerieModel
    {
        public string Titulo { get; set; }
        public List<double> Valores { get; set; }
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Line;
        public bool Visivel { get; set; } = false;
        public bool MostrarValor { get; set; } = false;
    }
}
