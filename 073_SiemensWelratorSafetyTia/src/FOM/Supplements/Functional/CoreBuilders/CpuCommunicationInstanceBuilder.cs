/*
 * Recognizes generated instance data blocks of the system FB group and wraps each one in a
 * CpuCommunicationInstance. CanBuildConcrete adds group, origin and block-kind checks to the
 * FFrameLogicBlockBuilder base test. CreateInstance builds functional block data from the same
 * creation data and passes only that to the new object, with no failsafe object factory.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using IFCpuComInstanceBlock = global::Siemens.Welrator.Safety.Interface.FOM.Compatibility.IFCpuComInstanceBlock;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class CpuCommunicationInstanceBuilder : FFrameLogicBlockBuilder
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        public CpuCommunicationInstanceBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }
    
        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return new[] { typeof(IFFrameBlock) }; }
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            // IFCpuComInstanceBlock here is the alias declared at the top, bound to the interface
            // in the Compatibility namespace.
            get { return new[] { typeof(IFCpuComInstanceBlock)}; }
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if(buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            // No block name is checked, so any generated instance DB in the system FB group
            // qualifies as long as the base also accepts it.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Group == BlockGroup.SystemFbGroup
                    && buildInfo.FBlockIdentity.Origin == BlockOrigin.Generated
                    && buildInfo.IsDataBlock && buildInfo.IsInstanceDb;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }
            return new CpuCommunicationInstance(CreateFunctionalBlockData(buildInfo));
        }
    }
}
