/*
 * Shows a per-day failure report. LoadControls fills a date drop-down with the employee logs that
 * the EmployeeLogController returns. Choosing a date makes ShowLog ask the same controller for
 * that log's failures and list them as start, stop, type and message rows. The controller is
 * created in InitController and reached through MyController, so it must be set before
 * LoadControls runs. A single Done action goes to the view found under "ucRodsEntry", or to a new
 * RodsEntry when none is found. Errors from loading, selecting or closing all go to
 * HandleException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using QUADETOR.UI.App.Share;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.App.controls
{
	public class RptDutyFailures : BaseUserControl
	{
		private IContainer components = null;
		private Label lblTitle;
		private Panel pnlControls;
		private ComboBox cboLogs;
		private Label label2;
		private ListView lstEvents;
		private System.Windows.Forms.ColumnHeader colStart;
		private System.Windows.Forms.ColumnHeader colStop;
		private System.Windows.Forms.ColumnHeader colType;
		private System.Windows.Forms.ColumnHeader colMessage;

		public RptDutyFailures()
		{
			InitializeComponent();
		}


		/// <summary>
		/// Casts the base Controller, so this throws an InvalidCastException if anything other than
		/// the EmployeeLogController from InitController has been assigned.
		/// </summary>
		private QUADETOR.UI.Controller.EmployeeLogController MyController
		{
			get
			{
				return (QUADETOR.UI.Controller.EmployeeLogController)this.Controller;
			}
		}


		protected override void InitController()
		{
			base.InitController();
			this.Controller = new QUADETOR.UI.Controller.EmployeeLogController();
		}


		protected override void LoadControls()
		{
			base.LoadControls();

			try
			{
				// Cleared before the fetch so that an empty or failed fetch leaves no rows from an
				// earlier load.
				lstEvents.Items.Clear();
				List<EmployeeLog> empLogs = MyController.EmployeeLogsForDutyFailureReport();
				if (empLogs != null && empLogs.Count > 0)
				{
					cboLogs.Items.Clear();
					// Each item is a KeyValuePair, so "Key" makes the combo show the short date
					// string, while Value carries the log that cboLogs_SelectedIndexChanged passes
					// to ShowLog.
					cboLogs.DisplayMember = "Key";
					foreach (var log in empLogs)
					{
						var element = new KeyValuePair<String, EmployeeLog>(
							log.LogDate.ToShortDateString(),
							log);
						this.cboLogs.Items.Add(element);
					}
					// Clearing the items resets the selection to -1, so selecting index 0 raises
					// SelectedIndexChanged. That handler, not this method, fills lstEvents with
					// the first log's failures.
					cboLogs.SelectedIndex = 0;
					cboLogs.Focus();
				}
				else
				{
					ShowMessage("No logs to display.");
				}
			}
			catch (System.ApplicationException exception)
			{
				this.HandleException(exception);
			}
			catch (System.Exception exception)
			{
				this.HandleException(exception);
			}

			// If this is not the first control on the stack, then the ButtonPanel will have just
			// been added, so it needs to be taken into account when setting the size/location of Panel
			if (!this.HasAlreadyBeenLoaded
				&& QUADETOR.UI.Controller.Configuration.Globals.HardwarePlatform !=
				QUADETOR.UI.Controller.Share.HardwarePlatformId.PocketPC)
			{
				// Later loads skip the shrink because pnlControls keeps its reduced size, and
				// applying it again would shrink the panel on every return. For example, a
				// 154-pixel panel with a 30-pixel ButtonPanel becomes 124 once.
				Size panelSize = new Size(this.pnlControls.Width, this.pnlControls.Height -
					this.ButtonPanel.Height);

				this.pnlControls.Size = panelSize;
			}

			if (!this.HasAlreadyBeenLoaded)
			{
				// If this is the first time loading this user control (vs. backing up with back
				// button), then make label bold
				Font currentFont = lblTitle.Font;
				// All four fonts reuse lblTitle's name and size and change only the style. They
				// are built on the first load only.
				lblTitle.Font = new Font(currentFont.Name, currentFont.Size,
					System.Drawing.FontStyle.Bold);

				label2.Font = new Font(currentFont.Name, currentFont.Size, System.Drawing.FontStyle.Bold);

				lstEvents.Font = new Font(currentFont.Name, currentFont.Size, System.Drawing.FontStyle.Regular);

				cboLogs.Font = new Font(currentFont.Name, currentFont.Size, System.Drawing.FontStyle.Regular);
			}
		}


		protected override System.Collections.Generic.List<ActionItem> ActionItems
		{
			get
			{
				System.Collections.Generic.List<ActionItem> actionItems =
					new List<ActionItem>();

				// Create a new ActionItem for an OK button
				ActionItem actionItem = new ActionItem();
				actionItem.Text = "Done";
				actionItem.Handler = new EventHandler(btnClose_Click);
				actionItem.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
				actionItems.Add(actionItem);

				// Return the list of ActionItems
				return actionItems;
			}
		}

		/// <summary>
		/// Rebuilds the event list for one log. A null list from the controller would throw here,
		/// and the exception is left to the caller to handle.
		/// </summary>
		private void ShowLog(EmployeeLog empLog)
		{
			if (empLog != null)
			{
				lstEvents.Items.Clear();
				List<FailureReport> failures = MyController.FailuresForDutyFailureReport(empLog);
				bool widenStopColumn = false;
				foreach (var failure in failures)
				{
					String start = failure.StartTime.ToShortTimeString();
					String stop = null;
					// If stop is not null, then need to widen the column
					if (failure.StopTime != DateTime.MinValue)
					{
						// A StopTime equal to DateTime.MinValue counts as having no stop time and
						// is shown as "-". Any real stop time marks the Stop column for sizing to
						// its content.
						widenStopColumn = true;
						stop = failure.StopTime.ToShortTimeString();
					}
					else
					{
						stop = "-";
					}
					String type = "-";
					// Categories other than the two below keep "-" in the Type column.
					switch (failure.Category)
					{
						case FailureCategory.ClockSynchronization:
							type = "Time";
							break;
						case FailureCategory.EobrDevice:
							type = "EOBR";
							break;
					}
					String message = failure.Message;
					lstEvents.Items.Add(new ListViewItem(new String[] { start, stop, type, message }));
				}

				if (lstEvents.Items.Count > 0)
				{
					// A width of -1 sizes a column to its widest item, and -2 sizes it to its
					// header text. When every stop is "-", colStop uses -2 so the "Stop" header is
					// not cut down to the width of a dash.
					this.colStart.Width = -1;
					if (widenStopColumn)
					{
						this.colStop.Width = -1;
					}
					else
					{
						this.colStop.Width = -2;
					}
					
					this.colType.Width = -1;
					this.colMessage.Width = -1;
				}
				else
				{
					// With no rows, every column is sized to its header so that the titles stay
					// readable.
					this.colStart.Width = -2;
					this.colStop.Width = -2;
					this.colType.Width = -2;
					this.colMessage.Width = -2;
				}
			}
			else
			{
				this.ShowMessage("No selected log.");
			}
		}


		private void cboLogs_SelectedIndexChanged(object sender, EventArgs e)
		{
			using (CursorManager cursorManager = CursorManager.ShowWaitCursor())
			{
				try
				{
					// Guards against the -1 index that clearing the items produces. The cast below
					// relies on LoadControls adding only KeyValuePair<String, EmployeeLog> items.
					if (cboLogs.SelectedIndex >= 0)
					{
						var element = (KeyValuePair<String, EmployeeLog>)this.cboLogs.SelectedItem;
						var empLog = element.Value;
						ShowLog(empLog);
					}
				}
				catch (System.ApplicationException exception)
				{
					this.HandleException(exception);
				}
				catch (System.Exception exception)
				{
					this.HandleException(exception);
				}
			}
		}


		private void btnClose_Click(object sender, System.EventArgs e)
		{
			using (CursorManager outerCursorManager = CursorManager.ShowWaitCursor())
			{
				try
				{
					using (CursorManager cursorManager = CursorManager.ShowWaitCursor())
					{
						// The same key is passed to FindControl for the lookup and to
						// ShowNextControlOnForm for display.
						const String nextKey = "ucRodsEntry";

						// Load the next (BaseUserControl) view...either by retrieving it 
						// from the view cache or by instantiating it as a new view 
						BaseUserControl nextUserControl = this.FindControl(nextKey);
						if (nextUserControl == null)
						{
							nextUserControl = new RodsEntry();
						}

						// Load the User Control in the Panel
						this.ShowNextControlOnForm(nextUserControl, nextKey);
					}
				}
				catch (System.ApplicationException exception)
				{
					this.HandleException(exception);
				}
				catch (System.Exception exception)
				{
					this.HandleException(exception);
				}
			}
		}

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.pnlControls = new System.Windows.Forms.Panel();
			this.cboLogs = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lstEvents = new System.Windows.Forms.ListView();
			this.colStart = new System.Windows.Forms.ColumnHeader();
			this.colStop = new System.Windows.Forms.ColumnHeader();
			this.colType = new System.Windows.Forms.ColumnHeader();
			this.colMessage = new System.Windows.Forms.ColumnHeader();
			this.pnlControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Location = new System.Drawing.Point(41, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(167, 20);
			this.lblTitle.Text = "Failure Report";
			// 
			// pnlControls
			// 
			this.pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
			this.pnlControls.Controls.Add(this.cboLogs);
			this.pnlControls.Controls.Add(this.label2);
			this.pnlControls.Controls.Add(this.lstEvents);
			this.pnlControls.Location = new System.Drawing.Point(0, 23);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(211, 154);
			// 
			// cboLogs
			// 
			this.cboLogs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboLogs.Location = new System.Drawing.Point(85, 4);
			this.cboLogs.Name = "cboLogs";
			this.cboLogs.Size = new System.Drawing.Size(123, 22);
			this.cboLogs.TabIndex = 4;
			this.cboLogs.SelectedIndexChanged += new System.EventHandler(this.cboLogs_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(3, 5);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(76, 20);
			this.label2.Text = "Log Date";
			// 
			// lstEvents
			// 
			this.lstEvents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lstEvents.Columns.Add(this.colStart);
			this.lstEvents.Columns.Add(this.colStop);
			this.lstEvents.Columns.Add(this.colType);
			this.lstEvents.Columns.Add(this.colMessage);
			this.lstEvents.Location = new System.Drawing.Point(3, 44);
			this.lstEvents.Name = "lstEvents";
			this.lstEvents.Size = new System.Drawing.Size(205, 105);
			this.lstEvents.TabIndex = 2;
			this.lstEvents.View = System.Windows.Forms.View.Details;
			// 
			// colStart
			// 
			this.colStart.Text = "Start";
			this.colStart.Width = 66;
			// 
			// colStop
			// 
			this.colStop.Text = "Stop";
			this.colStop.Width = 66;
			// 
			// colType
			// 
			this.colType.Text = "Type";
			this.colType.Width = 45;
			// 
			// colMessage
			// 
			this.colMessage.Text = "Message";
			this.colMessage.Width = 75;
			// 
			// RptDutyFailures
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.pnlControls);
			this.Controls.Add(this.lblTitle);
			this.IsAnchoredToActions = true;
			this.Name = "RptDutyFailures";
			this.Size = new System.Drawing.Size(211, 180);
			this.VisibleColumns = 30;
			this.VisibleRows = 10;
			this.pnlControls.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
