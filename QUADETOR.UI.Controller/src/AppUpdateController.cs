/*
 * Asks a web service whether a newer application build exists, downloads the reported package over
 * HTTP into an AppUpdates folder in asynchronous 64K blocks, and launches the downloaded file to
 * install it. IsAppUpdateAvailable must run first, because it stores the update info that
 * DownloadUpdates reads for the URL. OnDataRead then chains each next read, writes to the file and
 * publishes progress through AppUpdateEventArgs. It stops when the stream ends, a read fails or
 * CancelDownload is called. Shutdown closes the file and response and clears handlers and counters
 * between runs, and database migration checks are passed to DBMigrationFacade.
 */
using System;
using QUADETOR.Shared.ProxyData;
using System.IO;
using System.Net;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller;
using System.Reflection;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using System.Diagnostics;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller
{
  #region class AppUpdateController

  public class AppUpdateController : ControllerBase
  {
    /// <summary>
    /// Size of each asynchronous read and of the reused buffer. A 200000-byte package arrives as
    /// 65536, 65536, 65536 and 3392 bytes, then a zero-byte read ends the loop.
    /// </summary>
    private const int      DATA_BLOCK_SIZE = 64 * 1024; // 64K

    private ApplicationUpdateInfo _info;
    /// <summary>
    /// Set from the response Content-Length and compared with the file length to decide success;
    /// Shutdown resets it to 0.
    /// </summary>
    private long           _maxSizeOfUpdate = -1;
    private HttpWebRequest _request;
    private HttpWebResponse _response;
    private FileStream     _fs;
    private string         _filePath;
    private byte[]         _dataBuffer;
    private long           _totalReceived;
    /// <summary>
    /// Set by CancelDownload and read only when a block completes, so cancellation takes effect
    /// after the read already in flight.
    /// </summary>
    private bool           _cancelDownloadByUser;
    private bool           _isDownloadComplete;
    private bool           _isSuccessfullyDownloaded;

    /// <summary>
    /// Handlers are added only through DownloadUpdates, and Shutdown drops all of them.
    /// </summary>
    private event AppUpdateEventHandler OnAppUpdateDownload;
    public override void Dispose()
    {
      base.Dispose();

      // Closes any open download file and response after the base disposal.
      Shutdown();
    }

    public bool IsAppUpdateAvailable(bool checkForAutoUpdate)
    {
      bool isAvailable = false;

      if (NetworkUtilities.VerifyNetworkConnection())
      {
        // Closes any previous download and drops its handlers before the new result replaces
        // _info.
        Shutdown();

        Assembly thisAssembly = Assembly.GetExecutingAssembly();
        // The running assembly's version is sent along with the platform and CPU details.
        string currentVersion = thisAssembly.GetName().Version.ToString();

        try
        {
          _info = QuadetorActivationWebService.CheckForUpdates(
            "GarvizaMobile",
            Globals.HardwarePlatform.ToString(),
            Globals.CPUArchitecture.ToString(),
            currentVersion,
            checkForAutoUpdate);

          isAvailable = _info.IsAvailable;
        }
        catch (System.ServiceModel.CommunicationException commExc)
        {
          // Only communication and timeout errors are reported and turned into false. Other
          // exceptions go to HandleException, which logs and rethrows them.
          NetworkUtilities.ReportNetworkError(commExc);
        }
        catch (TimeoutException timeoutExc)
        {
          NetworkUtilities.ReportNetworkError(timeoutExc);
        }
        catch (Exception exc)
        {
          HandleException(exc);
        }
      }

      return isAvailable;
    }

    public bool IsDBUpdateRequired()
    {
      bool mustUpdate = false;

      DBMigrationFacade fc = new DBMigrationFacade(CurrentUser);

      mustUpdate = fc.IsDatabaseUpgradeRequired();

      return mustUpdate;
    }

    public bool PerformDBUpdate()
    {
      bool success = false;

      DBMigrationFacade fc = new DBMigrationFacade(CurrentUser);

      success = fc.PerformDatabaseMigration();

      return success;
    }

    #region Properties

    public string NewUpdateVersion
    {
      get
      {
        string version = null;

        if (_info != null && _info.IsAvailable)
          version = _info.NewVersion;

        return version;
      }
    }

    public bool IsFirmwareUpdateIncluded
    {
      get
      {
        bool isIncluded = false;

        if (_info != null && _info.IsAvailable)
          isIncluded = _info.IncludesFirmwareUpdate;

        return isIncluded;
      }
    }

    #endregion

    public bool DownloadUpdates(AppUpdateEventHandler eventHandler)
    {
      bool success = false;

      try
      {
        // Handlers accumulate across calls until Shutdown clears them, so a handler added twice
        // without a Shutdown in between is raised twice per block.
        OnAppUpdateDownload += eventHandler;

        _isSuccessfullyDownloaded = false;
        _isDownloadComplete = false;
        _cancelDownloadByUser = false;

        // Uses the URL stored by the last IsAppUpdateAvailable call, so that call must come first.
        _request = (HttpWebRequest)WebRequest.Create(_info.DownloadUrl);
        // GetResponse blocks until the response arrives; only the body is read asynchronously.
        _response = (HttpWebResponse)_request.GetResponse();
        _maxSizeOfUpdate = _response.ContentLength;
        string artifactPath = Path.Combine(Globals.ApplicationLocation, "AppUpdates");
        if (Directory.Exists(artifactPath) == false)
        {
          Directory.CreateDirectory(artifactPath);
        }

        // Win32 gets the .msi name and other platforms the .cab name; PerformInstall later
        // launches whatever file this path names.
        string artifactName = "GarvizaMobile.cab";
        if (Globals.HardwarePlatform == HardwarePlatformId.Win32)
        {
          artifactName = "GarvizaMobile.msi";
        }
        _filePath = Path.Combine(artifactPath, artifactName);
        // An older package at the same path is removed before the new file is created.
        if (File.Exists(_filePath))
        {
          File.Delete(_filePath);
        }
        _fs = new FileStream(_filePath, FileMode.Create);

        _dataBuffer = new byte[DATA_BLOCK_SIZE];
        // Starts the read chain and returns at once, so true means the download started, not that
        // it finished.
        _response.GetResponseStream().BeginRead(_dataBuffer, 0, DATA_BLOCK_SIZE, new AsyncCallback(OnDataRead), this);

        success = true;
      }
      catch (WebException exc)
      {
        // Only WebException is caught here, and HandleException rethrows it after logging; file
        // and directory errors propagate directly.
        HandleException(exc);
      }

      return success;
    }

    public bool IsDownloadInProgress()
    {
      // True from the first received block until OnDataRead marks completion, and false before any
      // bytes arrive.
      bool inProgress = (_totalReceived > 0 && _isDownloadComplete == false);

      return inProgress;
    }

    public void CancelDownload()
    {
      // Only sets a flag. OnDataRead ends the chain after the current block, and success then
      // depends on whether the file length already equals Content-Length.
      _cancelDownloadByUser = true;
    }

    public bool PerformInstall()
    {
      bool wasExecuted = false;

      // Needs a download that OnDataRead marked successful; otherwise this throws instead of
      // returning false.
      if (!_isSuccessfullyDownloaded)
      {
        throw new ApplicationException("Update was not successfully downloaded.");
      }

      if (_filePath != null && _filePath.Length > 0)
      {
        try
        {
          // Launches the package file itself with no arguments, and any start failure returns
          // false.
          Process.Start(_filePath, null);
          wasExecuted = true;
        }
        catch (Exception)
        {
        }
      }

      return wasExecuted;
    }

    private void OnDataRead(IAsyncResult res)
    {
      int bytesRead;
      try
      {
        // A web or I/O error from EndRead marks the download complete and failed, publishes that
        // and stops the chain, leaving the file and response for a later Shutdown.
        bytesRead = _response.GetResponseStream().EndRead(res);
      }
      catch (WebException)
      {
        _isDownloadComplete = true;
        _isSuccessfullyDownloaded = false;
        PublishUpdateEvent();
        return;
      }
      catch (IOException)
      {
        _isDownloadComplete = true;
        _isSuccessfullyDownloaded = false;
        PublishUpdateEvent();
        return;
      }

      // A zero-byte read adds and writes nothing, so the end-of-stream pass goes through these
      // lines harmlessly.
      _totalReceived += bytesRead;
      _fs.Write(_dataBuffer, 0, bytesRead);

      // The next read is started from this callback, so only one read is outstanding at a time and
      // the shared buffer is written out before it is refilled.
      if (bytesRead > 0 && !_cancelDownloadByUser)
      {
        _response.GetResponseStream().BeginRead(_dataBuffer, 0, DATA_BLOCK_SIZE, new AsyncCallback(OnDataRead), this);
      }
      else
      {
        _isDownloadComplete = true;
        // Success needs the file length to equal Content-Length exactly, so a cancel before the
        // last block leaves it false.
        _isSuccessfullyDownloaded = (_fs.Length == _maxSizeOfUpdate);
      }

      // Raised once per completed read, including the final one, on whatever thread ran this
      // callback.
      PublishUpdateEvent();

      // Shutdown runs only after the final event is published, because it clears the handlers. A
      // failed or cancelled download keeps its file and response open until the next Shutdown.
      if (_isSuccessfullyDownloaded)
      {
        Shutdown();
      }
    }

    private void PublishUpdateEvent()
    {
      if (OnAppUpdateDownload != null)
      {
        AppUpdateEventArgs args = new AppUpdateEventArgs();
        args.MaxSize = _maxSizeOfUpdate;
        args.TotalReceived = _totalReceived;
        args.WasDownloadSuccessful = _isSuccessfullyDownloaded;
        args.HasDownloadCompleted = _isDownloadComplete;

        OnAppUpdateDownload(this, args);
      }
    }

    /// <summary>
    /// Returns the download to idle; _info, _filePath and the success flag survive, so
    /// PerformInstall still works after a successful download.
    /// </summary>
    private void Shutdown()
    {
      if (_fs != null)
      {
        _fs.Close();
        _fs = null;
      }

      OnAppUpdateDownload = null;
      _maxSizeOfUpdate = 0;
      _totalReceived = 0;
      _dataBuffer = null;
      _request = null;
      if (_response != null)
      {
        _response.Close();
        _response = null;
      }
    }
  }

  #endregion

  #region class AppUpdateEventArgs

  /// <summary>
  /// Plain progress data passed to AppUpdateEventHandler; it does not derive from EventArgs.
  /// </summary>
  public class AppUpdateEventArgs
  {
    private long _maxSize;
    private long _totalReceived;
    private bool _hasDownloadCompleted;
    private bool _wasDownloadSuccessful;

    public long MaxSize
    {
      get { return _maxSize; }
      set { _maxSize = value; }
    }

    public long TotalReceived
    {
      get { return _totalReceived; }
      set { _totalReceived = value; }
    }

    public bool HasDownloadCompleted
    {
      get { return _hasDownloadCompleted; }
      set { _hasDownloadCompleted = value; }
    }

    public bool WasDownloadSuccessful
    {
      get { return _wasDownloadSuccessful; }
      set { _wasDownloadSuccessful = value; }
    }
  }

  #endregion
}
