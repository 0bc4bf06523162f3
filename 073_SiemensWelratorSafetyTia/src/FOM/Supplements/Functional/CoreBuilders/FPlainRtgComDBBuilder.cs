/*
 * Builds the RtgCom DB form of a plain F-block. It narrows the plain logic match to data blocks in
 * the RtgData group that have the F-block library origin. It creates the block from its data-block
 * part, the factory's functional type changer, the failsafe object factory and the plain coded
 * link logic. The plain source DB interface is listed among its base interface types.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using IFPlainBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock;
using IFPlainSourceDb = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainSourceDb;
using IFPlainRtgComDB = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainRtgComDB;
using BlockGroup = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockGroup;
using IFSupplementObject = Siemens.Welrator.Safety.Interface.FOM.Supplements.IFSupplementObject;
using BlockOrigin = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class FPlainRtgComDBBuilder : FPlainLogicBlockBuilder
    {
        /// <summary>
        /// Read from builderData in the constructor and passed to every block this builder creates.
        /// </summary>
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public override IEnumerable<Type> BaseInterfaceTypes => [typeof(IFPlainBlock), typeof(IFPlainSourceDb)];
        public override IEnumerable<Type> InterfaceTypes => [typeof(IFPlainRtgComDB)];

        public FPlainRtgComDBBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
            m_FailsafeObjectFactory = builderData.FailsafeObjectFactory;
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            // This test differs from the plain source DB test only by group: RtgData here,
            // MiscellaneousProgramBlocks there. Both require IsDataBlock and the same F-block
            // library origin, but this one does not exclude instance DBs.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.SiemensFblockLibrary && buildInfo.FBlockIdentity.Group == BlockGroup.RtgData && buildInfo.IsDataBlock;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            FunctionalBlockData coreData = CreateFunctionalBlockData(buildInfo);
            return new FPlainRtgComDB(coreData, FomFunctionalObjectsBlFactory.CreateFHasDataBlock(coreData), FomFunctionalObjectsBlFactory.FunctionalTypeChanger, m_FailsafeObjectFactory, PlainCodedLinkLogic);
        }
    }
}
