using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Siemens.Welrator.Hmi.Utah.Framework;

/// <summary>
/// Serialization helper
/// </summary>
internal class SerializationHelper : ISerializationHelper
{
    #region Fields
    /// <summary>
    /// Captured SmartStart object file
    /// </summary>
    protected string file;
    #endregion

    #region Construction and destruction
    /// <summary>
    /// Constructor of SerializationHelper
    /// </summary>
    /// <param name="file">Path to file</param>
    [ExcludeFromCodeCoverage]
    internal SerializationHelper(string file)
    {
        // The path is kept as given and is not checked or normalised here; FileExists, Serialize
        // and Deserialize all use it unchanged.
        this.file = file;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    internal SerializationHelper()
    {
        // Without an explicit path, the snapshot lives in the user's temp folder under the
        // configured SmartStart file name.
        file = this.GetFileName();
    }
    #endregion

    #region Methods

    /// <summary>
    /// Gets the file name
    /// </summary>
    /// <returns>The path of file</returns>
    protected string GetFileName()
    {
        // If the temp path lookup fails and the exception is not rethrown, the empty string is
        // returned, and every file operation on it then fails or finds nothing.
        var fullFileName = string.Empty;
        try
        {
            fullFileName = Path.GetTempPath();
            fullFileName = Path.Combine(fullFileName, ConfigurationHelper.SmartStartFileNameAndExtension);
        }
        catch (Exception ex)
        {
            ErrorService.AddMessageToLogFile(this, ex);
            SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
        }

        return fullFileName;
    }

    /// <summary>
    /// True if file exists, false otherwise.
    /// </summary>
    public bool FileExists => File.Exists(this.file);

    /// <summary>
    /// Deletes file
    /// </summary>
    /// <returns>True in file is deleted, false otherwise.</returns>
    public bool DeleteFile()
    {
        var success = false;
        if (this.FileExists)
        {
            try
            {
                File.Delete(this.file);
                success = true;
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
                SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
                success = false;
            }
        }
        else
        {
            success = true;
        }
        return success;
    }

    /// <summary>
    /// Serializes an object graph to a file.
    /// </summary>
    /// <param name="smartStartObject">The object to be serialized.</param>
    /// <returns>True, if serialization is successfull, false otherwise.</returns>
    public bool Serialize(SmartStartObject smartStartObject)
    {
        // The old file is removed first. If it exists but cannot be deleted, nothing is written
        // and the method returns false.
        if (this.DeleteFile())
        {
            try
            {
                using Stream stream = new FileStream(this.file, FileMode.Create, FileAccess.Write, FileShare.None);
                // The inner catch handles formatter failures while the stream is still open. The
                // outer catch handles failures to open or dispose the stream, so both are logged
                // the same way.
                try
                {
                    UtahBinaryFormatter.Serialize(stream,
                                                  smartStartObject,
                                                  SerializationContext.Storage,
                                                  CompressionLevel.Fastest);
                    return true;
                }
                catch (Exception ex)
                {
                    ErrorService.AddMessageToLogFile(this, ex);
                    SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
                }
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
                SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
            }
        }
        // This point is reached when the delete fails or either catch swallows an exception;
        // callers only see false.
        return false;
    }

    /// <summary>
    /// Deserializes an object graph from a file.
    /// </summary>
    /// <returns>A <see cref="SmartStartObject"/> object or null.</returns>
    public SmartStartObject? Deserialize()
    {
        // A missing file gives null without any logging, the same result as a file that cannot be
        // read.
        if (!this.FileExists)
        {
            return null;
        }

        SmartStartObject? smartStartObject = null;
        try
        {
            using Stream stream = new FileStream(this.file, FileMode.Open, FileAccess.Read, FileShare.Read);

            try
            {
                smartStartObject = UtahBinaryFormatter.Deserialize<SmartStartObject>(stream);
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
                SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
            }
        }
        catch (Exception ex)
        {
            ErrorService.AddMessageToLogFile(this, ex);
            SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
        }

        // This stays null when deserialization throws and the exception is not rethrown.
        return smartStartObject;
    }

    /// <summary>
    /// Cleans up file
    /// </summary>
    /// <returns>True, if successfull; otherwise, false</returns>
    public bool CleanUp()
    {
        return this.DeleteFile();
    }

    /// <summary>
    /// Checks if this files is free for particpate in migration:
    /// - it is not existent
    /// - it is outdated, older than 3 hours.
    /// </summary>
    /// <returns>True if the file is free, false otherwise.</returns>
    [ExcludeFromCodeCoverage]
    public bool IsFree()
    {
        if (this.FileExists)
        {
            var thresholdDatetime = DateTime.Now;

            // The age check uses this.file, so existence and age are taken from the same file.
            var file = this.file;
            var lastWriteTime = File.GetLastWriteTime(file);

            var ts = new TimeSpan(3, 0, 0); // 3 hours timeout
            // This is local-time arithmetic. With a last write at 10:00, the file counts as free
            // only after 13:00. Exactly three hours old is still not free.
            if ((thresholdDatetime - ts) > lastWriteTime)
            {
                return true;
            }

            return false;
        }

        return true;
    }
    #endregion
}
