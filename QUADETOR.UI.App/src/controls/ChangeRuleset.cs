/*
 * Lets the user pick a new ruleset for the whole log and then returns to the RodsEntry control.
 * LoadControls fills the drop-down from the current user's AvailableRulesets, pairing a display
 * label with each enum value and preselecting the user's current ruleset. OK reads the selected
 * pair and passes its enum value to the EmployeeLogController's ChangeRulesetOfEntireLog before
 * returning, while Cancel returns without a change. Return reuses a control found under the name
 * "ucRodsEntry" or creates a new one, then hands it to ShowNextControlOnForm.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.App.Share;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.App.controls
{
    public partial class ChangeRuleset : QUADETOR.UI.App.Share.BaseUserControl
    {
        #region Constructors

        public ChangeRuleset()
        {
            InitializeComponent();
        }
             
        #endregion

        #region Properties

        /// <summary>
        /// Casts the base Controller to the EmployeeLogController assigned in InitController; the
        /// cast throws if Controller holds another type.
        /// </summary>
        protected QUADETOR.UI.Controller.EmployeeLogController MyController
        {
            get
            {
                return (QUADETOR.UI.Controller.EmployeeLogController)Controller;
            }
        }

        #endregion

        #region Methods

        protected override void InitController()
        {
            base.InitController();
            Controller = new QUADETOR.UI.Controller.EmployeeLogController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();
            try
            {
                // Clearing first keeps repeated loads from stacking duplicate entries.
                cboRuleset.Items.Clear();
                // Each item is a KeyValuePair, so the list shows its Key label, while the enum
                // value stays in Value for btnOK_Click.
                cboRuleset.DisplayMember = "Key";

                // i is the index the next added item will take, and it is used only to select the
                // entry that matches the user's current ruleset.
                int i = 0;
                foreach (RuleSetTypeEnum r in MyController.CurrentUser.AvailableRulesets)
                {
                    string key = null;
                    switch (r)
                    {
                        case RuleSetTypeEnum.US60Hour:
                            key = "US 60 Hour";
                            break;
                        case RuleSetTypeEnum.US70Hour:
                            key = "US 70 Hour";
                            break;
                        case RuleSetTypeEnum.Canadian_Cycle1:
                            key = "Cycle 1";
                            break;
                        case RuleSetTypeEnum.Canadian_Cycle2:
                            key = "Cycle 2";
                            break;
                        case RuleSetTypeEnum.Florida_7Day:
                            key = "Florida 7 Day";
                            break;
                        case RuleSetTypeEnum.Florida_8Day:
                            key = "Florida 8 Day";
                            break;
                        // Null keeps a null key, so it is left out of the list.
                        case RuleSetTypeEnum.Null:
                            break;
                        // Any value not listed above is shown by its enum name.
                        default:
                            key = r.ToString();
                            break;
                    }

                    // Skipping null or empty keys keeps Null entries out of both the list and the
                    // index count.
                    if (!string.IsNullOrEmpty(key))
                    {
                        KeyValuePair<string, RuleSetTypeEnum> item = new KeyValuePair<string, RuleSetTypeEnum>(key, r);
                        cboRuleset.Items.Add(item);
                        // With available [US60Hour, Null, US70Hour] and current US70Hour, US60Hour
                        // is added at 0 and i becomes 1, Null is skipped, and US70Hour is added at
                        // 1 and selected with SelectedIndex 1. If no entry matches, nothing is
                        // selected.
                        if (MyController.CurrentUser.RulesetTypeEnum == r)
                        {
                            cboRuleset.SelectedIndex = i;
                        }
                        else
                        {
                            i++;
                        }
                    }
                }

                cboRuleset.Focus();
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Bold fonts are built only on the first load; both labels take the name and size of
            // lblTitle's current font.
            if (!HasAlreadyBeenLoaded)
            {
                #region Set Fonts

                System.Drawing.Font meFont = lblTitle.Font;

                lblTitle.Font = new System.Drawing.Font(meFont.Name, meFont.Size, System.Drawing.FontStyle.Bold);
                label1.Font = new System.Drawing.Font(meFont.Name, meFont.Size, System.Drawing.FontStyle.Bold);

                #endregion
            }
        }

        #region MenuStrip Support

        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> list = new List<ActionItem>();

                ActionItem actionOK = new ActionItem();
                actionOK.Text = "OK";
                actionOK.Handler = new EventHandler(btnOK_Click);
                list.Add(actionOK);

                ActionItem actionCancel = new ActionItem();
                actionCancel.Text = "Cancel";
                actionCancel.Handler = new EventHandler(btnClose_Click);
                list.Add(actionCancel);

                return list;
            }
        }

        #endregion

        #region Private Support

        private void Return()
        {
            using (CursorManager cursor = CursorManager.ShowWaitCursor())
            {
                const string ctrlName = "ucRodsEntry";
                // When FindControl returns a control, it is reused instead of a new RodsEntry
                // being created.
                BaseUserControl dc = FindControl(ctrlName);
                if (dc == null)
                {
                    dc = new RodsEntry();
                }
                ShowNextControlOnForm(dc, ctrlName);
            }
        }

        #endregion

        #region UI Events

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager cursor = CursorManager.ShowWaitCursor())
                {
                    // If nothing is selected, unboxing the null SelectedItem throws,
                    // HandleException receives the exception, and Return is not reached.
                    KeyValuePair<string, RuleSetTypeEnum> item = (KeyValuePair<string, RuleSetTypeEnum>)cboRuleset.SelectedItem;
                    RuleSetTypeEnum newRulesetType = item.Value;
                    MyController.ChangeRulesetOfEntireLog(newRulesetType);
                }
                // Return runs after the using block has ended, so this wait cursor is released
                // before the next control is shown; it is skipped if the ruleset change throws.
                Return();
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

        /// <summary>
        /// Cancel goes back without changing the log's ruleset.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Return();
        }

        #endregion

        #endregion
    }
}
