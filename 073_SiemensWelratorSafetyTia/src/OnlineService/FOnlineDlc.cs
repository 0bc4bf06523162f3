/*
 * Registers three services on attach and then forwards every request to one of them. Creating
 * failsafe online services goes to IOnlineServiceFactory. Creating connections goes to an
 * IConnectionFactory resolved for the given target. Mapping between offline and online objects
 * goes to the IHFCapableOnlineService taken from the safety online service provider of the
 * object's working context. Core objects are wrapped into IFObject through FailsafeObjectFactory
 * before each mapping call and unwrapped with ExtractEncapsulatedCoreObject afterwards, and a null
 * result stays null. Most public members reject null arguments with ArgumentNullException before
 * resolving anything.
 */
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using ISafetyOnlineServiceProvider = global::Siemens.Welrator.Safety.Online.FOM.Package.ISafetyOnlineServiceProvider;

namespace Siemens.Welrator.Safety.Tia.OnlineService
{
    internal class FOnlineDlc : AbstractDlc, IFOnlineDlc
    {
        /// <summary>
        /// The provider and the connection factory are registered under existing Dlcs identifiers,
        /// while OnlineServiceFactory is registered as the implementation type for
        /// IOnlineServiceFactory, so later Resolve calls in this class can find all three.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<ISafetyOnlineServiceProvider>(Dlcs.SafetyOnlineServiceProvider);

            Register<IConnectionFactory>(Dlcs.ConnectionFactoryDlc);

            Register<IOnlineServiceFactory, OnlineServiceFactory>();
        }

        /// <summary>
        /// Private, so no other class can construct the Dlc with new.
        /// </summary>
        private FOnlineDlc()
        {
        }

        /// <summary>
        /// Each of the three overloads only checks its argument for null and then passes the same
        /// argument to the factory, so the factory alone decides whether an existing service is
        /// reused.
        /// </summary>
        public IFailsafeOnlineService GetOrCreateFailsafeOnlineService(IProgrammableDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            return Resolve<IOnlineServiceFactory>().GetOrCreateFailsafeOnlineService(device);
        }

        public IFailsafeOnlineService GetOrCreateFailsafeOnlineService(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
                throw new ArgumentNullException("controllerTarget");

            return Resolve<IOnlineServiceFactory>().GetOrCreateFailsafeOnlineService(controllerTarget);
        }

        public IFailsafeOnlineService GetOrCreateFailsafeOnlineService(IFailsafeConnection fConnection)
        {
            if (fConnection == null)
                throw new ArgumentNullException("fConnection");

            return Resolve<IOnlineServiceFactory>().GetOrCreateFailsafeOnlineService(fConnection);
        }

        public IFailsafeConnection GetOrCreateConnection(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
                throw new ArgumentNullException("controllerTarget");

            // The connection factory is resolved relative to the controller target itself, not
            // globally, so the factory used can depend on the target.
            return Resolve<IConnectionFactory>(controllerTarget).GetOrCreateConnection(controllerTarget);
        }
        
        public bool TryGetOrCreateLoadConnection(ILoadConnectionDecorator loadConnection, out IFailsafeConnection fConnection)
        {
            if (loadConnection == null)
                throw new ArgumentNullException("loadConnection");

            // A card reader slot takes precedence. When one is set, a connection for the slot is
            // fetched or created and true is returned without looking at the offline or online
            // target.
            if (loadConnection.CardReaderSlot != null)
            {
                fConnection =
                    Resolve<IConnectionFactory>(loadConnection.CardReaderSlot)
                        .GetOrCreateConnection(loadConnection.CardReaderSlot);
                return true;
            }

            // Otherwise the factory is resolved for the offline target, falling back to the online
            // target when the offline one is null. The factory's TryGetOrCreateLoadConnection then
            // sets fConnection and decides the return value.
            return
                Resolve<IConnectionFactory>(loadConnection.OfflineTarget ?? loadConnection.OnlineTarget)
                    .TryGetOrCreateLoadConnection(loadConnection, out fConnection);
        }

        public IDirectSplHookOmsAccess GetDirectSplHookOmsAccess(IOMSConnection omsConnection)
        {
            return Resolve<IOnlineServiceFactory>().GetDirectSplHookOmsAccess(omsConnection);
        }

        /// <summary>
        /// orCreate selects OnlineCreateMode.AllowCreate when true and NoCreate when false. The
        /// fixed false second argument is passed through unchanged.
        /// </summary>
        public ICoreObject GetOnlineObject(ICoreObject offlineObject, bool orCreate)
        {
            if (offlineObject == null)
                throw new ArgumentNullException("offlineObject");

            var offlineFailsafeObject = FailsafeObjectFactory.Create<IFObject>(offlineObject);

            // The null-conditional call makes the method return null when the service finds or
            // creates no online object, instead of throwing.
            return GetHfOnlineService(offlineObject)
                       .GetOnlineObject(offlineFailsafeObject, false, orCreate ? OnlineCreateMode.AllowCreate : OnlineCreateMode.NoCreate)
                       ?.ExtractEncapsulatedCoreObject();
        }

        /// <summary>
        /// Uses the service's GetOnlineObject overload that takes only the object, leaving its
        /// other options at the service's defaults.
        /// </summary>
        public ICoreObject GetOnlineObject(ICoreObject offlineObject)
        {
            if (offlineObject == null)
                throw new ArgumentNullException("offlineObject");

            var offlineFailsafeObject = FailsafeObjectFactory.Create<IFObject>(offlineObject);

            return GetHfOnlineService(offlineObject)
                       .GetOnlineObject(offlineFailsafeObject)
                       ?.ExtractEncapsulatedCoreObject();
        }
        
        public ICoreObject CreateTransientOnlinePartnerWhenNotExisting(ICoreObject offlineObject,
                                                                       ICoreObject onlineParent)
        {
            if (offlineObject == null)
                throw new ArgumentNullException("offlineObject");
            if (onlineParent == null)
                throw new ArgumentNullException("onlineParent");

            // Both the offline object and the intended online parent are wrapped. Whether an
            // online partner already exists or must be created is decided by the service, and a
            // null result from it is returned as null.
            var offlineFailsafeObject = FailsafeObjectFactory.Create<IFObject>(offlineObject);
            var onlineParentFailsafeObject = FailsafeObjectFactory.Create<IFObject>(onlineParent);

            return GetHfOnlineService(offlineObject)
                       .CreateTransientOnlinePartnerWhenNotExisting(offlineFailsafeObject, onlineParentFailsafeObject)
                       ?.ExtractEncapsulatedCoreObject();
        }

        public ICoreObject GetOfflineObject(ICoreObject onlineObject)
        {
            if (onlineObject == null)
                throw new ArgumentNullException("onlineObject");

            var onlineFailsafeObject = FailsafeObjectFactory.Create<IFObject>(onlineObject);

            // The service is resolved from the online object's own working context. Null is
            // returned when no offline counterpart is found.
            return GetHfOnlineService(onlineObject).FindOfflineObject(onlineFailsafeObject)
                                                   ?.ExtractEncapsulatedCoreObject();
        }

        public void DeleteOnlineObject(ICoreObject onlineCoreObject)
        {
            if (onlineCoreObject == null)
                throw new ArgumentNullException("onlineCoreObject");

            var onlineObject = FailsafeObjectFactory.Create<IFObject>(onlineCoreObject);

            // Unlike the lookups, this returns nothing, so the caller gets no sign of whether an
            // object was actually removed.
            GetHfOnlineService(onlineCoreObject).DeleteOnlineObject(onlineObject);
        }

        /// <summary>
        /// The provider is resolved for the working context of the given object, so objects from
        /// different contexts reach different providers. The result of GetService is cast directly,
        /// so a service of another type throws InvalidCastException here.
        /// </summary>
        private IHFCapableOnlineService GetHfOnlineService(ICoreObject controllerTraget)
        {
            var onlineProvider = Resolve<ISafetyOnlineServiceProvider>(controllerTraget.GetWorkingContext());
            return (IHFCapableOnlineService) onlineProvider.GetService(typeof (IHFCapableOnlineService));
        }
    }
}
