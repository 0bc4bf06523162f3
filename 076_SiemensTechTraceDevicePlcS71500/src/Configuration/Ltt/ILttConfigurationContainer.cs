using System;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt
{
    /// <summary>
    /// Container for Ltt configurations, which are stored as files in a folder.
    /// </summary>
    internal interface ILttConfigurationContainer : IBaseConfigurationContainer, IDisposable
    {
        /// <summary>
        /// The folder path which is represented by an object that encapsulates the functionality of this folder.
        /// </summary>
        ILttConfigurationFolderPath LttConfigurationFolderPath { get; }

        /// <summary>
        /// The prefix of the ltt configuration file
        /// </summary>
        string FileNamePrefix { get; }
    }
}
