/*
 * Starts the system controller from a sibling application folder, reads its stored history before
 * a firmware update, and returns the outcome as an exit code.
 */
using System;
using System.IO;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.HistoryReader
{
   class Program
   {
      [MTAThread]
      static int Main(string[] args)
      {
         // The exit code stays -1 if startup or the history read returns false; it becomes 0 only
         // when both succeed.
         var result = -1;
         try
         {
            var systemStartupController = new SystemStartupController();
            var applicationLocation = Path.Combine(Globals.ApplicationLocation, @"..\Keller Mobile");
            var success = systemStartupController.StartInDifferentAppLocation(applicationLocation);
            if (success)
            {
               success = systemStartupController.ReadEobrHistoryBeforeFirmwareUpdate();
               if (success) // successfully loaded
               {
                  result = 0;
               }
            }
         }
         catch (Exception ex)
         {
            ErrorLog.RecordException(ex);
            // -99 marks a thrown exception, separating it from a plain failure (-1).
            result = -99;
         }
         return result;
      }
   }
}
