/*
 * Writes a string to a file as UTF-8 with a byte order mark, creating any missing directories
 * first. Access failures and I/O failures are rethrown as UserException, each with a feedback
 * category and resource id.
 */
namespace Siemens.Welrator.Lang.Documents.DAC
{
    using System;
    using System.IO;
    using System.Security;
    using System.Text;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.Documents.DACPrivate;

    internal class ExportFileHandler : IExportFileHandler
    {
        public void CreateFile(string filePathName, string content)
        {
            try
            {
                // This ArgumentNullException is not caught by the handlers below, so it reaches
                // the caller unchanged.
                if (string.IsNullOrEmpty(filePathName))
                {
                    throw new ArgumentNullException(nameof(filePathName), "DestinationFolder cannot be empty");
                }

                // Creates every missing directory on the path and does nothing if they already
                // exist.
                Directory.CreateDirectory(Path.GetDirectoryName(filePathName));

                // Ensure that our file gets written as ASCII/UTF8
                using (var stream = new FileStream(filePathName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // Passing true makes the StreamWriter emit the UTF-8 preamble, and
                    // FileMode.Create truncates any existing file before writing.
                    var encoding = new UTF8Encoding(true);

                    using (var fileWriter = new StreamWriter(stream, encoding))
                    {
                        fileWriter.Write(content);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Access denied is reported with the same id whether it comes from file system
                // permissions or from a SecurityException.
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_Feedback_AccessDenied",
                    null);
            }
            catch (SecurityException)
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_Feedback_AccessDenied",
                    null);
            }
            catch (IOException)
            {
                // IOException also covers DirectoryNotFoundException, PathTooLongException and a
                // file locked by another process, so all of these are reported with this one id.
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_GenerateASCII_DirectoryNotExist");
            }
        }
    }
}
