/*
 * Builds frame-role blocks that come from a vendor library. It reuses the frame logic builder's
 * match test and adds a VendorLibrary origin condition. It then creates a frame library block from
 * the shared functional block data and a library-block part made by the functional objects
 * factory. Its base interface list grows from the parent's one interface to five, including the
 * library and frame interfaces.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using IBlockExtension = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IBlockExtension;
using IFFrameBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFFrameBlock;
using IFFrameLibraryBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFFrameLibraryBlock;
using IFSupplementObject = Siemens.Welrator.Safety.Interface.FOM.Supplements.IFSupplementObject;
using IFBlockExtension = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension;
using ILibraryBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.ILibraryBlock;
using IFLibraryBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFLibraryBlock;
using BlockOrigin = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class FFrameLibraryBlockBuilder : FFrameLogicBlockBuilder
    {
        public override IEnumerable<Type> InterfaceTypes => [typeof(IFFrameLibraryBlock)];
        public override IEnumerable<Type> BaseInterfaceTypes => [typeof(IBlockExtension), typeof(IFBlockExtension), typeof(ILibraryBlock), typeof(IFFrameBlock), typeof(IFLibraryBlock)];

        public FFrameLibraryBlockBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            // The && short-circuits, so the parent's IsFBlock and frame-role test runs first. For
            // example, a frame block with any origin other than VendorLibrary returns false.
            // Checking buildInfo here makes a null input throw ArgumentNullException instead of
            // the parent's InvalidOperationException.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.VendorLibrary;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            FunctionalBlockData coreData = CreateFunctionalBlockData(buildInfo);
            return new FrameLibraryBlock(coreData, FomFunctionalObjectsBlFactory.CreateFLibraryBlock(coreData));
        }
    }
}
