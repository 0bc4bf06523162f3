/*
 * Presents one online service over fail-safe objects by routing each call to one of two injected
 * services. Objects for which the fail-safe object factory yields an IFailsafeInfoAccessor
 * supplement go to the IOnlineService, using the supplement's core object. Folder supplements
 * resolve their parent through the ISplOnlineService and look the folder up by name. Everything
 * else goes to the ISplOnlineService with the object's own core object. Results come back as core
 * objects, which the factory wraps as IFObject, and null is passed through.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Online.FOM.Supplements;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Safety.Online.OnlineService
{
    #region IHFCapableOnlineService

    /// <summary>
    /// Implements the services of IHFCapableOnlineService.
    /// Is based on the ISplOnlineService and IOnlineService and requires explicit dependency injection of both services.
    /// </summary>
    internal class HFCapableOnlineService : IHFCapableOnlineService
    {
        private readonly ISplOnlineService m_SplOnlineService;
        private readonly IOnlineService m_EpOnlineService;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// All three dependencies are mandatory; a null one fails construction with
        /// ArgumentNullException.
        /// </summary>
        internal HFCapableOnlineService(ISplOnlineService splOnlineService, IOnlineService onlineService, IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (splOnlineService == null)
            {
                throw new ArgumentNullException("splOnlineService");
            }

            if (onlineService == null)
            {
                throw new ArgumentNullException("onlineService");
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            m_SplOnlineService = splOnlineService;
            m_EpOnlineService = onlineService;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        #region IHFCapableOnlineService Members

        /// <summary>
        /// Subscriptions are forwarded directly to the ISplOnlineService, so handlers receive that
        /// service's sender and arguments.
        /// </summary>
        public event EventHandler<Automation.DomainServices.OnlineStateChangedEventArgs> OnlineStateChanged
        {
            add { m_SplOnlineService.OnlineStateChanged += value; }
            remove { m_SplOnlineService.OnlineStateChanged -= value; }
        }

        /// <summary>
        /// Deletion always goes to the IOnlineService with the object's own core object, without
        /// the supplement check that the other members make.
        /// </summary>
        public void DeleteOnlineObject(IFObject objectToDelete)
        {
            if (objectToDelete == null)
            {
                throw new ArgumentNullException("objectToDelete");
            }

            m_EpOnlineService.DeleteOnlineObject(objectToDelete.ExtractEncapsulatedCoreObject());
        }

        /// <summary>
        /// A null onlinePartner throws ArgumentNullException from the supplement helper.
        /// </summary>
        public IFObject FindOfflineObject(IFObject onlinePartner)
        {
            ICoreObject result;
            IFailsafeInfoAccessor failSafeAccessor = TryGetFailsafInfoSupplement(onlinePartner);
            if (failSafeAccessor != null)
            {
                result = m_EpOnlineService.FindOfflineObject(failSafeAccessor.ExtractEncapsulatedCoreObject());
            }
            else
            {
                result = m_SplOnlineService.FindOfflineObject(onlinePartner.ExtractEncapsulatedCoreObject());
            }

            return result != null ? m_FailsafeObjectFactory.Create<IFObject>(result) : null;
        }

        public IFObject GetOnlineObject(IFObject offlineObject)
        {
            // Defaults to not initializing state and to creating the online object only if
            // necessary.
            return GetOnlineObject(offlineObject, false, OnlineCreateMode.IfNecessary);
        }

        public IFObject GetOnlineObject(IFObject offlineObject, bool initializeState, OnlineCreateMode mode)
        {
            ICoreObject onlineCoreObject;
            // The fail-safe info check runs first, and the folder check runs only when no such
            // supplement exists. Once either supplement is found, its result is returned even if
            // null, and the ISplOnlineService call below is skipped.
            if (TryHandleGetOnlineObjectForFailsafeInfoObject(offlineObject, initializeState, mode, out onlineCoreObject) ||
                TryHandleGetOnlineObjectForFolderObject(offlineObject, initializeState, mode, out onlineCoreObject))
            {
                return onlineCoreObject != null ? m_FailsafeObjectFactory.Create<IFObject>(onlineCoreObject) : null;
            }

            onlineCoreObject = m_SplOnlineService.GetOnlineObject(offlineObject != null ? offlineObject.ExtractEncapsulatedCoreObject() : null, initializeState, mode);
            return onlineCoreObject != null ? m_FailsafeObjectFactory.Create<IFObject>(onlineCoreObject) : null;
        }

        public IFObject CreateTransientOnlinePartnerWhenNotExisting(IFObject offlineObject, IFObject onlineParent)
        {
            if (offlineObject == null)
            {
                throw new ArgumentNullException("offlineObject");
            }

            if (onlineParent == null)
            {
                throw new ArgumentNullException("onlineParent");
            }

            // An existing online partner is reused. Only when the lookup returns null is a
            // transient partner created under the online parent's core object.
            ICoreObject coreObject = m_EpOnlineService.FindOnlineObject(offlineObject.ExtractEncapsulatedCoreObject());

            if (coreObject == null)
            {
                coreObject = m_EpOnlineService.CreateOnlinePartner(offlineObject.ExtractEncapsulatedCoreObject(), new CreateParams { Transient = true }, onlineParent.ExtractEncapsulatedCoreObject());
            }

            return coreObject != null ? m_FailsafeObjectFactory.Create<IFObject>(coreObject) : null;
        }

        public TargetOnlineState GetOnlineState(IFObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // Online state always comes from the ISplOnlineService, whatever kind of target is
            // passed.
            return m_SplOnlineService.GetOnlineState(target.ExtractEncapsulatedCoreObject());
        }

        public bool HasOnlinePartnerType(IFObject offlineObject)
        {
            IFailsafeInfoAccessor failSafeAccessor = TryGetFailsafInfoSupplement(offlineObject);

            // Uses the same routing as FindOfflineObject: the supplement's core object goes to the
            // IOnlineService, otherwise the object's own core object goes to the
            // ISplOnlineService.
            return failSafeAccessor != null
                ? m_EpOnlineService.HasOnlinePartnerType(failSafeAccessor.ExtractEncapsulatedCoreObject())
                : m_SplOnlineService.HasOnlinePartnerType(offlineObject.ExtractEncapsulatedCoreObject());
        }

        public bool IsOnlineObject(IFObject instance)
        {
            IFailsafeInfoAccessor failSafeAccessor = TryGetFailsafInfoSupplement(instance);

            return failSafeAccessor != null
                ? m_EpOnlineService.IsOnlineObject(failSafeAccessor.ExtractEncapsulatedCoreObject())
                : m_SplOnlineService.IsOnlineObject(instance.ExtractEncapsulatedCoreObject());
        }

        public bool IsOnlineTarget(IProgrammableDevice instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            return m_SplOnlineService.IsOnlineTarget(instance.ExtractEncapsulatedCoreObject());
        }

        #endregion IHFCapableOnlineService Members

        #region Private helper

        /// <summary>
        /// The bool returned by TryCreate is ignored and the out value is returned as is. Callers
        /// treat null as meaning no supplement.
        /// </summary>
        private IFailsafeInfoAccessor TryGetFailsafInfoSupplement(IFObject fObject)
        {
            if (fObject == null)
            {
                throw new ArgumentNullException("fObject");
            }

            IFailsafeInfoAccessor failsafeSupplement;
            m_FailsafeObjectFactory.TryCreate(fObject, out failsafeSupplement);
            return failsafeSupplement;
        }

        /// <summary>
        /// Same pattern as TryGetFailsafInfoSupplement, but for IFolderAccessor.
        /// </summary>
        private IFolderAccessor TryGetFolderSupplement(IFObject fObject)
        {
            if (fObject == null)
            {
                throw new ArgumentNullException("fObject");
            }

            IFolderAccessor failsafeSupplement;
            m_FailsafeObjectFactory.TryCreate(fObject, out failsafeSupplement);
            return failsafeSupplement;
        }

        /// <summary>
        /// Returns true whenever the supplement exists, regardless of whether the IOnlineService
        /// returned an online object.
        /// </summary>
        private bool TryHandleGetOnlineObjectForFailsafeInfoObject(IFObject offlineObject, bool initializeState, OnlineCreateMode mode, out ICoreObject onlineCoreObject)
        {
            IFailsafeInfoAccessor failSafeAccessor = TryGetFailsafInfoSupplement(offlineObject);
            onlineCoreObject = failSafeAccessor != null
                ? m_EpOnlineService.GetOnlineObject(failSafeAccessor.ExtractEncapsulatedCoreObject(), initializeState, mode)
                : null;
            return failSafeAccessor != null;
        }

        private bool TryHandleGetOnlineObjectForFolderObject(IFObject offlineObject, bool initializeState, OnlineCreateMode mode, out ICoreObject onlineCoreObject)
        {
            onlineCoreObject = null;
            IFolderAccessor failSafeAccessor = TryGetFolderSupplement(offlineObject);
            if (failSafeAccessor != null)
            {
                // The folder's online counterpart is found through its parent. The parent is
                // brought online with the same initializeState and mode, then GetFolderByName
                // looks the folder up under that online parent. If the parent has no online
                // object, the result stays null.
                ICoreObject onlineParent = m_SplOnlineService.GetOnlineObject(failSafeAccessor.ParentObject.ExtractEncapsulatedCoreObject(), initializeState, mode);
                if (onlineParent != null)
                {
                    onlineCoreObject = failSafeAccessor.GetFolderByName(onlineParent);
                }
            }

            return failSafeAccessor != null;
        }
        #endregion Private helper
    }
    #endregion IHFCapableOnlineService
}
