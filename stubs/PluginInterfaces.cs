// Stand-in for the game server's plugin interfaces: only the members the main window calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Eco.Core.Plugins.Interfaces
{
    public interface IServerPlugin
    {
        string GetCategory();
    }

    /// <summary>A plugin that gets a page in the window.</summary>
    public interface IGUIPlugin { }

    public interface IEditablePlugin
    {
        object GetEditObject();
        void OnEditObjectChanged(object o, string param);
        /// <summary>Invoked after each accepted edit, with the sender and the property name.</summary>
        Action<object, string> ParamChanged { get; set; }
    }

    public interface IHasDisplayTabs
    {
        IEnumerable<IDisplayTab> DisplayTabs { get; }
    }

    public interface IDisplayTab
    {
        string GetDisplayTitle();
        /// <summary>The readout's text; null leaves the shown text as it is.</summary>
        string GetDisplayText();
        void OnDisplayTabVisibilityChange(bool visible);
    }

    public interface IGraphPlugin
    {
        IEnumerable<IGraph> Graphs { get; }
    }

    public interface IGraph
    {
        IEnumerable<IGraphable> Series { get; }
    }

    /// <summary>One sampled value; its ToString() names the series.</summary>
    public interface IGraphable
    {
        double Value { get; }
    }

    public interface ICustomUIPlugin
    {
        string GetCustomUIName();
        object GetCustomUIControl();
    }

    /// <summary>A custom control told when its tab is entered and left.</summary>
    public interface ITabPage
    {
        void OnEnter();
        void OnLeave();
    }

    public interface IConfigurablePlugin
    {
        void SaveConfig();
        Task SaveConfigAsAsync(string path);
        Task LoadConfigAsync(string path);
    }

    public interface ICommandablePlugin
    {
        /// <summary>Adds each command, by its name, to the dictionary.</summary>
        void GetCommands(Dictionary<string, Action> commands);
    }
}
