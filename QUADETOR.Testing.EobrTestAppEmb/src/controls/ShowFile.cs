/*
 * Lets the user pick or type a file name and shows that file's text read-only. LoadControls
 * refills the list with the sorted .txt files of the application folder, then those of the current
 * working folder when it differs. The Show action reads the named file and replaces the box's
 * text. If the read fails, the box is emptied and the exception reported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using QUADETOR.Testing.EobrTestAppEmb.Share;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    /// <summary>
    /// Shows a text file the tool wrote (history and record dumps, the API call log, the status
    /// record log). The list offers the .txt files of the application folder and of the working
    /// folder, where Show History saves its dump; any other path may be typed in.
    /// </summary>
    public class ShowFile : BaseUserControl
    {
        private Container components = null;
        private Label label1;
        private ComboBox cboFileName;
        private TextBox txtFile;

        public ShowFile()
        {
            InitializeComponent();
        }

        public override void LoadControls()
        {
            base.LoadControls();

            // Cleared so that loading the screen again does not duplicate entries.
            cboFileName.Items.Clear();
            // Both paths are made full before comparing, so the working folder is skipped when it
            // names the same folder as the application folder.
            List<string> folders = new List<string>();
            folders.Add(Path.GetFullPath(Globals.ApplicationLocation));
            if (!folders.Contains(Path.GetFullPath(Environment.CurrentDirectory)))
            {
                folders.Add(Path.GetFullPath(Environment.CurrentDirectory));
            }
            foreach (string folder in folders)
            {
                // A folder that does not exist is skipped instead of letting GetFiles throw.
                if (!Directory.Exists(folder))
                {
                    continue;
                }
                string[] files = Directory.GetFiles(folder, "*.txt");
                // Sorting happens per folder, so the application folder's files come first and the
                // working folder's files follow, each group in name order.
                Array.Sort(files);
                foreach (string file in files)
                {
                    cboFileName.Items.Add(file);
                }
            }
        }

        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItems = new List<ActionItem>();

                ActionItem miShow = new ActionItem();
                miShow.Text = "Show";
                miShow.Handler = new EventHandler(btnShow_Click);
                actionItems.Add(miShow);

                return actionItems;
            }
        }

        /// <summary>
        /// Path.Combine keeps a rooted name as it is, so full paths from the list are read
        /// unchanged, while a typed "a.txt" opens a.txt in the application folder. An empty name
        /// resolves to the folder itself, and the read then fails into the catch.
        /// </summary>
        private void btnShow_Click(object sender, EventArgs e)
        {
            // A relative name is taken from the application folder.
            string fileName = Path.Combine(Globals.ApplicationLocation, cboFileName.Text);
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    txtFile.Text = string.Join("\r\n", File.ReadAllLines(fileName));
                }
            }
            catch (Exception ex)
            {
                // Emptied so an earlier file's text is not left on screen beside the error.
                txtFile.Text = string.Empty;
                HandleException(ex);
            }
        }

        #region Designer Code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.cboFileName = new System.Windows.Forms.ComboBox();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //label1
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(4, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 16);
            this.label1.Text = "File:";
            //cboFileName
            this.cboFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboFileName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cboFileName.Location = new System.Drawing.Point(46, 3);
            this.cboFileName.Name = "cboFileName";
            this.cboFileName.Size = new System.Drawing.Size(194, 20);
            this.cboFileName.TabIndex = 1;
            //txtFile
            this.txtFile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFile.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtFile.Location = new System.Drawing.Point(4, 29);
            this.txtFile.Multiline = true;
            this.txtFile.Name = "txtFile";
            this.txtFile.ReadOnly = true;
            this.txtFile.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtFile.Size = new System.Drawing.Size(236, 211);
            this.txtFile.TabIndex = 2;
            this.txtFile.WordWrap = false;
            //ShowFile
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cboFileName);
            this.Name = "ShowFile";
            this.Size = new System.Drawing.Size(244, 244);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
