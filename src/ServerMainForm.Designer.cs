using Eco.Server.UI.Controls;

namespace Eco.Server.UI
{
    partial class ServerMainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerMainForm));
            this.windowMenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new EcoToolStripMenuItem();
            this.openToolStripMenuItem = new EcoToolStripMenuItem();
            this.saveToolStripMenuItem = new EcoToolStripMenuItem();
            this.saveAsToolStripMenuItem = new EcoToolStripMenuItem();
            this.saveStatsToolStripMenuItem = new EcoToolStripMenuItem();
            this.defaultEcoTabPage = new EcoTabPage();
            this.pluginCategoriesControl = new EcoTabControl();
            this.windowMenuStrip.SuspendLayout();
            this.pluginCategoriesControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // windowMenuStrip
            // 
            this.windowMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.windowMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.windowMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.windowMenuStrip.Name = "windowMenuStrip";
            this.windowMenuStrip.Size = new System.Drawing.Size(1205, 28);
            this.windowMenuStrip.TabIndex = 10;
            this.windowMenuStrip.Text = "windowMenuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem});
            this.fileToolStripMenuItem.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.fileToolStripMenuItem.LocalizedText = "File";
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(77, 24);
            this.fileToolStripMenuItem.Text = "File";
            this.fileToolStripMenuItem.DropDownOpening += new System.EventHandler(this.FIleToolStripMenuItem_DropDownOpening);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.LocalizedText = "Open...";
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(200, 26);
            this.openToolStripMenuItem.Text = "Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.LoadToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.LocalizedText = "Save";
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(200, 26);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.SaveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.LocalizedText = "Save As...";
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(200, 26);
            this.saveAsToolStripMenuItem.Text = "Save As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.SaveAsToolStripMenuItem_Click);
            // 
            // saveStatsToolStripMenuItem
            // 
            this.saveStatsToolStripMenuItem.LocalizedText = null;
            this.saveStatsToolStripMenuItem.Name = "saveStatsToolStripMenuItem";
            this.saveStatsToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // defaultEcoTabPage
            // 
            this.defaultEcoTabPage.Location = new System.Drawing.Point(4, 34);
            this.defaultEcoTabPage.Margin = new System.Windows.Forms.Padding(0);
            this.defaultEcoTabPage.Name = "defaultEcoTabPage";
            this.defaultEcoTabPage.Size = new System.Drawing.Size(1197, 646);
            this.defaultEcoTabPage.TabIndex = 0;
            this.defaultEcoTabPage.Text = "defaultEcoTabPage";
            // 
            // pluginCategoriesControl
            // 
            this.pluginCategoriesControl.Controls.Add(this.defaultEcoTabPage);
            this.pluginCategoriesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pluginCategoriesControl.ItemSize = new System.Drawing.Size(120, 30);
            this.pluginCategoriesControl.Location = new System.Drawing.Point(0, 28);
            this.pluginCategoriesControl.Margin = new System.Windows.Forms.Padding(0);
            this.pluginCategoriesControl.Multiline = true;
            this.pluginCategoriesControl.Name = "pluginCategoriesControl";
            this.pluginCategoriesControl.Padding = new System.Drawing.Point(0, 0);
            this.pluginCategoriesControl.SelectedIndex = 0;
            this.pluginCategoriesControl.Size = new System.Drawing.Size(1205, 684);
            this.pluginCategoriesControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.pluginCategoriesControl.TabIndex = 11;
            // 
            // ServerMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1205, 712);
            this.Controls.Add(this.pluginCategoriesControl);
            this.Controls.Add(this.windowMenuStrip);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.windowMenuStrip;
            this.MinimumSize = new System.Drawing.Size(1223, 759);
            this.Name = "ServerMainForm";
            this.Text = "Eco Server";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ServerMainForm_Closing);
            this.Load += new System.EventHandler(this.ServerMainForm_Load);
            this.Resize += new System.EventHandler(this.ServerMainForm_Resize);
            this.Disposed += new System.EventHandler(this.ServerMainForm_Disposed);
            this.windowMenuStrip.ResumeLayout(false);
            this.windowMenuStrip.PerformLayout();
            this.pluginCategoriesControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip windowMenuStrip;
        private EcoToolStripMenuItem fileToolStripMenuItem;
        private EcoToolStripMenuItem saveToolStripMenuItem;
        private EcoToolStripMenuItem saveAsToolStripMenuItem;
        private EcoToolStripMenuItem saveStatsToolStripMenuItem;
        private EcoToolStripMenuItem openToolStripMenuItem;
        private EcoTabPage defaultEcoTabPage;
        private EcoTabControl pluginCategoriesControl;
    }
}
