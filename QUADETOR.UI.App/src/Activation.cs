/*
 * Shows the activation screen in a fixed-border dialog with no window buttons. On load it titles
 * the window with the app's display name. It then reuses the activation control kept by BaseForm,
 * or creates one, and passes it to ShowControl, which empties the menu before the base class
 * builds the control's actions into it.
 */
using System;
using System.Windows.Forms;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.App
{
    /// <summary>
    /// First-run dialog hosting the activation screen, which closes it with OK once the company
    /// settings are downloaded, or with Cancel.
    /// </summary>
    public class Activation : BaseForm
    {
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;

        public Activation()
        {
            InitializeComponent();
            // Hiding the control box and the minimize and maximize buttons and fixing the border
            // keeps the window at its designed size.
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
        }

        protected override void LoadControls()
        {
            base.LoadControls();
            Text = Globals.ApplicationDisplayName;

            string name = "ucActivate";
            // A control shown earlier under this name is kept by BaseForm, so a second load brings
            // back the same instance instead of a new one.
            BaseUserControl userControl = FindControl(name);
            if (userControl == null)
            {
                userControl = new controls.Activate();
            }
            ShowControl(userControl, name);
        }

        public override void ShowControl(BaseUserControl userControl, string name)
        {
            // The base ShowControl adds the shown control's actions to this.Menu, so clearing it
            // first keeps earlier items from being left beside the new ones.
            Menu.MenuItems.Clear();
            base.ShowControl(userControl, name);
        }

        #region Windows Form Designer generated code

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

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            // 
            // Activation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 266);
            this.Menu = this.mainMenu1;
            this.Name = "Activation";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
