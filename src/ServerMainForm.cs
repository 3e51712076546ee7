/*
 * Builds the server window from the loaded plugins and keeps it live with three WinForms timers
 * started in the constructor. On the first Load or Resize while the form is not minimized and has
 * a non-empty size, GUI plugins are grouped into category tabs. Each plugin gets an inner tab
 * control holding a config grid, text readouts, graphs or a custom control, depending on the
 * interfaces it implements. Readout and graph handlers attach to a timer's Tick only while their
 * whole chain of tabs is selected. The File menu acts on the selected category's active plugin,
 * found through tabToCategory, and each commandable plugin adds its own top-level menu.
 */
using Eco.Core;
using Eco.Core.IoC;
using Eco.Core.Plugins;
using Eco.Core.Plugins.Interfaces;
using Eco.Core.Utils;
using Eco.Core.Utils.Async;
using Eco.Core.Utils.Logging;
using Eco.Gameplay.Economy;
using Eco.Gameplay.Economy.ServerAuctionApi;
using Eco.Gameplay.Players;
using Eco.Gameplay.Systems.TextLinks;
using Eco.Gameplay.Utils;
using Eco.ModKit;
using Eco.Plugins;
using Eco.Server.PlayerManagement;
using Eco.Server.Web;
using Eco.Server.Web.Endpoints;
using Eco.Server.WorldSettings;
using Eco.Server.WorldUnloader;
using Eco.Server.ServerRPC;
using Eco.Services;
using Eco.Shared;
using Eco.Shared.Compression;
using Eco.Shared.IoC;
using Eco.Shared.Localization;
using Eco.Shared.Math;
using Eco.Shared.Services;
using Eco.Shared.Utils;
using Eco.Shared.Validation;
using Eco.Stats;
using Eco.WorldGenerator;
using Eco.WorldGenerator.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SteamGameServer;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Forms;
using Eco.Server.UI.Controls;
using Eco.Server.UI.Utils;
using System.Windows.Forms.DataVisualization.Charting;
using Console = System.Console;


namespace Eco.Server.UI
{
    public partial class ServerMainForm : Form
    {
        /// <summary>
        /// Set once TrySetup has built the tabs and menus, so later Load or Resize events do
        /// nothing.
        /// </summary>
        private bool setup;
        /// <summary>
        /// Categories in creation order, searched by name so that plugins sharing a category share
        /// one tab.
        /// </summary>
        private readonly List<PluginCategoryPage> pluginCategoryPages = new ();
        /// <summary>
        /// Outer tab index to category, read by the File menu handlers through
        /// pluginCategoriesControl.SelectedIndex; the selected index must be a key here.
        /// </summary>
        private readonly Dictionary<int, PluginCategoryPage> tabToCategory = new ();
        /// <summary>
        /// Ticks once a second and drives the text readouts of visible display tabs.
        /// </summary>
        private readonly Timer displayTimer = new ();
        /// <summary>
        /// Ticks every 100 ms and rebuilds a plugin's charts when its number of graphs changes.
        /// </summary>
        private readonly Timer graphTimer = new ();
        /// <summary>
        /// Ticks every 100 ms and appends one sample to each series of the visible charts.
        /// </summary>
        private readonly Timer graphQueryTimer = new ();

        public ServerMainForm()
        {
            this.InitializeComponent();
            // Intervals are in milliseconds; the timers run from construction until the form
            // closes.
            this.displayTimer.Interval = 1000;
            this.graphTimer.Interval = 100;
            this.graphQueryTimer.Interval = 100;
            this.displayTimer.Start();
            this.graphTimer.Start();
            this.graphQueryTimer.Start(); 
        }

        /// <summary>
        /// Load may fire while the form is minimized or has an empty size, so TrySetup can decline
        /// here and run on a later Resize.
        /// </summary>
        private void ServerMainForm_Load(object sender, EventArgs e) => this.TrySetup();

        private void ServerMainForm_Resize(object sender, EventArgs e) => this.TrySetup();

        /// <summary>
        /// Stops all three timers so no readout, rebuild or sampling handler runs while the form is
        /// closing.
        /// </summary>
        private void ServerMainForm_Closing(object sender, EventArgs e)
        {
            this.displayTimer.Stop();
            this.graphTimer.Stop();
            this.graphQueryTimer.Stop();
        }

        /// <summary>
        /// Releases the timers, which this form creates and owns.
        /// </summary>
        private void ServerMainForm_Disposed(object sender, EventArgs e)
        {
            this.displayTimer.Dispose();
            this.graphTimer.Dispose();
            this.graphQueryTimer.Dispose();
        }

        private void TrySetup()
        {
            if (setup)
                return;
            // Deferred rather than skipped: setup stays false and the next Resize tries again.
            if (Size.IsEmpty || WindowState == FormWindowState.Minimized)
                return;
            RefreshPluginTabs();
            this.RefreshMenuItems();
            Text = "Eco Server " + EcoVersion.Version;
            // Set only after tabs and menus exist, and the tabs are built only once, which keeps
            // the indices in tabToCategory matching the outer tabs.
            setup = true;
        }

        /// <summary>
        /// Hooked to each plugin's inner tab control so that a config grid or terrain editor shows
        /// current values when its tab is selected. Only direct children of the selected page are
        /// refreshed.
        /// </summary>
        private void RefreshPropertyGrids(object sender, TabControlEventArgs e)
        {
            foreach (object item in e.TabPage.Controls)
            {
                if (item is TerrainEditorContainer terrainEditorContainer)
                    terrainEditorContainer.Refresh();
                if (item is PropertyGrid propertyGrid)
                    propertyGrid.Refresh();
            }
        }

        /// <summary>
        /// Returns the first category with this name, or creates one and adds its tab. The key
        /// stored in tabToCategory is the control count before the page is added, which is the
        /// index the new tab takes. For example, with two category tabs present the third is keyed
        /// 2. A newly created "Overview" category also becomes the selected tab.
        /// </summary>
        private PluginCategoryPage GetPluginCategory(string categoryName)
        {
            IEnumerable<PluginCategoryPage> source = pluginCategoryPages.Where(x => x.CategoryName == categoryName);
            if (source.Any())
                return source.First();

            PluginCategoryPage pluginCategory = new PluginCategoryPage(categoryName);

            tabToCategory.Add(pluginCategoriesControl.Controls.Count, pluginCategory);
            pluginCategoryPages.Add(pluginCategory);
            pluginCategoriesControl.TabPages.Add(pluginCategory.CategoryPage);
            if (categoryName == "Overview")
                pluginCategoriesControl.SelectedTab = pluginCategory.CategoryPage;
            return pluginCategory;
        }

        private void RefreshPluginTabs()
        {
            // Also removes the designer's default page, so the first category created gets index 0
            // in tabToCategory.
            pluginCategoriesControl.TabPages.Clear();

            Singleton<PluginManager>.Obj.OrderedForEach(plugin =>
            {
                // Plugins without a GUI get no tab at all.
                if (plugin is not IGUIPlugin guiPlugin)
                    return;
                string category = plugin.GetCategory();
                var categoryPage = GetPluginCategory(category);

                // Add a sub page for each plugin.
                EcoTabPage newPage = categoryPage.CreatePluginOption(plugin);

                // Inner tabs for this plugin's views; Selected refreshes grids on the tab being
                // shown.
                var displays = new EcoTabControl { Dock = DockStyle.Fill };
                displays.Selected += RefreshPropertyGrids;
                newPage.Controls.Add(displays);

                // The interfaces are tested independently, so one plugin may get several inner
                // tabs, added in this order: Config, each display tab, Graphs, then the custom
                // tab.
                if (plugin is IEditablePlugin editablePlugin)
                    BuildEditor(plugin, displays);
                if (plugin is IHasDisplayTabs displayPlugin)
                    foreach (IDisplayTab displayTab in displayPlugin.DisplayTabs)
                        BuildDisplay(categoryPage, newPage, displays, displayTab);
                if (plugin is IGraphPlugin graphPlugin)
                    BuildGraph(plugin, categoryPage, newPage, displays);
                if (plugin is ICustomUIPlugin customUIPlugin) {
                    var customUITab = new EcoTabPage(customUIPlugin.GetCustomUIName());
                    object customUIControl = customUIPlugin.GetCustomUIControl();
                    customUITab.Controls.Add(customUIControl as Control);
                    displays.TabPages.Add(customUITab);
                    // Custom controls that implement ITabPage are told when their tab gains or
                    // loses focus.
                    if (customUIControl is ITabPage tabWithSetup) {
                        customUITab.Enter += (sender, eventArgs) => tabWithSetup.OnEnter();
                        customUITab.Leave += (sender, eventArgs) => tabWithSetup.OnLeave();
                    }
                }
            });
        }

        /// <summary>
        /// Shows the plugin's edit object in a categorized PropertyGrid, wrapped in
        /// LocalizedFilteredTypeDescriptor, on a "Config" tab. Each edit is validated before the
        /// plugin is told about it.
        /// </summary>
        private void BuildEditor(IServerPlugin plugin, EcoTabControl displays)
        {
            IEditablePlugin asEditable = (IEditablePlugin)plugin;
            var newGrid = new PropertyGrid
            {
                PropertySort = PropertySort.Categorized,
                Dock = DockStyle.Fill,
                AutoScaleMode = AutoScaleMode.Inherit
            };
            newGrid.SelectedObject = new LocalizedFilteredTypeDescriptor(asEditable.GetEditObject());
            // Mono's PropertyValueChangedEventArgs carries the new value as OldValue, so the value
            // a row held when it was selected, or after its last accepted change, is kept here.
            object oldValue = null;
            newGrid.SelectedGridItemChanged += (o, e) => oldValue = e.NewSelection?.Value;
            if (plugin is IEditablePlugin)
            {
                newGrid.PropertyValueChanged += (o, e) =>
                {
                    // A rejected value is written back to oldValue on the parent grid item's
                    // object. For a top-level property with no parent value, it is written to the
                    // grid's selected object.
                    if (!PropertyValidation.ValidateProperty(
                            e.ChangedItem.Value,
                            e.ChangedItem.PropertyDescriptor,
                            out string err))
                    {
                        MessageBox.Show(Localizer.DoStr(err), Localizer.DoStr("Validation Error"));
                        e.ChangedItem.PropertyDescriptor.SetValue(
                            e.ChangedItem.Parent.Value ?? newGrid.SelectedObject,
                            oldValue);
                    }
                    else
                    {
                        // The accepted value becomes the value to restore if the next edit of this
                        // row is rejected.
                        oldValue = e.ChangedItem.Value;
                        var propertyName = e.ChangedItem.PropertyDescriptor?.Name;
                        // The plugin is notified through OnEditObjectChanged first and then
                        // ParamChanged. The grid is refreshed afterwards, so values changed as a
                        // side effect are redrawn.
                        asEditable.OnEditObjectChanged(o, propertyName);
                        asEditable.ParamChanged.Invoke(o, propertyName);
                        newGrid.Refresh();
                    }
                };
            }

            var newPage = new EcoTabPage(Localizer.DoStr("Config"));
            displays.TabPages.Add(newPage);
            newPage.Controls.Add(newGrid);
        }

        /// <summary>
        /// Adds a read-only, monospaced, non-wrapping text tab for one display tab. The text
        /// updates on displayTimer only while this tab, its plugin tab and its category tab are all
        /// selected.
        /// </summary>
        private void BuildDisplay(PluginCategoryPage categoryPage, EcoTabPage newPage, EcoTabControl displays, IDisplayTab displayTab, bool selected = false)
        {
            var page = new EcoTabPage(Localizer.DoStr(displayTab.GetDisplayTitle()));
            page.SetDoubleBuffered(true);

            var displayText = new TextBox();
            displayText.SetDoubleBuffered(true);
            displayText.ReadOnly = true;
            displayText.ScrollBars = ScrollBars.Both;
            displayText.Multiline = true;
            displayText.WordWrap = false;
            displayText.Dock = DockStyle.Fill;
            displayText.Font = new Font(FontFamily.GenericMonospace, displayText.Font.Size);

            page.Controls.Add(displayText);

            EventHandler updateEvent = (object sender, EventArgs args) => UpdateDisplayText(displayText, displayTab);
            // Visibility needs all three levels selected, so a change at any level can start or
            // stop updates.
            EventHandler setupEvents = (object obj, EventArgs args) =>
            {
                bool isVisible = displays.SelectedTab == page
                    && pluginCategoriesControl.SelectedTab == categoryPage.CategoryPage
                    && categoryPage.CategoryOptions.SelectedTab == newPage;
                // Called with both true and false, so the display tab learns of every change of
                // visibility.
                displayTab.OnDisplayTabVisibilityChange(isVisible);
                if (isVisible)
                {
                    this.displayTimer.Tick += updateEvent;
                }
                else
                {
                    this.displayTimer.Tick -= updateEvent;
                }
            };
            // Each of the three tab controls can change visibility, so each one re-runs the check.
            displays.SelectedIndexChanged += setupEvents;
            categoryPage.CategoryOptions.SelectedIndexChanged += setupEvents;
            pluginCategoriesControl.SelectedIndexChanged += setupEvents;
            displays.TabPages.Add(page);
            if (selected)
                displays.SelectedTab = page;

            // Sets the starting state and notifies the display tab at build time, before any
            // selection change happens.
            setupEvents(null, null);
        }

        /// <summary>
        /// Replaces the text box contents with the display tab's current text while keeping the
        /// user's scroll position and selection. Assigning Text would otherwise reset both.
        /// </summary>
        private static void UpdateDisplayText(TextBox displayText, IDisplayTab displayTab)
        {
            string displayString = displayTab.GetDisplayText();
            // A null text leaves the current contents as they are.
            if (displayString == null)
                return;
            NativeMethods.GetScrollPosition(displayText.Handle, out int xpos, out int ypos);
            int selStart = displayText.SelectionStart;
            int selLength = displayText.SelectionLength;
            displayText.Text = displayString;
            displayText.SelectionStart = selStart;
            displayText.SelectionLength = selLength;
            NativeMethods.SetScrollPosition(displayText.Handle, xpos, ypos);
        }

        /// <summary>
        /// Adds a "Graphs" tab whose contents are rebuilt on graphTimer. Charts are built when the
        /// plugin's graph count differs from the last count seen, starting from 0. A plugin with no
        /// graphs never gets charts, and replacing graphs with the same count triggers no rebuild.
        /// </summary>
        private void BuildGraph(IServerPlugin plugin, PluginCategoryPage categoryPage, EcoTabPage newPage, EcoTabControl displays)
        {
            var graphPlugin = plugin as IGraphPlugin;

            var graphPage = new EcoTabPage(Localizer.DoStr("Graphs"));
            displays.Controls.Add(graphPage);

            var numGraphs = 0;
            // Detaches the current charts' handlers, so charts dropped by a rebuild are no longer
            // sampled or kept.
            Action detachCharts = null;
            this.graphTimer.Tick += (object graphObj, EventArgs graphArgs ) =>
            {
                // No rebuilds happen while minimized; the count check runs again after the form is
                // restored.
                if (this.WindowState == FormWindowState.Minimized)
                    return;
                IEnumerable<IGraph> graphs = graphPlugin.Graphs;
                if (graphs.Count() != numGraphs)
                {
                    numGraphs = graphs.Count();
                    // Handlers of the previous charts are removed before their controls are
                    // cleared. Otherwise sampling and selection handlers would keep running for
                    // charts that are no longer shown.
                    detachCharts?.Invoke();
                    detachCharts = null;
                    graphPage.Controls.Clear();
                    SplitContainer splitContainer = null;
                    int lastIndex = graphs.Count() - 1;
                    int index = 0;
                    foreach (var item in graphs)
                    {
                        var chart = new Chart() { Dock = DockStyle.Fill };
                        chart.BackHatchStyle = ChartHatchStyle.None;
                        // Numeric labels are formatted by DoFormat.
                        chart.FormatNumber += (__, args) => DoFormat(__, args);
                        var area = chart.ChartAreas.Add("area");
                        area.AxisX.Title = "Time";
                        area.AxisX.LabelStyle.Enabled = true;
                        area.AxisX.MajorGrid.Enabled = false;
                        area.AxisY.Title = "Value";
                        area.AxisX.MajorTickMark.Enabled = true;
                        area.AxisY.MajorGrid.Enabled = false;
                        chart.Legends.Add("legend");
                        var graphSeries = new Dictionary<Series, IGraphable>();

                        foreach (var series in item.Series)
                        {
                            // One FastLine series per graphable. The map ties each series of this
                            // chart to the source it samples.
                            var newSeries = chart.Series.Add(series.ToString());
                            newSeries.ChartType = SeriesChartType.FastLine;
                            newSeries.BorderWidth = 2;
                            graphSeries[newSeries] = series;
                        }

                        // Appends (current seconds, value) to every series, then trims each series
                        // to its newest 100 points. At the 100 ms interval this keeps about 10
                        // seconds of history. When the 101st point arrives, the oldest one is
                        // dropped.
                        EventHandler tickEvent = (object obj, EventArgs args) =>
                        {
                            foreach (var series in graphSeries.Keys)
                            {
                                var time = TimeUtil.Seconds;
                                IGraphable source = graphSeries[series];
                                series.Points.AddXY(time, source.Value);
                                if (series.Points.Count <= 100)
                                    continue;
                                series.Points.RemoveAt(0);
                            }
                            // Recomputes the axis ranges so the scrolling time window and new
                            // values fit.
                            chart.ResetAutoValues();
                        };
                        // Samples only while the Graphs tab, its plugin's tab and its category's tab
                        // are all selected, as BuildDisplay does for readouts.
                        EventHandler setupEvents = (object obj, EventArgs args) =>
                                  {
                                      if (pluginCategoriesControl.SelectedTab == categoryPage.CategoryPage
                                          && categoryPage.CategoryOptions.SelectedTab == newPage
                                          && displays.SelectedTab == graphPage)
                                          this.graphQueryTimer.Tick += tickEvent;
                                      else
                                          this.graphQueryTimer.Tick -= tickEvent;
                                  };

                        displays.SelectedIndexChanged += setupEvents;
                        categoryPage.CategoryOptions.SelectedIndexChanged += setupEvents;
                        pluginCategoriesControl.SelectedIndexChanged += setupEvents;
                        // Applies the current selection at once, so a rebuild while the Graphs tab
                        // is shown starts sampling straight away.
                        setupEvents(null, null);
                        // Collects one detach step per chart; the whole chain runs on the next
                        // rebuild.
                        detachCharts += () =>
                        {
                            this.graphQueryTimer.Tick -= tickEvent;
                            displays.SelectedIndexChanged -= setupEvents;
                            categoryPage.CategoryOptions.SelectedIndexChanged -= setupEvents;
                            pluginCategoriesControl.SelectedIndexChanged -= setupEvents;
                        };
                        // Layout: a single graph fills the page. Otherwise each graph goes into
                        // Panel1 of a nested SplitContainer and the last goes into Panel2 of the
                        // deepest one. For three graphs (lastIndex = 2): the first is in the outer
                        // Panel1, the second in the inner Panel1, the third in the inner Panel2.
                        if (lastIndex == 0)
                        {
                            graphPage.Controls.Add(chart);
                        }
                        else if (splitContainer == null)
                        {
                            splitContainer = new SplitContainer();
                            splitContainer.Dock = DockStyle.Fill;
                            graphPage.Controls.Add(splitContainer);
                            splitContainer.Panel1.Controls.Add(chart);
                        }
                        else if (index != lastIndex)
                        {
                            SplitContainer sc2 = new SplitContainer();
                            sc2.Dock = DockStyle.Fill;
                            splitContainer.Panel2.Controls.Add(sc2);
                            sc2.Panel1.Controls.Add(chart);
                            splitContainer = sc2;
                        }
                        else
                        {
                            // With two graphs, the second one lands here, in the outer container's
                            // Panel2.
                            splitContainer.Panel2.Controls.Add(chart);
                        }
                        ++index;
                    }
                }
            };
        }

        /// <summary>
        /// Has the same signature as SetText: a string and the text box it is assigned to.
        /// </summary>
        private delegate void SetTextCallback(string text, TextBox box);

        private void SetText(string text, TextBox box) => box.Text = text;

        /// <summary>
        /// Formats double values with two fixed decimals in the current culture, so 3.14159 is
        /// shown as "3.14". Other value types keep the chart's default format.
        /// </summary>
        private void DoFormat(object sender, FormatNumberEventArgs e)
        {
            if (e.ValueType != ChartValueType.Double)
                return;
            e.LocalizedValue = e.Value.ToString("F2");
        }

        /// <summary>
        /// Saves the config of the active plugin in the selected category. This relies on
        /// FIleToolStripMenuItem_DropDownOpening disabling the item when that plugin is not an
        /// IConfigurablePlugin, because the cast yields null then.
        /// </summary>
        private void SaveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var oldIndex = this.pluginCategoriesControl.SelectedIndex;
            var pluginCategory = this.tabToCategory[oldIndex];
            var configPlugin = pluginCategory.ActiveServerPlugin as IConfigurablePlugin;
            configPlugin.SaveConfig();
        }

        /// <summary>
        /// Asks for a .eco path, then saves the active plugin's config there. The category is
        /// looked up after the dialog closes, so it uses the tab selected at that moment.
        /// </summary>
        private async void SaveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = "Eco file (*.eco)|*.eco", DefaultExt = ".eco" };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var oldIndex = this.pluginCategoriesControl.SelectedIndex;
                var pluginCategory = this.tabToCategory[oldIndex];
                var configPlugin = pluginCategory.ActiveServerPlugin as IConfigurablePlugin;
                await configPlugin.SaveConfigAsAsync(dialog.FileName);
            }
        }

        /// <summary>
        /// Asks for a .eco file and loads it into the active plugin of the selected category. The
        /// same lookup and IConfigurablePlugin requirement apply as for saving.
        /// </summary>
        private async void LoadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog() { Filter = "Eco file (*.eco)|*.eco", DefaultExt = ".eco" };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var oldIndex = this.pluginCategoriesControl.SelectedIndex;
                var pluginCategory = this.tabToCategory[oldIndex];
                var configPlugin = pluginCategory.ActiveServerPlugin as IConfigurablePlugin;
                await configPlugin.LoadConfigAsync(dialog.FileName);
            }
        }        

        /// <summary>
        /// Runs each time the File menu opens, so Open, Save and Save As follow whichever plugin is
        /// active at that moment.
        /// </summary>
        private void FIleToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            var oldIndex = this.pluginCategoriesControl.SelectedIndex;
            var pluginCategory = this.tabToCategory[oldIndex];
            var activePlugin = pluginCategory.ActiveServerPlugin;

            var enable = activePlugin is IConfigurablePlugin;
            this.openToolStripMenuItem.Enabled = enable;
            this.saveAsToolStripMenuItem.Enabled = enable;
            this.saveToolStripMenuItem.Enabled = enable;
        }

        /// <summary>
        /// Adds one top-level menu per commandable plugin, titled with the plugin's ToString, with
        /// one entry per command the plugin fills into the dictionary. Command names are dictionary
        /// keys, so each name appears once per menu.
        /// </summary>
        private void RefreshMenuItems()
        {
            Singleton<PluginManager>.Obj.ForEach((plugin) =>
            {
                if (plugin is not ICommandablePlugin commandablePlugin)
                    return;
                var tsItem = new EcoToolStripMenuItem(plugin.ToString());
                // Uses the form's font rather than the Consolas font set on the File menu.
                tsItem.Font = this.Font;
                var commands = new Dictionary<string, System.Action>();
                commandablePlugin.GetCommands(commands);
                foreach (var command in commands)
                {
                    var item = tsItem.DropDownItems.Add(command.Key);
                    // Each foreach iteration has its own command variable, so each menu entry runs
                    // its own action.
                    item.Click += (sender, args) => command.Value();
                }

                this.windowMenuStrip.Items.Add(tsItem);
            });
        }
    }
}
