/*
 * Builds the StructureRootTypeInfo of a block's structure root from a services object. That object
 * bundles the CRC provider and structure item given on each call with the block's IECPL object and
 * the RID provider set at construction. The IECPL object is fetched from the block's core object
 * on every call rather than held by the factory. Each services object also gets its own new state
 * provider.
 */
using System;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL;
using Siemens.Welrator.Lang.IPI.Common.StructureTypeInfoProvider;
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>
    /// Creates the type information of a block's structure root: the block's RID comes from the
    /// given RID provider and the root's consistency from the structure item state provider.
    /// </summary>
    internal sealed class StructureRootTypeInfoFactory : IStructureRootTypeInfoFactory
    {
        private readonly ICoreObject m_CoreObjectOfBlock;
        private readonly IRidProvider m_RidProvider;

        public StructureRootTypeInfoFactory(ICoreObject coreObjectOfBlock, IRidProvider ridProvider)
        {
            // Both dependencies are checked for null here, while the structure item and CRC
            // provider passed later to CreateStructureRootTypeInfo are not checked.
            m_CoreObjectOfBlock = coreObjectOfBlock ?? throw new ArgumentNullException(nameof(coreObjectOfBlock));
            m_RidProvider = ridProvider ?? throw new ArgumentNullException(nameof(ridProvider));
        }

        public IStructureRootTypeInfo CreateStructureRootTypeInfo(IStructureItem structureItem, ITypesafeAddressCRCProvider crcProvider)
        {
            return new StructureRootTypeInfo(new Services(crcProvider, structureItem, m_CoreObjectOfBlock.GetIECPLObject(), m_RidProvider));
        }

        private sealed class Services : StructureRootTypeInfo.IServices
        {
            public Services(ITypesafeAddressCRCProvider crcProvider, IStructureItem structureItem, IIECPLObject iecplObject, IRidProvider ridProvider)
            {
                CrcProvider = crcProvider;
                // The as cast yields null when the structure item does not implement the
                // contributor interface, so the contributor can be null even though StructureItem
                // itself is set.
                CrcContributor = structureItem as ITypesafeAddressCRCContributor;
                IecplObject = iecplObject;
                StructureItemStateProvider = new StructureItemStateProvider();
                StructureItem = structureItem;
                RidProvider = ridProvider;
            }

            public ITypesafeAddressCRCProvider CrcProvider { get; }

            public ITypesafeAddressCRCContributor CrcContributor { get; }

            public IIECPLObject IecplObject { get; }

            public IStructureItemStateProvider StructureItemStateProvider { get; }

            public IStructureItem StructureItem { get; }

            public IRidProvider RidProvider { get; }
        }
    }
}
