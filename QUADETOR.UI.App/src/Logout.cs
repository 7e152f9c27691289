/*
 * Shows a fixed dialog with no control box or resize buttons that holds a single user control
 * registered under the name "ucLogout". The constructor builds the designer layout and then
 * overrides the window chrome. LoadControls sets the title, reuses the control FindControl returns
 * or creates a new one, and passes it to ShowControl, which empties the form's menu before the
 * base class shows it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.App
{
    public class Logout : BaseForm
    {
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;

        public Logout()
        {
            InitializeComponent();
            // These run after InitializeComponent, so they take precedence over any designer
            // settings for the window chrome.
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
        }

        protected override void LoadControls()
        {
            base.LoadControls();
            Text = Globals.ApplicationDisplayName;

            string name = "ucLogout";
            // A control already registered under this name is reused; a new instance is created
            // only when none is found.
            BaseUserControl userControl = FindControl(name);
            if (userControl == null)
            {
                userControl = new controls.Logout();
            }
            ShowControl(userControl, name);
        }

        public override void ShowControl(QUADETOR.UI.App.Share.BaseUserControl userControl, string name)
        {
            // Menu is the mainMenu1 attached in InitializeComponent, so it is non-null here, and
            // the menu starts empty each time a control is shown.
            Menu.MenuItems.Clear();
            base.ShowControl(userControl, name);
        }




        private void Logout_Activated(object sender, EventArgs e)
        {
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
            // Logout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 266);
            this.Menu = this.mainMenu1;
            this.Name = "Logout";
            this.Activated += new System.EventHandler(this.Logout_Activated);
            this.ResumeLayout(false);

        }



        #endregion
    }
}
