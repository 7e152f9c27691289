using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Configuration;

namespace IxneMex.UI.App.Share
{
    /// <summary>
    /// Form that shows one BaseUserControl at a time. Each control is kept under its name, so a
    /// screen is built once and shown again on later visits.
    /// </summary>
    public class BaseForm : System.Windows.Forms.Form
    {
        private Dictionary<string, BaseUserControl> _controlList = new Dictionary<string, BaseUserControl>();
        private BaseUserControl _currentControl;

        public BaseForm()
        {
            this.Load += new EventHandler(BaseForm_Load);
            this.Resize += new EventHandler(BaseForm_Resize);
        }

        /// <summary>
        /// Called once when the form loads.
        /// </summary>
        protected virtual void LoadControls()
        {
        }

        /// <summary>
        /// Hides the current control and shows this one under the given name. The actions are
        /// built before LaunchControl: in the menu on PocketPc, as buttons elsewhere, matching
        /// BaseUserControl.EnableActionItem.
        /// </summary>
        public virtual void ShowControl(BaseUserControl userControl, string name)
        {
            userControl.Name = name;
            _controlList[name] = userControl;

            if (!this.Controls.Contains(userControl))
            {
                this.Controls.Add(userControl);
            }

            if (_currentControl != null && _currentControl != userControl)
            {
                _currentControl.Visible = false;
            }

            if (Globals.HardwarePlatform == HardwarePlatformId.PocketPC)
            {
                userControl.BuildActionMenu(this.Menu);
            }
            else
            {
                userControl.BuildActionButtons();
            }

            userControl.LaunchControl(this);
            userControl.ReArrangeForInputPanel(this.ClientSize);
            userControl.BringToFront();
            userControl.Focus();

            _currentControl = userControl;
        }

        /// <summary>
        /// Returns the control kept under this name, or null.
        /// </summary>
        public BaseUserControl FindControl(string name)
        {
            BaseUserControl control = null;
            _controlList.TryGetValue(name, out control);
            return control;
        }

        public BaseUserControl FindCurrrentControl()
        {
            return _currentControl;
        }

        private void BaseForm_Load(object sender, EventArgs e)
        {
            LoadControls();
        }

        private void BaseForm_Resize(object sender, EventArgs e)
        {
            if (_currentControl != null)
            {
                _currentControl.ReArrangeForInputPanel(this.ClientSize);
            }
        }
    }
}
