/*
 * Recognizes failsafe system data blocks that are not instance DBs and wraps each one in an
 * FCodedSystemDb. CanBuildConcrete keeps FCodedLogicBlockBuilder's F-block and Logic-role checks
 * and adds origin and block-kind checks. CreateInstance derives the functional block data once and
 * passes it both to the new object and to the factory that creates its has-data-block part,
 * together with the plain coded link logic.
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
    internal class FCodedSystemDbBuilder : FCodedLogicBlockBuilder
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        public FCodedSystemDbBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return new[] { typeof(IFCodedBlock) }; }
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IFCodedSystemDb) }; }
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            // The !IsInstanceDb condition is the only difference from
            // FCodedSystemInstanceDbBuilder's test, so for a given buildInfo at most one of the
            // two accepts.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.OmsObject && buildInfo.IsDataBlock && !buildInfo.IsInstanceDb;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            FunctionalBlockData flockData = CreateFunctionalBlockData(buildInfo);

            return new FCodedSystemDb(flockData,
                FomFunctionalObjectsBlFactory.CreateFHasDataBlock(flockData),
                PlainCodedLinkLogic);
        }
    }
}
