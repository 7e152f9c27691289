using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

// added
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Configuration;

namespace IxneMex.UI.App.Share
{
    public class BaseUserControl : System.Windows.Forms.UserControl
    {
        // static dimensions of a character in the default font at the time of control creation
        private static Size _fontDimensions = Size.Empty;

        private bool _hasAlreadyBeenLoaded;
        private BaseForm _containingForm;

        private ControllerBase _controller;
        private Size _minSize = Size.Empty;
        private bool _isAnchoredToActions;

        private int _visibleColumns = -1;
        private int _visibleRows = -1;

        public BaseUserControl()
        {
            InitializeComponent();

            // The measurement runs once per process because the field is static: the first control
            // constructed measures "X" in the hidden sample label's font, and every later instance
            // reuses that size.
            if (FontDimensions == Size.Empty)
            {
                Font font = this.lblSample.Font;

                Graphics dc = CreateGraphics();
                SizeF size = dc.MeasureString("X", font);

                // Rounds the measured size to whole pixels, so 7.4 by 13.6 becomes 7 by 14.
                int iWidth = (int)Math.Round((double)size.Width);
                int iHeight = (int)Math.Round((double)size.Height);
                FontDimensions = new Size(iWidth, iHeight);
            }
        }

        /// <summary>
        /// Indicates if the contents of the control have already been loaded.
        /// Note: used to reduce resource consumption as XE only supports one form at a time.
        /// </summary>
        protected bool HasAlreadyBeenLoaded
        {
            get { return _hasAlreadyBeenLoaded; }
        }

        /// <summary>
        /// Returns the form that contains this control.
        /// </summary>
        protected BaseForm ContainingForm
        {
            get
            {
                // This is null until LaunchControl has run.
                BaseForm f = null;
                if (_containingForm != null)
                {
                    f = _containingForm;
                }

                return f;
            }
        }

        /// <summary>
        /// Creates / loads or builds controls that need to be instantiated once per UC.
        /// </summary>
        protected virtual void LoadControls()
        {
            // Derives a minimum size only when both counts are set (the -1 defaults mean unset)
            // and no minimum exists yet. For example, 30 columns by 10 rows at 7x14 pixels gives
            // 210 by 140.
            if (VisibleColumns > 0 && VisibleRows > 0 && MinimumSize == Size.Empty)
            {
                int width = VisibleColumns * FontDimensions.Width;
                int height = VisibleRows * FontDimensions.Height;

                Size MinSize = new Size(width, height);
                this.MinimumSize = MinSize;
            }
        }

        /// <summary>
        /// Initializes the UC. Call this instead of load control when
        /// Hiding and showing the UC. Controls will have already been loaded during init.
        /// </summary>
        /// <param name="form"></param>
        public void LaunchControl(BaseForm form)
        {
            this.BackColor = SystemColors.Control;

            // make sure the panel matches the color of the background as well
            this.ButtonPanel.BackColor = SystemColors.Control;

            base.Visible = true;

            // Dock full screen if not on the desktop (CE Devices)
            if (Globals.HardwarePlatform == HardwarePlatformId.PocketPC)
            {
                this.Dock = System.Windows.Forms.DockStyle.Fill;

                int menuHeight = 0;

                // The menu height is subtracted only when the form actually has menu entries.
                // Otherwise the control fills the whole client area.
                if (form.Menu.MenuItems.Count > 0)
                    menuHeight = SystemInformation.MenuHeight;

                int height = form.ClientSize.Height - menuHeight;
                int width = form.ClientSize.Width;

                this.Size = new Size(width, height);
            }
            else
            {
                /* StdAlone*/
                this.Dock = System.Windows.Forms.DockStyle.None;

                // On the desktop the menu height is always subtracted from the primary screen's
                // working area, whether or not the form has a menu.
                int height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - SystemInformation.MenuHeight;
                int width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;

                this.Size = new Size(width, height);
            }

            // Save a reference to the containing form
            this._containingForm = form;

            // Instantiate the UI Controller ( Delayed loading )
            if (Controller == null)
                InitController();

            // Load the controls
            LoadControls();

            // The loaded flag is set only after LoadControls, so during the first load
            // HasAlreadyBeenLoaded is still false.
            this._hasAlreadyBeenLoaded = true;

            // Each launch scrolls back to the top left, since the control is hidden and shown
            // again rather than recreated.
            this.AutoScrollPosition = new Point(0, 0);
        }

        /// <summary>
        /// The current control sends control to the next specified UC.
        /// Takes care of hiding the current control and showing the next based on its name.
        /// </summary>
        /// <param name="control"></param>
        protected void ShowNextControlOnForm(BaseUserControl control, string name)
        {
            BaseForm form = this.ContainingForm;

            // Nothing happens when the control has not been launched yet.
            if (form != null)
                form.ShowControl(control, name);
        }

        /// <summary>
        /// Finds a control that matches the names
        /// </summary>
        /// <param name="ctlName">Matching string name</param>
        /// <returns>BaseUserControl</returns>
        protected virtual BaseUserControl FindControl(string ctlName)
        {
            // This needs LaunchControl to have run first, because it dereferences the containing
            // form directly.
            return this.ContainingForm.FindControl(ctlName);
        }

        /// <summary>
        /// Called once to initialize the BaseUserControl
        /// </summary>
        protected virtual void InitController()
        {
        }

        /// <summary>
        /// Exposes the ControllerBase to the Main App
        /// </summary>
        public ControllerBase Controller
        {
            set { this._controller = value; }
            get { return this._controller; }
        }

        protected virtual void HandleException(System.Exception ex)
        {
            ShowError(ex.Message);
        }

        /// <summary>
        /// The overload is chosen by the compile-time type of the argument. An ApplicationException
        /// held in an Exception variable goes to the other overload.
        /// </summary>
        protected virtual void HandleException(ApplicationException ex)
        {
            ShowError(ex.Message);
        }
        /// <summary>
        /// Wrapper for showing an error message
        /// </summary>
        /// <param name="msg"></param>
        protected void ShowError(string msg)
        {
            MessageBox.Show(msg, Globals.ApplicationDisplayName + " - Error Occurred", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Wrapper for showing a message
        /// </summary>
        /// <param name="msg"></param>
        protected void ShowMessage(string msg)
        {
            MessageBox.Show(msg, Globals.ApplicationDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Wrapper for showing a message
        /// </summary>
        protected void ShowMessage(string msg, string caption)
        {
            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        protected Boolean ShowConfirmationMessage(string msg)
        {
            Boolean confirmed = false;

            // The default button is Yes, and the result is true only for Yes.
            DialogResult result = MessageBox.Show(msg, Globals.ApplicationDisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            confirmed = (result == DialogResult.Yes);

            return confirmed;
        }

        /// <summary>
        /// Override Build Action Menu
        /// </summary>
        protected virtual List<ActionItem> ActionItems
        {
            get
            {
                // Null or an empty list means the control has no actions, so no menu entries or
                // buttons are built.
                return null;
            }
        }

        public virtual void BuildActionMenu(Menu mainMenu)
        {
            // hide the button panel
            this.ButtonPanel.Visible = false;

            List<ActionItem> actionList = this.ActionItems;

            if (actionList != null && actionList.Count > 0)
            {
                Menu menu = mainMenu;

                // Actions are grouped under an "Actions" submenu when there are more than two, or
                // when the menu already has entries and there is more than one. Otherwise they go
                // straight onto the main menu: two actions on an empty menu stay top-level, while
                // three are grouped.
                if (actionList.Count > 2 || (mainMenu.MenuItems.Count > 0 && actionList.Count > 1))
                {
                    MenuItem mi = new MenuItem();
                    mi.Text = "Actions";
                    menu = mi;

                    // Create a spacer to the left if this the first Action
                    if (mainMenu.MenuItems.Count == 0)
                    {
                        // On an empty menu, an untitled entry is added first so that "Actions"
                        // becomes the second top-level entry.
                        mainMenu.MenuItems.Add(new MenuItem());
                    }

                    mainMenu.MenuItems.Add(mi);
                }

                foreach (ActionItem actionItem in actionList)
                {
                    MenuItem mi = new MenuItem();
                    mi.Text = actionItem.Text;
                    mi.Click += new System.EventHandler(actionItem.Handler);
                    mi.Enabled = actionItem.Enabled;

                    menu.MenuItems.Add(mi);
                }
            }
        }

        public virtual void BuildActionButtons()
        {
            // Buttons are created only while the loaded flag is false. Once LaunchControl has
            // finished, later calls add nothing, so repeated calls cannot duplicate buttons.
            if (this.HasAlreadyBeenLoaded == false)
            {
                // Show the Frame
                this.ButtonPanel.Visible = true;

                List<ActionItem> actionList = ActionItems;

                if (actionList != null && actionList.Count > 0)
                {
                    Point loc = new Point(3, 0);

                    for (int i = 0; i < actionList.Count; i++)
                    {
                        ActionItem actionItem = actionList[i];

                        Button btn = new Button();
                        btn.Location = loc;
                        // The button height is fixed at 22 pixels inside the 25 pixel panel (Mono
                        // draws no caption in a lower button). Only the width comes from the action item.
                        btn.Size = new System.Drawing.Size(actionItem.Width, 22);
                        btn.Text = actionItem.Text;
                        btn.Click += new System.EventHandler(actionItem.Handler);
                        btn.Enabled = actionItem.Enabled;
                        ButtonPanel.Controls.Add(btn);

                        // Buttons are laid out left to right, starting at x = 3 with a 5 pixel
                        // gap. Widths of 60 and 80 put them at x = 3 and x = 68.
                        loc.X += (btn.Width + 5);
                    }
                }

                // The panel is stretched to the control's current width. Its Right anchor then
                // keeps it in step with later resizes.
                this.ButtonPanel.Width = this.Width;
            }
        }

        protected void EnableActionItem(string actionName, bool enabled)
        {
            // On PocketPc the actions live in the form's menu. Elsewhere they are buttons, matched
            // by their text, and every button with that text is changed.
            if (Globals.HardwarePlatform == HardwarePlatformId.PocketPC)
            {
                foreach (MenuItem item in this.ContainingForm.Menu.MenuItems)
                {
                    EnableMenuItem(item, actionName, enabled);
                }
            }
            else
            {
                foreach (Control item in ButtonPanel.Controls)
                {
                    if (item.Text == actionName)
                    {
                        item.Enabled = enabled;
                    }
                }
            }
        }

        private void EnableMenuItem(MenuItem menu, string menuName, bool enabled)
        {
            if (menu.Text == menuName)
            {
                menu.Enabled = enabled;
                return;
            }

            // The search stops at the first direct child whose text matches. A match found inside
            // a submenu returns only from that recursive call, so sibling submenus are still
            // searched.
            for (int i = 0; i < menu.MenuItems.Count; i++)
            {
                MenuItem child = menu.MenuItems[i];

                if (child.Text == menuName)
                {
                    child.Enabled = enabled;
                    return;
                }
                else if (child.MenuItems.Count > 0)
                {
                    EnableMenuItem(child, menuName, enabled);
                }
            }
        }

        /// <summary>
        /// Only direct children are searched. Controls nested inside panels are not found.
        /// </summary>
        protected bool ControlExists(string controlName)
        {
            bool result = false;

            for (int i = 0; i < this.Controls.Count; i++)
            {
                Control ctl = this.Controls[i];

                if (ctl.Name == controlName)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Only the first direct child with this name is changed.
        /// </summary>
        protected void EnableControl(string controlName, bool enabled)
        {
            for (int i = 0; i < this.Controls.Count; i++)
            {
                Control ctl = this.Controls[i];

                if (ctl.Name == controlName)
                {
                    ctl.Enabled = enabled;
                    break;
                }
            }
        }

        /// <summary>
        /// Accessor Method for Button Panel Button Frame.
        /// </summary>
        protected Panel ButtonPanel
        {
            get { return this.pnlButtonActions; }
        }

        public virtual void ReArrangeForInputPanel(Size newSizeOfContainer)
        {
            int height = newSizeOfContainer.Height;
            int width = newSizeOfContainer.Width;

            if (Globals.HardwarePlatform != HardwarePlatformId.PocketPC)
            {
                // Off PocketPc, the height becomes the top of the button panel. Unless the control
                // is anchored to its actions, the panel is pushed to 5 pixels below the lowest
                // visible control. For example, a bottom edge of 180 puts the panel at y = 185.
                height = height - this.pnlButtonActions.Height;

                if (this.IsAnchoredToActions == false)
                {
                    foreach (Control ctl in this.Controls)
                    {
                        // The button panel itself is skipped, so it never pushes itself further
                        // down.
                        if ((height < ctl.Bottom) && (ctl.Visible) && (ctl.Name != this.pnlButtonActions.Name))
                        {
                            height = ctl.Bottom + 5;
                        }
                    }
                }

                // min size
                if (MinimumSize != Size.Empty)
                {
                    if (height < MinimumSize.Height)
                        height = MinimumSize.Height;

                    if (width < MinimumSize.Width)
                        width = MinimumSize.Width;
                }

                this.pnlButtonActions.Location = new Point(this.pnlButtonActions.Location.X, height);
                // The control reaches down to the bottom of the panel, so the buttons show.
                height = height + this.pnlButtonActions.Height;
            }
            else
            {
                if (MinimumSize != Size.Empty)
                {
                    if (height < MinimumSize.Height)
                        height = MinimumSize.Height;

                    if (width < MinimumSize.Width)
                        width = MinimumSize.Width;
                }
            }

            // On PocketPc only the size changes. The button panel stays where it is, because
            // actions are shown in the menu there.
            this.Size = new Size(width, height);
            Refresh();
        }

        /// <summary>
        /// Minimum size measured in terms of width and height
        /// </summary>
        protected Size MinimumSize
        {
            set { this._minSize = value; }
            get { return _minSize; }
        }

        public bool IsAnchoredToActions
        {
            get { return this._isAnchoredToActions; }
            set { this._isAnchoredToActions = value; }
        }

        protected static Size FontDimensions
        {
            set { BaseUserControl._fontDimensions = value; }
            get { return BaseUserControl._fontDimensions; }
        }

        public int VisibleColumns
        {
            get { return this._visibleColumns; }
            set { this._visibleColumns = value; }
        }

        public int VisibleRows
        {
            get { return this._visibleRows; }
            set { this._visibleRows = value; }
        }

        public virtual void HandleReturnCode(int rc)
        {
            // Any integer is cast. A value with no matching enum member prints as its number in
            // the message.
            QUADETOR.EOBR.EobrReturnCode eobrRc = (QUADETOR.EOBR.EobrReturnCode)rc;

            if (eobrRc != QUADETOR.EOBR.EobrReturnCode.S_SUCCESS)
            {
                // The message is prefixed with the current time of day, so repeated codes can be
                // told apart.
                string msg = System.DateTime.Now.ToLongTimeString() + " Return Code: " + rc.ToString() + " - " + eobrRc.ToString();
                MessageBox.Show(msg);
            }
        }

        // Explicitly disposes the controller and sets it to null
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The controller is disposed and cleared whatever the value of disposing, and after
            // the components container.
            if (Controller != null)
            {
                Controller.Dispose();
                Controller = null;
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel pnlButtonActions;
        private Label lblSample;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtonActions = new System.Windows.Forms.Panel();
            this.lblSample = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pnlButtonActions
            // 
            this.pnlButtonActions.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.pnlButtonActions.BackColor = System.Drawing.SystemColors.Control;
            this.pnlButtonActions.Location = new System.Drawing.Point(0, 125);
            this.pnlButtonActions.Name = "pnlButtonActions";
            this.pnlButtonActions.Size = new System.Drawing.Size(150, 25);
            // 
            // lblSample
            // 
            this.lblSample.Location = new System.Drawing.Point(4, 4);
            this.lblSample.Name = "lblSample";
            this.lblSample.Size = new System.Drawing.Size(100, 20);
            this.lblSample.Text = "label1";
            this.lblSample.Visible = false;
            // 
            // BaseUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.Controls.Add(this.lblSample);
            this.Controls.Add(this.pnlButtonActions);
            this.Name = "BaseUserControl";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
