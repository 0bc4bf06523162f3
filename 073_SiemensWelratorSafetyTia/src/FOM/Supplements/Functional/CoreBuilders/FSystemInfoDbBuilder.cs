/*
 * Builds the system info DB. It matches a frame-role F-block with the standard library origin
 * whose block name is SystemInfoDb and which is a data block. It takes the frame logic match,
 * narrows it, and creates the block from the block data and a data-block part made by the
 * functional objects factory. Its base interface list holds only the frame block interface.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using BlockName = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockName;
using IFFrameBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFFrameBlock;
using IFSupplementObject = Siemens.Welrator.Safety.Interface.FOM.Supplements.IFSupplementObject;
using BlockOrigin = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;
using IFSystemInfoDb = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFSystemInfoDb;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class FSystemInfoDbBuilder : FFrameLogicBlockBuilder
    {
        public override IEnumerable<Type> BaseInterfaceTypes => [typeof(IFFrameBlock)];
        public override IEnumerable<Type> InterfaceTypes => [typeof(IFSystemInfoDb)];

        public FSystemInfoDbBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            // A frame-role block with this name returns false if it has any other origin or is not
            // a data block. The frame library builder requires VendorLibrary, so its test never
            // overlaps with this origin.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.SiemensStandardLibrary && buildInfo.FBlockIdentity.BlockName == BlockName.SystemInfoDb && buildInfo.IsDataBlock;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            FunctionalBlockData coreData = CreateFunctionalBlockData(buildInfo);
            return new FSystemInfoDb(coreData, FomFunctionalObjectsBlFactory.CreateFHasDataBlock(coreData));
        }
    }
}
