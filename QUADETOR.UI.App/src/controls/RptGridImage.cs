/*
 * Renders one log as a bitmap graph in picGrid: a labeled row for each of four duty statuses, an
 * hour column across the 24-hour log, and a thick line tracing status over time. LoadControls
 * fetches the selected log and its start time from EmployeeLogController and hands both to
 * DrawGrid. DrawGrid builds a new bitmap, swaps it into the picture box and disposes the previous
 * one. GridRows and GridRowNames are parallel arrays that set the row order and the labels.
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
    /// Draws the log picked on the duty status report as the paper-log graph: one row per duty
    /// status across the 24 hours of the log. Done returns to the duty status report.
    /// </summary>
    public class RptGridImage : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private Label lblLogDate;
        private PictureBox picGrid;

        /// <summary>
        /// Grid rows from top to bottom, as on the paper log.
        /// </summary>
        private static readonly DutyStatusEnum[] GridRows = { DutyStatusEnum.OffDuty, DutyStatusEnum.Sleeper, DutyStatusEnum.Driving, DutyStatusEnum.OnDuty };
        /// <summary>
        /// Must stay index-aligned with GridRows, because each label is drawn on the row at the
        /// same index.
        /// </summary>
        private static readonly string[] GridRowNames = { "OFF", "SLP", "DRV", "ON" };
        /// <summary>
        /// Pixels kept free on the left for the row labels; the hour grid starts at this x.
        /// </summary>
        private const int LabelWidth = 28;

        public RptGridImage()
        {
            InitializeComponent();
        }

        private EmployeeLogController MyController
        {
            get { return (EmployeeLogController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            Controller = new EmployeeLogController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            try
            {
                EmployeeLog log = MyController.EmployeeLogForGridImageReport();
                // With no log only the date label is cleared, so picGrid keeps whatever image it
                // last showed.
                if (log == null)
                {
                    lblLogDate.Text = null;
                    ShowMessage("No selected log.");
                }
                else
                {
                    lblLogDate.Text = log.LogDate.ToShortDateString();
                    DrawGrid(log, MyController.SelectedReportLogStartDate);
                }
            }
            catch (ApplicationException ax)
            {
                HandleException(ax);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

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
                List<ActionItem> menuItems = new List<ActionItem>();

                ActionItem doneMenu = new ActionItem();
                doneMenu.Text = "Done";
                doneMenu.Handler = btnClose_Click;
                doneMenu.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                menuItems.Add(doneMenu);
                return menuItems;
            }
        }

        /// <summary>
        /// Each event runs from its start to the next event's start; the last one to the end of
        /// the log, or to now while the log is still open.
        /// </summary>
        private void DrawGrid(EmployeeLog log, DateTime logStart)
        {
            int width = picGrid.Width;
            int height = picGrid.Height;
            // At the designer size of 236 by 100, each row is 25 pixels high and each hour is (236
            // - 28 - 1) / 24 = 8.625 pixels wide. The picture box is anchored left and right, so
            // its width, and with it the hour width, follows the control.
            float rowHeight = height / (float)GridRows.Length;
            float hourWidth = (width - LabelWidth - 1) / 24f;
            DateTime logEnd = logStart.AddHours(24);
            DateTime now = MyController.CurrentClockHomeTerminalTime;
            // Cutting the end back to now keeps the last status from being drawn into hours still
            // to come. A log lying wholly in the past or the future keeps the full 24 hours.
            if (now > logStart && now < logEnd)
            {
                logEnd = now;
            }

            Bitmap image = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(image))
            using (Pen gridPen = new Pen(Color.Gray))
            using (Pen dutyPen = new Pen(Color.Black, 3))
            using (Font font = new Font(lblTitle.Font.Name, 7, FontStyle.Regular))
            {
                g.Clear(Color.White);
                for (int row = 0; row < GridRows.Length; row++)
                {
                    g.DrawString(GridRowNames[row], font, Brushes.Black, 1, row * rowHeight + 2);
                    g.DrawRectangle(gridPen, LabelWidth, row * rowHeight, width - LabelWidth - 1, rowHeight);
                }
                // Hours 0 and 24 need no line because the rectangles' left and right edges already
                // mark them.
                for (int hour = 1; hour < 24; hour++)
                {
                    float x = LabelWidth + hour * hourWidth;
                    g.DrawLine(gridPen, x, 0, x, height - 1);
                }

                LogEvent[] events = (log.LogEventList != null) ? log.LogEventList.LogEvents : null;
                if (events != null)
                {
                    // Sorts a copy, so the log's own event array keeps its order.
                    List<LogEvent> sorted = new List<LogEvent>(events);
                    sorted.Sort(delegate(LogEvent a, LogEvent b) { return a.StartTime.CompareTo(b.StartTime); });

                    float lastY = -1;
                    for (int i = 0; i < sorted.Count; i++)
                    {
                        int row = Array.IndexOf(GridRows, sorted[i].DutyStatusEnum);
                        DateTime start = (sorted[i].StartTime < logStart) ? logStart : sorted[i].StartTime;
                        // An event ends at the next event's start unless that start is at or past
                        // logEnd. When two events share a start, the one sorted first gets zero
                        // length and is skipped.
                        DateTime end = (i + 1 < sorted.Count && sorted[i + 1].StartTime < logEnd) ? sorted[i + 1].StartTime : logEnd;
                        // Skips statuses with no grid row and events outside the window. An event
                        // starting after logEnd gets logEnd as an end that is below its start. An
                        // event wholly before logStart is clamped to a start later than its end.
                        if (row < 0 || end <= start)
                        {
                            continue;
                        }

                        // At the designer width, an event starting 6.5 hours into the log gets x1
                        // = 28 + 6.5 * 8.625 = 84.06. A Driving event on row 2 sits at y = 2 * 25
                        // + 12.5 = 62.5.
                        float x1 = LabelWidth + (float)(start - logStart).TotalHours * hourWidth;
                        float x2 = LabelWidth + (float)(end - logStart).TotalHours * hourWidth;
                        float y = row * rowHeight + rowHeight / 2;
                        // A vertical connector joins the previous status row to this one at the
                        // change time. lastY starts at -1, so the first drawn event gets no
                        // connector, and skipped events leave lastY unchanged.
                        if (lastY >= 0 && lastY != y)
                        {
                            g.DrawLine(dutyPen, x1, lastY, x1, y);
                        }
                        g.DrawLine(dutyPen, x1, y, x2, y);
                        lastY = y;
                    }
                }
            }

            // The new bitmap is assigned before the old one is disposed, so the picture box never
            // holds a disposed image. StretchImage scales this fixed-size bitmap if picGrid is
            // resized before the next draw.
            Image oldImage = picGrid.Image;
            picGrid.Image = image;
            if (oldImage != null)
            {
                oldImage.Dispose();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    const String controlName = "ucRptDutyStatus";
                    // Goes back to the existing ucRptDutyStatus control and builds a new
                    // RptDutyStatus only when FindControl finds none.
                    BaseUserControl control = FindControl(controlName);
                    if (control == null)
                    {
                        control = new RptDutyStatus();
                    }
                    ShowNextControlOnForm(control, controlName);
                }
            }
            catch (ApplicationException ax)
            {
                HandleException(ax);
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
            lblTitle = new Label();
            lblLogDate = new Label();
            picGrid = new PictureBox();
            SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.Location = new Point(30, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(130, 20);
            lblTitle.Text = "Grid Image";
            // 
            // lblLogDate
            // 
            lblLogDate.Location = new Point(140, 0);
            lblLogDate.Name = "lblLogDate";
            lblLogDate.Size = new Size(100, 20);
            // 
            // picGrid
            // 
            picGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            picGrid.Location = new Point(2, 26);
            picGrid.Name = "picGrid";
            picGrid.Size = new Size(236, 100);
            picGrid.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // RptGridImage
            // 
            AutoScaleDimensions = new SizeF(131F, 131F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(picGrid);
            Controls.Add(lblLogDate);
            Controls.Add(lblTitle);
            Name = "RptGridImage";
            Size = new Size(240, 180);
            ResumeLayout(false);
        }
    }
}
