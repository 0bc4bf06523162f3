using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    /// <summary>
    /// Builder for the driver schema.
    /// </summary>
    internal class FIoModuleDriverInstanceBuilder : FFrameLogicBlockBuilder
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        /// <param name="supplementCachingFailsafeObjectFactory">creates cachable IFailsafeObject instances</param>
        public FIoModuleDriverInstanceBuilder(FBlockExtensionBuilderData builderData,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory)
            :base(builderData)
        {
            // Stored unchanged. Null is not checked here and would only surface inside
            // DriverInstance.
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
        }

        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

        #region IBlockExtensionBuilder impl.

        /// <summary>
        /// The interfaces the created block extension object can implement.
        /// </summary>
        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get
            {
                return new[] { typeof(IFFrameBlock) };
            }
        }

        /// <summary>
        /// The interfaces the created block extension object can implement.
        /// </summary>
        public override IEnumerable<Type> InterfaceTypes
        {
            get
            {
                return new[] { typeof(IDriverInstance) };
            }
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null) throw new ArgumentNullException("buildInfo");

            if (base.CanBuildConcrete(fObject, buildInfo))
            {
                // Either driver block name qualifies. For these names the result depends only on
                // IsDataBlock, and every other name yields false.
                if (buildInfo.FBlockIdentity.BlockName == BlockName.FStandardDriverModule ||
                    buildInfo.FBlockIdentity.BlockName == BlockName.FStandardDriverSubModule)
                    return buildInfo.IsDataBlock;
            }

            return false;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null) throw new ArgumentNullException("buildInfo");
            // The caching factory given to the constructor is handed on to every instance created.
            return new DriverInstance(CreateFunctionalBlockData(buildInfo), m_SupplementCachingFailsafeObjectFactory);
        }
        #endregion
    }
}
