using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
    /// <summary>
    /// The check and repair section IDs
    /// </summary>
    internal interface ICheckAndRepairSectionIDs
    {
        /// <summary>
        /// Checks and repairs internal ID's in SectionLines.
        /// </summary>
        /// <param name="declaration">the declaration</param>
        /// <param name="repair">repair mode or checking as well</param>
        /// <param name="logger">Logger for logging results</param>
        void CheckAndRepair(IDeclaration declaration, bool repair, IConsistencyLogger logger);
    }
}
