/*
 * Base builder for failsafe coded blocks. It accepts any F-block whose identity has the Logic main
 * role and wraps it in an FCodedLogicBlock over IFPlainBlock, using the inherited plain coded link
 * logic. Every derived builder shown here calls this CanBuildConcrete first, so these two
 * conditions are a precondition for all of them.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    /// <summary>
    /// Builder for the FBlockExtensionCore based on the FunctionalCoreCreationData.
    /// </summary>
    internal class FCodedLogicBlockBuilder : BlockExtensionBuilderBase
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        public FCodedLogicBlockBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return new[] { typeof(IFBlockExtension) }; }
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            return new FCodedLogicBlock<IFPlainBlock>(CreateFunctionalBlockData(buildInfo), PlainCodedLinkLogic);
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            // The test ignores fObject and reads only the F-block flag and the main role from
            // buildInfo.
            return buildInfo.IsFBlock && buildInfo.FBlockIdentity.Role == BlockMainRole.Logic;
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IFCodedBlock) }; }
        }
    }
}
