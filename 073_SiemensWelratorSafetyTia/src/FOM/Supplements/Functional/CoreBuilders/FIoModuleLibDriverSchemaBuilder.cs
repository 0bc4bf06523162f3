/*
 * Recognizes I/O module driver code blocks that come from the companion standard library and wraps
 * each one in a DriverLibrarySchema. The name, group and code-block checks come from
 * FIoModuleDriverSchemaBuilderBase; this class adds the library origin, which is its only accept
 * difference from the OMS-object driver schema builder. The constructor keeps the caching failsafe
 * object factory and the FOM business-logic factory taken from builderData. CreateInstance uses
 * both: the first goes to the schema, and the second builds the library block from the same
 * functional block data.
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
    /// Builder for the driver schema.
    /// </summary>
    internal class FIoModuleLibDriverSchemaBuilder : FIoModuleDriverSchemaBuilderBase
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        /// <param name="supplementCachingFailsafeObjectFactory">creates cachable IFailsafeObject instances</param>
        public FIoModuleLibDriverSchemaBuilder(FBlockExtensionBuilderData builderData, ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory)
            : base(builderData)
        {
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
            // Read from builderData once at construction. A null builderData throws
            // NullReferenceException here unless the base constructor has already rejected it.
            m_FomFunctionalObjectsBlFactory = builderData.FomFunctionalObjectsBlFactory;
        }

        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;
        private readonly IFomFunctionalObjectsBlFactory m_FomFunctionalObjectsBlFactory;

        #region IBlockExtensionBuilder impl.

        /// <summary>
        /// The interfaces the created block extension object can implement.
        /// </summary>
        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get
            {
                // Compared with the OMS-object driver schema builder, the two library interfaces
                // are added to the base interfaces.
                return new[] { typeof(IFFrameBlock), typeof(IDriverSchema), typeof(IFLibraryBlock), typeof(IFFrameLibraryBlock) };
            }
        }
        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null) throw new ArgumentNullException("buildInfo");
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.CompanionStandardLibrary;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null) throw new ArgumentNullException("buildInfo");
            FunctionalBlockData flockData = CreateFunctionalBlockData(buildInfo);
            // flockData is derived once so that the schema and the library block it receives are
            // built from the same value.
            return new DriverLibrarySchema(flockData, m_SupplementCachingFailsafeObjectFactory, m_FomFunctionalObjectsBlFactory.CreateFLibraryBlock(flockData));
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get
            {
                return new[] { typeof(IDriverLibrarySchema) };
            }
        }
        #endregion
    }
}
