using System.Windows.Forms;
using Eco.Core.Plugins.Interfaces;
using Eco.Shared.Localization;

namespace Eco.Server.UI.Controls
{
    /// <summary>
    /// One category's tab: CategoryPage holds CategoryOptions, which holds a page per plugin.
    /// </summary>
    public class PluginCategoryPage
    {
        public PluginCategoryPage(string categoryName)
        {
            this.CategoryName = categoryName;
            this.CategoryPage = new EcoTabPage(Localizer.DoStr(categoryName));
            this.CategoryOptions = new EcoTabControl { Dock = DockStyle.Fill };
            this.CategoryPage.Controls.Add(this.CategoryOptions);
        }

        public string CategoryName { get; }

        public EcoTabPage CategoryPage { get; }

        public EcoTabControl CategoryOptions { get; }

        /// <summary>The plugin whose page CategoryOptions has selected.</summary>
        public IServerPlugin ActiveServerPlugin => this.CategoryOptions.SelectedTab?.Tag as IServerPlugin;

        /// <summary>Adds a page for the plugin, titled by its name, and returns it.</summary>
        public EcoTabPage CreatePluginOption(IServerPlugin plugin)
        {
            var page = new EcoTabPage(plugin.ToString()) { Tag = plugin };
            this.CategoryOptions.TabPages.Add(page);
            return page;
        }
    }
}
