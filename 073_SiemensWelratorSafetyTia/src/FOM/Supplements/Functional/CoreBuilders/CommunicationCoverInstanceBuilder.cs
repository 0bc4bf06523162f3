/*
 * Recognizes generated communication-cover instance data blocks and wraps each one in a
 * CommunicationCoverInstance. CanBuildConcrete narrows whatever the FFrameLogicBlockBuilder base
 * accepts to one block name, group and origin, and then to instance data blocks only.
 * CreateInstance turns the same creation data into functional block data and passes it, with the
 * inherited failsafe object factory, to the new object.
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
    /// Builder for the communication cover instance.
    /// </summary>
    internal class CommunicationCoverInstanceBuilder : FFrameLogicBlockBuilder
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        public CommunicationCoverInstanceBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        #region IBlockExtensionBuilder impl.

        /// <summary>
        /// The interfaces the created block extension object can implement.
        /// </summary>
        public override IEnumerable<Type> InterfaceTypes
        {
            get
            {
                return new[] { typeof(ICommunicationCoverInstance) };
            }
        }

        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return new[] { typeof(IFFrameBlock) }; }
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null) throw new ArgumentNullException("buildInfo");

            // All five identity and kind checks must hold. For example, a generated
            // communication-cover block in the communication group that is a data block but not an
            // instance DB is rejected.
            return base.CanBuildConcrete(fObject, buildInfo)
                && buildInfo.FBlockIdentity.BlockName == BlockName.CommunicationCover
                && buildInfo.FBlockIdentity.Group == BlockGroup.Communication
                && buildInfo.FBlockIdentity.Origin == BlockOrigin.Generated
                && buildInfo.IsDataBlock
                && buildInfo.IsInstanceDb;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null) throw new ArgumentNullException("buildInfo");

            // Unlike the CPU communication instance, this object also receives the inherited
            // FailsafeObjectFactory.
            return new CommunicationCoverInstance(CreateFunctionalBlockData(buildInfo), FailsafeObjectFactory);
        }
        #endregion
    }
}
