using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// An interface for the AAIS <code>CommonUtilities</code> class wrapper.
    /// To be implemented by clients who want to wrap the <code>CommonUtilities</code> class for testing purpose.
    /// </summary>
    public interface ICommonUtilities
    {
        /// <summary>
        /// Determines whether a given <see cref="ICoreObject"/> is an online code block, typed data block or typed user-defined data type.
        /// </summary>
        /// <param name="obj"><see cref="ICoreObject"/> under test</param>
        /// <returns>True iff obj is onlineCodeBlock or typedOnlineDataBlock or typedOnlineDataBlock (not Instance DB)</returns>
        bool IsOnlineCodeBlockDataBlockOrUdt(ICoreObject obj);

        /// <summary>
        /// Returns all <see cref="ICoreObject" /> objects of a specific type.
        /// </summary>
        /// <example>
        /// For example, <see cref="ProjectCOT" /> will yield a collection, that contains the opened PMR project's implementation.
        /// </example>
        /// <param name="typeId">
        /// The <see cref="TypeId" /> of the <see cref="ICoreObject" />s to select</param>
        /// <param name="workingContext">The <see cref="IWorkingContext" /> in the <see cref="ICoreObject" />s that should be searched</param>
        /// <param name="searchOnlyContextLocally"><code>True</code>, if only the current <see cref="CollectionFlag" />is to be searched, <code>False</code> otherwise</param>
        /// <param name="collectionFlag">The <see cref="CollectionFlag" /> of the <see cref="IWorkingContext" /> to search in</param>
        /// <returns>
        /// An <see cref="ICoreObjectCollection" /> with all the <see cref="ICoreObject" />s of the specific type found
        /// </returns>
        /// <exception cref="ArgumentNullException">workingContext</exception>
        ICoreObjectCollection GetAllCoreObjectsOfType(TypeId typeId, IWorkingContext workingContext, bool searchOnlyContextLocally = false, CollectionFlag collectionFlag = 0);
    }
}
