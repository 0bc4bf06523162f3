using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    /// <summary>
    /// Builder for the FBlockExtensionCore based on the FunctionalCoreCreationData.
    /// </summary>
    internal class FCpuComBlockBuilder : FFrameLogicBlockBuilder
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        public FCpuComBlockBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IFCpuComBlock) }; }
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if(buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            // Same group as CpuCommunicationInstanceBuilder, but the origin is the companion
            // library. Block type is not checked here.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Group == BlockGroup.SystemFbGroup
                    && buildInfo.FBlockIdentity.Origin == BlockOrigin.CompanionStandardLibrary;
        }

        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return new[] { typeof(IFFrameBlock), typeof(IFLibraryBlock), typeof(IFFrameLibraryBlock) }; }
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if(buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            FunctionalBlockData flockData = CreateFunctionalBlockData(buildInfo);

            // The library block is built from the first data object.
            var fLibraryBlock = FomFunctionalObjectsBlFactory.CreateFLibraryBlock(flockData);

            // The wrapper gets the same data object as the one the library block holds.
            return new FCpuComBlock(flockData, fLibraryBlock);
        }
    }
}
