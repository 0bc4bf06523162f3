using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider
{
    /// <summary>
    /// Creates the type information (type RID and CRCs) of one structure member; offered as a
    /// service by the member's structure data.
    /// </summary>
    public interface IStructureMemberTypeInfoFactory
    {
        /// <param name="crcContributor">The structure item of the member, which contributes to the CRCs.</param>
        /// <param name="crcProvider">Calculates the typesafe address CRCs.</param>
        IStructureMemberTypeInfo CreateStructureMemberTypeInfo(ITypesafeAddressCRCContributor crcContributor, ITypesafeAddressCRCProvider crcProvider);
    }
}
