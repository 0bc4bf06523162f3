/*
 * Gives callers one object through which to reach core objects: validity checks, DLC and service
 * lookup, expando and core attributes, relations, property adapters, change notifications and
 * business logic. Most members forward their arguments unchanged to the static CoreExtensions
 * class and return its result. Only GetService and GetUnitService add logic of their own, and
 * GetBaseUnitData calls GetBaseUnitData on the object itself. The class holds no state besides the
 * single Instance, so calls can be made in any order.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>
    /// The single entry point for PL OA/Diag software towards ObjectFrame.
    /// </summary>
    public class CoreExtensionFacade : ICoreExtensionFacade,
        ICoreExtensionInfoFacade,
        ICoreExtensionBusinessLogicFacade,
        ICoreExtensionDlcFacade,
        ICoreExtensionServiceFacade,
        ICoreExtensionCoreAttributeFacade,
        ICoreExtensionCoreRelationFacade,
        ICoreExtensionPropertyAdapterFacade,
        ICoreExtensionNotificationFacade
    {
        /// <summary>
        /// Holds the one instance the private constructor allows; its static type is
        /// ICoreExtensionFacade, even though the object also implements each of the narrower facade
        /// interfaces listed on the class.
        /// </summary>
        public static readonly ICoreExtensionFacade Instance = new CoreExtensionFacade();

        private CoreExtensionFacade() { }

        #region ICoreExtensionInfoFacade

        /// <summary>
        /// Answers from CoreExtensions.IsValidObject alone; the facade adds no check of its own.
        /// </summary>
        public bool IsValidObject(Automation.ObjectFrame.ICoreObject coreObject)
        {
            return CoreExtensions.IsValidObject(coreObject);
        }

        #endregion

        #region ICoreExtensionDlcFacade

        /// <summary>
        /// Chooses the lookup by the runtime type of obj. An ICoreObject resolves the service
        /// through its own GetService, and anything else goes to DlcExtensions.GetService,
        /// including null, since the as-cast then yields null.
        /// </summary>
        public T GetService<T>(Object obj) where T : class
        {
            ICoreObject coreObject = obj as ICoreObject;
            if (coreObject != null)
            {
                return coreObject.GetService<T>();
            }
            return DlcExtensions.GetService<T>(obj);
        }

        public Automation.Basics.IWorkingContext GetWorkingContext(ICoreObject contextBoundObject)
        {
            return CoreExtensions.GetWorkingContext(contextBoundObject);
        }

        public DlcLocater DlcLocater(ICoreObject contextBoundObject)
        {
            return CoreExtensions.DlcLocater(contextBoundObject);
        }

        /// <summary>
        /// LoadDlc and TryLoadDlc both pass the object and service id straight to the
        /// CoreExtensions methods of the same names, so any difference in how a missing DLC is
        /// reported comes from there.
        /// </summary>
        public T LoadDlc<T>(ICoreObject coreObject, string dlcServiceId)
            where T : class
        {
            return CoreExtensions.LoadDlc<T>(coreObject, dlcServiceId);
        }

        public T TryLoadDlc<T>(ICoreObject coreObject, string dlcServiceId)
            where T : class
        {
            return CoreExtensions.TryLoadDlc<T>(coreObject, dlcServiceId);
        }
        #endregion

        #region ICoreExtensionServiceFacade

        public T GetUnitService<T>(ICoreObject coreObject)
            where T : class, ISwUnitBase
        {
            // Null, deleted and TRef objects are rejected first so that no service lookup runs on
            // them, and the caller gets null for each of these cases.
            if (coreObject == null || coreObject.IsDeleted || coreObject.IsTRef)
            {
                return null;
            }
            // Uses the object itself as the provider when it implements IWorkingContextProvider,
            // and asks AccessService only when that cast fails.
            Automation.Basics.IWorkingContextProvider wc = coreObject as Automation.Basics.IWorkingContextProvider ?? coreObject.AccessService<Automation.Basics.IWorkingContextProvider>();
            // The ?. steps return null rather than throwing when no provider was found or when the
            // factory lookup returns null.
            return wc?.WorkingContext.GetUnitServiceFactory()?.GetSplUnitService<T>(coreObject);
        }

        /// <summary>
        /// Unlike GetUnitService, this applies no deleted or TRef check here and forwards the
        /// object as given.
        /// </summary>
        public T GetCommonService<T>(ICoreObject coreObject)
            where T : class
        {
            return CoreExtensions.GetCommonService<T>(coreObject);
        }

        #endregion

        #region ICoreExtensionCoreAttributeFacade

        public ICoreAttributes GetCoreAttributes(ICoreObject coreObject)
        {
            return CoreExtensions.GetCoreAttributes(coreObject);
        }

        public TAttributeSet TryGetAttributeSet<TAttributeSet>(ICoreObject coreObject)
            where TAttributeSet : class
        {
            return CoreExtensions.TryGetAttributeSet<TAttributeSet>(coreObject);
        }

        public string GetXmlContent(CoreXmlBlob blob)
        {
            return CoreExtensions.GetXmlContent(blob);
        }

        public string GetContentAsHexString(CoreBlob blob)
        {
            return CoreExtensions.GetContentAsHexString(blob);
        }        

        public IGenericAttributeSet GetExpandoAttributes(ICoreObject coreObject)
        {
            return CoreExtensions.GetExpandoAttributes(coreObject);
        }

        /// <summary>
        /// Two overloads: this one takes no fallback, while the next passes the caller's
        /// defaultValue through to CoreExtensions.
        /// </summary>
        public T GetExpandoAttribute<T>(ICoreObject coreObject, string attributeName)
        {
            return CoreExtensions.GetExpandoAttribute<T>(coreObject, attributeName);
        }

        public T GetExpandoAttribute<T>(ICoreObject coreObject, string attributeName, T defaultValue)
        {
            return CoreExtensions.GetExpandoAttribute(coreObject, attributeName, defaultValue);
        }

        /// <summary>
        /// Works on an attribute set already obtained, for example from GetExpandoAttributes or
        /// GetExpandoLinkAttributes, rather than on a core object. When the caller omits
        /// defaultValue it is default(T), so 0 for int or null for a reference type.
        /// </summary>
        public T GetAttribute<T>(IGenericAttributeSet genericAttributes, string attributeName, T defaultValue = default(T))
        {
            return CoreExtensions.GetAttribute(genericAttributes, attributeName, defaultValue);
        }

        /// <summary>
        /// Setter counterpart of GetExpandoAttribute; value is typed object, so any type handling
        /// is left to CoreExtensions.SetExpandoAttribute.
        /// </summary>
        public void SetExpandoAttribute(ICoreObject coreObject, string attributeName, object value)
        {
            CoreExtensions.SetExpandoAttribute(coreObject, attributeName, value);
        }

        public IGenericAttributeSet GetExpandoLinkAttributes(ICoreObject coreObject)
        {
            return CoreExtensions.GetExpandoLinkAttributes(coreObject);
        }

        /// <summary>
        /// GetExpandoLink and SetExpandoLink handle named attributes whose value is another
        /// ICoreObject, as the link counterpart of the expando attribute getter and setter above.
        /// </summary>
        public ICoreObject GetExpandoLink(ICoreObject coreObject, string attributeName)
        {
            return CoreExtensions.GetExpandoLink(coreObject, attributeName);
        }

        public void SetExpandoLink(ICoreObject coreObject, string attributeName, ICoreObject value)
        {
            CoreExtensions.SetExpandoLink(coreObject, attributeName, value);
        }

        /// <summary>
        /// Returns whatever sequence CoreExtensions produces, so whether it is evaluated lazily
        /// depends on that method.
        /// </summary>
        public IEnumerable<KeyValuePair<string, T>> EnumerateData<T>(IGenericAttributeSet genericAttributes)
            where T : class
        {
            return CoreExtensions.EnumerateData<T>(genericAttributes);
        }
        #endregion

        #region ICoreExtensionCoreRelationFacade

        public int GetLinkCount(ICoreObject coreObject, RelationId relationId)
        {
            return CoreExtensions.GetLinkCount(coreObject, relationId);
        }

        public bool HasLinks(ICoreObject coreObject, RelationId relationId)
        {
            return CoreExtensions.HasLinks(coreObject, relationId);
        }

        /// <summary>
        /// filterByTypes is a params array, so a call with no types passes an empty array, not
        /// null, to CoreExtensions; the same holds for GetLastLinkedObject.
        /// </summary>
        public ICoreObject GetFirstLinkedObject(ICoreObject coreObject, RelationId relationId, params TypeId[] filterByTypes)
        {
            return CoreExtensions.GetFirstLinkedObject(coreObject, relationId, filterByTypes);
        }

        public ICoreObject GetLastLinkedObject(ICoreObject coreObject, RelationId relationId, params TypeId[] filterByTypes)
        {
            return CoreExtensions.GetLastLinkedObject(coreObject, relationId, filterByTypes);
        }

        /// <summary>
        /// includeTRefs defaults to false; a second EnumerateLinkedObjects overload further down
        /// filters by IObjectTypeInfo instead.
        /// </summary>
        public IEnumerable<ICoreObject> EnumerateLinkedObjects(ICoreObject coreObject, RelationId relationId, bool includeTRefs = false)
        {
            return CoreExtensions.EnumerateLinkedObjects(coreObject, relationId, includeTRefs);
        }

        #endregion ICoreExtensionCoreRelationFacade

        #region ICoreExtensionPropertyAdapterFacade

        public IPropertyAdapter TryGetPropertyAdapter(ICoreObject coreObject, string name)
        {
            return CoreExtensions.TryGetPropertyAdapter(coreObject, name);
        }

        public object TryGetPropertyValue(ICoreObject coreObject, string name)
        {
            return CoreExtensions.TryGetPropertyValue(coreObject, name);
        }

        public bool IsExactTypeOf(ICoreObject coreObject, TypeId typeId)
        {
            return CoreExtensions.IsExactTypeOf(coreObject, typeId);
        }

        #endregion ICoreExtensionPropertyAdapterFacade

        #region ICoreExtensionNotificationFacade
        
        public Automation.ObjectFrame.Notification.INotificationService GetNotificationService(ICoreObject coreObject)
        {
            return CoreExtensions.GetNotificationService(coreObject);
        }

        /// <summary>
        /// The two SubscribeReadEvent overloads differ only in the handler delegate type. Each
        /// Subscribe method hands back the IDisposable from CoreExtensions unchanged, so the caller
        /// owns that object.
        /// </summary>
        public IDisposable SubscribeReadEvent(ICoreObject coreObject, Automation.ObjectFrame.Notification.ModelChangeTypes changesOfInterest, Automation.ObjectFrame.Notification.ModelChangedNotificationHandler handler)
        {
            return CoreExtensions.SubscribeReadEvent(coreObject, changesOfInterest, handler);
        }

        public IDisposable SubscribeReadEvent(ICoreObject coreObject, Automation.ObjectFrame.Notification.ModelChangeTypes changesOfInterest, SimpleModelChangedNotificationHandler handler)
        {
            return CoreExtensions.SubscribeReadEvent(coreObject, changesOfInterest, handler);
        }

        public IDisposable SubscribeWriteEvent(ICoreObject coreObject, Automation.ObjectFrame.Notification.ModelChangeTypes changesOfInterest, SimpleModelChangedNotificationHandler handler)
        {
            return CoreExtensions.SubscribeWriteEvent(coreObject, changesOfInterest, handler);
        }

        public IDisposable SubscribeUndoEvent(ICoreObject coreObject, Automation.ObjectFrame.Notification.ModelChangeTypes changesOfInterest, SimpleModelChangedNotificationHandler handler)
        {
            return CoreExtensions.SubscribeUndoEvent(coreObject, changesOfInterest, handler);
        }

        #endregion ICoreExtensionNotificationFacade

        #region ICoreExtensionBusinessLogicFacade

        /// <summary>
        /// The generic and non-generic GetBusinessLogic both take the business-logic DLC id as a
        /// string. The generic form puts no constraint on T, leaving the conversion to
        /// CoreExtensions.
        /// </summary>
        public T GetBusinessLogic<T>(ICoreObject coreObject, string businessLogicDlc)
        {
            return CoreExtensions.GetBusinessLogic<T> (coreObject, businessLogicDlc);
        }

        public IBusinessLogicObject GetBusinessLogic(ICoreObject coreObject, string businessLogicDlc)
        {
            return CoreExtensions.GetBusinessLogic(coreObject, businessLogicDlc);
        }

        /// <summary>
        /// ResetBusinessLogic and HasBusinessLogic take the same object and DLC id pair as
        /// GetBusinessLogic.
        /// </summary>
        public void ResetBusinessLogic(ICoreObject coreObject, string businessLogicDlc)
        {
            CoreExtensions.ResetBusinessLogic(coreObject, businessLogicDlc);
        }

        public bool HasBusinessLogic(ICoreObject coreObject, string businessLogicDlc)
        {
            return CoreExtensions.HasBusinessLogic(coreObject, businessLogicDlc);
        }

        #endregion ICoreExtensionBusinessLogicFacade

        #region Additional CoreExtension methods

        public IEnumerable<ICoreObject> EnumerateLinkedObjects(ICoreObject coreObject, RelationId relId,
            params IObjectTypeInfo[] typeInfoFilter)
        {
            return CoreExtensions.EnumerateLinkedObjects(coreObject, relId, typeInfoFilter);
        }

        public Automation.ObjectFrame.ICoreContext GetProjectContext(Automation.Basics.IWorkingContext workingContext)
        {
            return CoreExtensions.GetProjectContext(workingContext);
        }

        public Automation.ObjectFrame.ICorePersistence GetProjectPersistence(Automation.Basics.IWorkingContext workingContext)
        {
            return CoreExtensions.GetProjectPersistence(workingContext);
        }

        /// <summary>
        /// Calls GetBaseUnitData on the object itself rather than on CoreExtensions by name.
        /// </summary>
        public ICoreObject GetBaseUnitData(ICoreObject coreObject)
        {
            return coreObject.GetBaseUnitData();
        }

        public ICoreObject CopyObject(ICoreObject newParent, ICoreObject objectToCopy)
        {
            return CoreExtensions.CopyObject(newParent, objectToCopy);
        }

        /// <summary>
        /// This overload requires T to be a class and passes back the isPropertyExist flag set by
        /// CoreExtensions; the next one has neither the flag nor the constraint.
        /// </summary>
        public T GetPropertyValue<T>(ICoreObject coreObject, string propertyName, out bool isPropertyExist) where T : class
        {
            return CoreExtensions.GetPropertyValue<T>(coreObject, propertyName, out isPropertyExist);
        }

        public T GetPropertyValue<T>(ICoreObject coreObject, string propertyName)
        {
            return CoreExtensions.GetPropertyValue<T>(coreObject, propertyName);
        }

        /// <summary>
        /// Passes the given package container service through; the check itself is made by
        /// CoreExtensions.IsEditionSupported.
        /// </summary>
        public bool IsEditionSupported(ICoreObject coreObject, Automation.CommonServices.ReleaseManagement.IPackageContainerService packageContainerService)
        {
            return CoreExtensions.IsEditionSupported(coreObject, packageContainerService);
        }
        #endregion
    }
}
