/*
 * DataBagHostBase wraps one framework object and treats the objects linked to it through a single
 * relation as its data bags, handing each one out as the service T. New bags are built from
 * CreateParams initializers that carry client identity and a LastModified time, and a subclass
 * creates the actual object. Creating and deleting a bag both stamp the owning IEC PL object's
 * Signature timestamp, even when the operation throws. Framework model-change notifications arrive
 * through IBusinessLogicNotification, and the Read and UpdateBL ones are narrowed to link changes
 * on this object's relation and raised as DataBagsCollectionModified events. Service lookup first
 * answers the host's own interfaces and then falls back to a virtual GetService chain that
 * subclasses extend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.DataBags;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension
{
    /// <summary>
    /// T is the data bag interface a concrete host serves; the host returns itself for its own
    /// interfaces, so one instance acts as both collection and business-logic object.
    /// </summary>
    internal abstract class DataBagHostBase<T> : IServiceProvider, IDataBags<T>, IBusinessLogicObject, IBusinessLogicNotification
        where T : IExtensionDataBag
    {
        #region instance fields

        /// <summary>
        /// This object is the parent of every bag created here, the source of linked bags, and the
        /// object whose id selects the relevant model changes.
        /// </summary>
        private readonly ICoreObject coreObject;
        private readonly Int32 m_ServiceCookie;
        /// <summary>
        /// The same relation is used to enumerate bags and to filter link changes, so both views
        /// agree on what counts as a bag of this host.
        /// </summary>
        private readonly RelationId objectToDataBagRelationId;

        /// <summary>
        /// Stays null while nobody subscribes, which lets FireDataBagsCollectionModifiedEvent skip
        /// the change lookup entirely.
        /// </summary>
        private EventHandler<DataBagHostCollectionModifiedEventArgs> dataBagsCollectionModifiedEvent;

        #endregion

        #region constructors

        protected internal DataBagHostBase(ICoreObject coreObject, Int32 serviceCookie, RelationId objectToDataBagRelationId)
        {
            this.coreObject = coreObject;
            this.m_ServiceCookie = serviceCookie;
            this.objectToDataBagRelationId = objectToDataBagRelationId;
        }

        #endregion

        #region properties

        /// <summary>
        /// Lazy: each enumeration queries the linked objects again. Each linked object is cast to
        /// IServiceProvider, which throws if it is not one, and asked for T. Objects that return
        /// null are skipped rather than yielded.
        /// </summary>
        public IEnumerable<T> DataBags
        {
            get
            {
                // Inside an iterator the collection is disposed when the enumerator is disposed,
                // whether the foreach finishes or is left early.
                using (ICoreObjectCollection linkedObjects = coreObject.GetLinkedObjects(objectToDataBagRelationId))
                {
                    foreach (object o in linkedObjects)
                    {
                        var dataBag = (T)((IServiceProvider)o).GetService(typeof(T));
                        if (dataBag != null)
                        {
                            yield return dataBag;
                        }
                    }
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// A null or empty name or package is stored as String.Empty, behavior is stored as UInt64,
        /// and every bag gets a fresh SystemId, so two bags for the same client id are still
        /// distinguishable.
        /// </summary>
        public T CreateDataBag(Guid clientID, String clientName, String clientPackage,
                               DataBagBehavior behavior)
        {
            // Captured once before the try, so the bag's LastModified and the owner's Signature
            // carry exactly the same time.
            var signature = PlcLanguages.PLInterface.DateTimeExtensions.EnhancedUtcNow;
            try
            {
                var createParams = new CreateParams();
                // Keys are the data interfaces being initialized; each value maps a property name
                // of that interface to its initial value.
                createParams.Initializer = new Dictionary<Type, Dictionary<string, Object>>();
                var initializerData = new Dictionary<String, Object>() {
                    { "PluginId",clientID },
                    { "PluginName",(String.IsNullOrEmpty(clientName))?String.Empty:clientName },
                    { "PluginPackage",(String.IsNullOrEmpty(clientPackage))?String.Empty:clientPackage },
                    { "Behavior", (UInt64)behavior },
                    { "SystemId", Guid.NewGuid() },
                };

                // Identification of Client
                createParams.Initializer.Add(typeof(IDataBagDescriptionData), initializerData);

                var initializerData2 = new Dictionary<String, Object>() {
                    { "LastModified", signature }
                };

                // Handling of version, consistency info
                createParams.Initializer.Add(typeof(IDataBagConsistencyData), initializerData2);

                // The subclass chooses the concrete object type; the host only supplies context,
                // parent and initializers.
                return CreateDataBagInstance(coreObject.Context, coreObject, createParams);
            }
            finally
            {
                // Runs in finally, so the owner's signature changes even if creation failed
                // partway.
                NotifyDataChange(signature);
            }
        }

        /// <summary>
        /// Implementations create the object under parent and return its T service.
        /// </summary>
        protected abstract T CreateDataBagInstance(ICoreContext context, ICoreObject parent, CreateParams createParams);

        /// <summary>
        /// A null argument throws before the try, so no timestamp is written. Otherwise the bag
        /// must be an IServiceProvider offering IBusinessLogicObject, and its underlying core
        /// object is deleted. The signature is stamped in finally with a fresh time, not one shared
        /// with the bag.
        /// </summary>
        public void DeleteDataBag(IExtensionDataBag dataBagToDelete)
        {
            if (dataBagToDelete == null)
                throw new System.ArgumentNullException("dataBagToDelete");
            try
            {
                var p2 = (IBusinessLogicObject)((IServiceProvider)dataBagToDelete).GetService(typeof(IBusinessLogicObject));
                p2.CoreObject.Delete();
            }
            finally
            {
                NotifyDataChange(DateTimeExtensions.EnhancedUtcNow);
            }
        }

        /// <summary>
        /// Both accessors go to the same backing delegate that the notification handlers invoke.
        /// </summary>
        public event EventHandler<DataBagHostCollectionModifiedEventArgs> DataBagsCollectionModified
        {
            add { dataBagsCollectionModifiedEvent += value; }
            remove { dataBagsCollectionModifiedEvent -= value; }
        }

        #endregion

        #region interface IBusinessLogicObject

        /// <summary>
        /// The core object is fixed at construction; the setter always throws
        /// NotSupportedException.
        /// </summary>
        ICoreObject IBusinessLogicObject.CoreObject
        {
            get
            {
                return coreObject;
            }
            set
            {
                throw new NotSupportedException("The property must not be set!");
            }
        }

        #endregion

        #region interface IBusinessLogicNotification

        /// <summary>
        /// Notification types other than Write, UpdateBL and Read are ignored.
        /// </summary>
        void IBusinessLogicNotification.OnModelChanged(NotificationType notificationType,
                                                       ModelChangeTypes modelChangeTypes,
                                                       IModelChanges modelChanges)
        {
            switch (notificationType)
            {
                case NotificationType.Write:
                    OnModelChangedWrite(modelChangeTypes, modelChanges);
                    break;
                case NotificationType.UpdateBL:
                    OnModelChangedUpdateBL(modelChangeTypes, modelChanges);
                    break;
                case NotificationType.Read:
                    OnModelChangedRead(modelChangeTypes, modelChanges);
                    break;
            }
        }

        #endregion

        #region interface IServiceProvider

        /// <summary>
        /// Each IDataBagHostDeserializer request gets a new instance over the core object; unknown
        /// types go on to the virtual lookup.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IDataBags<T>))
            {
                return this;
            }

            if (serviceType == typeof(IDataBags<IExtensionDataBag>))
            {
                return this;
            }

            if (serviceType == typeof(IBusinessLogicObject))
            {
                return this;
            }

            if (serviceType == typeof(IBusinessLogicNotification))
            {
                return this;
            }

            if (serviceType == typeof(IDataBagHostDeserializer))
            {
                return new DataBagHostDeserializer(coreObject);
            }

            // This binds to the protected virtual overload, not back to this explicit
            // implementation, so there is no recursion and subclass overrides are reached.
            return this.GetService(serviceType);
        }

        #endregion
        #region template methods

        /// <summary>
        /// Returns null when the core object has no IEC PL object; the null-conditional prevents a
        /// NullReferenceException.
        /// </summary>
        protected virtual IIECPLTimeStamps GetTimeStamps()
        {
            return IecplUtilities.GetIECPLObject(coreObject)?.TimeStamps;
        }
        /// <summary>
        /// Without timestamps the stamp is silently skipped, so create and delete still succeed.
        /// </summary>
        protected void NotifyDataChange(DateTime newSignature)
        {
            var timestamps = GetTimeStamps();
            if (timestamps != null)
            {
                timestamps.Set(Timestamps.Signature, newSignature);
            }
        }

        #endregion                

        #region interface IServiceProvider

        /// <summary>
        /// Returns null for unknown types, which is what IServiceProvider callers expect as "not
        /// supported".
        /// </summary>
        protected virtual object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDataBags<T>))
                return this;

            if (serviceType == typeof(IBusinessLogicObject))
                return this;

            if (serviceType == typeof(IBusinessLogicNotification))
                return this;

            return null;
        }

        /// <summary>
        /// No-op by default; Write notifications raise no collection events unless a subclass
        /// overrides this.
        /// </summary>
        protected virtual void OnModelChangedWrite(ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
        }

        /// <summary>
        /// Added links produce args carrying the destination's data bag, and removed links produce
        /// null; the second constructor argument is true here and false for Read.
        /// </summary>
        protected virtual void OnModelChangedUpdateBL(ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            FireDataBagsCollectionModifiedEvent(modelChangeTypes, modelChanges,
                a => new DataBagHostCollectionModifiedEventArgs(a.IsAdded, true, a.IsAdded ? DataBagFromCoreObject(a.LinkDestination) : null));
        }

        protected virtual void OnModelChangedRead(ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            FireDataBagsCollectionModifiedEvent(modelChangeTypes, modelChanges,
                a => new DataBagHostCollectionModifiedEventArgs(a.IsAdded, false, a.IsAdded ? DataBagFromCoreObject(a.LinkDestination) : null));
        }

        #endregion

        #region utility methods - private

        /// <summary>
        /// The null-conditional at Invoke still matters because a handler can unsubscribe the last
        /// listener while the loop runs.
        /// </summary>
        private void FireDataBagsCollectionModifiedEvent(ModelChangeTypes modelChangeTypes,
                                                         IModelChanges modelChanges,
                                                         Func<ILinkChange, DataBagHostCollectionModifiedEventArgs> factoryFunc)
        {
            if (dataBagsCollectionModifiedEvent == null)
            {
                return;
            }

            // Only changes recorded for this host's own object are examined.
            var changes = GetObjectChangesOfInterest(modelChangeTypes, modelChanges, coreObject.Id);
            var args = EventArgsFromObjectChanges(changes, factoryFunc);
            foreach (var a in args)
            {
                dataBagsCollectionModifiedEvent?.Invoke(this, a);
            }
        }

        /// <summary>
        /// A null change set yields nothing. The query is lazy, so factoryFunc runs for each link
        /// just before its event is raised.
        /// </summary>
        private IEnumerable<DataBagHostCollectionModifiedEventArgs> EventArgsFromObjectChanges(IObjectChanges objectChanges,
                                                                                               Func<ILinkChange, DataBagHostCollectionModifiedEventArgs> factoryFunc)
        {
            if (objectChanges == null)
                yield break;

            // Other link changes on the same object, on different relations, produce no events.
            var query = from
                            a in objectChanges.GetChangedLinks()
                        where
                            a.Relation.Id == objectToDataBagRelationId
                        select
                            factoryFunc(a);

            foreach (var e in query)
                yield return e;
        }

        private static IObjectChanges GetObjectChangesOfInterest(ModelChangeTypes modelChangeTypes,
                                                                 IModelChanges modelChanges,
                                                                 ObjectId objectID)
        {
            // For example, modelChangeTypes holding CreatedObject masks to nonzero and continues,
            // while a value with neither bit returns null at once.
            if ((((ModelChangeTypes.CreatedObject | ModelChangeTypes.DeletedObject) & modelChangeTypes) == 0))
            {
                return null;
            }
            IObjectChanges changes = modelChanges.GetObjectChanges(objectID);
            // An object that changed only in ways other than its links also yields null.
            if (changes == null || !(changes.IsLinksChanged))
            {
                return null;
            }
            return changes;
        }

        /// <summary>
        /// Returns null if the destination is not an IServiceProvider; otherwise it returns
        /// whatever that provider gives for IExtensionDataBag, which may itself be null.
        /// </summary>
        private static IExtensionDataBag DataBagFromCoreObject(ICoreObject coreObject)
        {
            IServiceProvider serviceProvider = coreObject as IServiceProvider;
            IExtensionDataBag result = (serviceProvider != null
                ? (IExtensionDataBag)serviceProvider.GetService(typeof(IExtensionDataBag))
                : null);
            return result;
        }

        #endregion
    }
}
