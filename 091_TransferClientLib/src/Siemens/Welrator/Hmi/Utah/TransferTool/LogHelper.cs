/*
 * Appends lines stamped with the local time and process id to a fixed log file in the temp folder.
 * Before each write, WriteLog rotates an existing file once it reaches one million bytes or reads
 * as default or ASCII encoded, moving it to a single .1 backup that replaces any older one. Lines
 * are written as UTF-16. I/O and security failures are swallowed, so callers never see logging
 * errors. LogException sends the exception's full text through WriteLog.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Text;

namespace Siemens.Welrator.Hmi.Utah.TransferTool
{
    public static class LogHelper
    {
        public static void WriteLog(string text)
        {
            try
            {
                if (File.Exists(LogFile))
                {
                    bool isLowEncoding = false;
                    using (StreamReader sr = new StreamReader(LogFile, Encoding.Default, true))
                    {
                        // Peek makes the reader consume any byte order mark so CurrentEncoding is
                        // detected; a file without one keeps the Default fallback and is rotated.
                        sr.Peek();
                        Encoding fileEncoding = sr.CurrentEncoding;
                        if (fileEncoding == Encoding.Default || fileEncoding == Encoding.ASCII)
                        {
                            isLowEncoding = true;
                        }
                    }

                    FileInfo fileInfo = new FileInfo(LogFile);
                    if (fileInfo.Length >= 1000000 | isLowEncoding)
                    {
                        string logOldFile = LogFile + ".1";
                        if (File.Exists(logOldFile))
                        {
                            File.Delete(logOldFile);
                        }
                        File.Move(LogFile, logOldFile);
                    }
                }
            }
            catch (IOException) { }

            try
            {
                using (FileStream fs = new FileStream(LogFile, FileMode.Append, FileAccess.Write, FileShare.Read))
                {
                    using (StreamWriter writer = new StreamWriter(fs, Encoding.Unicode))
                    {
                        writer.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ES"));
                        // Padding the id to five characters keeps entries aligned; for example, id
                        // 42 is written as "(   42) ".
                        string pid = Process.GetCurrentProcess().Id.ToString().PadLeft(5);
                        writer.Write("(" + pid + ") ");
                        writer.WriteLine(text);
                    }
                }
            }
            catch (SecurityException) { }
            catch (IOException) { }
        }

        public static void LogException(object caller, Exception exception)
        {
            WriteLog(exception.ToString());
        }

        static string LogFile = Path.Combine(Path.GetTempPath(), "PackAndGoTransfer.log");
    }
}
