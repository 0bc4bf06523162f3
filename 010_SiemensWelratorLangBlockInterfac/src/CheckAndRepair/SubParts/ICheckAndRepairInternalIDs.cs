using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
    /// <summary>
    /// Unlike the other sub-part checks this returns nothing, so its result can only be seen
    /// through the logger.
    /// </summary>
    internal interface ICheckAndRepairInternalIDs
    {
        /// <summary>
        /// Find, check and repair missing or invalid id's in parts.
        /// </summary>
        /// <param name="declaration">the corresponding declaration.</param>
        /// <param name="parts">The subparts.</param>
        /// <param name="repair">mode repair.</param>
        /// <param name="logger">Logger for the messages.</param>
        void CheckAndRepair(IDeclaration declaration, IList<Storage::IXmlStructuralPartBase> parts, bool repair, IConsistencyLogger logger);
    }
}
