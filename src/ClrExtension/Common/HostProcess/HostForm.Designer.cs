using System.ComponentModel;
using System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    public partial class HostForm
    {
        /// <summary> 
        ///  Required designer variable.
        /// </summary>
        private IContainer components = null;
        private TabControl tabControl;

        /// <summary> 
        ///  Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tabControl = new TabControl();
            SuspendLayout();
            // 
            // tabControl
            // 
            tabControl.Dock = DockStyle.Fill;
            tabControl.Location = new System.Drawing.Point(0, 0);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(590, 368);
            tabControl.TabIndex = 0;
            // 
            // HostForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(590, 368);
            Controls.Add(tabControl);
            Name = "HostForm";
            ResumeLayout(false);

        }
    }
}
