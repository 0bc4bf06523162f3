/*
 * Looks up the stored make state for a domain entity id.
 */
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    internal interface ISplMakeStateRepository
    {
        ISplMakeState TryGet(DomainEntityId domainEntityId);
    }
}
