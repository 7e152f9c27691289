using System;
using System.IO;

namespace QUADETOR.UI.Controller.Utility
{
    /// <summary>
    /// File helpers used by the data layer and the admin tool; a thin layer over System.IO.File.
    /// </summary>
    public static class FileEx
    {
        public static bool Exists(string fileName)
        {
            return File.Exists(fileName);
        }

        public static void Copy(string sourceFileName, string destFileName)
        {
            File.Copy(sourceFileName, destFileName);
        }

        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        public static void Delete(string fileName)
        {
            File.Delete(fileName);
        }

        public static void SetAttributes(string fileName, FileAttributes attributes)
        {
            File.SetAttributes(fileName, attributes);
        }

        /// <summary>
        /// Clears the read-only attribute, leaving the other attributes as they are.
        /// </summary>
        public static void SetFileWriteable(string fileName)
        {
            FileAttributes attributes = File.GetAttributes(fileName);
            if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                File.SetAttributes(fileName, attributes & ~FileAttributes.ReadOnly);
            }
        }
    }
}
