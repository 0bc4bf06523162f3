/*
 * Extension helpers over the object-frame model that answer common questions about a core object:
 * whether it is still usable, which services, business logic, properties, attributes and linked
 * objects it has, and how to copy it or subscribe to its change notifications. Most members check
 * the receiver for null and then delegate to the object's own interfaces, to a service locator
 * built from its working context, or to the core-extension facades. The linked-object helpers
 * share one rule: they open a collection, copy or read what they need, and dispose it before
 * returning, except for large results, which are streamed lazily and disposed when enumeration
 * ends. Blob and attribute helpers turn stored content into strings or typed values, with null or
 * a default standing for absent data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonModel.ReleaseManagement;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>
    /// The attribute makes every use of these members raise a compiler warning; its message names
    /// the facade interfaces that callers should move to.
    /// </summary>
    [Obsolete("In v16, static utility methods are going to be replaced by their counterpart facades. Please use ICoreExtensionFacade or one of its base interfaces")]
    public static class CoreExtensions
    {
        /// <summary>
        /// Callers use this as a guard before touching an object: anything that fails it should not
        /// be read or changed.
        /// </summary>
        public static bool IsValidObject(this ICoreObject coreObject)
        {
            // Each check returns false on its own, so null, a TRef, and an object that is deleted
            // or still being deleted are all treated as invalid.
            if (coreObject == null) return false;
            if (coreObject.IsTRef) return false;
            if (coreObject.IsDeleted || coreObject.IsDeleting) return false;
            return true;
        }
        /// <summary>The unit service of the object (its unit manager, unit or code element), as the core extension facade gives it.</summary>
        public static T GetUnitService<T>(this ICoreObject coreObject) where T : class, Siemens.Welrator.Lang.ProgUnit.DOLExternal.ISwUnitBase
        {
            // The extension only forwards to the facade singleton; the cast picks the
            // service-facade view of it that exposes the generic unit lookup.
            return ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<T>(coreObject);
        }
        public static T GetService<T>(this ICoreObject coreObject) where T : class
        {
            // A null or TRef object yields null rather than an exception, so callers must
            // null-check the result.
            if (coreObject != null && !coreObject.IsTRef)
            {
                // The object is cast to IServiceProvider, and the untyped result is then cast to
                // T.
                return (T)((IServiceProvider)coreObject).GetService(typeof(T));
            }
            return null;
        }
        /// <summary>Whether the object lives in a scope that is not offline (online, a memory card ...), as the facade tells.</summary>
        public static bool IsScopeNotOffline(this ICoreObject scopeObject)
        {
            // Only the facade decides this; the extension adds no null check of its own.
            return IecplUtilitiesFacade.Instance.IsScopeNotOffline(scopeObject);
        }

        public static IWorkingContext GetWorkingContext(this ICoreObject contextBoundObject)
        {
            // Forwards to the common toolbox helper of the same name, so both entry points give
            // the same context.
            return Siemens.Welrator.Common.Toolbox.CoreObjectExtensions.GetWorkingContext(contextBoundObject);
        }
        public static DlcLocater DlcLocater(this ICoreObject contextBoundObject)
        {
            // The null check here also covers LoadDlc, TryLoadDlc and the object overload of
            // GetCommonService, which all build their locater through this method.
            if (contextBoundObject == null)
            {
                throw new ArgumentNullException("contextBoundObject");
            }
            // A new locater is built on every call; nothing is cached between calls.
            return new DlcLocater(GetWorkingContext(contextBoundObject));
        }
        public static T LoadDlc<T>(this ICoreObject coreObject, string dlcServiceId) where T : class
        {
            return DlcLocater(coreObject).LoadDlc<T>(dlcServiceId);
        }
        public static T TryLoadDlc<T>(this ICoreObject coreObject, string dlcServiceId) where T : class
        {
            return DlcLocater(coreObject).TryLoadDlc<T>(dlcServiceId);
        }
        public static T GetCommonService<T>(this ICoreObject coreObject) where T : class
        {
            return DlcLocater(coreObject).GetCommonService<T>();
        }
        /// <summary>The common service of the context's working context.</summary>
        public static T GetCommonService<T>(this ICoreContext context) where T : class
        {
            return new DlcLocater(context.WorkingContext).GetCommonService<T>();
        }
        /// <summary>
        /// Gives null when the object offers no property container, and otherwise whatever the
        /// container gives for the name.
        /// </summary>
        public static IPropertyAdapter TryGetPropertyAdapter(this ICoreObject coreObject, string name)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            IPropertyContainer service = coreObject.GetService<IPropertyContainer>();
            return service?[name];
        }
        public static object TryGetPropertyValue(this ICoreObject coreObject, string name)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // Null propagates in two places: no container or no adapter gives null, so a null
            // result doesn't tell a missing property from one whose value is null.
            IPropertyAdapter propertyAdapter = coreObject.TryGetPropertyAdapter(name);
            return propertyAdapter?.PropertyValue;
        }
        public static bool IsExactTypeOf(this ICoreObject coreObject, TypeId typeId)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // Equality of type ids only, so an object whose type derives from the given one does
            // not match.
            return coreObject.GetObjectType().Id == typeId;
        }
        public static T GetBusinessLogic<T>(this ICoreObject coreObject, string businessLogicDlc)
        {
            // A business logic object of another type makes the cast throw InvalidCastException.
            return (T)coreObject.GetBusinessLogic(businessLogicDlc);
        }
        public static IBusinessLogicObject GetBusinessLogic(this ICoreObject coreObject, string businessLogicDlc)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // The object is cast to IBusinessLogicConnector; GetBusinessLogic, ResetBusinessLogic
            // and HasBusinessLogic all go through that same interface and key.
            return ((IBusinessLogicConnector)coreObject).GetBusinessLogic(businessLogicDlc);
        }
        public static void ResetBusinessLogic(this ICoreObject coreObject, string businessLogicDlc)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            ((IBusinessLogicConnector)coreObject).SetBusinessLogic(businessLogicDlc, null);
        }
        public static bool HasBusinessLogic(this ICoreObject coreObject, string businessLogicDlc)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            return ((IBusinessLogicConnector)coreObject).HasBusinessLogic(businessLogicDlc);
        }
        public static IEnumerable<ICoreObject> EnumerateLinkedObjects(this ICoreObject coreObject, RelationId relId, params IObjectTypeInfo[] typeInfoFilter)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // An empty params array is turned into null, so calling without filter types is passed
            // on the same as passing null.
            if (typeInfoFilter != null && typeInfoFilter.Length == 0)
            {
                typeInfoFilter = null;
            }
            // TRefs are included in the result, unlike the IsValidObject check, so callers may see
            // TRef objects here.
            ICoreObjectCollection childCollection = coreObject.TryGetLinkedObjects(relId, typeInfoFilter, GetLinkedObjectsFlags.IncludeTRefs);
            if (childCollection == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }
            // Small results, up to 64 items, are copied into an array and the collection is
            // disposed at once; for example 10 links give a 10-element array and no open
            // collection.
            if (childCollection.Count <= 64)
            {
                ICoreObject[] result = childCollection.ToArray();
                childCollection.Dispose();
                return result;
            }
            // Larger results are streamed by the iterator below, which keeps the collection alive
            // until enumeration finishes or is stopped early.
            return EnumerateLinkedObjects(childCollection);
        }
        /// <summary>
        /// Dispose is reached when enumeration ends, whether completed or stopped early, so the
        /// collection stays open while the caller is still enumerating.
        /// </summary>
        private static IEnumerable<ICoreObject> EnumerateLinkedObjects(ICoreObjectCollection coll)
        {
            try
            {
                foreach (ICoreObject item in (IEnumerable)coll)
                {
                    yield return item;
                }
            }
            finally
            {
                coll.Dispose();
            }
        }
        public static ICoreContext GetProjectContext(this IWorkingContext workingContext)
        {
            // Null from GetProjectPersistence, for a context that is detaching or detached, passes
            // through as a null project context.
            ICorePersistence projectPersistence = workingContext.GetProjectPersistence();
            return projectPersistence?.ProjectContext;
        }
        public static ICorePersistence GetProjectPersistence(this IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            // A context in the middle of detaching or already detached is not asked for services;
            // null is returned instead.
            if (workingContext.IsDetaching || workingContext.IsDetached)
            {
                return null;
            }
            return ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICorePersistence>(workingContext);
        }
        public static ICoreObject CopyObject(this ICoreObject newParent, ICoreObject objectToCopy)
        {
            if (newParent == null)
            {
                throw new ArgumentNullException("newParent");
            }
            if (objectToCopy == null)
            {
                throw new ArgumentNullException("objectToCopy");
            }
            // The plain copy overload is used only when both the target parent and the source are
            // persistent.
            if (!newParent.IsTransient && !objectToCopy.IsTransient)
            {
                return newParent.Context.CopyObjects(new ICoreObject[1] { objectToCopy }, newParent)[0];
            }
            // When either side is transient, copy parameters with CopyTransientObjects set are
            // built so the transient object can be copied.
            CopyParams copyParams = new CopyParams(newParent)
            {
                CopyTransientObjects = true
            };
            copyParams.Add(objectToCopy);
            // Exactly one source object is given, so the result's first element is taken as the
            // copy in both branches.
            return newParent.Context.CopyObjects((ICopyParams)copyParams)[0];
        }
        public static T GetPropertyValue<T>(this ICoreObject coreObject, string propertyName, out bool isPropertyExist) where T : class
        {
            // The flag is true whenever an adapter exists, even if its value is null; a value that
            // is not a T makes the cast throw.
            isPropertyExist = false;
            IPropertyContainer service = coreObject.GetService<IPropertyContainer>();
            IPropertyAdapter propertyAdapter = service?[propertyName];
            if (propertyAdapter != null)
            {
                isPropertyExist = true;
                return (T)propertyAdapter.PropertyValue;
            }
            return null;
        }
        /// <summary>
        /// Unlike the overload above, this one works for value types too and returns default(T),
        /// such as 0 or false, when the property or container is missing.
        /// </summary>
        public static T GetPropertyValue<T>(this ICoreObject coreObject, string propertyName)
        {
            IPropertyContainer service = coreObject.GetService<IPropertyContainer>();
            IPropertyAdapter propertyAdapter = service?[propertyName];
            if (propertyAdapter != null)
            {
                return (T)propertyAdapter.PropertyValue;
            }
            return default(T);
        }
        /// <summary>
        /// Returns true only if every related package, looked up by name and version, exists in the
        /// given package container service; an object with no related packages gives true.
        /// </summary>
        public static bool IsEditionSupported(this ICoreObject coreObject, IPackageContainerService packageContainerService)
        {
            using ICoreObjectCollection coreObjectCollection = coreObject.GetLinkedObjects("Siemens.Automation.ObjectFrame.CoreObject.RelatedPackage", GetLinkedObjectsFlags.IncludeTRefs);
            // The using declaration disposes the collection on every exit, including the early
            // false return.
            foreach (ICoreObject item in coreObjectCollection)
            {
                IPackageContainerDataAttributes attributeSet = Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions.GetAttributeSet<IPackageContainerDataAttributes>(item);
                // The five version parts are joined with dots in order V.W.X.Y.Z; parts 1, 2, 0, 0
                // and 3 give the string "1.2.0.0.3".
                PackageVersion packageVersion = new PackageVersion($"{attributeSet.Version.V}.{attributeSet.Version.W}.{attributeSet.Version.X}.{attributeSet.Version.Y}.{attributeSet.Version.Z}");
                // The first missing package ends the loop; later packages are not checked.
                if (!packageContainerService.PackageContainerExists(attributeSet.Name, packageVersion))
                {
                    return false;
                }
            }
            return true;
        }
        public static ICoreAttributes GetCoreAttributes(this ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // Goes straight to the attribute-set lookup; unlike TryGetAttributeSet it has no try
            // semantics in its name.
            return Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions.GetAttributeSet<ICoreAttributes>(coreObject);
        }
        public static TAttributeSet TryGetAttributeSet<TAttributeSet>(this ICoreObject coreObject) where TAttributeSet : class
        {
            // Forwards to the common toolbox helper, which decides what an absent attribute set
            // yields.
            return Siemens.Welrator.Common.Toolbox.CoreObjectExtensions.TryGetAttributeSet<TAttributeSet>(coreObject);
        }
        public static string GetXmlContent(this CoreXmlBlob blob)
        {
            // A null blob gives null; otherwise the whole stream is read as text.
            if (blob == null)
            {
                return null;
            }
            using StreamReader streamReader = new StreamReader(blob.GetStream(BlobMode.Read));
            return streamReader.ReadToEnd();
        }
        public static string GetContentAsHexString(this CoreBlob blob)
        {
            // Both a null blob and an empty one give null, not an empty string.
            if (blob == null || blob.Length == 0L)
            {
                return null;
            }
            // Capacity is two characters per byte, matching the output length exactly.
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder((int)blob.Length * 2);
            using (Stream stream = blob.GetStream())
            {
                int byteValue = stream.ReadByte();
                while (byteValue != -1)
                {
                    // Each byte becomes two uppercase hex digits with a leading zero, so bytes
                    // 0x0A and 0xFF give "0AFF".
                    stringBuilder.Append($"{byteValue:X2}");
                    byteValue = stream.ReadByte();
                }
            }
            return stringBuilder.ToString();
        }
        public static IGenericAttributeSet GetExpandoAttributes(this ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // The expando set is fetched by its interface type and cast to the generic set;
            // GetExpandoAttribute and SetExpandoAttribute both go through this method and so share
            // its null check.
            return (IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));
        }
        public static T GetExpandoAttribute<T>(this ICoreObject coreObject, string attributeName)
        {
            // An absent attribute yields default(T) through the optional parameter of
            // GetAttribute.
            return coreObject.GetExpandoAttributes().GetAttribute<T>(attributeName);
        }
        public static T GetExpandoAttribute<T>(this ICoreObject coreObject, string attributeName, T defaultValue)
        {
            return coreObject.GetExpandoAttributes().GetAttribute(attributeName, defaultValue);
        }
        public static T GetAttribute<T>(this IGenericAttributeSet genericAttributes, string attributeName, T defaultValue = default(T))
        {
            if (genericAttributes == null)
            {
                throw new ArgumentNullException("genericAttributes");
            }
            // Only a null attribute falls back to the default; a stored value of another type
            // makes the cast throw InvalidCastException.
            object attribute = genericAttributes.GetAttribute(attributeName);
            if (attribute != null)
            {
                return (T)attribute;
            }
            return defaultValue;
        }
        public static void SetExpandoAttribute(this ICoreObject coreObject, string attributeName, object value)
        {
            coreObject.GetExpandoAttributes().SetAttribute(attributeName, value);
        }
        public static IGenericAttributeSet GetExpandoLinkAttributes(this ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // Same pattern as GetExpandoAttributes, but for the link attribute set, whose values
            // are core objects.
            return (IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreExpandoLinkAttributes));
        }
        public static ICoreObject GetExpandoLink(this ICoreObject coreObject, string attributeName)
        {
            // An absent link gives null; a stored value that is not a core object makes the cast
            // throw.
            return (ICoreObject)coreObject.GetExpandoLinkAttributes().GetAttribute(attributeName);
        }
        public static void SetExpandoLink(this ICoreObject coreObject, string attributeName, ICoreObject value)
        {
            coreObject.GetExpandoLinkAttributes().SetAttribute(attributeName, value);
        }
        public static IEnumerable<KeyValuePair<string, T>> EnumerateData<T>(this IGenericAttributeSet genericAttributes) where T : class
        {
            if (genericAttributes == null)
            {
                throw new ArgumentNullException("genericAttributes");
            }
            // With no attributes the iterator ends before touching either enumerator.
            if (genericAttributes.AttributeCount == 0)
            {
                yield break;
            }
            // Names and values are read as two parallel sequences and paired by position.
            IEnumerator names = genericAttributes.Names.GetEnumerator();
            IEnumerator data = genericAttributes.Values.GetEnumerator();
            // The loop stops at the end of the shorter sequence; MoveNext on data is not called
            // once names is exhausted.
            while (names.MoveNext() && data.MoveNext())
            {
                // Values that are not a T, and null values, are skipped, so with values "a", 5,
                // "b" and T as string only two pairs come out.
                if (data.Current is T data2)
                {
                    yield return Misc.MakePair((string)names.Current, data2);
                }
            }
        }
        public static int GetLinkCount(this ICoreObject coreObject, RelationId relationId)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // TRefs are counted too; a null collection counts as zero links.
            ICoreObjectCollection coreObjectCollection = coreObject.TryGetLinkedObjects(relationId, GetLinkedObjectsFlags.IncludeTRefs);
            if (coreObjectCollection == null)
            {
                return 0;
            }
            int count = coreObjectCollection.Count;
            coreObjectCollection.Dispose();
            return count;
        }
        public static bool HasLinks(this ICoreObject coreObject, RelationId relationId)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            ICoreObjectCollection coreObjectCollection = coreObject.TryGetLinkedObjects(relationId, GetLinkedObjectsFlags.IncludeTRefs);
            // Both the null and the empty case give false, and the collection is disposed whenever
            // it was opened.
            if (coreObjectCollection == null || coreObjectCollection.Count == 0)
            {
                coreObjectCollection?.Dispose();
                return false;
            }
            coreObjectCollection.Dispose();
            return true;
        }
        public static ICoreObject GetFirstLinkedObject(this ICoreObject coreObject, RelationId relationId, params TypeId[] filterByTypes)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // Type ids are turned into type infos first; with no filter types the filter is null
            // and all linked objects are candidates.
            ICoreObjectCollection coreObjectCollection = coreObject.TryGetLinkedObjects(relationId, BuildTypeFilter(coreObject, filterByTypes), GetLinkedObjectsFlags.IncludeTRefs);
            if (coreObjectCollection == null)
            {
                return null;
            }
            // The first element is read before disposal so the collection is closed before
            // returning.
            ICoreObject result = ((coreObjectCollection.Count == 0) ? null : coreObjectCollection[0]);
            coreObjectCollection.Dispose();
            return result;
        }
        public static ICoreObject GetLastLinkedObject(this ICoreObject coreObject, RelationId relationId, params TypeId[] filterByTypes)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            ICoreObjectCollection coreObjectCollection = coreObject.TryGetLinkedObjects(relationId, BuildTypeFilter(coreObject, filterByTypes), GetLinkedObjectsFlags.IncludeTRefs);
            // A null or empty collection gives null, so the index below is always at least zero.
            if (coreObjectCollection == null || coreObjectCollection.Count == 0)
            {
                coreObjectCollection?.Dispose();
                return null;
            }
            ICoreObject result = ((coreObjectCollection.Count == 0) ? null : coreObjectCollection[coreObjectCollection.Count - 1]);
            coreObjectCollection.Dispose();
            return result;
        }
        /// <summary>
        /// Maps each type id to its type info through the object's context meta data, keeping the
        /// order; a null or empty input gives null so callers can pass it as no filter.
        /// </summary>
        private static IObjectTypeInfo[] BuildTypeFilter(ICoreObject coreObject, TypeId[] filterByTypes)
        {
            if (filterByTypes == null || filterByTypes.Length == 0)
            {
                return null;
            }
            IMetaInfo meta = coreObject.Context.Meta;
            IObjectTypeInfo[] typeFilter = new IObjectTypeInfo[filterByTypes.Length];
            for (int i = 0; i < filterByTypes.Length; i++)
            {
                typeFilter[i] = meta.GetObjectType(filterByTypes[i]);
            }
            return typeFilter;
        }
        public static IEnumerable<ICoreObject> EnumerateLinkedObjects(this ICoreObject coreObject, RelationId relationId, bool includeTRefs = false)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // By default both flags are set, so TRefs are kept but transports are left out;
            // passing true drops only the transport exclusion.
            GetLinkedObjectsFlags getLinkedObjectsFlags = (includeTRefs ? GetLinkedObjectsFlags.IncludeTRefs : (GetLinkedObjectsFlags.IncludeTRefs | GetLinkedObjectsFlags.ExcludeTransports));
            ICoreObjectCollection childCollection = coreObject.GetLinkedObjects(relationId, getLinkedObjectsFlags);
            // The count is read once and handed to the iterator, which fetches items by index up
            // to it.
            int count = childCollection.Count;
            // As in the other overload, up to 64 items are copied and the collection disposed at
            // once; more are streamed.
            if (count <= 64)
            {
                ICoreObject[] result = childCollection.ToArray();
                childCollection.Dispose();
                return result;
            }
            return EnumerateLinkedObjects(childCollection, count);
        }
        /// <summary>
        /// Items are fetched by index up to the count captured at creation. The collection is
        /// disposed when enumeration ends, whether completed or stopped early.
        /// </summary>
        private static IEnumerable<ICoreObject> EnumerateLinkedObjects(ICoreObjectCollection coll, int count)
        {
            try
            {
                for (int i = 0; i < count; i++)
                {
                    ICoreObject coreObject = coll[i];
                    yield return coreObject;
                }
            }
            finally
            {
                coll.Dispose();
            }
        }
        public static INotificationService GetNotificationService(this ICoreObject coreObject)
        {
            // A null object passes a null context on, so it ends in the ArgumentNullException of
            // the context overload.
            return GetNotificationService(coreObject?.Context);
        }
        public static INotificationService GetNotificationService(this ICoreContext coreContext)
        {
            if (coreContext == null)
            {
                throw new ArgumentNullException("coreContext");
            }
            // The service is looked up on the context's persistence, which is why all subscribe
            // helpers depend on it.
            return DlcExtensions.GetService<INotificationService>(coreContext.Persistence);
        }
        /// <summary>
        /// Each subscribe helper returns null when no notification service is found, so callers
        /// must check before keeping the result.
        /// </summary>
        public static NotificationInfo SubscribeReadEvent(this ICoreObject coreObject, ModelChangeTypes changesOfInterest, ModelChangedNotificationHandler handler)
        {
            INotificationService notificationService = coreObject.GetNotificationService();
            if (notificationService == null)
            {
                return null;
            }
            // This overload subscribes right away through the service and wraps the returned
            // subscription together with the service.
            return new NotificationInfo(notificationService, notificationService.SubscribeNotification(NotificationType.Read, changesOfInterest, coreObject, handler));
        }
        public static NotificationInfo SubscribeReadEvent(this ICoreObject coreObject, ModelChangeTypes changesOfInterest, SimpleModelChangedNotificationHandler handler)
        {
            INotificationService notificationService = coreObject.GetNotificationService();
            if (notificationService == null)
            {
                return null;
            }
            // The simple-handler overloads hand the notification type, change filter, object and
            // handler to the NotificationInfo constructor instead of subscribing here.
            return new NotificationInfo(notificationService, NotificationType.Read, changesOfInterest, coreObject, handler);
        }
        public static NotificationInfo SubscribeWriteEvent(this ICoreObject coreObject, ModelChangeTypes changesOfInterest, SimpleModelChangedNotificationHandler handler)
        {
            INotificationService notificationService = coreObject.GetNotificationService();
            if (notificationService == null)
            {
                return null;
            }
            // Same as the read case except that the notification type is Write.
            return new NotificationInfo(notificationService, NotificationType.Write, changesOfInterest, coreObject, handler);
        }
        public static NotificationInfo SubscribeUndoEvent(this ICoreObject coreObject, ModelChangeTypes changesOfInterest, SimpleModelChangedNotificationHandler handler)
        {
            INotificationService notificationService = coreObject.GetNotificationService();
            if (notificationService == null)
            {
                return null;
            }
            // Same as the read case except that the notification type is Undo.
            return new NotificationInfo(notificationService, NotificationType.Undo, changesOfInterest, coreObject, handler);
        }
        public static bool ObjectIdEndsWith(this ICoreObject co, int endOfId)
        {
            // The check works on the string form of the object id, not on a numeric part of it.
            string text = co.Id.ToString();
            // The number is followed by a closing brace before the ordinal suffix test, so an end
            // value of 42 checks for the suffix "42}".
            return text.EndsWith(endOfId + "}", StringComparison.Ordinal);
        }
    }
}
