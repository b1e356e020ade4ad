namespace Cynorix.ClrExtension.Common.HostProcess
{
    partial class ModalHost
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ModalHost ) );
            this.SuspendLayout();
            // 
            // ModalHost
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ModalHost";
            this.ResumeLayout( false );
        }

        #endregion
    }
}
