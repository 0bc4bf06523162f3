namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.ObjectFrame;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// The Interface to get the methods on the hardware configuration
    /// </summary>
    public interface IHwcnMethodFacade
    {
        /// <summary>
        /// Cultures configured on the controller.
        /// </summary>
        IEnumerable<CultureInfo> GetTargetCultureList(ICoreObject controller);
        /// <summary>
        /// Upper limit on the number of cultures the controller allows.
        /// </summary>
        int GetMaxTargetCultures(ICoreObject controller);

        /// <param name="onlineTarget">Calling should be under lock!</param>
        int GetMaxRetainMemoryFromOnline(ICoreObject onlineTarget);

        /// <summary>
        /// This method calculates the maxRetainMemorySize and remainingRetainMemorySize dynamically. 
        /// it returns dynamic maxRetainMemorySize 
        /// </summary>
        /// <param name="target">specifies the PLC</param>
        /// <returns> the dynamic maxRetainMemorySize of the specified PLC</returns>
        long GetDynamicMaxRetainMemory(ICoreObject target);

        (uint OrderNumber, string Version)? GetASModelDescription(ICoreObject offlineTarget);
    }
}
