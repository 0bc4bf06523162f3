using System.Collections.Generic;
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
    /// <summary>
    /// Finds redundant structural parts of a declaration and removes them only when repair is true;
    /// the findings are logged either way.
    /// </summary>
    internal interface ICheckAndRepairForRedundantXmlParts
    {
        /// <summary>
        /// Checks there are redundant parts in the given list and repairs them.
        /// </summary>
        /// <param name="declaration">The declaration.</param>
        /// <param name="parts">The parts.</param>
        /// <param name="repair">The repair.</param>
        /// <param name="logger">The logger.</param>
        /// <returns><c>true</c> if there were no redundant parts, <c>false</c> otherwise.</returns>
        bool CheckAndRepair(IDeclaration declaration, IList<Storage::IXmlStructuralPartBase> parts, bool repair, IConsistencyLogger logger);
    }
}
