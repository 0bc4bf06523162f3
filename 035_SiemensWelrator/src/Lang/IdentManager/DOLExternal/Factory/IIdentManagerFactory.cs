/*
 * Declares creating, resetting, getting and disposing an ident manager, each keyed by a context
 * object plus a context provider guid, and creating a change broker for one manager.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory
{
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse()]
    public interface IIdentManagerFactory
    {
        void CreateIdentManagerModelInstance(ICoreObject contextObject, string contextProviderGuid);

        void ResetIdentManagerModelInstance(ICoreObject contextObject, string contextProviderGuid);

        IIdentManagerExternal GetBusinessLogicIdentManager(ICoreObject contextObject, string contextProviderGuid);

        void DisposeBusinessLogicIdentManager(ICoreObject contextObject, string contextProviderGuid);

        /// <summary>
        /// Unlike the other members, this one takes a manager instance rather than a context object
        /// and guid.
        /// </summary>
        IIdentChangeBroker CreateIdentChangeBrokerInstance(IIdentManagerExternal identManager);
    }
}
