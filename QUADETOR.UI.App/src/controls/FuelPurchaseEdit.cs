/*
 * Edits the controller's working fuel purchase in a scrolling panel. On each launch LoadControls
 * refills both drop-down lists and copies the working purchase into the fields. OK checks the
 * amount, state and optional cost, then passes the values to the controller in three steps: start
 * the purchase, add the fuel type and date, then add the receipt. It then discards the working
 * purchase and returns to the fuel purchase list. Cancel only discards the working purchase and
 * returns. Errors in either path go to HandleException and leave the screen open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;

namespace QUADETOR.UI.App.controls
{
    /// <summary>
    /// Records a new fuel purchase or edits the one picked on the list (the controller's working
    /// purchase). OK saves it, Cancel drops it; both return to the fuel purchase list.
    /// </summary>
    public class FuelPurchaseEdit : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private Panel pnlControls;
        private Label label1;
        private TextBox txtAmount;
        private Label label2;
        private ComboBox cboUnit;
        private Label label3;
        private ComboBox cboFuelType;
        private Label label4;
        private DateTimePicker dtePurchase;
        private Label label5;
        private TextBox txtState;
        private Label label6;
        private TextBox txtTractor;
        private Label label7;
        private TextBox txtCost;
        private Label label8;
        private TextBox txtVendor;
        private Label label9;
        private TextBox txtInvoice;

        public FuelPurchaseEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast holds because InitController assigns a FuelPurchaseController.
        /// </summary>
        private FuelPurchaseController MyController
        {
            get { return (FuelPurchaseController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            Controller = new FuelPurchaseController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            try
            {
                // The lists are cleared first so repeated launches do not duplicate entries.
                // Adding Gallons before Liters makes their indices 0 and 1, which the unit
                // selection below relies on.
                cboUnit.Items.Clear();
                // Each entry shows the Name property of its CamelCaseDisplayItem wrapper, while
                // Value holds the enum used when saving.
                cboUnit.DisplayMember = "Name";
                cboUnit.Items.Add(new CamelCaseDisplayItem<FuelUnitEnum>(FuelUnitEnum.Gallons));
                cboUnit.Items.Add(new CamelCaseDisplayItem<FuelUnitEnum>(FuelUnitEnum.Liters));

                cboFuelType.Items.Clear();
                cboFuelType.DisplayMember = "Name";
                // The fuel type is selected by searching on value, so this order sets only the
                // display order and the default at index 0, Receipted.
                cboFuelType.Items.Add(new CamelCaseDisplayItem<FuelClassificationEnum>(FuelClassificationEnum.Receipted));
                cboFuelType.Items.Add(new CamelCaseDisplayItem<FuelClassificationEnum>(FuelClassificationEnum.NonReceipted));
                cboFuelType.Items.Add(new CamelCaseDisplayItem<FuelClassificationEnum>(FuelClassificationEnum.TaxPaidBulk));
                cboFuelType.Items.Add(new CamelCaseDisplayItem<FuelClassificationEnum>(FuelClassificationEnum.TaxNotPaidBulk));
                cboFuelType.Items.Add(new CamelCaseDisplayItem<FuelClassificationEnum>(FuelClassificationEnum.Reefer));

                // A new purchase has no amount or date yet: the fields start empty, on gallons,
                // the first fuel type and the current time.
                FuelPurchase purchase = MyController.WorkingFuelPurchase;
                // A zero or negative amount shows an empty box. For example, 0 gives "" and 120.5
                // gives "120.5".
                txtAmount.Text = (purchase.FuelAmount > 0) ? purchase.FuelAmount.ToString() : null;
                // Any unit other than Liters selects index 0, Gallons.
                cboUnit.SelectedIndex = (purchase.FuelUnit == FuelUnitEnum.Liters) ? 1 : 0;
                cboFuelType.SelectedIndex = 0;
                // The loop has no break, so the last matching value wins. If nothing matches, the
                // index set to 0 just above stays.
                for (int i = 0; i < cboFuelType.Items.Count; i++)
                {
                    if (((CamelCaseDisplayItem<FuelClassificationEnum>)cboFuelType.Items[i]).Value == purchase.FuelClassification)
                    {
                        cboFuelType.SelectedIndex = i;
                    }
                }
                // DateTime.MinValue means the date is unset, and the controller's home terminal
                // clock is used in its place.
                dtePurchase.Value = (purchase.PurchaseDate != DateTime.MinValue) ? purchase.PurchaseDate : MyController.CurrentClockHomeTerminalTime;
                txtState.Text = purchase.StateCode;
                txtTractor.Text = purchase.TractorNumber;
                // A zero cost also shows an empty box, the same as the amount.
                txtCost.Text = (purchase.FuelCost > 0) ? purchase.FuelCost.ToString() : null;
                txtVendor.Text = purchase.VendorName;
                txtInvoice.Text = purchase.InvoiceNumber;
                // Scrolls the panel back to the top, so each launch starts at the amount field.
                pnlControls.AutoScrollPosition = new Point(0, 0);
                txtAmount.Focus();
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // The title font is made bold only on the first load.
            if (!HasAlreadyBeenLoaded)
            {
                Font f = lblTitle.Font;
                lblTitle.Font = new Font(f.Name, f.Size, FontStyle.Bold);
            }
        }

        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItemList = new List<ActionItem>();

                ActionItem okActionItem = new ActionItem();
                okActionItem.Text = "OK";
                okActionItem.Handler = new EventHandler(btnOK_Click);
                actionItemList.Add(okActionItem);

                ActionItem cancelActionItem = new ActionItem();
                cancelActionItem.Text = "Cancel";
                cancelActionItem.Handler = new EventHandler(btnCancel_Click);
                actionItemList.Add(cancelActionItem);

                return actionItemList;
            }
        }

        private void Return()
        {
            string controlName = "ucEditFuelPurchaseList";
            // Reuses the list control the form kept under this name, or creates one.
            BaseUserControl control = FindControl(controlName);
            if (control == null)
            {
                control = new EditFuelPurchaseList();
            }
            ShowNextControlOnForm(control, controlName);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                decimal amount;
                decimal cost = 0;
                // The state is trimmed and upper-cased, so " tx" becomes "TX". The box's MaxLength
                // limits it to two characters.
                string state = txtState.Text.Trim().ToUpper();
                // TryParse fails on empty or non-numeric text, and the check also rejects "0" and
                // "-5".
                if (!decimal.TryParse(txtAmount.Text, out amount) || amount <= 0)
                {
                    ShowError("Fuel amount must be a number greater than zero.");
                    txtAmount.Focus();
                    return;
                }
                if (state.Length == 0)
                {
                    ShowError("State must be entered.");
                    txtState.Focus();
                    return;
                }
                // Cost is optional: a blank box leaves cost at 0. Any entry must parse and not be
                // negative, so "0" passes and "-1" fails.
                if (txtCost.Text.Trim().Length > 0 && (!decimal.TryParse(txtCost.Text, out cost) || cost < 0))
                {
                    ShowError("Cost must be a number.");
                    txtCost.Focus();
                    return;
                }

                // Reads the enum values from the selected wrappers, using the indices LoadControls
                // set on both lists.
                FuelUnitEnum unit = ((CamelCaseDisplayItem<FuelUnitEnum>)cboUnit.SelectedItem).Value;
                FuelClassificationEnum fuelType = ((CamelCaseDisplayItem<FuelClassificationEnum>)cboFuelType.SelectedItem).Value;

                using (CursorManager.ShowWaitCursor())
                {
                    // These controller calls run only after every check has passed. If any of them
                    // throws, CancelFuelPurchase and Return are skipped and the screen stays open
                    // with the entries.
                    MyController.StartFuelPurchase(amount, unit, state, txtTractor.Text.Trim());
                    MyController.AddFuelTypeToPurchase(fuelType, dtePurchase.Value);
                    // Saves the purchase; the working purchase is then dropped so the next entry
                    // starts empty.
                    MyController.AddFuelReceipt(cost, txtVendor.Text.Trim(), txtInvoice.Text.Trim());
                    MyController.CancelFuelPurchase();
                    Return();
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

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // Dropping the working purchase before leaving means nothing typed on this
                    // screen is saved.
                    MyController.CancelFuelPurchase();
                    Return();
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.pnlControls = new Panel();
            this.label1 = new Label();
            this.txtAmount = new TextBox();
            this.label2 = new Label();
            this.cboUnit = new ComboBox();
            this.label3 = new Label();
            this.cboFuelType = new ComboBox();
            this.label4 = new Label();
            this.dtePurchase = new DateTimePicker();
            this.label5 = new Label();
            this.txtState = new TextBox();
            this.label6 = new Label();
            this.txtTractor = new TextBox();
            this.label7 = new Label();
            this.txtCost = new TextBox();
            this.label8 = new Label();
            this.txtVendor = new TextBox();
            this.label9 = new Label();
            this.txtInvoice = new TextBox();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(30, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(189, 20);
            this.lblTitle.Text = "Fuel Purchase";
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.pnlControls.AutoScroll = true;
            this.pnlControls.Controls.Add(this.txtInvoice);
            this.pnlControls.Controls.Add(this.label9);
            this.pnlControls.Controls.Add(this.txtVendor);
            this.pnlControls.Controls.Add(this.label8);
            this.pnlControls.Controls.Add(this.txtCost);
            this.pnlControls.Controls.Add(this.label7);
            this.pnlControls.Controls.Add(this.txtTractor);
            this.pnlControls.Controls.Add(this.label6);
            this.pnlControls.Controls.Add(this.txtState);
            this.pnlControls.Controls.Add(this.label5);
            this.pnlControls.Controls.Add(this.dtePurchase);
            this.pnlControls.Controls.Add(this.label4);
            this.pnlControls.Controls.Add(this.cboFuelType);
            this.pnlControls.Controls.Add(this.label3);
            this.pnlControls.Controls.Add(this.cboUnit);
            this.pnlControls.Controls.Add(this.label2);
            this.pnlControls.Controls.Add(this.txtAmount);
            this.pnlControls.Controls.Add(this.label1);
            this.pnlControls.Location = new Point(0, 23);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new Size(219, 155);
            // 
            // label1
            // 
            this.label1.Location = new Point(4, 3);
            this.label1.Name = "label1";
            this.label1.Size = new Size(80, 20);
            this.label1.Text = "Amount";
            // 
            // txtAmount
            // 
            this.txtAmount.Location = new Point(88, 0);
            this.txtAmount.Name = "txtAmount";
            this.txtAmount.Size = new Size(110, 24);
            this.txtAmount.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new Point(4, 30);
            this.label2.Name = "label2";
            this.label2.Size = new Size(80, 20);
            this.label2.Text = "Units";
            // 
            // cboUnit
            // 
            this.cboUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboUnit.Location = new Point(88, 27);
            this.cboUnit.Name = "cboUnit";
            this.cboUnit.Size = new Size(110, 22);
            this.cboUnit.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Location = new Point(4, 57);
            this.label3.Name = "label3";
            this.label3.Size = new Size(80, 20);
            this.label3.Text = "Fuel Type";
            // 
            // cboFuelType
            // 
            this.cboFuelType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboFuelType.Location = new Point(88, 54);
            this.cboFuelType.Name = "cboFuelType";
            this.cboFuelType.Size = new Size(110, 22);
            this.cboFuelType.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.Location = new Point(4, 84);
            this.label4.Name = "label4";
            this.label4.Size = new Size(80, 20);
            this.label4.Text = "Date";
            // 
            // dtePurchase
            // 
            this.dtePurchase.CustomFormat = "MM/dd/yy hh:mm tt";
            this.dtePurchase.Format = DateTimePickerFormat.Custom;
            this.dtePurchase.Location = new Point(88, 81);
            this.dtePurchase.Name = "dtePurchase";
            this.dtePurchase.Size = new Size(110, 24);
            this.dtePurchase.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.Location = new Point(4, 111);
            this.label5.Name = "label5";
            this.label5.Size = new Size(80, 20);
            this.label5.Text = "State";
            // 
            // txtState
            // 
            this.txtState.Location = new Point(88, 108);
            this.txtState.MaxLength = 2;
            this.txtState.Name = "txtState";
            this.txtState.Size = new Size(40, 24);
            this.txtState.TabIndex = 5;
            // 
            // label6
            // 
            this.label6.Location = new Point(4, 138);
            this.label6.Name = "label6";
            this.label6.Size = new Size(80, 20);
            this.label6.Text = "Tractor";
            // 
            // txtTractor
            // 
            this.txtTractor.Location = new Point(88, 135);
            this.txtTractor.Name = "txtTractor";
            this.txtTractor.Size = new Size(110, 24);
            this.txtTractor.TabIndex = 6;
            // 
            // label7
            // 
            this.label7.Location = new Point(4, 165);
            this.label7.Name = "label7";
            this.label7.Size = new Size(80, 20);
            this.label7.Text = "Cost";
            // 
            // txtCost
            // 
            this.txtCost.Location = new Point(88, 162);
            this.txtCost.Name = "txtCost";
            this.txtCost.Size = new Size(110, 24);
            this.txtCost.TabIndex = 7;
            // 
            // label8
            // 
            this.label8.Location = new Point(4, 192);
            this.label8.Name = "label8";
            this.label8.Size = new Size(80, 20);
            this.label8.Text = "Vendor";
            // 
            // txtVendor
            // 
            this.txtVendor.Location = new Point(88, 189);
            this.txtVendor.Name = "txtVendor";
            this.txtVendor.Size = new Size(110, 24);
            this.txtVendor.TabIndex = 8;
            // 
            // label9
            // 
            this.label9.Location = new Point(4, 219);
            this.label9.Name = "label9";
            this.label9.Size = new Size(80, 20);
            this.label9.Text = "Invoice";
            // 
            // txtInvoice
            // 
            this.txtInvoice.Location = new Point(88, 216);
            this.txtInvoice.Name = "txtInvoice";
            this.txtInvoice.Size = new Size(110, 24);
            this.txtInvoice.TabIndex = 9;
            // 
            // FuelPurchaseEdit
            // 
            this.AutoScaleDimensions = new SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.lblTitle);
            this.IsAnchoredToActions = true;
            this.Name = "FuelPurchaseEdit";
            this.Size = new Size(219, 180);
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
