// Stand-in for the game server's plugin manager: it finds the plugins of this stand-in assembly.
using System;
using System.Collections.Generic;
using System.Linq;
using Eco.Core.Plugins.Interfaces;

namespace Eco.Core.Plugins
{
    public class PluginManager
    {
        private readonly List<IServerPlugin> plugins;

        /// <summary>Makes one instance of each concrete IServerPlugin class in this assembly.</summary>
        public PluginManager()
        {
            this.plugins = typeof(PluginManager).Assembly.GetTypes()
                .Where(t => typeof(IServerPlugin).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                .Select(t => (IServerPlugin)Activator.CreateInstance(t))
                .ToList();
        }

        /// <summary>Visits the plugins in the order they were found.</summary>
        public void ForEach(Action<IServerPlugin> action) => this.plugins.ForEach(action);

        /// <summary>Visits the plugins sorted by category, then by name.</summary>
        public void OrderedForEach(Action<IServerPlugin> action)
        {
            foreach (var plugin in this.plugins.OrderBy(p => p.GetCategory()).ThenBy(p => p.ToString()))
                action(plugin);
        }
    }
}
