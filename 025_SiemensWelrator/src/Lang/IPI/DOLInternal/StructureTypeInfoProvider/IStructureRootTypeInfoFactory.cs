using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider
{
    /// <summary>
    /// Creates the type information (type RID, CRC, consistency) of a structure root; offered as a
    /// service by the block's structure data view where the block supports it.
    /// </summary>
    public interface IStructureRootTypeInfoFactory
    {
        /// <param name="structureItem">The structure root; it also contributes to the CRC.</param>
        /// <param name="crcProvider">Calculates the typesafe address CRC.</param>
        IStructureRootTypeInfo CreateStructureRootTypeInfo(IStructureItem structureItem, ITypesafeAddressCRCProvider crcProvider);
    }
}
