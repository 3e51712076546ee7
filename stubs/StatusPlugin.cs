// Stand-in for one of the game server's plugins: a status readout with graphs and commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Eco.Core.Plugins.Interfaces;
using Eco.Shared.Utils;

namespace Eco.Core.Plugins
{
    /// <summary>Shows the uptime, the plugins and the memory, graphs them, and logs events.</summary>
    public class StatusPlugin : IServerPlugin, IGUIPlugin, IHasDisplayTabs, IDisplayTab, IGraphPlugin, ICommandablePlugin
    {
        private readonly List<string> log = new();
        private bool shown;

        public StatusPlugin()
        {
            this.Graphs = new[]
            {
                new Graph(new Graphable("Managed MB", ManagedMegabytes), new Graphable("Working set MB", () => Process.GetCurrentProcess().WorkingSet64 / 1048576.0)),
                new Graph(new Graphable("Uptime s", () => TimeUtil.Seconds)),
            };
        }

        public IEnumerable<IDisplayTab> DisplayTabs => new[] { this };

        public IEnumerable<IGraph> Graphs { get; }

        public override string ToString() => "Server Status";

        public string GetCategory() => "Overview";

        public string GetDisplayTitle() => "Status";

        public string GetDisplayText()
        {
            int plugins = 0;
            Singleton<PluginManager>.Obj.ForEach(_ => plugins++);
            return $"Uptime: {TimeUtil.Seconds:F0} s\r\nPlugins: {plugins}\r\nManaged memory: {ManagedMegabytes():F1} MB\r\n\r\n"
                + string.Join("\r\n", this.log);
        }

        /// <summary>Logs when the readout is shown or hidden; repeats of the same state are not logged.</summary>
        public void OnDisplayTabVisibilityChange(bool visible)
        {
            if (visible == this.shown)
                return;
            this.shown = visible;
            this.Log(visible ? "Status shown" : "Status hidden");
        }

        public void GetCommands(Dictionary<string, Action> commands)
        {
            commands["Collect Garbage"] = () =>
            {
                double before = ManagedMegabytes();
                GC.Collect();
                this.Log($"Collected garbage: {before:F1} MB -> {ManagedMegabytes():F1} MB");
            };
            commands["Clear Log"] = () => this.log.Clear();
        }

        private static double ManagedMegabytes() => GC.GetTotalMemory(false) / 1048576.0;

        private void Log(string text) => this.log.Add($"[{TimeUtil.Seconds:F1} s] {text}");

        private class Graph : IGraph
        {
            public Graph(params IGraphable[] series) => this.Series = series;

            public IEnumerable<IGraphable> Series { get; }
        }

        private class Graphable : IGraphable
        {
            private readonly string name;
            private readonly Func<double> sample;

            public Graphable(string name, Func<double> sample)
            {
                this.name = name;
                this.sample = sample;
            }

            public double Value => this.sample();

            public override string ToString() => this.name;
        }
    }
}
