using System.Collections.Generic;
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
    /// <summary>
    /// The check and repair part hierarchy interface.
    /// </summary>
    internal interface ICheckAndRepairPartHierarchy
    {
        /// <summary>
        /// Checks and repairs the part hierarchy.
        /// </summary>
        /// <param name="declaration">The declaration.</param>
        /// <param name="parts">The parts.</param>
        /// <param name="repair">if set to <c>true</c> repair.</param>
        /// <param name="logger">The logger.</param>
        /// <returns><c>true</c> if check and repair xml part hierarchy is checked and repaired; otherwise <c>false</c>.</returns>
        bool CheckAndRepair(IDeclaration declaration, IList<Storage::IXmlStructuralPartBase> parts, bool repair, IConsistencyLogger logger);
    }
}
