/*
 * Recognizes failsafe system instance data blocks and wraps each one in an FCodedSystemInstanceDb.
 * The accept test runs FCodedLogicBlockBuilder's F-block and Logic-role checks first, then
 * requires OMS-object origin, a data block and an instance DB. CreateInstance uses one functional
 * block data value for both the new object and the has-data-block object that the FOM
 * business-logic factory creates, and adds the plain coded link logic.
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
    internal class FCodedSystemInstanceDbBuilder : FCodedLogicBlockBuilder
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        public FCodedSystemInstanceDbBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return new[] { typeof(IFCodedBlock) }; }
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IFCodedSystemInstanceDb) }; }
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            // Example: an OMS-object F-block with the Logic role that is both a data block and an
            // instance DB is accepted here. The same block with IsInstanceDb false fails here and
            // passes FCodedSystemDbBuilder's test instead.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.OmsObject && buildInfo.IsDataBlock && buildInfo.IsInstanceDb;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            FunctionalBlockData flockData = CreateFunctionalBlockData(buildInfo);

            return new FCodedSystemInstanceDb(flockData,
                FomFunctionalObjectsBlFactory.CreateFHasDataBlock(flockData),
                PlainCodedLinkLogic);
        }
    }
}
