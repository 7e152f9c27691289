/*
 * Displays an hours-of-service summary from HosAuditController as a table. The table has rows for
 * Weekly, Duty and Drive, plus a Break row when the controller supplies one. Each row shows a
 * label, the days value, the breakNeeded and Available spans as hours:minutes, and the regulation
 * string. LoadControls first asks the controller to update for the current log event, then calls
 * the four summary methods in order, reusing the same out variables for each. A short-haul flag
 * from the daily summary marks the Duty row and shows a footnote label. Done navigates to the
 * "ucRodsEntry" control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using QUADETOR.UI.App;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.App.controls;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.App.controls
{

	/// <summary>
	/// This UserControl is used for RPT - Available Hours
	/// </summary>
	public class RptAvailHours
		: QUADETOR.UI.App.Share.BaseUserControl
	{
		#region InnerType

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public RptAvailHours()
			: base()
		{
			//This is required for the designer
			InitializeComponent();
		}

		#endregion

		#region Properties


		/// <summary>
		/// Controller Object
		/// </summary>
		private QUADETOR.UI.Controller.HosAuditController MyController
		{
			// Valid only because InitController stores a HosAuditController in Controller.
			get { return (QUADETOR.UI.Controller.HosAuditController)this.Controller; }
		}


		#endregion

		#region Methods

		/// <summary>
		/// Initialize the Controller class to be used.
		/// </summary>
		protected override void InitController()
		{
			base.InitController();

			// Set after the base initialization, so this instance is the one the MyController cast
			// reads.
			this.Controller = new HosAuditController();
		}

		protected override void LoadControls()
		{
			base.LoadControls();

			TimeSpan Available, breakNeeded;
			int days;
			string regulation;
			bool shortHaul;

			try
			{

				// Cleared first because LoadControls can run again; otherwise the summary rows
				// would accumulate.
				this.lstSummary.Items.Clear();

				breakNeeded = TimeSpan.Zero;
				days = 0;
				regulation = null;

				// Called before any summary, so every row is computed after the controller updates
				// for the current log event.
				MyController.UpdateForCurrentLogEvent();

				MyController.WeeklyDutySummary(out breakNeeded, out Available, out days, out regulation);
				// TotalHours is cast to int so spans over a day are not wrapped: for example,
				// 34h05m gives "34:05", whereas Hours would give 10.
				this.lstSummary.Items.Add(new ListViewItem(new string[] { "Weekly", 
				days.ToString(), 
				string.Format("{0:00}:{1:00}", (int)breakNeeded.TotalHours, breakNeeded.Minutes),
				string.Format("{0:00}:{1:00}", (int)Available.TotalHours, Available.Minutes),
				regulation }));

				shortHaul = false;

				MyController.DailyDutySummary(out breakNeeded, out Available, out days, out regulation, out shortHaul);
				// When short haul applies, the days cell is prefixed with "** " to tie it to the
				// footnote label.
				if (shortHaul)
				{
					this.lstSummary.Items.Add(new ListViewItem(new string[] { "Duty", 
				"** " +days.ToString(), 
				string.Format("{0:00}:{1:00}", (int)breakNeeded.TotalHours, breakNeeded.Minutes),
				string.Format("{0:00}:{1:00}", (int)Available.TotalHours, Available.Minutes),
				regulation }));

					lblShortHaul.Text = "** Short Haul exception available.";
					lblShortHaul.Visible = true;
				}
				else
				{
					this.lstSummary.Items.Add(new ListViewItem(new string[] { "Duty", 
				days.ToString(), 
				string.Format("{0:00}:{1:00}", (int)breakNeeded.TotalHours, breakNeeded.Minutes),
				string.Format("{0:00}:{1:00}", (int)Available.TotalHours, Available.Minutes),
				regulation }));

					// Hidden otherwise, because the designer text of this label is only the
					// "<shorthaul>" placeholder.
					lblShortHaul.Visible = false;
				}



				MyController.DriveTimeSummary(out breakNeeded, out Available, out days, out regulation);
				this.lstSummary.Items.Add(new ListViewItem(new string[] { "Drive", 
				days.ToString(), 
				string.Format("{0:00}:{1:00}", (int)breakNeeded.TotalHours, breakNeeded.Minutes),
				string.Format("{0:00}:{1:00}", (int)Available.TotalHours, Available.Minutes),
				regulation }));

				MyController.DriveTimeRestBreakSummary(out breakNeeded, out Available, out days, out regulation);
				// TimeSpan.MinValue marks that there is no break span; in that case a Break row
				// with "N/A" cells appears only when days is positive, and otherwise no Break row
				// is added.
				if (breakNeeded != System.TimeSpan.MinValue)
				{
					this.lstSummary.Items.Add(new ListViewItem(new string[] { "Break", 
						days.ToString(), 
						string.Format("{0:00}:{1:00}", (int)breakNeeded.TotalHours, breakNeeded.Minutes),
						string.Format("{0:00}:{1:00}", (int)Available.TotalHours, Available.Minutes),
						regulation }));
				}
				else
				{
					if (days > 0)
					{
						this.lstSummary.Items.Add(new ListViewItem(new string[] { "Break", 
						days.ToString(), 
						"N/A",
						"N/A",
						regulation }));
					}

				}



				// Add a little space between columns
				this.colTitle.Width = -1;
				// -1 sizes a column to its longest item and -2 to its header; each column then
				// gets 5 extra pixels.
				this.colAllowed.Width = -2;
				this.colUsed.Width = -1;
				this.colAvail.Width = -1;
				this.colReg.Width = -1;
				this.colTitle.Width += 5;
				this.colAllowed.Width += 5;
				this.colUsed.Width += 5;
				this.colAvail.Width += 5;
				this.colReg.Width += 5;

				this.lstSummary.Focus();
			}
			catch (ApplicationException appEx)
			{
				// Handled rather than rethrown, so the first-load layout below still runs after a
				// controller failure.
				this.HandleException(appEx);
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}

			// Runs only on the first load, so the panel is shortened by the button panel height
			// once and not on every reload.
			if (!HasAlreadyBeenLoaded)
			{
				if (Globals.HardwarePlatform != HardwarePlatformId.PocketPC)
				{
					Size size = new System.Drawing.Size(this.pnlControls.Width, this.pnlControls.Height - this.ButtonPanel.Height);
					this.pnlControls.Size = size;
				}

			} // if (!HasAlreadyBeenLoaded)

			if (!HasAlreadyBeenLoaded)
			{
				// Cache the Default font Information...Note. This needs to cached after the call to the BaseClass.Load
				Font defaultFont = this.lblTitle.Font;

				this.lblTitle.Font = new Font(defaultFont.Name, defaultFont.Size, FontStyle.Bold);
				// The list and footnote take the title's font name and size in regular style,
				// while the title is bold.
				this.lstSummary.Font = new Font(defaultFont.Name, defaultFont.Size, FontStyle.Regular);
				this.lblShortHaul.Font = new Font(defaultFont.Name, defaultFont.Size, FontStyle.Regular);

			} // if (!HasAlreadyBeenLoaded)



		} //protected override void LoadControls()

		/// <summary>
		/// Returns a collection of ActionItems (name, handler, and button type)
		/// that will be added to the Main Form.
		/// </summary>
		protected override List<ActionItem> ActionItems
		{
			get
			{
				List<ActionItem> items = new List<ActionItem>();

				ActionItem done = new ActionItem();

				done.Text = "Done";
				done.Handler = new EventHandler(this.btnClose_Click);
				done.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;

				items.Add(done);

				return items;
			}
		}

		/// <summary>
		/// Close button
		/// </summary>
		private void btnClose_Click(object sender, EventArgs e)
		{

			try
			{

				string strControlName;
				BaseUserControl control;

				using (CursorManager cwcursor = CursorManager.ShowWaitCursor())
				{
					strControlName = "ucRodsEntry";

					// Reuses an existing control registered under this name before creating a new
					// RodsEntry.
					control = this.FindControl(strControlName);
					if (control == null)
					{
						control = new RodsEntry();
					}

					this.ShowNextControlOnForm(control, strControlName);
				}

			}
			catch (ApplicationException appEx)
			{
				this.HandleException(appEx);
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container only for an explicit Dispose and only if it exists.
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
			this.pnlControls = new System.Windows.Forms.Panel();
			this.lblShortHaul = new System.Windows.Forms.Label();
			this.lstSummary = new System.Windows.Forms.ListView();
			this.colTitle = new System.Windows.Forms.ColumnHeader();
			this.colAllowed = new System.Windows.Forms.ColumnHeader();
			this.colUsed = new System.Windows.Forms.ColumnHeader();
			this.colAvail = new System.Windows.Forms.ColumnHeader();
			this.colReg = new System.Windows.Forms.ColumnHeader();
			this.pnlControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Location = new System.Drawing.Point(19, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(198, 20);
			this.lblTitle.Text = "Available Hours Report";
			// 
			// pnlControls
			// 
			this.pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
			this.pnlControls.Controls.Add(this.lblShortHaul);
			this.pnlControls.Controls.Add(this.lstSummary);
			this.pnlControls.Location = new System.Drawing.Point(0, 23);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(220, 206);
			// 
			// lblShortHaul
			// 
			this.lblShortHaul.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblShortHaul.Location = new System.Drawing.Point(3, 181);
			this.lblShortHaul.Name = "lblShortHaul";
			this.lblShortHaul.Size = new System.Drawing.Size(214, 24);
			this.lblShortHaul.Text = "<shorthaul>";
			// 
			// lstSummary
			// 
			this.lstSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lstSummary.Columns.Add(this.colTitle);
			this.lstSummary.Columns.Add(this.colAllowed);
			this.lstSummary.Columns.Add(this.colUsed);
			this.lstSummary.Columns.Add(this.colAvail);
			this.lstSummary.Columns.Add(this.colReg);
			this.lstSummary.Location = new System.Drawing.Point(3, 3);
			this.lstSummary.Name = "lstSummary";
			this.lstSummary.Size = new System.Drawing.Size(214, 175);
			this.lstSummary.TabIndex = 1;
			this.lstSummary.View = System.Windows.Forms.View.Details;
			// 
			// colTitle
			// 
			this.colTitle.Text = "";
			this.colTitle.Width = 40;
			// 
			// colAllowed
			// 
			this.colAllowed.Text = "Hours";
			this.colAllowed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colAllowed.Width = 40;
			// 
			// colUsed
			// 
			this.colUsed.Text = "Used";
			this.colUsed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colUsed.Width = 40;
			// 
			// colAvail
			// 
			this.colAvail.Text = "Avail";
			this.colAvail.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colAvail.Width = 40;
			// 
			// colReg
			// 
			this.colReg.Text = "Reg";
			this.colReg.Width = 40;
			// 
			// RptAvailHours
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.pnlControls);
			this.Controls.Add(this.lblTitle);
			this.IsAnchoredToActions = true;
			this.Name = "RptAvailHours";
			this.Size = new System.Drawing.Size(220, 229);
			this.VisibleColumns = 30;
			this.VisibleRows = 10;
			this.pnlControls.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Panel pnlControls;
		private System.Windows.Forms.ListView lstSummary;
		private System.Windows.Forms.ColumnHeader colTitle;
		private System.Windows.Forms.ColumnHeader colUsed;
		private System.Windows.Forms.ColumnHeader colAvail;
		private System.Windows.Forms.ColumnHeader colAllowed;
		private System.Windows.Forms.Label lblShortHaul;
		private System.Windows.Forms.ColumnHeader colReg;

		#endregion

		#endregion
	}
}
