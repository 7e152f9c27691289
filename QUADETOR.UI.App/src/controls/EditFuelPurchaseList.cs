/*
 * Lists the unsubmitted fuel purchases from the FuelPurchaseController, one row per purchase
 * showing date, time, state and a coded amount. LoadControls fetches the list, keeps it as an
 * array in _fuelPurchaseList and adds rows in that same order, so a row index maps straight to an
 * array element. Checking a row's box makes that purchase the controller's working purchase and
 * shows the edit control. "Add New" clears the working purchase before showing the same edit
 * control, and "Done" moves to the entry control. Both target controls are looked up by name and
 * reused, and are created only when the lookup returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;
using QUADETOR.Shared.ProxyData;
using System.Drawing;

namespace QUADETOR.UI.App.controls
{
    public class EditFuelPurchaseList : BaseUserControl
    {
        System.ComponentModel.IContainer components = null;

        private Label lblTitle;
        private Label label2;
        private Panel pnlControls;
        private ListView lstEvents;
        private ColumnHeader colTime;
        private ColumnHeader colState;
        private ColumnHeader colAmt;
        private ColumnHeader colDate;
        /// <summary>
        /// Holds the purchases in row order; lstEvents_ItemCheck indexes this array with the row
        /// index, so it must be refilled whenever the rows are rebuilt.
        /// </summary>
        FuelPurchaseList _fuelPurchaseList = new FuelPurchaseList();

        public EditFuelPurchaseList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast works only because InitController assigns a FuelPurchaseController; any other
        /// controller type would throw InvalidCastException here.
        /// </summary>
        private FuelPurchaseController MyController
        {
            get { return (FuelPurchaseController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            // Assigned after the base call, so it replaces whatever controller the base set up.
            Controller = new FuelPurchaseController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            try
            {
                // Cleared first so a repeated load rebuilds the rows rather than appending
                // duplicates.
                lstEvents.Items.Clear();

                List<FuelPurchase> fuelPurchaseList = MyController.UnsubmittedFuelPurchaseList();

                _fuelPurchaseList.FuelPurchases = fuelPurchaseList.ToArray();

                foreach (FuelPurchase fuelPurchase in _fuelPurchaseList.FuelPurchases)
                {
                    string date = fuelPurchase.PurchaseDate.ToShortDateString();
                    string time = fuelPurchase.PurchaseDate.ToShortTimeString();
                    string state = fuelPurchase.StateCode;
                    // The "#" custom format rounds to a whole number with no decimals, and a zero
                    // amount gives an empty string. For example, 52.6 receipted gallons becomes
                    // "53" + "R" + "G" = "53RG".
                    string amtClassification = fuelPurchase.FuelAmount.ToString("#");
                    // A classification or unit not matched below adds no letter, so the code just
                    // ends early.
                    switch (fuelPurchase.FuelClassification)
                    {
                        case FuelClassificationEnum.Reefer: amtClassification += "N"; break;
                        case FuelClassificationEnum.Receipted: amtClassification += "R"; break;
                        case FuelClassificationEnum.TaxPaidBulk: amtClassification += "F"; break;
                        case FuelClassificationEnum.TaxNotPaidBulk: amtClassification += "T"; break;
                        case FuelClassificationEnum.NonReceipted: amtClassification += "P"; break;
                    }

                    switch (fuelPurchase.FuelUnit)
                    {
                        case FuelUnitEnum.Gallons: amtClassification += "G"; break;
                        case FuelUnitEnum.Liters: amtClassification += "L"; break;
                    }
                    lstEvents.Items.Add(new ListViewItem(new string[] { date, time, state, amtClassification }));
                }

                // A width of -1 sizes each column to its longest item text, and -2 sizes it to its
                // header text. With no rows, -1 would have no text to measure, so the headers are
                // used instead.
                if (_fuelPurchaseList.FuelPurchases.Length > 0)
                {
                    colDate.Width = -1;
                    colTime.Width = -1;
                    colState.Width = -1;
                    colAmt.Width = -1;
                }
                else
                {
                    colDate.Width = -2;
                    colTime.Width = -2;
                    colState.Width = -2;
                    colAmt.Width = -2;
                }
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            {
                // Guarded so the panel is shrunk by the button panel height only on the first
                // load; without it, every reload would shrink the panel again.
                if (!this.HasAlreadyBeenLoaded)
                {
                    if (UI.Controller.Configuration.Globals.HardwarePlatform != HardwarePlatformId.PocketPC)
                    {
                        // This is to try to compensate forthe WM5 Toolbar that's on the bottom of the
                        // form.  The bottom of the form isn't visible.  But .NET seems to be aware of that.
                        Size size = new Size(pnlControls.Width, pnlControls.Height - ButtonPanel.Height);
                        pnlControls.Size = size;
                    }
                }

                // Make the entry/label bold font
                if (!this.HasAlreadyBeenLoaded)
                {
                    // Run only on the first load. The new fonts are built from lblTitle's current
                    // font, so the title and instruction label turn bold and the list stays
                    // regular at the same size.
                    Font f = this.lblTitle.Font;
                    this.lblTitle.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                    this.label2.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                    this.lstEvents.Font = new Font(f.Name, f.Size, FontStyle.Regular);
                }
                // Focus goes to the list on every load so the rows can be checked straight away.
                lstEvents.Focus();
            }
        }

        /// <summary>
        /// Builds a new list on each read: "Add New" goes to the edit control with no working
        /// purchase, and "Done", styled as Control, returns to the entry control.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItemList = new List<ActionItem>();

                ActionItem addNewActionItem = new ActionItem();
                addNewActionItem.Text = "Add New";
                addNewActionItem.Handler = new EventHandler(btnAddNew_Click);
                actionItemList.Add(addNewActionItem);

                ActionItem closeActionItem = new ActionItem();
                closeActionItem.Text = "Done";
                closeActionItem.Handler = new EventHandler(btnClose_Click);
                closeActionItem.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                actionItemList.Add(closeActionItem);

                return actionItemList;
            }
        }

        /// <summary>
        /// Reuses an existing "ucFuelPurchaseEdit" control when FindControl finds one; otherwise it
        /// creates a new FuelPurchaseEdit and shows it under that name.
        /// </summary>
        void GoToAddEditFuelPurchaseControl()
        {
            string controlName = "ucFuelPurchaseEdit";
            BaseUserControl ucFuelPurchaseEdit = FindControl(controlName);
            if (ucFuelPurchaseEdit == null)
            {
                ucFuelPurchaseEdit = new FuelPurchaseEdit();
            }

            ShowNextControlOnForm(ucFuelPurchaseEdit, controlName);
        }


        #region Events

        /// <summary>
        /// Fires whenever a box is about to toggle, whether it is being checked or unchecked.
        /// e.Index is valid for the array because rows were added in array order.
        /// </summary>
        private void lstEvents_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                // The wait cursor lasts only until the using block ends, including when an
                // exception leaves it.
                using (CursorManager.ShowWaitCursor())
                {
                    FuelPurchase fuelPurchase = _fuelPurchaseList.FuelPurchases[e.Index];
                    MyController.SetWorkingFuelPurchase(fuelPurchase);
                    GoToAddEditFuelPurchaseControl();
                }
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnAddNew_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // Clears any working purchase left over from an earlier row check before the
                    // shared edit control is shown.
                    MyController.SetWorkingFuelPurchase(null);
                    GoToAddEditFuelPurchaseControl();
                }
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // Returns to the control registered as "ucRodsEntry", creating a RodsEntry
                    // only if none is found.
                    string controlName = "ucRodsEntry";
                    BaseUserControl ucRodsEntry = FindControl(controlName);
                    if (ucRodsEntry == null)
                    {
                        ucRodsEntry = new RodsEntry();
                    }

                    ShowNextControlOnForm(ucRodsEntry, controlName);
                }
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region Component Designer generated code


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the fonts created in LoadControls are
            // not released by this method.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.lstEvents = new System.Windows.Forms.ListView();
            this.colDate = new System.Windows.Forms.ColumnHeader();
            this.colTime = new System.Windows.Forms.ColumnHeader();
            this.colState = new System.Windows.Forms.ColumnHeader();
            this.colAmt = new System.Windows.Forms.ColumnHeader();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(30, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(189, 20);
            this.lblTitle.Text = "Edit Fuel Purchases";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(4, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(212, 20);
            this.label2.Text = "Check the box to edit";
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
            this.pnlControls.Controls.Add(this.lstEvents);
            this.pnlControls.Location = new System.Drawing.Point(0, 43);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(219, 136);
            // 
            // lstEvents
            // 
            this.lstEvents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstEvents.CheckBoxes = true;
            this.lstEvents.Columns.Add(this.colDate);
            this.lstEvents.Columns.Add(this.colTime);
            this.lstEvents.Columns.Add(this.colState);
            this.lstEvents.Columns.Add(this.colAmt);
            this.lstEvents.Location = new System.Drawing.Point(3, 1);
            this.lstEvents.Name = "lstEvents";
            this.lstEvents.Size = new System.Drawing.Size(213, 121);
            this.lstEvents.TabIndex = 2;
            this.lstEvents.View = System.Windows.Forms.View.Details;
            this.lstEvents.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstEvents_ItemCheck);
            // 
            // colDate
            // 
            this.colDate.Text = "Date";
            this.colDate.Width = 50;
            // 
            // colTime
            // 
            this.colTime.Text = "Time";
            this.colTime.Width = 50;
            // 
            // colState
            // 
            this.colState.Text = "St";
            this.colState.Width = 35;
            // 
            // colAmt
            // 
            this.colAmt.Text = "Fuel";
            this.colAmt.Width = 50;
            // 
            // EditFuelPurchaseList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblTitle);
            this.IsAnchoredToActions = true;
            this.Name = "EditFuelPurchaseList";
            this.Size = new System.Drawing.Size(219, 180);
            this.VisibleColumns = 30;
            this.VisibleRows = 10;
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
