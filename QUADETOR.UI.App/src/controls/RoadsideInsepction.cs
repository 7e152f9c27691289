using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;

namespace QUADETOR.UI.App.controls
{
	/// <summary>
	/// Screen that asks for the logon password and switches roadside-inspection mode on or off,
	/// then returns to the ucRodsEntry view.
	/// </summary>
	public class RoadsideInsepction : BaseUserControl
	{
		private IContainer components = null;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label label2;

		public RoadsideInsepction()
		{
			InitializeComponent();
		}


		protected QUADETOR.UI.Controller.LogEntryController MyController
		{
			get
			{
				return (QUADETOR.UI.Controller.LogEntryController)this.Controller;
			}
		}


		protected override void InitController()
		{
			base.InitController();
			this.Controller = new QUADETOR.UI.Controller.LogEntryController();
		}


		protected override void LoadControls()
		{
			base.LoadControls();

			// Cleared on every load, including when the user backs into this screen, so a
			// previously typed password is never left in the box.
			this.txtPassword.Text = null;
			this.txtPassword.Focus();

			// Fonts are replaced only on the first load; doing it again on each back navigation
			// would allocate a new Font every time with no visible change.
			if (!HasAlreadyBeenLoaded)
			{
				// If this is the first time loading this user control (vs. backing up with back
				// button), then make label bold
				Font currentFont = label2.Font;
				label2.Font = new Font(currentFont.Name, 
					currentFont.Size, System.Drawing.FontStyle.Bold);
			}
		}


		protected override System.Collections.Generic.List<ActionItem> ActionItems
		{
			get
			{
				System.Collections.Generic.List<ActionItem> actionItems = new List<ActionItem>();

				// Create a new ActionItem for an OK button
				ActionItem actionItem = new ActionItem();
				actionItem.Text = "OK";
				actionItem.Handler = new EventHandler(this.btnOK_Click);
				actionItems.Add(actionItem);

				// Create a new ActionItem for a Cancel button
				actionItem = new ActionItem();
				actionItem.Text = "Cancel";
				actionItem.Handler = new EventHandler(this.btnCancel_Click);
				actionItems.Add(actionItem);

				// Return the list of ActionItems
				return actionItems;
			}
		}


		private void Return()
		{
			// This key must match the key RptLocationCodes and RptDutyFailures use, so all three
			// screens share one cached instance of the entry view.
			const String nextKey = "ucRodsEntry";

			// Load the next (BaseUserControl) view...either by retrieving it 
			// from the view cache or by instantiating it as a new view 
			BaseUserControl nextUserControl = FindControl(nextKey);
			if (nextUserControl == null)
			{
				nextUserControl = new RodsEntry();
			}

			// Load the User Control in the Panel
			ShowNextControlOnForm(nextUserControl, nextKey);
		}


		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				using (CursorManager cursorManager = CursorManager.ShowWaitCursor())
				{
					string password = this.txtPassword.Text;
					// A false result means the password was rejected; the mode is read back
					// afterwards rather than assumed, because the controller decides the new
					// state.
					bool isValidPassword = MyController.ToggleRoadsideInspectionMode(password);
					if (isValidPassword)
					{
						bool RoadSideInspectionMode = MyController.RoadSideInspectionMode;

						// If in roadside inspection mode, the network is not available and
						// the locations could not be decoded, let the user know
						if (RoadSideInspectionMode == true
							&& MyController.IsNetworkAvailable == false
							&& MyController.IsLocationGeocodingComplete() == false)
						{
							this.ShowMessage("Network is not available. The attempt to decode locations failed.");
						}

						// Update the label and button states
						if (this.ContainingForm is MainApp)
						{
							((MainApp)this.ContainingForm).RoadsideInspectionMode(RoadSideInspectionMode);
						}

						Return();
					}
					else
					{
						this.ShowError("Passwords do not match.");
					}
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


		private void btnCancel_Click(object sender, EventArgs e)
		{
			using (CursorManager cursorManager = CursorManager.ShowWaitCursor())
			{
				try
				{
					// Call the private method to return to rods entry
					Return();
				}
				catch (System.ApplicationException exception)
				{
					HandleException(exception);
				}
				catch (System.Exception exception)
				{
					HandleException(exception);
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
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(3, 28);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(170, 30);
			this.txtPassword.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(3, 5);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(212, 20);
			this.label2.Text = "Enter logon password";
			// 
			// RoadsideInsepction
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.label2);
			this.Name = "RoadsideInsepction";
			this.Size = new System.Drawing.Size(218, 180);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
