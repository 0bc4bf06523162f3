/*
 * Base builder for plain F-blocks. It matches F-blocks whose identity role is Logic and wraps the
 * block data and the plain coded link logic in a generic plain logic block typed to coded blocks.
 * The library, source, data-block and RtgCom builders derive from it and add origin, group and
 * block-kind conditions to this test.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using IBlockExtension = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IBlockExtension;
using IFCodedBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFCodedBlock;
using IFBlockExtension = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension;
using IFPlainBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock;
using IFSupplementObject = Siemens.Welrator.Safety.Interface.FOM.Supplements.IFSupplementObject;
using BlockMainRole = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockMainRole;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class FPlainLogicBlockBuilder : BlockExtensionBuilderBase
    {
        public override IEnumerable<Type> BaseInterfaceTypes => [typeof(IFBlockExtension), typeof(IBlockExtension)];

        public FPlainLogicBlockBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        /// <summary>
        /// There is no null check on buildInfo here. The derived builders that override this method
        /// do their own check.
        /// </summary>
        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            FunctionalBlockData coreData = CreateFunctionalBlockData(buildInfo);
            return new FPlainLogicBlock<IFCodedBlock>(coreData, PlainCodedLinkLogic);
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            // Unlike the frame builder, this test does not check fObject and reads only buildInfo.
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            return buildInfo.IsFBlock && buildInfo.FBlockIdentity.Role == BlockMainRole.Logic;
        }

        public override IEnumerable<Type> InterfaceTypes => [typeof(IFPlainBlock)];
    }
}
