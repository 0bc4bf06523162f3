/*
 * Builds a StructureMemberTypeInfo for one member by bundling three things into a private services
 * object that the type info reads from: the member's structure data, fixed when the factory is
 * made, and the CRC provider and contributor given on each call. A new services object is made for
 * every call.
 */
using System;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.IPI.Common.StructureTypeInfoProvider;
using Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>
    /// Creates the type information of one member from its structure data.
    /// </summary>
    internal sealed class StructureMemberTypeInfoFactory : IStructureMemberTypeInfoFactory
    {
        private readonly IMemberStructureData m_MemberStructureData;

        public StructureMemberTypeInfoFactory(IMemberStructureData memberStructureData)
        {
            // A null structure data fails here when the factory is built, not later when the first
            // type info is created.
            m_MemberStructureData = memberStructureData ?? throw new ArgumentNullException(nameof(memberStructureData));
        }

        public IStructureMemberTypeInfo CreateStructureMemberTypeInfo(ITypesafeAddressCRCContributor crcContributor, ITypesafeAddressCRCProvider crcProvider)
        {
            // The provider is passed before the contributor, the reverse of this method's
            // parameter order, to match the Services constructor.
            return new StructureMemberTypeInfo(new Services(m_MemberStructureData, crcProvider, crcContributor));
        }

        private sealed class Services : StructureMemberTypeInfo.IServices
        {
            public Services(IMemberStructureData memberStructureData, ITypesafeAddressCRCProvider crcProvider, ITypesafeAddressCRCContributor crcContributor)
            {
                MemberStructureData = memberStructureData;
                TypesafeAddressCrcProvider = crcProvider;
                TypesafeAddressCrcContributor = crcContributor;
            }

            public IMemberStructureData MemberStructureData { get; }

            public ITypesafeAddressCRCProvider TypesafeAddressCrcProvider { get; }

            public ITypesafeAddressCRCContributor TypesafeAddressCrcContributor { get; }
        }
    }
}
