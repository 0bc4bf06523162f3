using PB = Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
    /// <summary>
    /// Interface for CheckAndRepair NoCopyFlag in parts.
    /// </summary>
    internal interface ICheckAndRepairNoCopyFlag
    {
        /// <summary>
        /// Checks the and repair.
        /// </summary>
        /// <param name="declaration">The declaration.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="repair">if set to <c>true</c> repair.</param>
        /// <param name="part">The part.</param>
        void CheckAndRepair(IDeclaration declaration, IConsistencyLogger logger, bool repair, Storage::IXmlStructurePart part);
    }
}
