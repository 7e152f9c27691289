using System;
using QUADETOR.UI.Controller.Share;
using System.ServiceModel;
using System.IO;
using QUADETOR.Services.AuthenticationLibrary;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.EOBR;

namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// UI controller for the diagnostic file upload functions
    /// </summary>
    public class FileUploadController : ControllerBase
    {
        /// <summary>
        /// File upload event to monitor the file upload process
        /// </summary>
        private event FileUploadEventHandler OnFileUpload;

        /// <summary>
        /// Upload all applicable increment integration files to the DMO
        /// </summary>
        /// <param name="eventHandler">event handler to receive response events</param>
        /// <returns>indication of processing</returns>
        public bool UploadDiagnosticPackage(FileUploadEventHandler eventHandler)
        {
            // Returns false without raising any event when no network is available, so the caller
            // sees no progress messages in that case.
            bool isUploaded = false;
            if (IsNetworkAvailable)
            {
                try
                {
                    // set up the call back
                    OnFileUpload += eventHandler;
                    // The handler is attached before the first event so the caller sees every
                    // progress message, including this opening one with zero sizes.
                    PublishUploadEvent("Preparing to upload...", 0, 0);
                    // Start the download process
                    string token = LogCheckerWebService.InitiateFileUpload();
                    // One token from InitiateFileUpload covers both files. A file that does not
                    // exist is skipped silently by UploadFileToDMO, so a missing error log still
                    // lets the database upload run.
                    UploadFileToDMO(token, Globals.DataFileDirectory(), "errorlog.txt", "Uploading error log...");
                    UploadFileToDMO(token, Globals.DataFileDirectory(), "QUADETOR.sdf", "Uploading database...");
                    PublishUploadEvent("Successfully completed.", 0, 0);
                    isUploaded = true;
                }
                catch (CFFaultException cfaultexception)
                {
                    // Fault and general exceptions are passed to HandleException and the method
                    // returns false, while communication and timeout failures are rethrown to the
                    // caller as ApplicationException.
                    HandleException(cfaultexception);
                }
                catch (CommunicationException commexception)
                {
                    ErrorLog.RecordException(commexception);
                    NetworkUtilities.ReportNetworkError(commexception);
                    // The original exception is logged and reported here, and the caller only
                    // receives a generic message with no inner exception attached.
                    throw new ApplicationException("Service is unavailable.\nTry again later.");
                }
                catch (TimeoutException toexception)
                {
                    ErrorLog.RecordException(toexception);
                    NetworkUtilities.ReportNetworkError(toexception);
                    throw new ApplicationException("Service is unavailable.\nTry again later.");
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                finally
                {
                    // Detaching in finally keeps the handler from staying on the event after a
                    // rethrow, which would otherwise make later uploads notify a stale listener.
                    OnFileUpload -= eventHandler;
                }
            }
            return isUploaded;
        }

        /// <summary>
        /// Upload all backup EOBR error logs, if any, to the DMO
        /// </summary>
        /// <param name="eventHandler">event handler to receive response events</param>
        /// <returns>indication of processing</returns>
        public bool UploadBackupErrorLogs(FileUploadEventHandler eventHandler)
        {
            bool isUploaded = false;
            if (IsNetworkAvailable)
            {
                try
                {
                    // set up the call back
                    OnFileUpload += eventHandler;
                    PublishUploadEvent("Preparing to upload...", 0, 0);
                    // Backup error logs are read from the Temp folder under the data directory,
                    // not from the data directory itself.
                    string fileDir = Path.Combine(Globals.DataFileDirectory(), "Temp");
                    // Check if temp directory exists in data file directory path
                    if (Directory.Exists(fileDir))
                    {
                        // Check if any file exists in ./Temp directory
                        string[] files = Directory.GetFiles(fileDir);
                        // An upload token is only requested when at least one file exists, so an
                        // empty folder never contacts the service.
                        if (files.Length > 0)
                        {
                            // Start the download process
                            string token = LogCheckerWebService.InitiateFileUpload();
                            for (int i = 0; i < files.Length; ++i)
                            {
                                string file = files[i];
                                // The progress text counts files from 1, for example "Uploading
                                // error log 2 of 3...". Only the file name is passed because
                                // UploadFileToDMO rejoins it with fileDir.
                                UploadFileToDMO(token, fileDir, Path.GetFileName(file), string.Format("Uploading error log {0} of {1}...", (i + 1), files.Length));
                            }
                            PublishUploadEvent("Successfully completed.", 0, 0);
                        }
                        else
                        {
                            PublishUploadEvent("Nothing found to upload", 0, 0);
                        }
                    }
                    else
                    {
                        PublishUploadEvent("Nothing found to upload", 0, 0);
                    }
                    // A missing folder or an empty folder still counts as a successful upload.
                    isUploaded = true;
                }
                catch (CFFaultException cfaultexception)
                {
                    HandleException(cfaultexception);
                }
                catch (CommunicationException commexception)
                {
                    ErrorLog.RecordException(commexception);
                    NetworkUtilities.ReportNetworkError(commexception);
                    throw new ApplicationException("Service is unavailable.\nTry again later.");
                }
                catch (TimeoutException toexception)
                {
                    ErrorLog.RecordException(toexception);
                    NetworkUtilities.ReportNetworkError(toexception);
                    throw new ApplicationException("Service is unavailable.\nTry again later.");
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                finally
                {
                    OnFileUpload -= eventHandler;
                }
            }
            return isUploaded;
        }

        /// <summary>
        /// Clears the EOBR error logs and statistics
        /// </summary>
        /// <returns>indication of success</returns>
        public bool ClearEobrDiagnostics()
        {
            bool isCleared = false;
            try
            {
                EobrReader eobrReader = EobrReader.Current;
                // When no reader is connected, nothing is cleared and false is returned without
                // logging anything.
                if (eobrReader != null && eobrReader.CurrentConnectionState == EobrReader.ConnectionState.ONLINE)
                {
                    string clientName = string.Format("EOBR{0}", eobrReader.EobrSerialNumber);
                    // Clear Error Logs
                    int retCode = EobrReader.Current.Technician_ClearAllRecordData(clientName, DataRecordType.ErrorLog);
                    if (retCode == 0)
                    {
                        // Clear Statistics
                        retCode = EobrReader.Current.Technician_ClearAllRecordData(clientName, DataRecordType.FuelAndDistanceSummaryRecord);
                    }
                    if (retCode != 0)
                    {
                        // The return code is formatted in hex, so for example 255 appears as 'ff'.
                        // The exception is caught below, so callers only ever see false.
                        throw new ApplicationException(string.Format("API method '{1}' failed with return code '{0:x}'", retCode, "Technician_ClearAllRecordData"));
                    }
                    isCleared = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.RecordException(ex);
            }
            return isCleared;
        }

        /// <summary>
        /// Clears the QUADETOR diagnostic logs and statistics
        /// </summary>
        /// <returns>indication of success</returns>
        public bool ClearQuadetorDiagnostics()
        {
            return ErrorLog.Purge();
        }

        #region Private Methods

        /// <summary>
        /// Uploads the specified file to the DMO
        /// </summary>
        /// <param name="uploadToken">The upload token provided by the DMO</param>
        /// <param name="qualifiedDirectory">The file upload qualified directory</param>
        /// <param name="fileName">The file being uploaded</param>
        /// <param name="description">The description of the file upload</param>
        private void UploadFileToDMO(string uploadToken, string qualifiedDirectory, string fileName, string description)
        {
            // Works for any file name, not only the database.
            string filePath = Path.Combine(qualifiedDirectory, fileName);
            if (File.Exists(filePath))
            {
                // Make a temporary file
                string temporaryDirectory = Path.Combine(qualifiedDirectory, "backup");
                // The file is copied into a backup folder first, so chunks are read from a
                // snapshot rather than the live file, which may still be open or being written.
                if (!Directory.Exists(temporaryDirectory))
                {
                    Directory.CreateDirectory(temporaryDirectory);
                }
                string tempFilePath = Path.Combine(temporaryDirectory, fileName);
                // File.Copy without overwrite throws if the target exists, so a copy left over
                // from an earlier interrupted upload is deleted first.
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
                File.Copy(filePath, tempFilePath);

                using (FileStream stream = new FileStream(tempFilePath, FileMode.Open))
                {
                    long fileSize = stream.Length;
                    // An empty file sends no chunks and raises no progress event, but its
                    // temporary copy is still deleted.
                    if (fileSize > 0)
                    {
                        // Data will be sent in blocks of 32K
                        int size = 32 * 1024;
                        byte[] data = new Byte[size];
                        long totalSize = 0;
                        while (totalSize < fileSize)
                        {
                            // read the next data block
                            int bytesToSend = stream.Read(data, 0, data.Length);
                            // check if we are reading less then the set buffer size
                            byte[] chunk;
                            // The last chunk is trimmed to the bytes actually read. For example, a
                            // 70,000-byte file is sent as 32,768, 32,768 and 4,464 bytes.
                            if (bytesToSend < data.Length)
                            {
                                // if we read less bytes then the buffer size then
                                // recreate the data array to contain the correct size data.
                                chunk = new byte[bytesToSend];
                                // copy the data
                                Array.Copy(data, chunk, bytesToSend);
                            }
                            else
                            {
                                // A full buffer is sent as is, and the next Read reuses the same
                                // array, so UploadFile must finish with the bytes before it
                                // returns.
                                chunk = data;
                            }
                            // send the data
                            LogCheckerWebService.UploadFile(uploadToken, fileName, fileSize, chunk);
                            // update the total byte count.
                            totalSize += bytesToSend;
                            // Publish the event so that external processes can be updated.
                            PublishUploadEvent(description, fileSize, totalSize);
                        }
                    }
                }
                // delete the temporary file
                File.Delete(tempFilePath);
            }
        }

        /// <summary>
        /// Publish the download event to the UI process
        /// </summary>
        /// <param name="message">event message</param>
        /// <param name="maxSize">biggest size available for the process to use</param>
        /// <param name="bytesSent">byte just processes for the operation</param>
        private void PublishUploadEvent(string message, long maxSize, long bytesSent)
        {
            // check if the client attached to the event
            if (OnFileUpload != null)
            {
                // MaxSize is the full file size and TotalSent is the running byte count, so
                // listeners can show progress as TotalSent divided by MaxSize. Status-only
                // messages send 0 for both.
                FileUploadEventArgs args = new FileUploadEventArgs();
                args.MaxSize = maxSize;
                args.TotalSent = bytesSent;
                args.Message = message;
                // send the event
                OnFileUpload(this, args);
            }
        }

        #endregion Private Methods
    }
}
