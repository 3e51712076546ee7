/*
 * Tab page type for the window's tabs; both constructors defer to TabPage.
 */
using System.Windows.Forms;

namespace Eco.Server.UI.Controls
{
    public class EcoTabPage : TabPage
    {
        public EcoTabPage() { }

        public EcoTabPage(string text) : base(text) { }
    }
}
