/*
 * Builds vendor-library plain blocks that are code blocks in the miscellaneous program blocks
 * group. It takes the library builder's match and narrows it. It then creates a library source
 * block from the block data, a library-block part and the plain coded link logic, without the
 * candidate finder that the parent passes. Its base interface list holds only the plain block
 * interface.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using IFPlainBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock;
using IFPlainLibrarySourceBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainLibrarySourceBlock;
using BlockGroup = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockGroup;
using IFSupplementObject = Siemens.Welrator.Safety.Interface.FOM.Supplements.IFSupplementObject;
using BlockOrigin = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class FPlainLibrarySourceBlockBuilder : FPlainLibraryBlockBuilder
    {
        public override IEnumerable<Type> BaseInterfaceTypes => [typeof(IFPlainBlock)];
        public override IEnumerable<Type> InterfaceTypes => [typeof(IFPlainLibrarySourceBlock)];

        public FPlainLibrarySourceBlockBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            // Every condition must hold: F-block, Logic role, VendorLibrary origin (tested in the
            // parent and again here), MiscellaneousProgramBlocks group and IsCodeBlock. So a
            // vendor-library data block in that group fails here but still passes the parent's
            // broader test.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.VendorLibrary && buildInfo.FBlockIdentity.Group == BlockGroup.MiscellaneousProgramBlocks && buildInfo.IsCodeBlock;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            FunctionalBlockData coreData = CreateFunctionalBlockData(buildInfo);
            Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFLibraryBlock fLibraryBlock = FomFunctionalObjectsBlFactory.CreateFLibraryBlock(coreData);
            return new FPlainLibrarySourceBlock(coreData, fLibraryBlock, PlainCodedLinkLogic);
        }
    }
}
