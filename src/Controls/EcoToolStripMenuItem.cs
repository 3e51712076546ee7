using System.Windows.Forms;
using Eco.Shared.Localization;

namespace Eco.Server.UI.Controls
{
    public class EcoToolStripMenuItem : ToolStripMenuItem
    {
        private string localizedText;

        public EcoToolStripMenuItem() { }

        public EcoToolStripMenuItem(string text) : base(text) { }

        /// <summary>
        /// The untranslated text. Setting it to a non-null value sets Text to its translation.
        /// </summary>
        public string LocalizedText
        {
            get => this.localizedText;
            set
            {
                this.localizedText = value;
                if (value != null)
                    this.Text = Localizer.DoStr(value);
            }
        }
    }
}
