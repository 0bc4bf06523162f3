/*
 * Handles a request, keyed by a DomainEntityId, to initialize an incomplete target.
 */
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.Lang.SwTarget.DOLInternal
{
    public interface ISwTargetNotificationHandler
    {
        void ExecuteInitializeIncompleteTarget(DomainEntityId id);
    }
}
