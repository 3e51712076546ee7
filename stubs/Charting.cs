// Replacement for System.Windows.Forms.DataVisualization.Charting, whose Mono build cannot draw a
// chart: only the members the main window calls. A chart draws each series as a line scaled to
// its points, the axis titles, each axis's end values and a legend of the series names.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum ChartHatchStyle { None }

    public enum SeriesChartType { FastLine }

    public enum ChartValueType { Double }

    public class FormatNumberEventArgs : EventArgs
    {
        public FormatNumberEventArgs(double value)
        {
            this.Value = value;
            this.LocalizedValue = value.ToString();
        }

        public double Value { get; }
        /// <summary>
        /// Always Double here; the library reports the type of the value being formatted.
        /// </summary>
        public ChartValueType ValueType => ChartValueType.Double;
        /// <summary>The text shown; a handler may replace it.</summary>
        public string LocalizedValue { get; set; }
    }

    public class ChartNamedElement
    {
        public string Name { get; set; }
    }

    /// <summary>Elements of a chart, added by name.</summary>
    public class ChartNamedElementCollection<T> : List<T> where T : ChartNamedElement, new()
    {
        /// <summary>
        /// Accepts a name that is already in the collection, whereas the library's Add refuses a
        /// duplicate name.
        /// </summary>
        public T Add(string name)
        {
            var element = new T { Name = name };
            this.Add(element);
            return element;
        }
    }

    public class Legend : ChartNamedElement { }

    public class LabelStyle { public bool Enabled { get; set; } = true; }

    /// <summary>
    /// Stored but never read. This chart paints no grid lines or tick marks whatever Enabled holds,
    /// while the library draws major grid lines when they are enabled.
    /// </summary>
    public class Grid { public bool Enabled { get; set; } = true; }

    public class TickMark { public bool Enabled { get; set; } = true; }

    public class Axis
    {
        public string Title { get; set; }
        public LabelStyle LabelStyle { get; } = new();
        public Grid MajorGrid { get; } = new();
        public TickMark MajorTickMark { get; } = new();
    }

    public class ChartArea : ChartNamedElement
    {
        public Axis AxisX { get; } = new();
        public Axis AxisY { get; } = new();
    }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double YValue { get; set; }
    }

    public class DataPointCollection : List<DataPoint>
    {
        public void AddXY(double x, double y) => this.Add(new DataPoint { XValue = x, YValue = y });
    }

    public class Series : ChartNamedElement
    {
        public SeriesChartType ChartType { get; set; }
        public int BorderWidth { get; set; } = 1;
        public DataPointCollection Points { get; } = new();
    }

    public class Chart : Control
    {
        private static readonly Color[] Palette = { Color.SteelBlue, Color.OrangeRed, Color.SeaGreen, Color.Purple };

        public Chart()
        {
            this.DoubleBuffered = true;
            this.BackColor = Color.White;
        }

        public ChartHatchStyle BackHatchStyle { get; set; }
        public ChartNamedElementCollection<ChartArea> ChartAreas { get; } = new();
        public ChartNamedElementCollection<Legend> Legends { get; } = new();
        public ChartNamedElementCollection<Series> Series { get; } = new();

        /// <summary>Raised for each number drawn, so its text can be changed.</summary>
        public event EventHandler<FormatNumberEventArgs> FormatNumber;

        /// <summary>Rescales the axes to the points now held, and redraws.</summary>
        public void ResetAutoValues() => this.Invalidate();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var plot = new Rectangle(70, 30, this.Width - 100, this.Height - 80);
            if (this.ChartAreas.Count == 0 || plot.Width <= 0 || plot.Height <= 0)
                return;
            // Only the first chart area is drawn; the library draws every area.
            var area = this.ChartAreas[0];
            g.DrawRectangle(Pens.Gray, plot);
            g.DrawString(area.AxisX.Title, this.Font, Brushes.Black, plot.Left + plot.Width / 2, plot.Bottom + 22);
            g.DrawString(area.AxisY.Title, this.Font, Brushes.Black, 4, plot.Top - 24);

            // All series share one scale taken from every series' points, whereas the library
            // scales each chart area's axes from the series assigned to it.
            var points = this.Series.SelectMany(s => s.Points).ToList();
            if (points.Count > 0)
            {
                double minX = points.Min(p => p.XValue), maxX = points.Max(p => p.XValue);
                double minY = points.Min(p => p.YValue), maxY = points.Max(p => p.YValue);
                double spanX = maxX > minX ? maxX - minX : 1, spanY = maxY > minY ? maxY - minY : 1;
                for (int i = 0; i < this.Series.Count; i++)
                {
                    var line = this.Series[i].Points
                        .Select(p => new PointF(
                            plot.Left + (float)((p.XValue - minX) / spanX * plot.Width),
                            plot.Bottom - (float)((p.YValue - minY) / spanY * plot.Height)))
                        .ToArray();
                    using var pen = new Pen(Palette[i % Palette.Length], this.Series[i].BorderWidth);
                    if (line.Length > 1)
                        g.DrawLines(pen, line);
                }
                if (area.AxisX.LabelStyle.Enabled)
                {
                    g.DrawString(this.Format(minX), this.Font, Brushes.Black, plot.Left, plot.Bottom + 4);
                    string right = this.Format(maxX);
                    g.DrawString(right, this.Font, Brushes.Black, plot.Right - g.MeasureString(right, this.Font).Width, plot.Bottom + 4);
                }
                if (area.AxisY.LabelStyle.Enabled)
                {
                    g.DrawString(this.Format(maxY), this.Font, Brushes.Black, 4, plot.Top);
                    g.DrawString(this.Format(minY), this.Font, Brushes.Black, 4, plot.Bottom - this.Font.Height);
                }
            }

            if (this.Legends.Count == 0)
                return;
            float x = plot.Left + 60;
            for (int i = 0; i < this.Series.Count; i++)
            {
                using var brush = new SolidBrush(Palette[i % Palette.Length]);
                g.FillRectangle(brush, x, 9, 10, 10);
                g.DrawString(this.Series[i].Name, this.Font, Brushes.Black, x + 14, 6);
                x += 34 + g.MeasureString(this.Series[i].Name, this.Font).Width;
            }
        }

        private string Format(double value)
        {
            var args = new FormatNumberEventArgs(value);
            this.FormatNumber?.Invoke(this, args);
            return args.LocalizedValue;
        }
    }
}
