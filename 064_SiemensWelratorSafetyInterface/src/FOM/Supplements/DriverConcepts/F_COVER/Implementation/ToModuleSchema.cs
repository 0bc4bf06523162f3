/*
 * Turns module-info core objects into cover-module wrappers and unwraps the block-info core object
 * behind an F-block. Each module info is followed over its FModuleInfoToDeviceItemData link.
 * Targets that are unlinked, being deleted or already deleted are dropped, and the injected
 * factory wraps the rest.
 */
namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using InternalQuality.Annotations;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Model;
    using Safety.Model;

    #endregion

    internal class ToModuleSchema : IToModuleSchema
    {
        [NotNull] private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public ToModuleSchema([NotNull] IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        [NotNull]
        public IEnumerable<ICoverModule> GetCoverModulesFromModuleInfos([NotNull] IEnumerable<ICoreObject> moduleInfos)
        {
            // The query is deferred, so nothing is read until it is enumerated, and each
            // enumeration follows the links and calls the factory again. A null sequence makes
            // Select throw ArgumentNullException.
            return moduleInfos.Select(GetModuleFromModuleInfo).Where(t => t != null).Where(CoreObjectIsValid).
                Select(t => m_FailsafeObjectFactory.Create<ICoverModule>(t));
        }
        
        [NotNull]
        public ICoreObject GetFBlockInfoCore([NotNull] ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Wraps the core object as an IFBlock only to reach its BlockInfo, then returns the
            // core object encapsulated there.
            return m_FailsafeObjectFactory.Create<IFBlock>(coreObject).BlockInfo.ExtractEncapsulatedCoreObject();
        }
        
        [Pure]
        private bool CoreObjectIsValid(ICoreObject t)
        {
            // Objects still being deleted are dropped along with deleted ones, so modules partway
            // through removal are left out.
            if (t.IsDeleting || t.IsDeleted)
            {
                return false;
            }

            return true;
        }

        [CanBeNull]
        private ICoreObject GetModuleFromModuleInfo([NotNull] ICoreObject moduleInfo)
        {
            ICoreObject source;
            if (moduleInfo.TryGetLinkedObject(FModuleInfo.FModuleInfoToDeviceItemData, out source))
            {
                return source;
            }

            return null;
        }
    }
}
