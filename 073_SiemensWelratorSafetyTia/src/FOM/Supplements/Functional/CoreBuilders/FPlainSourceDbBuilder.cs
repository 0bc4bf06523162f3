/*
 * Builds the plain source DB form. It matches non-instance data blocks with the Logic role, the
 * F-block library origin and the miscellaneous program blocks group. The created block gets the
 * data-block part from the functional objects factory, the factory's functional type changer and
 * the plain coded link logic. Its interface is the one the type changers convert to and from the
 * RtgCom DB form.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using IFBlockExtension = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension;
using IFPlainBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock;
using IFSourceBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFSourceBlock;
using IFPlainSourceDb = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainSourceDb;
using BlockGroup = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockGroup;
using IFSupplementObject = Siemens.Welrator.Safety.Interface.FOM.Supplements.IFSupplementObject;
using BlockOrigin = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class FPlainSourceDbBuilder : FPlainLogicBlockBuilder
    {
        public override IEnumerable<Type> BaseInterfaceTypes => [typeof(IFBlockExtension), typeof(IFPlainBlock), typeof(IFSourceBlock)];
        public override IEnumerable<Type> InterfaceTypes => [typeof(IFPlainSourceDb)];

        public FPlainSourceDbBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            // The !IsInstanceDb condition splits the data blocks of this group. For example, an
            // instance DB from the same library fails here and matches the instance DB builder,
            // whose test does not look at the group.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.SiemensFblockLibrary && buildInfo.FBlockIdentity.Group == BlockGroup.MiscellaneousProgramBlocks && buildInfo.IsDataBlock && !buildInfo.IsInstanceDb;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            FunctionalBlockData coreData = CreateFunctionalBlockData(buildInfo);
            return new FPlainSourceDb(coreData, FomFunctionalObjectsBlFactory.CreateFHasDataBlock(coreData), FomFunctionalObjectsBlFactory.FunctionalTypeChanger, PlainCodedLinkLogic);
        }
    }
}
