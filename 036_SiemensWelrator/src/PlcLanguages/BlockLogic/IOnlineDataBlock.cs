using Siemens.Automation.Features;
using Siemens.Welrator.Lang.Common.Attributes;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for IDataBlock related methods that are applicable for an online DB exclusively
    /// </summary>
    public interface IOnlineDataBlock : IOnlineBlock, IDataBlock
    {
        /// <summary>
        /// Gets the current work memory buffers of the DB.
        /// </summary>
        /// <param name="readFromAS">true to read the buffers from the automation system</param>
        /// <param name="currentData">The current data</param>
        /// <returns>true on success</returns>
        bool GetCurrentWorkMemoryBuffers(bool readFromAS, out OnlineBinary currentData);

        /// <summary>
        /// Gets the current load memory buffers of the DB.
        /// </summary>
        /// <param name="currentData">The current data</param>
        /// <returns>true on success</returns>
        bool GetCurrentLoadMemoryBuffers(out OnlineBinary currentData);

        /// <summary>
        /// Checks if an application was already created.
        /// </summary>
        bool IsApplicationCreated();

        /// <summary>
        /// Checks if the initial values online/offline are different.
        /// </summary>
        bool IsInitialChanged();
    }
}
