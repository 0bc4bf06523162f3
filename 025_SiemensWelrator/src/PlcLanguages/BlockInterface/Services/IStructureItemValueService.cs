using System;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Services
{
    /// <summary>
    /// Interface for service to retrieve structure item values
    /// Cached files have to be checked before in [BrowsePath]/Members/Member/StartValue/@Value,  followed by [BrowsePath]/Members/Member/RefusedStartValue/@Value
    /// </summary>
    /// <remarks>If start values should changed via SetStructureItemStartValue, you are provided with the structure item itself.</remarks>
    public interface IStructureItemValueService
    {
        /// <summary>
        /// Gets the the offline start value of the structure item given by its id.
        /// </summary>
        /// <returns>the start value</returns>
        String GetOfflineStartValue();
    }
}
