/*
 * Lists every location code the EmployeeLogController returns as a code and location row, and
 * sizes the two columns to fit. A single Done action goes to the view found under "ucRodsEntry",
 * or to a new RodsEntry when none is found. The controller is created in InitController and
 * reached through MyController. On the first load only, LoadControls also shrinks the panel and
 * sets the fonts.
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
	public class RptLocationCodes : BaseUserControl
	{
		private IContainer components = null;
		private Label lblTitle;
		private Panel pnlControls;
		private ListView lstCodes;
		private System.Windows.Forms.ColumnHeader colCode;
		private System.Windows.Forms.ColumnHeader colLocation;

		public RptLocationCodes()
		{
			InitializeComponent();
		}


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
			this.Controller = new  QUADETOR.UI.Controller.EmployeeLogController();
		}


		protected override void LoadControls()
		{
			base.LoadControls();

			try
			{
				// Cleared first so that a null or empty result shows an empty list rather than
				// rows from an earlier load. In that case no message is shown and the column
				// widths keep their last values.
				lstCodes.Items.Clear();
				List<LocationCode> locationCodes = MyController.LocationCodeListForReport();
				if (locationCodes != null
					&& locationCodes.Count > 0)
				{
					bool widenFirstColumn = false;
					foreach (LocationCode code in locationCodes)
					{
						lstCodes.Items.Add(new ListViewItem(new string[] { code.Code, code.Location }));
						// A code longer than four characters may not fit under the "Code" header,
						// so the column is sized to its widest item (-1); otherwise it is sized to
						// the header (-2). For example, codes of length 3 and 4 keep the header
						// width, while a single code of length 5 switches the whole column to
						// content width.
						if (code.Code.Length > 4)
						{
							widenFirstColumn = true;
						}
					}

					if (widenFirstColumn)
					{
						colCode.Width = -1;
					}
					else
					{
						colCode.Width = -2;
					}
					
					// The location column is sized to its widest entry whenever there are rows.
					colLocation.Width = -1;
				}

				// Focus is given even when the list is empty or the fetch returned null.
				lstCodes.Focus();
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
				// Only the first non-PocketPC load subtracts ButtonPanel's height. The panel keeps
				// its reduced size across later loads, so a second subtraction would shrink it
				// again.
				Size panelSize = new Size(this.pnlControls.Width, this.pnlControls.Height -
					this.ButtonPanel.Height);

				this.pnlControls.Size = panelSize;
			}

			if (!this.HasAlreadyBeenLoaded)
			{
				// If this is the first time loading this user control (vs. backing up with back
				// button), then make label bold
				Font currentFont = lblTitle.Font;
				// Both fonts copy lblTitle's name and size and differ only in style.
				lblTitle.Font = new Font(currentFont.Name, currentFont.Size,
					System.Drawing.FontStyle.Bold);

				lstCodes.Font = new Font(currentFont.Name, currentFont.Size,
					System.Drawing.FontStyle.Regular);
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


		private void btnClose_Click(object sender, System.EventArgs e)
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
			this.lstCodes = new System.Windows.Forms.ListView();
			this.colCode = new System.Windows.Forms.ColumnHeader();
			this.colLocation = new System.Windows.Forms.ColumnHeader();
			this.pnlControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Location = new System.Drawing.Point(30, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(210, 20);
			this.lblTitle.Text = "Location Code Report";
			// 
			// pnlControls
			// 
			this.pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
			this.pnlControls.Controls.Add(this.lstCodes);
			this.pnlControls.Location = new System.Drawing.Point(0, 37);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(243, 140);
			// 
			// lstCodes
			// 
			this.lstCodes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lstCodes.Columns.Add(this.colCode);
			this.lstCodes.Columns.Add(this.colLocation);
			this.lstCodes.Location = new System.Drawing.Point(3, 3);
			this.lstCodes.Name = "lstCodes";
			this.lstCodes.Size = new System.Drawing.Size(237, 134);
			this.lstCodes.TabIndex = 2;
			this.lstCodes.View = System.Windows.Forms.View.Details;
			// 
			// colCode
			// 
			this.colCode.Text = "Code";
			this.colCode.Width = 50;
			// 
			// colLocation
			// 
			this.colLocation.Text = "Location";
			this.colLocation.Width = 100;
			// 
			// RptLocationCodes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.pnlControls);
			this.Controls.Add(this.lblTitle);
			this.IsAnchoredToActions = true;
			this.Name = "RptLocationCodes";
			this.Size = new System.Drawing.Size(243, 180);
			this.VisibleColumns = 30;
			this.VisibleRows = 10;
			this.pnlControls.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
