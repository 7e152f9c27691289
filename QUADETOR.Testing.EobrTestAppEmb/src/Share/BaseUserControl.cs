/*
 * Provides the base for screens that a BaseForm hosts: it sizes the screen to its form or to the
 * device screen, builds its action menu or action buttons, and shows message boxes. LaunchControl
 * sizes the control, stores the form and calls the overridable LoadControls. LoadControls turns
 * VisibleColumns and VisibleRows into a MinimumSize using character measurements shared by every
 * instance. Subclasses list their actions through ActionItems. BuildActionMenu turns them into
 * menu entries and BuildActionButtons turns them into buttons. EnableActionItem later finds them
 * by caption, and ReArrangeForInputPanel moves the button panel and resizes the control, holding
 * to MinimumSize.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace QUADETOR.Testing.EobrTestAppEmb.Share
{
	public class BaseUserControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Becomes true only at the end of LaunchControl. BuildActionButtons does nothing once it
		/// is true, so buttons have to be built before the first launch.
		/// </summary>
		private bool _hasAlreadyBeenLoaded = false;
		private BaseForm _containingForm = null;
        private Size _minSize = Size.Empty;
        /// <summary>
        /// -1 means unset; LoadControls derives a minimum size only when both this and the row
        /// count are above zero.
        /// </summary>
        private int _visibleColumns = -1;
        private int _visibleRows = -1;
        /// <summary>
        /// Static, so the first instance constructed measures the font and every later instance
        /// reuses that measurement.
        /// </summary>
        private static Size _fontDimensions = Size.Empty;
        private bool _isAnchoredToActions = false;
        private Label lblSample;
        private Panel pnlButtonActions;

		public BaseUserControl()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();

            // calculate the font demensions

            if (FontDimensions == Size.Empty)
            {
                // The hidden designer label serves only as the source of the font that gets
                // measured.
                Font font = lblSample.Font;
                Graphics g = this.CreateGraphics();
                // The size of one "X" is rounded to whole pixels; for example, a measurement of
                // 7.6 x 13.4 gives FontDimensions of 8 x 13.
                SizeF stringSizeJustLikeAllOtherStrings = g.MeasureString("X", font);
                int WidthOfOneCharacter = (int)(Math.Round(stringSizeJustLikeAllOtherStrings.Width));
                int HeightOfOneCharacter = (int)(Math.Round(stringSizeJustLikeAllOtherStrings.Height));
                FontDimensions = new Size(WidthOfOneCharacter, HeightOfOneCharacter);
            }
		}

        #region Override

        protected bool HasAlreadyBeenLoaded
        {
            get { return _hasAlreadyBeenLoaded; }
        }

        /// <summary>
        /// Returns null until LaunchControl has stored a form.
        /// </summary>
        protected BaseForm ContainingForm
        {
            get 
            {
                BaseForm ret = null;
                if (_containingForm != null)
                {
                    ret = _containingForm;
                }

                return ret;
            }
        }

        public virtual void LoadControls()
        {
            // Runs only while MinimumSize is still empty, so a minimum set earlier, or by an
            // earlier call, is kept. For example, 40 columns x 8 px and 10 rows x 13 px give 320 x
            // 130.
            if (VisibleColumns > 0 && VisibleRows > 0 && MinimumSize == Size.Empty)
            {
                // set the minimum size == the columns * character width and rows * character height
                int minWidth = VisibleColumns * FontDimensions.Width;
                int minHeight = VisibleRows * FontDimensions.Height;

                Size theSizeThatIWant = new Size(minWidth, minHeight);

                this.MinimumSize = theSizeThatIWant;
            }
        }

		public void LaunchControl(BaseForm form)
		{
			// Force the control to look like the form we are in....
			this.BackColor = SystemColors.Control;
            ButtonPanel.BackColor = SystemColors.Control;


			// Setup the display
			this.Visible = true;

			int height;
			int width;
			// On Win32 the control fills the form, and the menu bar height is subtracted when the
			// form's menu has items; on other platforms it takes the primary screen's working area
			// minus the menu height, undocked.
			if (Globals.HardwarePlatform == HardwarePlatformId.Win32)
			{
                this.Dock = DockStyle.Fill;
                height = form.ClientSize.Height;
                if (form.Menu.MenuItems.Count > 0)
                {
                    height = height - (System.Windows.Forms.SystemInformation.MenuHeight);
                }
                width = form.ClientSize.Width;
			}
			else
			{
                this.Dock = DockStyle.None;
				height = Screen.PrimaryScreen.WorkingArea.Height - (System.Windows.Forms.SystemInformation.MenuHeight);
                width = Screen.PrimaryScreen.WorkingArea.Width;
			} 

			this.Size = new Size(width, height);

            // Stored before LoadControls so that overrides can already use ContainingForm,
            // FindControl and ShowNextControlOnForm.
            _containingForm = form;
			// Build the Controls
			LoadControls();

			_hasAlreadyBeenLoaded = true;

            // Scrolls back to the top-left once the controls are built.
            this.AutoScrollPosition = new Point(0, 0);


		}

        /// <summary>
        /// Does nothing when no form has been stored yet.
        /// </summary>
        protected void ShowNextControlOnForm(BaseUserControl control, string name)
        {
            BaseForm thisForm = ContainingForm;
            if (thisForm != null)
            {
                thisForm.ShowControl(control, name);
            }
        }

        /// <summary>
        /// Needs LaunchControl to have run first, because ContainingForm is null until then and the
        /// call would throw.
        /// </summary>
        protected virtual BaseUserControl FindControl(string ctlName)
        {
            return ContainingForm.FindControl(ctlName);
        }

        protected virtual void InitController()
        {

        }

        protected virtual void HandleException(Exception ex)
        {
            ShowError(ex.Message);
        }

        /// <summary>
        /// Overload resolution picks this one when the argument's static type is
        /// ApplicationException; both overloads show only the message text.
        /// </summary>
        protected virtual void HandleException(ApplicationException ex)
        {
            ShowError(ex.Message);
        }

        protected void ShowError(string msg)
        {
            MessageBox.Show(msg, Globals.ApplicationDisplayName + " - Error Occurred", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        protected void ShowMessage(string msg)
        {
            MessageBox.Show(msg, Globals.ApplicationDisplayName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        protected void ShowMessage(string msg, string caption)
        {
            MessageBox.Show(msg, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        protected bool ShowConfirmationMessage(string msg)
        {
            bool ret = false;
            DialogResult result = MessageBox.Show(msg, Globals.ApplicationDisplayName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            // True only when the user answers Yes.
            ret = (result == DialogResult.Yes);
            return ret;
        }

        /// <summary>
        /// The default of null means the screen has no actions, so the builders only hide the
        /// button panel.
        /// </summary>
        protected virtual List<ActionItem> ActionItems
        {
            get
            {
                return null;
            }
        }

        public virtual void BuildActionMenu(System.Windows.Forms.Menu mainMenu)
        {
            this.ButtonPanel.Visible = false;
            List<ActionItem> actionItems = ActionItems;
            if (actionItems != null && actionItems.Count > 0)
            {
                bool movedExitMenu = false;
                MenuItem menuExit = null;
                // A top-level item captioned "Menu" at index 0 or 1 is kept aside so that it can
                // be put back as the last entry.
                if (mainMenu.MenuItems.Count > 0)
                {
                    if (mainMenu.MenuItems[0].Text == "Menu")
                    {
                        movedExitMenu = true;
                        menuExit = mainMenu.MenuItems[0];
                    }
                    else if (mainMenu.MenuItems.Count > 1 && mainMenu.MenuItems[1].Text == "Menu")
                    {
                        movedExitMenu = true;
                        menuExit = mainMenu.MenuItems[1];
                    }
                }

                List<MenuItem> menuItems = new List<MenuItem>();

                List<MenuItem> menusWithSubMenus = new List<MenuItem>();

                for (int i = 0; i < actionItems.Count; i++)
                {
                    ActionItem item = actionItems[i];
                    MenuItem menu = new MenuItem();
                    menu.Text = item.Text;
                    menu.Click += item.Handler;
                    menu.Enabled = item.Enabled;

                    menuItems.Add(menu);

                }


                // Holds one entry per action item, so it is non-empty whenever this point is
                // reached.
                if (menuItems.Count > 0)
                {
                    if (movedExitMenu)
                    {
                        // Removes every existing top-level item. For example, three actions with a
                        // "Menu" item give [Actions (3 subitems), Menu], and one action gives
                        // [action, Menu].
                        mainMenu.MenuItems.Clear();
                        if (menuItems.Count == 1)
                        {
                            mainMenu.MenuItems.Add(menuItems[0]);
                        }
                        else
                        {
                            MenuItem actionMenu = new MenuItem();
                            actionMenu.Text = "Actions";
                            foreach (MenuItem menu in menuItems)
                            {
                                actionMenu.MenuItems.Add(menu);
                            }
                            mainMenu.MenuItems.Add(actionMenu);
                        }


                        mainMenu.MenuItems.Add(menuExit);


                    }
                    else
					{
						// With no "Menu" item, the existing entries stay and the actions are
						// appended: one or two actions as top-level entries, three or more grouped
						// under "Actions".
						if(menuItems.Count == 1)
						{
							mainMenu.MenuItems.Add(menuItems[0]);
						}
						else if(menuItems.Count == 2 && menusWithSubMenus.Count == 0)
						{
							mainMenu.MenuItems.Add(menuItems[0]);
							mainMenu.MenuItems.Add(menuItems[1]);
						}
						else
						{
                            MenuItem actionMenu = new MenuItem();
                            actionMenu.Text = "Actions";
                            foreach (MenuItem menu in menuItems)
							{
                                actionMenu.MenuItems.Add(menu);
							}
                            mainMenu.MenuItems.Add(actionMenu);
						}
					}

                }
            }
        }

        public virtual void BuildActionButtons()
        {
            if (this.HasAlreadyBeenLoaded == false)
            {
                this.ButtonPanel.Visible = false;
                List<ActionItem> actionItems = ActionItems;
                if (actionItems != null && actionItems.Count > 0)
                {
                    // Buttons run left to right from x = 3, each item.Width wide, 20 high and 5 px
                    // apart. For example, widths 60 and 80 put the buttons at x = 3 and x = 68.
                    Point ctlLocation = new Point(3, 0);
                    for (int i = 0; i < actionItems.Count; i++)
                    {
                        ActionItem item = actionItems[i];
                        Button button = new Button();
                        button.Location = ctlLocation;
                        button.Size = new Size(item.Width, 20);
                        button.Text = item.Text;
                        button.Click += item.Handler;
                        button.Enabled = item.Enabled;

                        this.ButtonPanel.Controls.Add(button);
                        ctlLocation.X = ctlLocation.X + button.Width + 5;

                    }
                }
                // The panel is sized to the control's current width but stays hidden here.
                this.ButtonPanel.Width = this.Width;
            }
        }

        protected void EnableActionItem(string actionName, bool enabled)
        {
            // SmartPhone actions live in the form's menu and are searched recursively by caption;
            // on other platforms every button whose text matches is changed.
            if (Globals.HardwarePlatform == HardwarePlatformId.SmartPhone)
            {
                foreach (MenuItem menu in this.ContainingForm.Menu.MenuItems)
                {
                    EnableMenuItem(menu, actionName, enabled);
                }
            }
            else
            {
                foreach (Control button in ButtonPanel.Controls)
                {
                    if (button.Text == actionName)
                    {
                        button.Enabled = enabled;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the item itself, then its direct children, and stops at the first direct child
        /// that matches. A match found by recursing into a submenu does not stop the loop at this
        /// level.
        /// </summary>
        private void EnableMenuItem(MenuItem menu, string menuName, bool enabled)
        {
            if(menu.Text == menuName)
            {
                menu.Enabled = enabled;
                return;
            }

            for(int i = 0; i < menu.MenuItems.Count; i ++)
            {
                MenuItem m = menu.MenuItems[i];
                if (m.Text == menuName)
                {
                    m.Enabled = enabled;
                    return;
                }
                else if (m.MenuItems.Count > 0)
                {
                    EnableMenuItem(m, menuName, enabled);
                }
            }

        }



        /// <summary>
        /// Compares Name against direct children only; nested controls are not searched.
        /// </summary>
        protected bool ControlExists(string controlName)
        {
            bool ret = false;

            for(int i =0; i < this.Controls.Count; i++)
            {
                Control ctl = this.Controls[i];
                if (ctl.Name == controlName)
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        
        }

        /// <summary>
        /// Changes only the first direct child whose name matches.
        /// </summary>
        protected void EnableControl(string controlName, bool enabled)
        {
            for(int i =0; i < this.Controls.Count; i++)
            {
                Control ctl = this.Controls[i];
                if (ctl.Name == controlName)
                {
                    ctl.Enabled = enabled;
                    return;
                }
            }

        }

        protected Panel ButtonPanel
        {
            get
            {
                return pnlButtonActions;
            }
        }

        public virtual void ReArrangeForInputPanel(Size newSizeOfContainer)
        {
            int height = newSizeOfContainer.Height;
            int width = newSizeOfContainer.Width;

            
            if (Globals.HardwarePlatform != HardwarePlatformId.SmartPhone)
            {
                // The button panel's default top is the container bottom minus the panel height.
                // For example, a height of 180 and a panel of 25 give 155.
                int listingBottom = height - this.pnlButtonActions.Height;

                // Unless the control is anchored to its actions, the panel is pushed 5 px below
                // the lowest visible child. A textbox ending at 170 moves the panel to 175, and
                // the hidden sample label is ignored.
                if (!IsAnchoredToActions)
                {
                    foreach (Control ctl in this.Controls)
                    {
                        if (listingBottom < ctl.Bottom && ctl.Visible && ctl.Name != pnlButtonActions.Name)
                        {
                            listingBottom = ctl.Bottom + 5;
                        }
                    }
                }

                // Only the panel position and the width are clamped here; the height passed in is
                // applied unchanged.
                if (MinimumSize != Size.Empty)
                {
                    if (listingBottom < MinimumSize.Height)
                    {
                        listingBottom = MinimumSize.Height;
                    }
                    if (width < MinimumSize.Width)
                    {
                        width = MinimumSize.Width;
                    }
                }

                Point newButtonsLocation = new Point(pnlButtonActions.Location.X, listingBottom);
                this.pnlButtonActions.Location = newButtonsLocation;
            }
            else
            {
                // Without a button panel, only the overall size is held at MinimumSize or above.
                if (MinimumSize != Size.Empty)
                {
                    if (height < MinimumSize.Height)
                    {
                        height = MinimumSize.Height;
                    }
                    if (width < MinimumSize.Width)
                    {
                        width = MinimumSize.Width;
                    }

                }
            }

            Size newSize = new Size(width, height);
            this.Size = newSize;
            // Forces a repaint so that the moved panel and new size show at once.
            this.Refresh();
        }

        /// <summary>
        /// Size.Empty means no minimum, for both LoadControls and ReArrangeForInputPanel.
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
        /// When true, ReArrangeForInputPanel keeps the button panel at the container bottom
        /// whatever the child controls' positions.
        /// </summary>
        public bool IsAnchoredToActions
        {
            get { return _isAnchoredToActions; }
            set { _isAnchoredToActions = value; }
        }


        /// <summary>
        /// Specify the width and height of one character when using the Font in this control.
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

        public int VisibleColumns
        {
            get { return _visibleColumns; }
            set { _visibleColumns = value; }
        }

        public int VisibleRows
        {
            get { return _visibleRows; }
            set { _visibleRows = value; }
        }

        public virtual void HandleReturnCode(int rc)
        {
            // The integer is read as an EobrReturnCode, and its ToString gives the member name, or
            // the plain number when no member matches.
            QUADETOR.EOBR.EobrReturnCode code = (QUADETOR.EOBR.EobrReturnCode)rc;
            if (code != QUADETOR.EOBR.EobrReturnCode.S_SUCCESS)
            {
                // Any non-success code produces a message with the current time, the numeric code
                // and the enum text; success shows nothing.
                string msg = DateTime.Now.ToLongTimeString() + " Return Code: " + rc.ToString() + " - " + code.ToString();

                System.Windows.Forms.MessageBox.Show(msg);


            }


        }

        #endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is released during explicit disposal, while the base
			// class is always disposed.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblSample = new System.Windows.Forms.Label();
            this.pnlButtonActions = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // lblSample
            // 
            this.lblSample.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSample.Location = new System.Drawing.Point(0, 102);
            this.lblSample.Name = "lblSample";
            this.lblSample.Size = new System.Drawing.Size(100, 20);
            this.lblSample.Text = "label1";
            this.lblSample.Visible = false;
            // 
            // pnlButtonActions
            // 
            this.pnlButtonActions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlButtonActions.BackColor = System.Drawing.SystemColors.Control;
            this.pnlButtonActions.Location = new System.Drawing.Point(0, 125);
            this.pnlButtonActions.Name = "pnlButtonActions";
            this.pnlButtonActions.Size = new System.Drawing.Size(150, 25);
            this.pnlButtonActions.Visible = false;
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
