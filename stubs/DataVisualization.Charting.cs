// Stand-in for System.Windows.Forms.DataVisualization.Charting, the .NET Framework chart control,
// which Mono lacks (its copy is an empty placeholder that throws). Built only where the build is
// not on Windows (see Stubs.csproj); only the members LanveVio uses. It keeps what is added to it
// and draws each visible line series as a polyline scaled to its points; no legend, no axes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Line = 3, Spline = 4, Pie = 17 }
    public enum ChartElementType { Nothing = 0, LegendItem = 9 }
    public enum Docking { Right = 1, Bottom = 2 }
    public enum ChartDashStyle { Dot = 4, Solid = 5 }

    public abstract class ChartNamedElement
    {
        public string Name { get; set; }
    }

    public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement, new()
    {
        internal Action Alterada;

        public T this[string name] => this.FirstOrDefault(e => e.Name == name) ?? throw new ArgumentException("Chart element '" + name + "' not found.");

        public T Add(string name)
        {
            var e = new T { Name = name };
            Add(e);
            return e;
        }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Alterada?.Invoke(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Alterada?.Invoke(); }
        protected override void ClearItems() { base.ClearItems(); Alterada?.Invoke(); }
    }

    public class Title : ChartNamedElement { }

    public class Legend : ChartNamedElement
    {
        public Docking Docking { get; set; } = Docking.Right;
    }

    public class Cursor
    {
        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
        public double Interval { get; set; } = 1;
    }

    public class AxisScaleView
    {
        public bool Zoomable { get; set; } = true;
        // Nothing here ever zooms, so there is no zoom to undo.
        public void ZoomReset() { }
    }

    public class AxisScrollBar
    {
        public bool IsPositionedInside { get; set; } = true;
    }

    public class LabelStyle
    {
        public string Format { get; set; } = "";
    }

    public class Axis
    {
        public AxisScaleView ScaleView { get; } = new AxisScaleView();
        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
    }

    public class ChartArea : ChartNamedElement
    {
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Cursor CursorX { get; } = new Cursor();
        public Cursor CursorY { get; } = new Cursor();
    }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double[] YValues { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        // Non-numeric X values (labels) become the positions 1, 2, 3...
        public void DataBindXY(IEnumerable xValue, params IEnumerable[] yValues)
        {
            Clear();
            var xs = xValue.Cast<object>().ToList();
            var ys = yValues.Select(y => y.Cast<object>().Select(Convert.ToDouble).ToList()).ToList();
            for (int i = 0; i < xs.Count; i++)
                Add(new DataPoint
                {
                    XValue = xs[i] is string ? i + 1 : Convert.ToDouble(xs[i]),
                    YValues = ys.Select(y => y[i]).ToArray()
                });
        }
    }

    public class Series : ChartNamedElement
    {
        private readonly Dictionary<string, string> _propriedades = new Dictionary<string, string>();

        public Series() { }
        public Series(string name) { Name = name; }

        public string ChartArea { get; set; } = "";
        public string Legend { get; set; } = "";
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Line;
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderDashStyle { get; set; } = ChartDashStyle.Solid;
        public DataPointCollection Points { get; } = new DataPointCollection();

        public string this[string name]
        {
            get => _propriedades.TryGetValue(name, out var v) ? v : null;
            set => _propriedades[name] = value;
        }
    }

    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; set; }
        public Series Series { get; set; }
    }

    public class Chart : Control, ISupportInitialize
    {
        private static readonly Color[] Cores = { Color.SteelBlue, Color.OrangeRed, Color.ForestGreen, Color.Goldenrod, Color.Purple, Color.Teal, Color.Brown, Color.DeepPink };

        public Chart()
        {
            DoubleBuffered = true;
            ChartAreas.Alterada = Legends.Alterada = Series.Alterada = Titles.Alterada = Invalidate;
        }

        public ChartNamedElementCollection<ChartArea> ChartAreas { get; } = new ChartNamedElementCollection<ChartArea>();
        public ChartNamedElementCollection<Legend> Legends { get; } = new ChartNamedElementCollection<Legend>();
        public ChartNamedElementCollection<Series> Series { get; } = new ChartNamedElementCollection<Series>();
        public ChartNamedElementCollection<Title> Titles { get; } = new ChartNamedElementCollection<Title>();

        public void BeginInit() { }
        public void EndInit() { Invalidate(); }

        // No legend or series shapes are laid out, so every point is empty area.
        public HitTestResult HitTest(int x, int y) => new HitTestResult { ChartElementType = ChartElementType.Nothing };

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Pie series are skipped and Spline series are drawn as straight segments, whereas the
            // real Chart draws pie slices and smoothed curves.
            var linhas = Series.Where(s => s.ChartType != SeriesChartType.Pie && s.BorderWidth > 0 && s.Points.Count > 1).ToList();
            if (linhas.Count == 0) return;
            var pontos = linhas.SelectMany(s => s.Points).ToList();
            // All series share one scale, taken from the first ChartArea's AxisY and the combined
            // X range. Series.ChartArea and AxisX.Minimum/Maximum are ignored, whereas the real
            // control plots each series in its own area and honours both axis limits.
            var eixoY = ChartAreas.Count > 0 ? ChartAreas[0].AxisY : new Axis();
            double minX = pontos.Min(p => p.XValue), maxX = pontos.Max(p => p.XValue);
            double minY = double.IsNaN(eixoY.Minimum) ? pontos.Min(p => p.YValues[0]) : eixoY.Minimum;
            double maxY = double.IsNaN(eixoY.Maximum) ? pontos.Max(p => p.YValues[0]) : eixoY.Maximum;
            var area = ClientRectangle;
            area.Inflate(-10, -10);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (var s in linhas)
            {
                // The pen color comes from a fixed list by the series' position, whereas the real
                // Chart uses its Palette and each Series.Color.
                using (var caneta = new Pen(Cores[Series.IndexOf(s) % Cores.Length], s.BorderWidth) { DashStyle = s.BorderDashStyle == ChartDashStyle.Dot ? DashStyle.Dot : DashStyle.Solid })
                    e.Graphics.DrawLines(caneta, s.Points.Select(p => new PointF(
                        area.Left + (float)(maxX > minX ? (p.XValue - minX) / (maxX - minX) : 0.5) * area.Width,
                        area.Bottom - (float)(maxY > minY ? (p.YValues[0] - minY) / (maxY - minY) : 0.5) * area.Height)).ToArray());
            }
        }
    }
}
