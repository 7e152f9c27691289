using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Globalization;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.Controller.Utility
{
   /// <summary>
   /// Error Log -responsible to dump out all error into the Data Directory - to the file named 'errorlog.txt'
   ///  or use one of the logging method to log something of interest in our context.
   /// </summary>
   public class ErrorLog
   {
      #region Constant Declarations
      private const string TEXT_SEPARATOR = "*********************************************";
      /// <summary>
      /// 512000 bytes = 500 KiB.
      /// </summary>
      private const long MAX_ERRORLOG_FILESIZE = 512000; // (0.5 MB -- from specification)
      #endregion

      #region Member Variables
      static private string LOGFILENAME;
      #endregion

      #region Ctor
      /// <summary>
      /// Ctor - setup the error log file name, and deal with size contrainsts.
      /// </summary>
      static ErrorLog()
      {
         // The static constructor runs once, before first use, so the path and the rotation check
         // are fixed for the process.
         LOGFILENAME = Path.Combine(Globals.DataFileDirectory(), "errorlog.txt");

         // The directory must exist before any append below can create the file.
         if (!Directory.Exists(Globals.DataFileDirectory()))
         {
            Directory.CreateDirectory(Globals.DataFileDirectory());
         }

         // Handle the case when the error log is too large -- "rotate" the file. 
         if (File.Exists(LOGFILENAME))
         {
            var info = new FileInfo(LOGFILENAME);
            // Rotation happens only at startup and only when the file is strictly larger than the
            // limit. The log may grow past the limit while the app runs.
            if (info.Length > MAX_ERRORLOG_FILESIZE)
            {
               try
               {
                  DateTime now = DateTime.Now;
                  
                  string TempSubDir = "Temp";
                  string oldLogDir = Path.Combine(Globals.DataFileDirectory(), TempSubDir);
                  
                  if (!Directory.Exists(oldLogDir))
                  {
                     Directory.CreateDirectory(oldLogDir);
                  }

                  // Format:  (for easy sorting)
                  // errorlog YY DDD hhmm.txt
                  string errorLogFileName = string.Format("errorlog{0}{1}{2}.txt", now.ToString("yy"), now.DayOfYear, now.ToString("hhmm"));
                  string errorLogPath = Path.Combine(oldLogDir, errorLogFileName);
                  // Any failure, such as a target file with the same name, is swallowed and the
                  // current log stays in place.
                  File.Move(LOGFILENAME, errorLogPath);
               }
               catch 
               {
                  // do nothing!
               }
            }
         }
      }
      #endregion

      #region Public Methods
      /// <summary>
      /// shortcut to log an exception record in the error log file (with no extra info).
      /// </summary>
      /// <param name="ex">The exception to record</param>
      static public void RecordException(Exception ex)
      {
         ErrorLog.RecordException(ex, null);
      }

      /// <summary>
      /// log an exception record in the error log file.
      /// </summary>
      /// <param name="ex">The exception to record</param>
      /// <param name="additionalInfo">Any additional info to record with it.</param>
      static public void RecordException(Exception ex, string additionalInfo)
      {
         // AppendText creates the file if it does not exist.
         using (StreamWriter writer = File.AppendText(LOGFILENAME))
         {
            // Setup formatting...
            StringBuilder sb = new StringBuilder();
            FormatException(ex, additionalInfo, sb);

            // Write it to disk...
            writer.Write(sb.ToString());
         }
      }

      /// <summary>
      /// Method to record messages in the error log file.
      /// </summary>
      /// <param name="message">The message to record</param>
      static public void RecordMessage(string message)
      {
         using (StreamWriter writer = File.AppendText(LOGFILENAME))
         {
            string newline = "\r\n";
            IFormatProvider ifp = CultureInfo.CurrentCulture;
            StringBuilder sb = new StringBuilder();
            // Entry layout: separator, header line with the time, separator, blank line, message,
            // closing separator and six line breaks.
            sb.AppendFormat(ifp, "{0}------", newline);
            sb.AppendFormat(ifp, "{0}{1} Message recorded at: {2}", newline,Globals.ApplicationDisplayName, DateTime.Now.ToString());
            sb.AppendFormat(ifp, "{0}------", newline);
            sb.AppendFormat(ifp, "{0}{0}{1}", newline, message);
            sb.AppendFormat(ifp, "{0}------{0}{0}{0}{0}{0}{0}", newline);
            writer.Write(sb.ToString());
         }
      }

      /// <summary>
      /// Deletes the rotated error logs and the current error log.
      /// </summary>
      /// <returns>true when the logs were deleted</returns>
      static public bool Purge()
      {
         bool retVal = false;

         try
         {
            string oldLogDir = Path.Combine(Globals.DataFileDirectory(), "Temp");
            if (Directory.Exists(oldLogDir))
            {
               // Deletes every file in Temp, not only rotated logs.
               string[] fileList = Directory.GetFiles(oldLogDir);

               foreach (string file in fileList)
               {
                  File.Delete(file);
               }
            }

            // No error if the file is already missing. Only IOException is caught here; other
            // exceptions propagate.
            File.Delete(LOGFILENAME);
            retVal = true;
         }
         catch (IOException e)
         {
            // do nothing -- cant recover from this.
         }

         return retVal;
      }
      #endregion

      #region Private Methods
      /// <summary>
      /// Method to format exceptions and record these in the error log file.
      /// </summary>
      /// <param name="exception">The Exception object</param>
      /// <param name="additionalInfo">Additional string info to record</param>
      /// <param name="sb">The stringbuilder reference</param>
      static private void FormatException(Exception exception, string additionalInfo, StringBuilder sb)
      {
         string newline = "\r\n";
         IFormatProvider ifp = CultureInfo.CurrentCulture;
         sb.AppendFormat(ifp, "{0}------", newline);
         sb.AppendFormat(ifp, "{0}{1} Error recorded at: {2}", newline,
            Globals.ApplicationDisplayName, DateTime.Now.ToString());
         sb.AppendFormat(ifp, "{0}------", newline);

         if (exception == null)
         {
            sb.AppendFormat(ifp, "{0}{0}No Exception object has been provided.{0}", newline);
         }
         else
         {
            Exception myException = exception;
            int iLevel = 1;
            // Walks the inner-exception chain, numbering levels from 1 for the outermost.
            do
            {
               sb.AppendFormat(ifp, "{0}{0}{1}.  Exception Information{0}{2}",
                  newline, iLevel.ToString(), TEXT_SEPARATOR);
               sb.AppendFormat(ifp, "{0}Exception Type: {1}", newline, myException.GetType().FullName);
               PropertyInfo[] pis = myException.GetType().GetProperties();

               foreach (PropertyInfo pi in pis)
               {
                  // InnerException is skipped because the loop visits it next. StackTrace is
                  // skipped because it is written below, truncated.
                  if ((pi.Name != "InnerException") && (pi.Name != "StackTrace"))
                  {
                     if (pi.GetValue(myException, null) == null)
                     {
                        sb.AppendFormat(ifp, "{0}{1}: NULL", newline, pi.Name);
                     }
                     else
                     {
                        sb.AppendFormat(ifp, "{0}{1}: {2}", newline, pi.Name, pi.GetValue(myException, null));
                     }
                  }
               }

               // setup additional information, if any...
               if (!string.IsNullOrEmpty(additionalInfo))
               {
                  sb.AppendFormat(ifp, "{0}{0}  Additional Information{0}{1}", newline, TEXT_SEPARATOR);
                  sb.AppendFormat(ifp, "{0}{1}", newline, additionalInfo);
               }

               if (myException.StackTrace != null)
               {
                  sb.AppendFormat(ifp, "{0}{0}  StackTrace Information{0}{1}", newline, TEXT_SEPARATOR);
                  // Only the first 1000 characters of a longer stack trace are kept.
                  if (myException.StackTrace.Length > 1000)
                  {
                     sb.AppendFormat(ifp, "{0}{1}", newline, myException.StackTrace.Substring(0, 1000));
                  }
                  else
                  {
                     sb.AppendFormat(ifp, "{0}{1}", newline, myException.StackTrace);
                  }
               }
               myException = myException.InnerException;
               iLevel++;

            } while (myException != null);
         }

         sb.AppendFormat(ifp, "{0}------{0}{0}{0}{0}{0}{0}", newline);

      }
      #endregion
   }
}
