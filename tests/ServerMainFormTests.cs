using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Eco.Core.Plugins;
using Eco.Shared;
using Eco.Shared.Utils;
using Eco.WorldGenerator;
using Eco.WorldGenerator.UI;
using Xunit;
using Timer = System.Windows.Forms.Timer;

// One UI thread: the tests share the stand-in server's plugins.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Eco.Server.UI.Tests
{
    /// <summary>
    /// Each test opens the window as Program does and uses it through its tabs, menus and grid.
    /// The forms are left open: the plugins, and so the terrain view, are shared by all of them.
    /// </summary>
    public class ServerMainFormTests
    {
        /// <summary>
        /// Resolved once, when the class is first used; Plugin throws unless exactly one plugin of
        /// the type exists.
        /// </summary>
        private static readonly WorldGeneratorPlugin Generator = Plugin<WorldGeneratorPlugin>();
        private static readonly StatusPlugin Status = Plugin<StatusPlugin>();

        /// <summary>
        /// The manager offers no lookup, so every plugin is visited. Single throws when none or
        /// more than one is a T.
        /// </summary>
        private static T Plugin<T>()
        {
            var found = new List<T>();
            Singleton<PluginManager>.Obj.ForEach(p => { if (p is T t) found.Add(t); });
            return found.Single();
        }

        /// <summary>Runs the form's message loop for a while, so its timers tick.</summary>
        private static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                // DoEvents handles the queued messages, including timer ticks and paints, and the
                // 5 ms sleep keeps the loop from spinning. The wait is wall-clock time, so the
                // number of ticks varies with load.
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// The 300 ms pump lets the messages queued by showing the form be handled before a test
        /// inspects it.
        /// </summary>
        private static ServerMainForm Start()
        {
            var form = new ServerMainForm();
            form.Show();
            Pump(300);
            return form;
        }

        /// <summary>
        /// Depth-first over the whole tree, with each control followed by its own descendants.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>
        /// Searches direct children only, and throws when there is none.
        /// </summary>
        private static TabControl Tabs(Control parent) => parent.Controls.OfType<TabControl>().First();

        private static string[] Titles(TabControl tabs) => tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();

        /// <summary>Selects the tabs named, one level after the other, and returns the last.</summary>
        private static TabPage Select(Control form, params string[] path)
        {
            TabPage page = null;
            foreach (string title in path)
            {
                // The first title is looked up in the form's tab control and each later one inside
                // the page just chosen. For example, "World", "World Generator", "Config" walks
                // three nested levels. An empty path returns null, and a missing title throws.
                var tabs = Tabs(page ?? form);
                page = tabs.TabPages.Cast<TabPage>().First(p => p.Text == title);
                tabs.SelectedTab = page;
            }
            // A single pump after all the selections lets the tab change handlers run before the
            // caller looks.
            Pump(100);
            return page;
        }

        /// <summary>
        /// Once a window with the title opens, types the file name into it (when one is given) and
        /// clicks the button, as a user would.
        /// </summary>
        private static void AnswerWindow(string title, string button, string fileName = null)
        {
            // Must be armed before the click that opens the dialog, because the timer then ticks
            // inside the dialog's own message loop. It finds the window among
            // Application.OpenForms, polls every 100 ms and stops at the first match.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);
                if (window == null)
                    return;
                timer.Stop();
                if (fileName != null)
                    Descendants(window).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = fileName;
                Descendants(window).OfType<Button>().First(b => b.Text == button).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// Expects exactly one PropertyGrid placed directly on the Config page.
        /// </summary>
        private static PropertyGrid ConfigGrid(Control form) =>
            Select(form, "World", "World Generator", "Config").Controls.OfType<PropertyGrid>().Single();

        /// <summary>Selects a row of the Config grid and enters a value, as its editor does.</summary>
        private static void Edit(PropertyGrid grid, string label, object value)
        {
            var item = grid.SelectedGridItem;
            // Climbs from the selected row to the root, so the search below covers every row,
            // category rows included.
            while (item.Parent != null)
                item = item.Parent;
            IEnumerable<GridItem> All(GridItem i) => new[] { i }.Concat(i.GridItems.Cast<GridItem>().SelectMany(All));
            // Rows are matched by their shown label; First throws if no row has it.
            grid.SelectedGridItem = All(item).First(i => i.Label == label);
            // The runtime type of the selected row must have a public SetValue(object, ref
            // string). The value is entered through the grid row rather than written to the
            // settings object. The null slot receives the string output, which is ignored.
            grid.SelectedGridItem.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() })
                .Invoke(grid.SelectedGridItem, new[] { value, null });
            Pump(50);
        }

        [Fact]
        public void StartTitlesTheWindowAndBuildsATabPerCategoryAndPlugin()
        {
            var form = Start();

            Assert.EndsWith(" Server " + EcoVersion.Version, form.Text);
            var file = (ToolStripMenuItem)form.MainMenuStrip.Items[0];
            Assert.Equal(new[] { "Open...", "Save", "Save As..." }, file.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            var categories = Tabs(form);
            // Expects Overview, the StatusPlugin's category, before World, the generator's, with
            // Overview selected at start.
            Assert.Equal(new[] { "Overview", "World" }, Titles(categories));
            Assert.Equal("Overview", categories.SelectedTab.Text);
            Assert.Equal(new[] { "Status", "Graphs" }, Titles(Tabs(Select(form, "Overview", "Server Status"))));
            // The expected titles match the generator's GetCustomUIName "Terrain", as Status at
            // 976 matches the status plugin's GetDisplayTitle.
            Assert.Equal(new[] { "Config", "Terrain" }, Titles(Tabs(Select(form, "World", "World Generator"))));
        }

        [Fact]
        public void ConfigEditReachesThePluginItsListenersAndTheTerrain()
        {
            var form = Start();
            var grid = ConfigGrid(form);
            var heard = new List<string>();
            // Never detached, so later edits in other tests also append to this list.
            Generator.ParamChanged += (o, param) => heard.Add(param);
            var oldMap = Generator.HeightMap;

            // Adding 1 to the seed guarantees a real change. The test expects one ParamChanged
            // carrying the property name, and NotSame shows that Generate stored a new map object.
            Edit(grid, "Seed", Generator.Settings.Seed + 1);

            Assert.Equal(new[] { "Seed" }, heard);
            Assert.NotSame(oldMap, Generator.HeightMap);
        }

        [Fact]
        public void RejectedValueShowsTheErrorAndIsWrittenBack()
        {
            var form = Start();
            var grid = ConfigGrid(form);
            // 32 lies within the Range of 16 to 512, so the value expected after the rejection is
            // known whatever earlier tests left.
            Edit(grid, "Size", 32);
            var heard = new List<string>();
            Generator.ParamChanged += (o, param) => heard.Add(param);

            // Armed first so that it can close the "Validation Error" window the rejected value is
            // expected to open.
            AnswerWindow("Validation Error", "OK");
            // 5 is below the Range minimum of 16, so the size must stay 32, no listener may hear
            // it and the error window must be gone.
            Edit(grid, "Size", 5);

            Assert.Equal(32, Generator.Settings.Size);
            Assert.Empty(heard);
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == "Validation Error");
        }

        [Fact]
        public void ReadoutRefreshesWhileShownAndKeepsTheScrollPlace()
        {
            var form = Start();
            // The menu's first item is Collect Garbage, and each run adds a log line, so 80 runs
            // make the readout long enough to scroll.
            for (int i = 0; i < 80; i++)
                form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().First(m => m.Text == "Server Status").DropDownItems[0].PerformClick();
            var text = Select(form, "Overview", "Server Status", "Status").Controls.OfType<TextBox>().Single();
            // Waits more than a second, so at least one refresh is expected before the text is
            // read.
            Pump(1100);
            string first = text.Text;
            Assert.Contains("Status shown", first);
            // Reads Mono's non-public vscroll field, as NativeMethods does on Mono; on other
            // runtimes GetField finds nothing and this line throws.
            var scroll = (ScrollBar)typeof(TextBoxBase).GetField("vscroll", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(text);
            // Placing the bar mid-way means a refresh that reset the scroll place would fail the
            // check at 1028.
            scroll.Value = scroll.Maximum / 2;

            Pump(2100);

            // The uptime in the header changes between refreshes, so the text must differ.
            Assert.NotEqual(first, text.Text);
            Assert.Equal(scroll.Maximum / 2, scroll.Value);
            // Selecting another category hides the Status tab, so the log's last line should be
            // "Status hidden".
            Select(form, "World");
            Assert.EndsWith("Status hidden", Status.GetDisplayText());
            string hidden = text.Text;
            Pump(1100);
            // Unchanged text after a further second shows that no refresh happens while the tab is
            // hidden.
            Assert.Equal(hidden, text.Text);
        }

        [Fact]
        public void FileMenuActsOnTheConfigurablePluginOfTheSelectedCategory()
        {
            var form = Start();
            var file = (ToolStripMenuItem)form.MainMenuStrip.Items[0];
            var items = file.DropDownItems.Cast<ToolStripItem>().ToArray();
            Select(form, "Overview");
            // Enabled is read with the drop-down open, so any state set when the menu opens is
            // what gets checked. StatusPlugin is not an IConfigurablePlugin, so all three items
            // must be disabled.
            file.ShowDropDown();
            Assert.All(items, i => Assert.False(i.Enabled));
            file.HideDropDown();
            // This selects the World category, whose generator is configurable.
            var grid = ConfigGrid(form);
            file.ShowDropDown();
            Assert.All(items, i => Assert.True(i.Enabled));
            file.HideDropDown();

            string saved = Path.Combine("Configs", "WorldGenerator.eco");
            // Deleting first makes the read below see only a file written by Save. Json.NET writes
            // without spaces, hence the pattern "Seed":n.
            File.Delete(saved);
            items[1].PerformClick();
            Assert.Contains($"\"Seed\":{Generator.Settings.Seed}", File.ReadAllText(saved));

            // A Guid name keeps runs from reusing an old file.
            string chosen = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".eco");
            AnswerWindow("Save As", "Save", chosen);
            items[2].PerformClick();
            // SaveConfigAsAsync writes on a pool thread, and the pump gives it time to finish.
            Pump(300);
            Assert.Contains($"\"Size\":{Generator.Settings.Size}", File.ReadAllText(chosen));

            // A size of 20 is within Range. The expected load fills Settings, regenerates a
            // 20-by-20 map and raises ParamChanged, and the grid must then show 4242.
            File.WriteAllText(chosen, "{\"Seed\":4242,\"Size\":20}");
            AnswerWindow("Open", "Open", chosen);
            items[0].PerformClick();
            Pump(300);
            Assert.Equal(4242, Generator.Settings.Seed);
            Assert.Equal(20, Generator.HeightMap.GetLength(0));
            Assert.Contains(grid.SelectedGridItem.Parent.GridItems.Cast<GridItem>(), i => i.Label == "Seed" && (int)i.Value == 4242);
        }

        [Fact]
        public void CommandMenuRunsEachCommandsOwnAction()
        {
            var form = Start();
            var menu = form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(m => m.Text == Status.ToString());
            // The menu is titled by the plugin's ToString, and its items follow the order in which
            // GetCommands adds them.
            Assert.Equal(new[] { "Collect Garbage", "Clear Log" }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));

            menu.DropDownItems[0].PerformClick();
            Assert.Contains("Collected garbage", Status.GetDisplayText());
            menu.DropDownItems[1].PerformClick();
            // Every log line starts with a bracketed time, as in "[12.3 s] Collected garbage…",
            // and the header has no brackets, so no "]" means the log is empty.
            Assert.DoesNotContain("]", Status.GetDisplayText());
        }

        [Fact]
        public void TerrainTabIsToldWhenItIsEnteredAndLeft()
        {
            var form = Start();
            // Entering the tab is expected to call OnEnter and build the preview; moving to Config
            // should call OnLeave, which disposes it.
            var terrain = Select(form, "World", "World Generator", "Terrain").Controls.OfType<TerrainEditorContainer>().Single();
            Assert.NotNull(terrain.Preview);
            Select(form, "World", "World Generator", "Config");
            Assert.Null(terrain.Preview);
        }

        [Fact]
        public void GraphsSampleOncePerTickOnlyWhileShown()
        {
            var form = Start();
            var graphs = Select(form, "Overview", "Server Status", "Graphs");
            var series = Descendants(graphs).OfType<Chart>().SelectMany(c => c.Series).ToList();
            // Names are sorted because the order across charts is not asserted. Two graphs give
            // three series: two on the first and one on the second.
            Assert.Equal(new[] { "Managed MB", "Uptime s", "Working set MB" }, series.Select(s => s.Name).OrderBy(n => n));
            // The private field name graphQueryTimer is read by reflection, so renaming it breaks
            // this test.
            var timer = (Timer)typeof(ServerMainForm).GetField("graphQueryTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            int ticks = 0;
            timer.Tick += (s, e) => ticks++;
            var before = series.Select(s => s.Points.Count).ToList();

            Pump(1000);

            Assert.InRange(ticks, 5, 50);
            // Each series must gain exactly one point per tick. For example, with 10 ticks, counts
            // of 3 become 13.
            Assert.Equal(before.Select(n => n + ticks), series.Select(s => s.Points.Count));
            Select(form, "Overview", "Server Status", "Status");
            before = series.Select(s => s.Points.Count).ToList();
            Pump(500);
            // While Graphs is hidden, no series may gain a point.
            Assert.Equal(before, series.Select(s => s.Points.Count));
        }
    }
}
