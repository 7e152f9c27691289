using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QUADETOR.Testing.EobrTestAppEmb.Share
{
    /// <summary>
    /// Form that shows one BaseUserControl screen at a time. Screens are cached under a key, so a
    /// screen keeps its state between visits; its actions replace the previous screen's actions
    /// in front of the form's "Menu" item.
    /// </summary>
    public class BaseForm : System.Windows.Forms.Form
    {
        private Dictionary<string, BaseUserControl> _controls = new Dictionary<string, BaseUserControl>();
        private BaseUserControl _currentControl = null;

        public BaseForm()
        {
            // A screen reads Menu.MenuItems when it is launched, so the form always has a menu.
            this.Menu = new MainMenu();
        }

        /// <summary>
        /// Returns the screen cached under key, or null when none has been shown under it yet.
        /// </summary>
        public BaseUserControl FindControl(string key)
        {
            BaseUserControl ctrl = null;
            _controls.TryGetValue(key, out ctrl);
            return ctrl;
        }

        public virtual void ShowControl(BaseUserControl userControl, string key)
        {
            if (!_controls.ContainsKey(key))
            {
                _controls.Add(key, userControl);
            }
            if (!this.Controls.Contains(userControl))
            {
                this.Controls.Add(userControl);
                // Buttons are built only before the first launch; later calls do nothing.
                userControl.BuildActionButtons();
            }

            if (_currentControl != null && _currentControl != userControl)
            {
                _currentControl.Visible = false;
            }
            _currentControl = userControl;

            userControl.LaunchControl(this);

            // Keep only the "Menu" item, so a screen without actions does not inherit the
            // previous screen's actions.
            MenuItem menuItem = null;
            foreach (MenuItem item in this.Menu.MenuItems)
            {
                if (item.Text == "Menu")
                {
                    menuItem = item;
                }
            }
            this.Menu.MenuItems.Clear();
            if (menuItem != null)
            {
                this.Menu.MenuItems.Add(menuItem);
            }
            userControl.BuildActionMenu(this.Menu);

            userControl.BringToFront();
            userControl.Focus();
        }
    }
}
