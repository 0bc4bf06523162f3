/*
 * Recognizes failsafe system code blocks and wraps each one in an FCodedSystemBlock built from the
 * functional block data and the plain coded link logic. The accept test starts from
 * FCodedLogicBlockBuilder's F-block and Logic-role checks and narrows them to blocks of OMS-object
 * origin. BaseInterfaceTypes names IFCodedBlock, the interface that the parent builder reports in
 * its InterfaceTypes.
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
    internal class FCodedSystemBlockBuilder : FCodedLogicBlockBuilder
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        public FCodedSystemBlockBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }
        
        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return new[] { typeof(IFCodedBlock) }; }
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IFCodedSystemBlock) }; }
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if(buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            // A block must be a code block and must not be a data block. This separates it from
            // the system DB and system instance DB builders, which require IsDataBlock with the
            // same origin.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.OmsObject && buildInfo.IsCodeBlock && !buildInfo.IsDataBlock;
        }
  
        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            return new FCodedSystemBlock(CreateFunctionalBlockData(buildInfo), PlainCodedLinkLogic);
        }
    }
}
