/*
 * Builds cover module supplements from failsafe modules, but only when the CPU's type information
 * reports IsPlus. Each CoverModule receives the base builder's caching factory together with the
 * cover entity factory and failsafe dev setting captured at construction. It is exposed as
 * ICoverModule and is also listed under IDriverConceptModule.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.BuilderPackage
{
    internal class CoverModuleBuilder
        : ModuleConcreteBuilderBase
    {
        readonly ICoverEntityFactory m_CoverEntityFactory;

        /// <summary>
        /// This setting is passed unchanged into each CoverModule; the builder itself reads nothing
        /// from it.
        /// </summary>
        readonly IFailsafeDevSetting m_FailsafeDevSetting;

        public CoverModuleBuilder(ISupplementCachingFailsafeObjectFactory supplementCachingFactory, 
            ICoverEntityFactory coverEntityFactory, IFailsafeDevSetting failsafeDevSetting)
            : base(supplementCachingFactory)
        {
            m_CoverEntityFactory = coverEntityFactory;
            m_FailsafeDevSetting = failsafeDevSetting;
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(ICoverModule) }; }
        }

        protected override IFSupplementObject CreateInstance(IFModule module)
        {
            // The same two injected objects are handed to every module built here, so any state
            // they hold is common to all of those modules.
            return new CoverModule(module, SupplementCachingFailsafeObjectFactory, 
                 m_CoverEntityFactory, m_FailsafeDevSetting);
        }

        /// <summary>
        /// Antwortet auf die Frage, ob der jeweilige <see cref="ISupplementObject"/> aus dem <see cref="IFObject"/>
        /// gebaut werden kann.
        /// </summary>
        protected override bool CanBuild(IFCpu buildInformation)
        {
            // As in the instance builder, the decision rests on the CPU alone and not on the
            // module being built.
            return buildInformation.TypeInformation.IsPlus;
        }

        /// <summary>
        /// Gets the interface type that <see cref="IFSupplementObject"/>s produced by this builder should be registered with.
        /// </summary>
        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return new[] { typeof(IDriverConceptModule) }; }
        }
    }
}
