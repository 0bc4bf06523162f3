using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// An interface for the AAIS <code>MasterCopyFailsafeDeterminer</code> class wrapper.
    /// To be implemented by clients who want to wrap the <code>MasterCopyFailsafeDeterminer</code> class for testing purpose.
    /// </summary>
    public interface IMasterCopyFailsafeDeterminer
    {
        /// <summary>
        /// Gets a value indicating if the iterator contains a failsafe object.
        /// </summary>
        /// <param name="coreObjects">The iterator of core objects which contains different objects.</param>
        /// <returns>
        /// true if the iterator contains a failsafe object, otherwise false.
        /// </returns>
        bool ContainsFailsafeObject(IEnumerable<ICoreObject> coreObjects);
    }
}
