using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider
{
    /// <summary>
    /// Gives the runtime ids (RIDs) of the types of a structure.
    /// </summary>
    public interface IRidProvider
    {
        /// <summary>
        /// The type RID of a block: a data block takes it from the block it is derived from.
        /// </summary>
        uint CreateTypeRidFromBlock(IIECPLObject iecplObject);
    }
}
