using Siemens.Automation.Basics;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Methods to handle trace events files.
    /// </summary>
    interface IEventsFileHelper
    {
        /// <summary>
        /// Gets the path of the Events file.
        /// </summary>
        /// <param name="workingContext">The workingContext.</param>
        /// <param name="configuration">current <see cref="ITraceConfigurationReadOnly"/> element, i.e. configuration.</param>
        /// <returns>The path of the Events file.</returns>
        string GetAbsolutePath(IWorkingContext workingContext, ITraceConfigurationReadOnly configuration);

        /// <summary>
        /// Gets the event file name of a <see cref="ITraceRecord"/>.
        /// </summary>
        /// <param name="record">Trace record.</param>
        /// <returns>The event file name.</returns>
        string GetFileName(ITraceRecord record);

        /// <summary>
        /// Gets the name of the unfiltered Events file of a <see cref="ITraceRecord"/>.
        /// </summary>
        /// <param name="record">Trace record.</param>
        /// <returns>Path of unfiltered Event File</returns>
        string GetUnFilteredFileName(ITraceRecord record);

        /// <summary>
        /// Opens the file or folder of a <see cref="ITraceRecord"/> with the standard editor.
        /// </summary>
        /// <param name="path">>Path of the file or folder which shall be opend.</param>
        void OpenFileOrFolder(string path);
    }
}
