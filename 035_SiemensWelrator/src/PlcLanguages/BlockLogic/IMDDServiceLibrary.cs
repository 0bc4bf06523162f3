using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// MDD interface for getting library specific parameters.
    /// </summary>
    [PublicUse]    
    public interface IMDDServiceLibrary
    {
        /// <summary>
        /// Get a default version of library of type libGuid, if available.
        /// </summary>
        /// <param name="libGuid">Library identifier given as Guid</param>
        /// <param name="major">The default major version for libGuid</param>
        /// <returns>true if available, false otherwise</returns>
        bool TryGetDefaultMajorLibraryVersion(Guid libGuid, out byte major);
    }
}
