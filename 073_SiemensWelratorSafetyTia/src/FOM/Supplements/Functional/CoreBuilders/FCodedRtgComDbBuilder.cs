/*
 * Recognizes failsafe system data blocks of the runtime group and wraps each one in an
 * FCodedRtgComDB. Its accept test extends FCodedSystemDbBuilder's test, which in turn extends
 * FCodedLogicBlockBuilder's. CreateInstance pairs the functional block data with a has-data-block
 * object that the FOM business-logic factory builds from the same data, and adds the plain coded
 * link logic.
 */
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
    internal class FCodedRtgComDbBuilder : FCodedSystemDbBuilder
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        public FCodedRtgComDbBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }
     
        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return new[] { typeof(IFCodedSystemDb) } ; }
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IFCodedRtgComDB) } ; }
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            // Traced through both bases, a block qualifies only if it is an F-block with the Logic
            // role, has OMS-object origin, is a data block but not an instance DB, and belongs to
            // the runtime group. Any block this builder accepts therefore also passes
            // FCodedSystemDbBuilder's test.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Group == BlockGroup.RuntimeGroup;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            FunctionalBlockData flockData = CreateFunctionalBlockData(buildInfo);

            return new FCodedRtgComDB(flockData,
                FomFunctionalObjectsBlFactory.CreateFHasDataBlock(flockData),
                PlainCodedLinkLogic);
        }
    }
}
