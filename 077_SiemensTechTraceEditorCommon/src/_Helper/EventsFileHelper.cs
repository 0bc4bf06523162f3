/*
 * Builds the CSV file names of a trace record and opens results in Windows Explorer. A name is
 * made from the device name with invalid file name characters removed, the trace name and the
 * activation time in local time. GetAbsolutePath uses the same name to decide whether to point at
 * the file or at the project's user files directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Siemens.TechTrace.Editor.Common.Service;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal class EventsFileHelper : IEventsFileHelper
    {
        private const string s_Extension = ".csv";
        private const string s_UnFilteredPostfix = "_unfiltered";

        private static readonly string s_ExplorerExePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "explorer.exe");

        /// <summary>
        /// Regex character class of every invalid file name character; the + lets a single
        /// replacement remove a whole run of them.
        /// </summary>
        private static readonly string s_FileNameInvalidChars = @"[" + Regex.Escape(new string(Path.GetInvalidFileNameChars())) + @"]+";

        private static IEventsFileHelper s_Instance;

        public static IEventsFileHelper Instance => s_Instance ?? (s_Instance = new EventsFileHelper());

        private EventsFileHelper()
        {
        }

        public string GetAbsolutePath(IWorkingContext workingContext, ITraceConfigurationReadOnly configuration)
        {
            var projectService = BusinessLogicHelper.LoadDlc<IProjectService>(workingContext.DlcManager, DlcServiceId.ProjectService, false);

            var userFilesDirectory = projectService.GetUserFilesDirectory(configuration.DeviceCoreObject);
            ITraceRecord record = configuration as ITraceRecord;
            // Only a trace record has a file name, so any other configuration gets the directory;
            // a record whose CSV does not exist also falls back to the directory.
            if (record != null)
            {
                var filePath = Path.Combine(userFilesDirectory, GetFileName(record));
                if (File.Exists(filePath))
                {
                    userFilesDirectory = filePath;
                }
            }

            return userFilesDirectory;
        }

        public string GetFileName(ITraceRecord record) => GetFileNameWithoutExtension(record) + s_Extension;

        public string GetUnFilteredFileName(ITraceRecord record) => GetFileNameWithoutExtension(record) + s_UnFilteredPostfix + s_Extension;

        public void OpenFileOrFolder(string path)
        {
            bool doesPathExist = File.Exists(path) || Directory.Exists(path);
            bool pathValueIsFile = Path.HasExtension(path);
            // A missing path with an extension is taken to be a file not yet written, so its
            // parent folder is opened instead; the path is quoted so that spaces stay within one
            // argument.
            string argumentPathToOpen = !doesPathExist && pathValueIsFile ? Path.GetDirectoryName(path) : path;

            Process.Start(s_ExplorerExePath, "\"" + argumentPathToOpen + "\"");
        }

        private string GetFileNameWithoutExtension(ITraceRecord record)
        {
            var deviceName = record.DeviceCoreObject.GetName();
            deviceName = Regex.Replace(deviceName, s_FileNameInvalidChars, string.Empty);

            // The result has the form device_trace_yyyyMMdd_HHmmss, to which the public methods
            // append ".csv" or "_unfiltered.csv".
            return deviceName + "_" +
                   record.TraceCoreObject.GetName() + "_" +
                   string.Format("{0:yyyyMMdd_HHmmss}", record.ActivationTime.ToLocalTime());
        }
    }
}
