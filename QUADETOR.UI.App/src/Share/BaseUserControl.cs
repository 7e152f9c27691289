/*
 * A base Windows Forms user control for screens hosted inside a BaseForm: it sizes itself to the
 * device, obtains a controller through an overridable hook, and turns a subclass's ActionItems
 * into either form menu entries or a row of buttons. LaunchControl must run first, because it
 * stores the containing form that FindControl, EnableActionItem and RegisterForAutoScroll read,
 * and then it calls LoadControls. Layout relies on a character size measured once per process and
 * shared by all instances. ReArrangeForInputPanel moves the button panel whenever the container is
 * resized, and optional arrow-key handling scrolls a registered panel in steps of 16 pixels.
 */
using System;
using System.Windows.Forms;

using System.Drawing ;
using System.ComponentModel ;

using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Configuration;
using System.Collections.Generic;


namespace QUADETOR.UI.App.Share
{
    public class BaseUserControl : System.Windows.Forms.UserControl
    {
        public BaseUserControl()
        {
            // The designer setup must run first, because the measurement below reads the hidden
            // sample label's font.
            InitializeComponent();

            // FontDimensions is static, so only the first instance to be constructed measures it
            // and every later instance reuses that size.
            if (FontDimensions == Size.Empty)
            {
                // The width and height of one "X" are rounded to whole pixels and later used as
                // the cell size for VisibleColumns and VisibleRows.
                Font font = lblSample.Font;
                Graphics g = CreateGraphics();
                SizeF s = g.MeasureString("X", font);
                int fontWidth = (int)Math.Round(s.Width);
                int fontHeight = (int)Math.Round(s.Height);
                FontDimensions = new Size(fontWidth, fontHeight);
            }

            // The designer creates the panel 25 high, and this overrides it with the shared
            // 30-pixel constant.
            this.ButtonPanel.Height = BUTTON_PANEL_HEIGHT;
        }

        #region Screen Size Constants
        public const int BUTTON_PANEL_HEIGHT = 30;
        #endregion

        #region Private Fields
        /// <summary>
        /// Set at the end of each LaunchControl, and checked by BuildActionButtons so that the
        /// buttons are only built before the first launch.
        /// </summary>
        private bool _hasAlreadyBeenLoaded = false;
        /// <summary>
        /// Null until LaunchControl runs, so every member that uses the form depends on that call
        /// having happened.
        /// </summary>
        private BaseForm _containingForm = null;
        private ControllerBase _controller = null;
        /// <summary>
        /// Size.Empty means no minimum, and both LoadControls and ReArrangeForInputPanel test
        /// against it.
        /// </summary>
        private Size _minSize = Size.Empty;
        private bool _isAnchoredToActions = false;
        /// <summary>
        /// -1 means not set, and LoadControls only derives a minimum size when both counts are
        /// positive.
        /// </summary>
        private int _visibleColumns = -1;
        private int _visibleRows = -1;
        #endregion

        #region Protected Virtual Methods
        /// <summary>
        /// This method is called only the first time that the control is loaded
        /// </summary>
        protected virtual void LoadControls()
        {
            // LaunchControl calls this on every launch, but once MinimumSize is set the empty
            // check leaves it alone. Example: 20 columns and 10 rows with an 8 by 14 font gives a
            // minimum of 160 by 140.
            if (VisibleColumns > 0 && VisibleRows > 0 && MinimumSize == Size.Empty)
            {
                int controlWidth = VisibleColumns * FontDimensions.Width;
                int controlHeight = VisibleRows * FontDimensions.Height ;

                Size controlMinimumSize = new Size(controlWidth, controlHeight);
                MinimumSize = controlMinimumSize;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This method is called when the control is displayed
        /// </summary>
        /// <param name="form">The containing form</param>
        public void LaunchControl(BaseForm form)
        {
            // The control is made visible and given the system colour before its size is set.
            this.BackColor = SystemColors.Control;
            this.ButtonPanel.BackColor = SystemColors.Control;
            this.Visible = true;

            int height;
            int width;

            // On a smartphone the control fills the form's client area and loses one menu bar of
            // height when the form's menu has items. On other platforms the size comes from the
            // primary screen's working area minus one menu bar, with docking turned off.
            if (Globals.HardwarePlatform == HardwarePlatformId.SmartPhone)
            {
                this.Dock = DockStyle.Fill;

                height = form.ClientSize.Height;
                if (form.Menu.MenuItems.Count > 0)
                {
                    height -= SystemInformation.MenuHeight;
                }
                width = form.ClientSize.Width;
            }
            else
            {
                this.Dock = DockStyle.None;

                height = Screen.PrimaryScreen.WorkingArea.Height - SystemInformation.MenuHeight;
                width = Screen.PrimaryScreen.WorkingArea.Width;
            }

            Size newSize = new Size(width, height);
            this.Size = newSize;

            // The form is stored before InitController and LoadControls run, so overrides of those
            // methods can already use ContainingForm.
            _containingForm = form;

            // Reading Controller already calls InitController when no controller is set, so if an
            // override leaves it null, InitController runs a second time here.
            if (Controller == null)
            {
                InitController();
            }

            LoadControls();

            _hasAlreadyBeenLoaded = true;

            // Each launch resets the scroll position to the top-left corner.
            this.AutoScrollPosition = new Point(0, 0);
        }

        
        /// <summary>
        /// This method will show the control with the given name.
        /// </summary>
        /// <param name="name">The name of the control to show.</param>
        protected void ShowNextControlOnForm(BaseUserControl control, string name)
        {
            BaseForm containingForm = ContainingForm;

            // Does nothing when the control has not been launched yet, because no form is stored.
            if (containingForm != null)
            {
                containingForm.ShowControl(control, name);
            }
        }

        /// <summary>
        /// This method will return the control registered in the ControlList in Form.  Throws exception if not found.
        /// </summary>
        /// <param name="ctlName"></param>
        /// <returns></returns>
		protected virtual BaseUserControl FindControl(string ctlName)
		{
			// There is no null check here, so this needs LaunchControl to have stored a form
			// first.
			return ContainingForm.FindControl(ctlName);
		}
        #endregion

        #region Protected Virtual Methods
        /// <summary>
        /// This does nothing by default. Overrides are expected to assign Controller, and both the
        /// Controller getter and LaunchControl call it while no controller is set.
        /// </summary>
        protected virtual void InitController() { }
        
        #endregion

        #region Protected Properties
        protected bool HasAlreadyBeenLoaded
        {
            get
            {
                return _hasAlreadyBeenLoaded;
            }
        }

        /// <summary>
        /// Returns the stored form, or null before LaunchControl.
        /// </summary>
        protected BaseForm ContainingForm
        {
            get
            {
                BaseForm form = null;

                if (_containingForm != null)
                {
                    form = _containingForm;
                }

                return form;
            }
        }
        #endregion

        #region Public Properties
        public ControllerBase Controller
        {
            // The getter initializes lazily, so reading it may call InitController, and it can
            // still return null if no override assigns one.
            get
            {
                if (_controller == null)
                {
                    InitController();
                }

                return _controller;
            }
            set
            {
                _controller = value;
            }
        }
        #endregion

        #region Message and Exception Handling Methods
        /// <summary>
        /// Overload resolution picks the ApplicationException version when the argument's static
        /// type is ApplicationException. Both versions show only the message text.
        /// </summary>
        protected virtual void HandleException(Exception ex)
        {
            ShowError(ex.Message);
        }

        protected virtual void HandleException(ApplicationException ex)
        {
            ShowError(ex.Message);
        }

        /// <summary>
        /// This method will display an error message with the default application name in the title bar.
        /// </summary>
        /// <param name="msg">The error message to display</param>
        protected void ShowError(string msg)
        {
            UserMessageBox.ShowError(msg, Globals.ApplicationDisplayName);
        }

        /// <summary>
        /// This method will display an informational message with the default application name in the title bar.
        /// </summary>
        /// <param name="msg">The informational message to display</param>
        protected void ShowMessage(string msg)
        {
            UserMessageBox.ShowMessage(msg, Globals.ApplicationDisplayName);
        }

        /// <summary>
        /// Unlike ShowMessage, this goes straight to MessageBox with an OK button and an
        /// information icon.
        /// </summary>
        protected void ShowModalMessage(string msg)
        {
            MessageBox.Show(msg, Globals.ApplicationDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Returns true only when the user answers Yes. Yes is the default button.
        /// </summary>
        protected bool ShowConfirmationMessage(string msg)
        {
            bool confirmed = false;
            DialogResult dr = MessageBox.Show(msg, Globals.ApplicationDisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            confirmed = (dr == DialogResult.Yes);

            return confirmed;
        }
        #endregion

        #region Action Items
        /// <summary>
        /// This method is used to build the menu to display on the hosting form.  If no menu items are defined, override this method.
        /// </summary>
        /// <param name="menu">The menu on the form and the own to which we add indivdual menu items</param>
        public virtual void BuildActionMenu(Menu mainMenu)
        {
            // Be sure action buttons are off in case we toggle between menu and buttons.
            this.ButtonPanel.Visible = false;

            // When ActionItems returns null or an empty list, the form's menu is left unchanged
            // apart from hiding the buttons.
            List<ActionItem> items = ActionItems;
            if (items != null && items.Count > 0)
            {
                bool hasUtilUIMenu = mainMenu.MenuItems.Count > 0;
                List<MenuItem> buttonMenus = new List<MenuItem>();
                List<MenuItem> uiMenus = new List<MenuItem>();

                for (int i = 0; i < items.Count; i++)
                {
                    ActionItem item = items[i];

                    MenuItem menuItem = new MenuItem();
                    menuItem.Text = item.Text;
                    menuItem.Click += item.Handler;
                    menuItem.Enabled = item.Enabled;

                    // Items with the Actions style become action entries and items with the
                    // Control style become UI entries. An item with any other style gets a
                    // MenuItem that is never added to the menu.
                    switch (item.ActionItemStyle)
                    {
                        case ActionItem.ActionItemStyleEnum.Actions:
                            buttonMenus.Add(menuItem);
                            break;
                        case ActionItem.ActionItemStyleEnum.Control:
                            uiMenus.Add(menuItem);
                            break;
                    }
                }

                if (buttonMenus.Count > 0)
                {
                    if (hasUtilUIMenu)
                    {
                        // When the form already has menu items, only the first one is kept. It is
                        // re-added after the actions so that it ends up as the last top-level
                        // entry, and any other existing items are dropped by Clear.
                        MenuItem uiMenu = mainMenu.MenuItems[0];

                        mainMenu.MenuItems.Clear();

                        if (buttonMenus.Count == 1)
                        {
                            mainMenu.MenuItems.Add(buttonMenus[0]);
                        }
                        else
                        {
                            MenuItem buttonsMenu = new MenuItem();
                            buttonsMenu.Text = "Actions";

                            foreach (MenuItem item in buttonMenus)
                            {
                                buttonsMenu.MenuItems.Add(item);
                            }

                            mainMenu.MenuItems.Add(buttonsMenu);
                        }

                        mainMenu.MenuItems.Add(uiMenu);
                    }
                    else
                    {
                        // Without an existing menu, one action becomes a top-level entry, and two
                        // actions with no UI items become two top-level entries. Any other
                        // combination puts the actions under an "Actions" submenu. Example: three
                        // actions give one "Actions" entry holding all three.
                        if (buttonMenus.Count == 1)
                        {
                            mainMenu.MenuItems.Add(buttonMenus[0]);
                        }
                        else if (buttonMenus.Count == 2 && uiMenus.Count == 0)
                        {
                            mainMenu.MenuItems.Add(buttonMenus[0]);
                            mainMenu.MenuItems.Add(buttonMenus[1]);
                        }
                        else
                        {
                            MenuItem buttonsMenu = new MenuItem();
                            buttonsMenu.Text = "Actions";

                            foreach (MenuItem item in buttonMenus)
                            {
                                buttonsMenu.MenuItems.Add(item);
                            }

                            mainMenu.MenuItems.Add(buttonsMenu);
                        }
                    }
                }

                // When an existing first item is present and there are no actions, the menu is not
                // cleared and the UI entries are simply appended after the current items.
                if (uiMenus.Count > 0)
                {
                    // With no entries yet, an empty placeholder item is added so that the UI
                    // entries never become the first top-level item.
                    if (mainMenu.MenuItems.Count == 0)
                    {
                        // Add blank menu
                        mainMenu.MenuItems.Add(new MenuItem());
                    }

                    // A single UI item is added directly, and two or more are grouped under a
                    // "Menu" submenu. Example: no actions and two UI items give the placeholder
                    // followed by "Menu".
                    if (uiMenus.Count == 1)
                    {
                        mainMenu.MenuItems.Add(uiMenus[0]);
                    }
                    else
                    {
                        MenuItem uiMenu = new MenuItem();
                        uiMenu.Text = "Menu";

                        foreach (MenuItem item in uiMenus)
                        {
                            uiMenu.MenuItems.Add(item);
                        }
                        mainMenu.MenuItems.Add(uiMenu);
                    }
                }
            }

        }

        /// <summary>
        /// This method will create the buttons for smart phone,
        /// registers the action on the buttons. This is a one time
        /// process
        /// </summary>
        /// <param name="panel"></param>
        public virtual void BuildActionButtons()
        {
            // Only runs before the first LaunchControl has finished, so the buttons are created
            // once. The panel is shown even when there are no items.
            if (!HasAlreadyBeenLoaded)
            {
                this.ButtonPanel.Visible = true;
                List<ActionItem> items = ActionItems;

                if (items != null && items.Count > 0)
                {
                    // Buttons are placed in a single row from x = 3, each 20 pixels high with its
                    // item's width, with a 5-pixel gap. Example: widths of 60 and 80 put the
                    // buttons at x = 3 and x = 68, and the next one would go at x = 153.
                    Point nextLocation = new Point(3, 0);

                    for (int i = 0; i < items.Count; i++)
                    {
                        ActionItem item = items[i];
                        Button button = new Button();
                        button.Location = nextLocation;
                        button.Size = new Size(item.Width, 20);
                        button.Text = item.Text;
                        button.Click += item.Handler;
                        button.Enabled = item.Enabled;

                        pnlButtonActions.Controls.Add(button);

                        nextLocation.X = nextLocation.X + button.Width + 5;
                    }
                }

                // The panel is stretched to the control's current width.
                pnlButtonActions.Width = this.Width;
            }
        }

        protected void EnableActionItem(string actionName, bool enabled)
        {
            // Off a smartphone the action lives in the form's menu tree. On a smartphone it is a
            // button, and every button whose text matches is changed.
            if (Globals.HardwarePlatform != HardwarePlatformId.SmartPhone)
            {
                foreach (MenuItem menu in ContainingForm.Menu.MenuItems)
                {
                    EnableMenuItem(menu, actionName, enabled);
                }
            }
            else
            {
                foreach (Control control in pnlButtonActions.Controls)
                {
                    if (control.Text == actionName)
                    {
                        control.Enabled = enabled;
                    }
                }
            }
        }

        /// <summary>
        /// Matches on display text. The node itself is checked first, then its direct children in
        /// order; a matching direct child ends this level, and submenus are searched recursively
        /// along the way.
        /// </summary>
        private void EnableMenuItem(MenuItem menu, string menuName, bool enabled)
        {
            if (menu.Text == menuName)
            {
                menu.Enabled = enabled;
                return;
            }

            for (int i = 0; i < menu.MenuItems.Count; i++)
            {
                MenuItem childMenu = menu.MenuItems[i];

                if (childMenu.Text == menuName)
                {
                    childMenu.Enabled = enabled;
                    return;
                }

                // A match found inside a submenu does not stop the loop, so later siblings are
                // still searched and can also be changed.
                if (childMenu.MenuItems.Count > 0)
                {
                    EnableMenuItem(childMenu, menuName, enabled);
                }
            }
        }
        /// <summary>
        /// Looks only at direct child controls, not at controls nested in panels, and compares by
        /// Name.
        /// </summary>
        protected bool ControlExists(string controlName)
        {
            bool exists = false;
            for (int i = 0; i < Controls.Count; i++)
            {
                Control control = Controls[i];

                if (control.Name == controlName)
                {
                    exists = true;
                    break;
                }
            }

            return exists;
        }

        /// <summary>
        /// Changes only the first direct child with the given Name. A name that is not found is
        /// ignored silently.
        /// </summary>
        protected void EnableControl(string controlName, bool enabled)
        {
            for (int i = 0; i < Controls.Count; i++)
            {
                Control control = this.Controls[i];

                if (control.Name == controlName)
                {
                    control.Enabled = enabled;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns null by default, which makes BuildActionMenu and BuildActionButtons do nothing.
        /// </summary>
        protected virtual List<ActionItem> ActionItems
        {
            get
            {
                return null;
            }
        }
        
        #endregion

        public Panel ButtonPanel
        {
            get
            {
                return this.pnlButtonActions;
            }
        }

        #region ReArrangeForInputPanel
        /// <summary>
        /// This sets the location and height of the special items like the action buttons
        /// that must be anchored to the bottom of the container. The containing
        /// form calls this method when it is newly created and whenever the
        /// container is resized by showing/hiding the input panel.
        /// Must be overriden if the additional controls are implemented.
        /// </summary>
        /// <param name="newSizeOfContainer"></param>
        public virtual void ReArrangeForInputPanel(Size newSizeOfContainer)
        {
            // The width may be raised to MinimumSize below, but the height always stays the
            // container's height.
            int controlHeight = newSizeOfContainer.Height;
            int controlWidth = newSizeOfContainer.Width;
 
            if (pnlButtonActions.Visible)
            {
                // The 7 is buffer.
                int pnlButtonPos = controlHeight - pnlButtonActions.Height - 7;

                // If it has to be anchored to a particular set of controls,
                // then DONT SEARCH any further. A special control  in the group
                // should have checked these controls. Otherwise, it means that
                // all actions items should be anchored to the bottom of the container (basecontrol).

                if (!IsAnchoredToActions)
                {
                    // Start from the minimum Y position
                    // see if this crosses any other controls
                    foreach (Control control in this.Controls)
                    {
                        // Each visible control other than the panel whose bottom lies below the
                        // current position pushes the panel to 5 pixels under that control, so the
                        // position only ever moves down. Example: a control whose bottom is 240
                        // moves the panel from 231 to 245.
                        if (pnlButtonPos < control.Bottom && control.Visible && control.Name != this.pnlButtonActions.Name)
                        {
                            // Set the location to just below the overlapping control.
                            pnlButtonPos = control.Bottom + 5;
                        }
                    }
                }


                // Now check with the minimum size. Need it to scroll.
                if (this.MinimumSize != Size.Empty)
                {
                    // Raising the panel's position to MinimumSize can place it beyond the
                    // control's height. AutoScroll, set in InitializeComponent, then lets it be
                    // scrolled into view.
                    if (pnlButtonPos < this.MinimumSize.Height)
                    {
                        pnlButtonPos = this.MinimumSize.Height;
                    }

                    if (controlWidth < this.MinimumSize.Width)
                    {
                        controlWidth = this.MinimumSize.Width;
                    }
                }

                Point newLocation = new Point(pnlButtonActions.Location.X, pnlButtonPos);
                pnlButtonActions.Location = newLocation;
            }

            // Now set the size and location
            Size newSize = new Size(controlWidth, controlHeight);
            // The panel is only moved when it is visible, but the control is always resized and
            // redrawn.
            this.Size = newSize;
            this.Refresh();
        }
        #endregion


        #region Class Properties
        /// <summary>
        /// This is a plain stored value that is read by LoadControls and ReArrangeForInputPanel and
        /// is empty until something sets it.
        /// </summary>
        protected Size MinimumSize
        {
            get
            {
                return _minSize;
            }
            set
            {
                _minSize = value;
            }
        }
        
        /// <summary>
        /// When true, ReArrangeForInputPanel skips the overlap search and keeps the panel at the
        /// bottom, limited only by the minimum size.
        /// </summary>
        public bool IsAnchoredToActions
        {
            get
            {
                return _isAnchoredToActions;
            }
            set
            {
                _isAnchoredToActions = value;
            }
        }
        /// <summary>
        /// Static and shared by all instances. It is set once by the first constructor and read by
        /// LoadControls.
        /// </summary>
        protected static Size FontDimensions
        {
            get
            {
                return _fontDimensions;
            }
            set
            {
                _fontDimensions = value;
            }
        }
        private static Size _fontDimensions = Size.Empty;

        public int VisibleColumns
        {
            get
            {
                return _visibleColumns;
            }
            set
            {
                _visibleColumns = value;
            }
        }
        
        public int VisibleRows
        {
            get
            {
                return _visibleRows;
            }
            set
            {
                _visibleRows = value;
            }
        }
        #endregion

        #region Auto Scroll
        private Panel AutoScrollPanel { get; set; }

        /// <summary>
        /// This needs ContainingForm to be set. KeyPreview lets the form see key presses before its
        /// focused child does, and each call adds another KeyDown subscription.
        /// </summary>
        protected void RegisterForAutoScroll(Panel pnlControls)
        {
            this.AutoScrollPanel = pnlControls;

            this.ContainingForm.KeyPreview = true;
            this.ContainingForm.KeyDown += new KeyEventHandler(BaseUserControl_KeyDown);
        }

        /// <summary>
        /// Only acts when a panel is registered. Removing a new delegate works because delegates
        /// compare equal by target and method, and turning KeyPreview off affects the whole form.
        /// </summary>
        public void UnregisterForAutoScroll()
        {
            if (this.AutoScrollPanel != null)
            {
                this.ContainingForm.KeyPreview = false;
                this.ContainingForm.KeyDown -= new KeyEventHandler(BaseUserControl_KeyDown);
                this.AutoScrollPanel = null;
            }

        }

        private void BaseUserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Scrolling only happens while a panel is registered.
            if (this.AutoScrollPanel != null)
            {
                HandleAutoScroll(e.KeyCode, this.AutoScrollPanel);
            }

            // Only the arrow keys are marked handled, for as long as this handler is attached.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                e.Handled = true;
            }
        }

        protected void HandleAutoScroll(Keys keyCode, Panel pnlControls)
        {

            int horizontalScrollBarPos;
            int verticalScrollBarPos;
            int scrollChange;

            // normalize
            Point currScroll = pnlControls.AutoScrollPosition;
            // AutoScrollPosition reads back as negative offsets but is set with positive ones, so
            // the values are negated first. Example: a reading of Y = -32 and the Down key set Y
            // to 48.
            horizontalScrollBarPos = -currScroll.X;
            verticalScrollBarPos = -(pnlControls.AutoScrollPosition.Y);
            scrollChange = 16;

            // Each arrow key moves one axis by 16 pixels, and any other key leaves the position
            // unchanged.
            if (keyCode == Keys.Up)
            {
                pnlControls.AutoScrollPosition = new Point(horizontalScrollBarPos, verticalScrollBarPos - scrollChange);
            }

            if (keyCode == Keys.Down)
            {
                pnlControls.AutoScrollPosition = new Point(horizontalScrollBarPos, verticalScrollBarPos + scrollChange);
            }

            if (keyCode == Keys.Left)
            {
                pnlControls.AutoScrollPosition = new Point(horizontalScrollBarPos - scrollChange, verticalScrollBarPos);
            }

            if (keyCode == Keys.Right)
            {
                pnlControls.AutoScrollPosition = new Point(horizontalScrollBarPos + scrollChange, verticalScrollBarPos);
            }

        }
        #endregion

        #region Dispose Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The designer's components are only disposed on an explicit Dispose, not when
                // called from a finalizer.
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The controller is disposed and cleared whether or not disposing is true. Reading
            // Controller goes through the getter, which may call InitController first.
            if (this.Controller != null)
            {
                this.Controller.Dispose();
                this.Controller = null;
            }

            base.Dispose(disposing);

        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private System.Windows.Forms.Panel pnlButtonActions;
        private System.Windows.Forms.Label lblSample;

        /// <summary>
        /// The panel is anchored to the bottom-left corner so that it follows the bottom edge when
        /// the control is resized. The label is never shown and is only there to supply the font
        /// measured by the constructor. AutoScroll lets content placed beyond the control's size be
        /// scrolled into view.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtonActions = new System.Windows.Forms.Panel();
            this.lblSample = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pnlButtonActions
            // 
            this.pnlButtonActions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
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
