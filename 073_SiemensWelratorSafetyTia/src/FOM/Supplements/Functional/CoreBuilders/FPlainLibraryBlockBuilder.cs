/*
 * Builds plain, Logic-role F-blocks from a vendor library. Matching takes the plain logic
 * builder's test and adds the VendorLibrary origin. Creation combines the functional block data, a
 * library-block part from the functional objects factory, the plain coded link logic and the block
 * candidate finder. Its six base interface types include the frame library interface.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using IFBlockExtension = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension;
using IBlockExtension = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IBlockExtension;
using IFPlainBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock;
using IFLibraryBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFLibraryBlock;
using ILibraryBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.ILibraryBlock;
using IFFrameLibraryBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFFrameLibraryBlock;
using IFPlainLibraryBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainLibraryBlock;
using IFSupplementObject = Siemens.Welrator.Safety.Interface.FOM.Supplements.IFSupplementObject;
using BlockOrigin = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class FPlainLibraryBlockBuilder : FPlainLogicBlockBuilder
    {
        public override IEnumerable<Type> BaseInterfaceTypes => [typeof(IFBlockExtension), typeof(IBlockExtension), typeof(IFPlainBlock), typeof(IFLibraryBlock), typeof(ILibraryBlock), typeof(IFFrameLibraryBlock)];
        public override IEnumerable<Type> InterfaceTypes => [typeof(IFPlainLibraryBlock)];

        public FPlainLibraryBlockBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            // The parent test (IsFBlock and Logic role) runs before the origin test. So a
            // vendor-library block in the frame role fails here, and the frame library builder's
            // own test matches it instead. The library source block builder derives from this
            // class and adds more conditions.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.VendorLibrary;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            FunctionalBlockData coreData = CreateFunctionalBlockData(buildInfo);
            // Of the plain builders here, this is the only one that passes the candidate finder
            // into the block it creates.
            return new FPlainLibraryBlock(coreData, FomFunctionalObjectsBlFactory.CreateFLibraryBlock(coreData), PlainCodedLinkLogic, BlockCandidateFinder);
        }
    }
}
