/*
 * Recognizes failsafe logic blocks that come from the companion standard library and wraps each
 * one in an FCodedLibraryBlock. The accept test builds on FCodedLogicBlockBuilder, so a block must
 * be an F-block with the Logic main role and must also have the companion-library origin.
 * CreateInstance derives functional block data once and feeds it both to the new object and to the
 * library block that the FOM business-logic factory creates from it. It also passes the inherited
 * plain coded link logic and block candidate finder.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    /// <summary>
    /// Builder for the FBlockExtensionCore based on the FunctionalCoreCreationData.
    /// </summary>
    internal class FCodedLibraryBlockBuilder : FCodedLogicBlockBuilder
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        public FCodedLibraryBlockBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return new[] { typeof(IFBlockExtension), typeof(IBlockExtension), typeof(IFCodedBlock), typeof(IFLibraryBlock), typeof(ILibraryBlock), typeof(IFFrameLibraryBlock) }; }
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IFCodedLibraryBlock) }; }
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.CompanionStandardLibrary;
        }
 
        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            // Held in a local so that the wrapper and the factory-created library block are built
            // from the same flockData value.
            FunctionalBlockData flockData = CreateFunctionalBlockData(buildInfo);

            return new FCodedLibraryBlock(flockData,
                FomFunctionalObjectsBlFactory.CreateFLibraryBlock(flockData),
                PlainCodedLinkLogic, BlockCandidateFinder);
        }
    }
}
