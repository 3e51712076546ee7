// Stand-in for the game server's terrain editor: it paints the world generator's height map.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Eco.Core.Plugins.Interfaces;

namespace Eco.WorldGenerator.UI
{
    /// <summary>
    /// Paints the height map scaled to its size while its tab is entered, under a caption of the
    /// settings.
    /// </summary>
    public class TerrainEditorContainer : Control, ITabPage
    {
        private readonly WorldGeneratorPlugin plugin;
        private Bitmap preview;

        public TerrainEditorContainer(WorldGeneratorPlugin plugin)
        {
            this.plugin = plugin;
            this.Dock = DockStyle.Fill;
            this.DoubleBuffered = true;
            this.BackColor = Color.Black;
            plugin.ParamChanged += (o, param) =>
            {
                if (this.preview != null)
                    this.BuildPreview();
                this.Invalidate();
            };
        }

        public Bitmap Preview => this.preview;

        /// <summary>Builds the preview once: Mono may report a tab's Enter twice in a row.</summary>
        public void OnEnter()
        {
            if (this.preview == null)
                this.BuildPreview();
        }

        public void OnLeave()
        {
            this.preview?.Dispose();
            this.preview = null;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.preview != null)
            {
                e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                e.Graphics.DrawImage(this.preview, this.ClientRectangle);
            }
            var settings = this.plugin.Settings;
            string caption = $"Seed {settings.Seed}, Size {settings.Size}";
            e.Graphics.FillRectangle(Brushes.Black, new RectangleF(new PointF(8, 8), e.Graphics.MeasureString(caption, this.Font)));
            e.Graphics.DrawString(caption, this.Font, Brushes.Yellow, 8, 8);
        }

        private void BuildPreview()
        {
            this.preview?.Dispose();
            var map = this.plugin.HeightMap;
            this.preview = new Bitmap(map.GetLength(0), map.GetLength(1));
            for (int x = 0; x < map.GetLength(0); x++)
                for (int y = 0; y < map.GetLength(1); y++)
                    this.preview.SetPixel(x, y, Color.FromArgb(map[x, y], map[x, y], map[x, y]));
            this.Invalidate();
        }
    }
}
