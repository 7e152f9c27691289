using System;

namespace QUADETOR.UI.Controller.Utility
{
    /// <summary>
    /// Specifies access to the given object
    /// </summary>
    [Flags]
    public enum FileAccess : uint
    {
        /// <summary>
        /// Enables reading data from the file
        /// </summary>
        Read = 0x80000000,
        /// <summary>
        /// Enables writing data to the file
        /// </summary>
        Write = 0x40000000,
        /// <summary> 
        /// Enables executing operations on the file
        /// </summary>
        Execute = 0x20000000,
        /// <summary>
        /// Enables reading, writing, and executing on the file
        /// </summary>
        All = 0x10000000
    }

    /// <summary>
    /// Specifies access to the given object
    /// </summary>
    public enum FileAccessEx
    {
        /// <summary>
        /// Enables Read to the file
        /// </summary>
        Read = 1,
        /// <summary>
        /// Enables writing to the file
        /// </summary>
        Write = 2,
        /// <summary>
        /// Enables both reading and writing to the file
        /// </summary>
        ReadWrite = 3
    }

    /// <summary>
    /// Specifies what FileShare concurrent access to the given object
    /// </summary>
    public enum FileShare
    {
        /// <summary>
        /// Locks the file. Prevents any other access to the file.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Sets FileShare read only.
        /// </summary>
        Read = 0x1,
        /// <summary>
        /// Sets FileShare write only (exclusive write).
        /// </summary>
        Write = 0x2,
        /// <summary>
        /// Sets FileShare read and write.
        /// </summary>
        ReadWrite = 0x3,
        /// <summary>
        /// Sets delete to the FileShare.
        /// </summary>
        Delete = 0x4
    }

    /// <summary>
    /// Specifies options for file open
    /// </summary>
    public enum FileCreateDisposition
    {
        /// <summary>
        /// Creates a new file. The function fails if a specified file exists.
        /// </summary>
        CreateNew = 1,
        /// <summary>
        /// Creates a new file. If a file exists, it is overwritten.
        /// </summary>
        CreateAlways = 2,
        /// <summary>
        /// Opens an existing file. The function fails if the file does not exist.
        /// </summary>
        OpenExisting = 3,
        /// <summary>
        /// Opens a file.If the specified file exists and can be opened with write access,
        /// the function succeeds.  Is useful for multiple processes in accessing the same file.
        /// </summary>
        OpenAlways = 4,
        /// <summary>
        /// Opens an existing file. Once opened, the file is truncated so that its size is zero bytes.
        /// The calling process must open the file with at least GENERIC_WRITE access.
        /// The function fails if the file does not exist.
        /// </summary>
        TruncateExisting = 5,
        /// <summary>
        /// Opens the file for the loader
        /// </summary>
        OpenForLoader = 6
    }

    /// <summary>
    /// Specifies file flags
    /// </summary>
    public enum FileFlags : uint
    {
        /// <summary>
        /// Data is written through the cache directly to the device.
        /// </summary>
        WriteThrough = 2147483648,
        /// <summary>
        /// Performs asynchronous read and write operations.
        /// </summary>
        Overlapped = 1073741824,
        /// <summary>
        /// File Cache is optimized for random access.
        /// </summary>
        RandomAccess = 268435456,
        /// <summary>
        /// File Cache is optimized for sequential access from the beginning to end of the file.
        /// </summary>
        SequentialScan = 134217728,
        /// <summary>
        /// Deletes the file when it is closed.
        /// </summary>
        DeleteOnClose = 67108864
    }
} // End Namespace
