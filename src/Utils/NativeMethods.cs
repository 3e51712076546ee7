/*
 * Both methods take a window handle and branch once on IsMono. On Mono the handle is turned back
 * into its managed control, and the non-public horizontal and vertical scroll bar fields are read
 * or set, with set values clamped to each bar's range. Otherwise the native scroll bar positions
 * are read, and a set also sends the matching scroll messages, because SetScrollPos alone only
 * moves the thumb and does not scroll the control's content.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Eco.Server.UI.Utils
{
    /// <summary>
    /// Reads and sets a text box's scroll position. On Windows through user32; Mono has no
    /// user32, so there through the text box's own scroll bars.
    /// </summary>
    public static class NativeMethods
    {
        private const int SB_HORZ = 0;
        private const int SB_VERT = 1;
        private const int WM_HSCROLL = 0x114;
        private const int WM_VSCROLL = 0x115;
        private const int SB_THUMBPOSITION = 4;
        /// <summary>
        /// Checked once per process: the Mono.Runtime type only resolves when running on Mono.
        /// </summary>
        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        public static void GetScrollPosition(IntPtr handle, out int xpos, out int ypos)
        {
            if (IsMono)
            {
                xpos = MonoScrollBar(handle, "hscroll").Value;
                ypos = MonoScrollBar(handle, "vscroll").Value;
                return;
            }
            // Values are in the control's own scroll units, as user32 reports them.
            xpos = GetScrollPos(handle, SB_HORZ);
            ypos = GetScrollPos(handle, SB_VERT);
        }

        public static void SetScrollPosition(IntPtr handle, int xpos, int ypos)
        {
            if (IsMono)
            {
                SetMonoScrollBar(MonoScrollBar(handle, "hscroll"), xpos);
                SetMonoScrollBar(MonoScrollBar(handle, "vscroll"), ypos);
                return;
            }
            SetScrollPos(handle, SB_HORZ, xpos, true);
            SetScrollPos(handle, SB_VERT, ypos, true);
            // wParam packs the request code into the low word and the position into the high word,
            // so only 16 bits of the position are carried. For example, xpos 10 gives 4 | (10 <<
            // 16) = 0xA0004.
            SendMessage(handle, WM_HSCROLL, (IntPtr)(SB_THUMBPOSITION | (xpos << 16)), IntPtr.Zero);
            SendMessage(handle, WM_VSCROLL, (IntPtr)(SB_THUMBPOSITION | (ypos << 16)), IntPtr.Zero);
        }

        /// <summary>Mono's TextBoxBase keeps its scroll bars in non-public fields.</summary>
        private static ScrollBar MonoScrollBar(IntPtr handle, string field) =>
            (ScrollBar)typeof(TextBoxBase).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(Control.FromHandle(handle));

        /// <summary>Like SetScrollPos, keeps the position within the bar's range.</summary>
        private static void SetMonoScrollBar(ScrollBar bar, int value) =>
            bar.Value = Math.Max(bar.Minimum, Math.Min(value, bar.Maximum));

        [DllImport("user32.dll")]
        private static extern int GetScrollPos(IntPtr hWnd, int nBar);

        [DllImport("user32.dll")]
        private static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}
