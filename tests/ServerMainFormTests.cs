using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Eco.Server.UI;
using Eco.Server.UI.Controls;
using Eco.Shared;
using Xunit;

// One UI thread: the tests share the stand-in server's plugins.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Eco.Server.UI.Tests
{
    public class ServerMainFormTests
    {
        /// <summary>Runs the form's message loop for a while, so its timers tick.</summary>
        private static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void StartTitlesTheWindowAndOffersTheFileMenu()
        {
            using var form = new ServerMainForm();
            form.Show();
            Pump(200);

            Assert.EndsWith(" Server " + EcoVersion.Version, form.Text);
            var file = (ToolStripMenuItem)form.MainMenuStrip.Items[0];
            Assert.Equal(new[] { "Open...", "Save", "Save As..." }, file.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
        }
    }
}
