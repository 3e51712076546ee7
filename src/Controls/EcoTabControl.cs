using System.Windows.Forms;

namespace Eco.Server.UI.Controls
{
    /// <summary>The tab control the window uses at each level of its tabs.</summary>
    public class EcoTabControl : TabControl { }
}
