using System;

namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// Delegate for Duty Status Change events
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The event argument</param>
    public delegate void DutyStatusChangeEventHandler(object sender, DutyStatusChangeEventArgs e);

    /// <summary>
    /// Delegate for file uploads.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">File Upload Event Arguments</param>
    public delegate void FileUploadEventHandler(object sender, FileUploadEventArgs e);

    /// <summary>
    /// Event for application updates
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Application Update Event Arguments</param>
    public delegate void AppUpdateEventHandler(object sender, AppUpdateEventArgs e);
}

namespace QUADETOR.UI.Controller.EOBR
{
    /// <summary>
    /// Event handler to display alerts and failures.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Eobr Event Arguments</param>
    public delegate void EobrEventHandler(object sender, EobrEventArgs e);

    /// <summary>
    /// Event handler to display history events.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Historical Eobr event</param>
    public delegate void EobrHistoryEventHandler(object sender, EobrHistoryEventArgs e);
}
