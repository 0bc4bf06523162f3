/*
 * Builds plain source code blocks. These are Logic-role F-blocks with the F-block library origin,
 * in the miscellaneous program blocks group, that are code blocks. The block is created from the
 * functional block data and the plain coded link logic alone, with no library or data-block part.
 * The builder reports both the plain source block and the source block interfaces.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using IFBlockExtension = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension;
using IFPlainBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock;
using IFSourceBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFSourceBlock;
using IFPlainSourceBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainSourceBlock;
using BlockGroup = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockGroup;
using IFSupplementObject = Siemens.Welrator.Safety.Interface.FOM.Supplements.IFSupplementObject;
using BlockOrigin = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class FPlainSourceBlockBuilder : FPlainLogicBlockBuilder
    {
        public override IEnumerable<Type> BaseInterfaceTypes => [typeof(IFBlockExtension), typeof(IFPlainBlock)];
        public override IEnumerable<Type> InterfaceTypes => [typeof(IFPlainSourceBlock), typeof(IFSourceBlock)];

        public FPlainSourceBlockBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            // This has the same origin and group as the plain source DB builder, and IsCodeBlock
            // here versus IsDataBlock there keeps the two apart. For example, a data block in this
            // group fails here and can pass the source DB test instead if it is not an instance
            // DB.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.SiemensFblockLibrary && buildInfo.FBlockIdentity.Group == BlockGroup.MiscellaneousProgramBlocks && buildInfo.IsCodeBlock;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            return new FPlainSourceBlock(CreateFunctionalBlockData(buildInfo), PlainCodedLinkLogic);
        }
    }
}
