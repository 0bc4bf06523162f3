using System;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    /// <summary>
    /// Makes the library predicates of the document library elements info provider: which system
    /// libraries serve a software target follows from the target's controller (found through the
    /// domain-to-core object support of the software target provider) and the target info of that
    /// controller (from the target info cache).
    /// </summary>
    internal class LibraryPredicateFactory
    {
        private readonly IDomainToCoreObjectSupport m_DomainToCoreObjectSupport;
        private readonly ITargetInfoCache m_TargetInfoCache;

        internal LibraryPredicateFactory(IDomainToCoreObjectSupport domainToCoreObjectSupport, ITargetInfoCache targetInfoCache)
        {
            m_DomainToCoreObjectSupport = domainToCoreObjectSupport ?? throw new ArgumentNullException(nameof(domainToCoreObjectSupport));
            m_TargetInfoCache = targetInfoCache ?? throw new ArgumentNullException(nameof(targetInfoCache));
        }

        /// <summary>
        /// The libraries of a 1500 controller are those of the 1500 family; a target of another
        /// scope, or without a controller or target info, is served by no library (null).
        /// </summary>
        internal LibraryPredicate CreateLibraryPredicate(ISwTarget target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            var coreObject = m_DomainToCoreObjectSupport.TryGetCoreObject(typeof(ISplSwTarget), (IDomainObject)(ISplSwTarget)target);
            var targetInfo = coreObject == null ? null : m_TargetInfoCache.GetTargetInfoContainer(coreObject);
            return targetInfo != null && targetInfo.PlcScope == PlcScope.Plc1500 ? new PlcFamilyAs1500LibraryPredicate() : null;
        }
    }
}
