/*
 * Looks up a dependency by domain entity id; when the type is left out, it defaults to Root.
 */
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    internal interface ISplMakeDependencyRepository
    {
        ISplMakeDependency TryGet(DomainEntityId domainEntityId,
            SplMakeDependencyType splMakeDependencyType = SplMakeDependencyType.Root);
    }
}
