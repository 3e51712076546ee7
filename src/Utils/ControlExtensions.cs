/*
 * Lets outside code turn on double buffering for any control, which cuts repaint flicker, by
 * writing the protected Control.DoubleBuffered property through reflection.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Eco.Server.UI.Utils
{
    public static class ControlExtensions
    {
        /// <summary>Sets the control's protected DoubleBuffered property.</summary>
        public static void SetDoubleBuffered(this Control control, bool enabled) =>
            typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(control, enabled);
    }
}
