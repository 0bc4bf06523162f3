/*
 * Recognizes I/O module driver code blocks that are OMS objects and wraps each one in a
 * DriverSchema. FIoModuleDriverSchemaBuilderBase supplies the block-name, example-code group and
 * code-block checks, and this class adds only the origin; the library variant differs only in the
 * origin it requires. The caching failsafe object factory given to the constructor is kept and
 * handed to each DriverSchema that CreateInstance makes from the functional block data.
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
    internal class FIoModuleDriverSchemaBuilder : FIoModuleDriverSchemaBuilderBase
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        /// <param name="supplementCachingFailsafeObjectFactory">creates cachable IFailsafeObject instances</param>
        public FIoModuleDriverSchemaBuilder(FBlockExtensionBuilderData builderData, ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory)
            : base(builderData)
        {
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
        }

        /// <summary>
        /// Set only in the constructor and not checked for null, so every DriverSchema receives
        /// whatever was passed in.
        /// </summary>
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

        #region IBlockExtensionBuilder impl.

        /// <summary>
        /// The interfaces the created block extension object can implement.
        /// </summary>
        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get
            {
                // IDriverSchema is declared among the base interfaces, while InterfaceTypes names
                // IDriverSystemSchema.
                return new[] { typeof(IFFrameBlock), typeof(IDriverSchema) };
            }
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null) throw new ArgumentNullException("buildInfo");

            // Example: a FIOModuleDriver code block in the example-code group passes the base test
            // but is accepted here only if its origin is OmsObject. A companion-library origin
            // leads to FIoModuleLibDriverSchemaBuilder's test instead.
            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.Origin == BlockOrigin.OmsObject;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null) throw new ArgumentNullException("buildInfo");
            return new DriverSchema(CreateFunctionalBlockData(buildInfo), m_SupplementCachingFailsafeObjectFactory);
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get
            {
                return new[] { typeof(IDriverSystemSchema) };
            }
        }
        #endregion
    }
}
