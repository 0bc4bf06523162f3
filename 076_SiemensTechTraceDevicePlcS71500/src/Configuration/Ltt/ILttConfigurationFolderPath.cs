using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using System;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt
{
    /// <summary>
    /// Disposable owner of the Ltt folder path; its creator must dispose it.
    /// </summary>
    internal interface ILttConfigurationFolderPath : IDisposable
    {
        /// <summary>
        /// The folder path of the ltt configuration
        /// </summary>
        string FolderPath { get; }

        /// <summary>
        /// A callback that gets called to request the initialization of a folder path.
        /// </summary>
        /// <param name="lttConfiguration">Ltt configuration instance</param>
        void InitializeFolderPath(ILttConfiguration lttConfiguration);
    }
}
