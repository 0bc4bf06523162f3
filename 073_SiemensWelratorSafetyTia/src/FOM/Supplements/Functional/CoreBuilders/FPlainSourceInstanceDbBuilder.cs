/*
 * Builds plain source instance DBs. These are Logic-role F-blocks with the F-block library origin
 * that are data blocks and instance DBs, in any group. The created block gets the block data, a
 * data-block part from the functional objects factory and the plain coded link logic, but no type
 * changer.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using IFPlainBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock;
using IFPlainSourceInstanceDb = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainSourceInstanceDb;
using IFSupplementObject = Siemens.Welrator.Safety.Interface.FOM.Supplements.IFSupplementObject;
using BlockOrigin = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class FPlainSourceInstanceDbBuilder : FPlainLogicBlockBuilder
    {
        public override IEnumerable<Type> BaseInterfaceTypes => [typeof(IFPlainBlock)];
        public override IEnumerable<Type> InterfaceTypes => [typeof(IFPlainSourceInstanceDb)];

        public FPlainSourceInstanceDbBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            // There is no group condition, so an instance DB in the RtgData group from this origin
            // matches here. It also passes the RtgCom DB test, which does not exclude instance
            // DBs.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.SiemensFblockLibrary && buildInfo.IsDataBlock && buildInfo.IsInstanceDb;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            FunctionalBlockData coreData = CreateFunctionalBlockData(buildInfo);
            return new FPlainSourceInstanceDb(coreData, FomFunctionalObjectsBlFactory.CreateFHasDataBlock(coreData), PlainCodedLinkLogic);
        }
    }
}
