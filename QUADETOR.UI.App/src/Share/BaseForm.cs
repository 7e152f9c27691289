using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.App.Share
{
    /// <summary>
    /// Shared base for the app's forms: hosts one BaseUserControl at a time, keeps every control
    /// it has shown under its name, and builds the shown control's actions into the menu (or a
    /// button row on SmartPhone).
    /// </summary>
    public class BaseForm : System.Windows.Forms.Form
    {
        #region Private Fields
        private Dictionary<string, BaseUserControl> _controlList = new Dictionary<string, BaseUserControl>();
        private BaseUserControl _currentControl = null;
        #endregion

        #region Protected Virtual Methods
        /// <summary>
        /// This method is called once, when the form loads
        /// </summary>
        protected virtual void LoadControls()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Shows the control under the given name and hides the one shown before. Derived forms
        /// prepare this.Menu before calling this.
        /// </summary>
        public virtual void ShowControl(BaseUserControl userControl, string name)
        {
            BaseUserControl previous = _currentControl;
            if (previous != null && previous != userControl)
            {
                previous.UnregisterForAutoScroll();
                previous.Visible = false;
            }

            userControl.Name = name;
            _controlList[name] = userControl;
            if (!this.Controls.Contains(userControl))
            {
                this.Controls.Add(userControl);
            }

            // The actions are built before LaunchControl, whose LoadControls enables them by name.
            if (Globals.HardwarePlatform == HardwarePlatformId.SmartPhone)
            {
                userControl.BuildActionButtons();
            }
            else
            {
                userControl.BuildActionMenu(this.Menu);
            }

            _currentControl = userControl;
            userControl.LaunchControl(this);
            userControl.ReArrangeForInputPanel(this.ClientSize);
            userControl.BringToFront();
            userControl.Focus();
        }

        /// <summary>
        /// Returns the control shown before under this name, or null.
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
        #endregion

        #region Form Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadControls();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (_currentControl != null)
            {
                _currentControl.ReArrangeForInputPanel(this.ClientSize);
            }
        }
        #endregion
    }
}
