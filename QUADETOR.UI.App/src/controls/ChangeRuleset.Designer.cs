namespace QUADETOR.UI.App.controls
{
    partial class ChangeRuleset
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.cboRuleset = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(201, 20);
            this.label1.Text = "New Ruleset for Entire Log";
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(25, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(179, 20);
            this.lblTitle.Text = "Change Ruleset";
            // 
            // cboRuleset
            // 
            this.cboRuleset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRuleset.Location = new System.Drawing.Point(3, 52);
            this.cboRuleset.Name = "cboRuleset";
            this.cboRuleset.Size = new System.Drawing.Size(201, 22);
            this.cboRuleset.TabIndex = 9;
            // 
            // ChangeRuleset
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cboRuleset);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.label1);
            this.Name = "ChangeRuleset";
            this.Size = new System.Drawing.Size(207, 204);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ComboBox cboRuleset;
    }
}
