using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    /// <summary>
    /// Builder for the Communication Cover schema.
    /// </summary>
    internal class CommunicationCoverSchemaBuilder : FFrameLogicBlockBuilder
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        public CommunicationCoverSchemaBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        /// <summary>
        /// The interfaces the created block extension object can implement.
        /// </summary>
        public override IEnumerable<Type> InterfaceTypes
        {
            get
            {
                return new[] { typeof(ICommunicationCoverSchema) };
            }
        }

        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return new[] { typeof(IFFrameBlock) }; }
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null) throw new ArgumentNullException("buildInfo");

            // Only the block name is checked. Group, origin and block type are left to the base
            // builder.
            return base.CanBuildConcrete(fObject, buildInfo)
                && buildInfo.FBlockIdentity.BlockName == BlockName.CommunicationCoverSchema;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null) throw new ArgumentNullException("buildInfo");

            // The failsafe object factory is passed so the schema can create failsafe objects on
            // demand.
            return new CommunicationCoverSchema(CreateFunctionalBlockData(buildInfo), FailsafeObjectFactory);
        }

    }
}
