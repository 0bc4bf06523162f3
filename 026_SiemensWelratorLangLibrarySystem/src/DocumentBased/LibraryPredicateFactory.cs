using System;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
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
    }
}
