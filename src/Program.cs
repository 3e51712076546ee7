/*
 * Runs the server main window on a single-threaded apartment thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace Eco.Server.UI
{
    internal static class Program
    {
        [STAThread]
        private static void Main() => Application.Run(new ServerMainForm());
    }
}
