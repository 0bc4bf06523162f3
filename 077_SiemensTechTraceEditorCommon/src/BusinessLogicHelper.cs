using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;//.NET
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Automation.Basics.Resource;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Diagnostics.Client;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UI.Controls;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common.CultureVariant;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Common.Extensions;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Model;

namespace Siemens.TechTrace.Editor.Common
{
    //helpers with business logic dependency
    internal static class BusinessLogicHelper
    {
        #region Constant
        public const char s_DotSeparator = '.';
        public static readonly string s_DotSeparatorString = s_DotSeparator.ToString();
        public const char s_CommaSeparator = ',';
        public static readonly string s_CommaSeparatorString = s_CommaSeparator.ToString();
        private const string LengthConstraint = "Length";
        private static readonly IAttributeSetHelper s_AttributeSetHelper = AttributeSetHelper.Instance;
        #endregion

        #region WorkingContext
        /// <summary>
        /// Gets the working-context from an browsable.
        /// </summary>
        /// <param name="browsable">The browsable from which to get the working-context.</param>
        /// <returns></returns>
        public static IWorkingContext GetWorkingContext(IBrowsable browsable)
        {
            ExceptionHelper.ThrowIfNull(browsable, "browsable");

            var serviceProvider = browsable as IServiceProvider;
            // The IWorkingContextProvider service is preferred over the browsable implementing
            // that interface itself.
            var workingContextProvider = serviceProvider != null ? GetService<IWorkingContextProvider>(serviceProvider) : null;
            if (workingContextProvider == null) workingContextProvider = browsable as IWorkingContextProvider;
            var workingContext = workingContextProvider != null ? workingContextProvider.WorkingContext : null;

            if (workingContext == null)
            {
                throw new ArgumentException("Could not retrieve the working-context from the object!", "browsable");
            }

            return workingContext;
        }

        /// <summary>
        /// Returns true if the scopeId of the given context matches the one of the project (but not the one of the lib)
        /// </summary>
        /// <param name="workingContext"></param>
        /// <returns></returns>
        public static bool IsProjectContext(this IWorkingContext workingContext)
        {
            // Library scopes and any other scope return false. Only these two exact scope strings
            // count as project contexts.
            return workingContext.Scope == "Project" || workingContext.Scope == "OnlineProject";
        }
        #endregion

        #region ServiceProvider

        /// <summary>
        /// Returns the first interface which is implemented either by the given object itself or its
        /// service providers.
        /// </summary>
        public static TInterface GetInterface<TInterface>(object obj) where TInterface : class
        {
            ExceptionHelper.ThrowIfNull(obj, "obj");
            // A direct implementation wins over a service. A non-provider object without the
            // interface gives null.
            return (obj as TInterface) ?? (obj as IServiceProvider != null ? GetService<TInterface>((IServiceProvider)obj) : default(TInterface));
        }

        /// <summary>
        /// Returns the service of the service provider.
        /// </summary>
        public static TService GetService<TService>(IServiceProvider serviceProvider)
        {
            ExceptionHelper.ThrowIfNull(serviceProvider, "serviceProvider");
            return (TService)serviceProvider.GetService(typeof(TService));
        }

        public static TService GetService<TService>(object serviceProvider)
        {
            // A non-null object that does not implement IServiceProvider fails this cast with
            // InvalidCastException.
            return GetService<TService>((IServiceProvider)serviceProvider);
        }
        #endregion ServiceProvider

        #region Event

        /// <summary>
        /// Fires an event by invoking each of its non-null handlers in turn.
        /// </summary>
        /// <typeparam name="TEventArg"></typeparam>
        /// <param name="owner">Owning object of the event (the object the event belongs to)</param>
        /// <param name="evnt">The particular event</param>
        /// <param name="e">The parameter class of the event</param>
        public static void FireEventSafe<TEventArg>(object owner, EventHandler<TEventArg> evnt, TEventArg e) where TEventArg : EventArgs
        {
            if (evnt == null)
            {
                return;
            }

            // Handlers run in subscription order from a snapshot of the invocation list. An
            // exception from one handler stops the rest of them and reaches the caller.
            foreach (EventHandler<TEventArg> methodInvoker in evnt.GetInvocationList())
            {
                if (methodInvoker != null)
                {
                    methodInvoker(owner, e);
                }
            }
        }

        /// <summary>
        /// Fires an event by invoking each of its non-null handlers in turn.
        /// </summary>
        /// <param name="owner">Owning object of the event (the object the event belongs to)</param>
        /// <param name="evnt">The particular event</param>
        /// <param name="e">The parameter class of the event</param>
        public static void FireEventSafe(object owner, EventHandler evnt, EventArgs e)
        {
            if (evnt == null)
            {
                return;
            }

            foreach (EventHandler methodInvoker in evnt.GetInvocationList())
            {
                if (methodInvoker != null)
                {
                    methodInvoker(owner, e);
                }
            }
        }
        #endregion //Event

        #region MessageBox
        public static IMessageCell ShowEditorMessageBox(IFeedbackService feedbackService, string messageId, MultiLanguageString title, MessageCellParameters messageCellParameters, string feedbackServiceId = "Siemens.TechTrace.Editor.FeedbackService", DisplayStrategy displayStrategy = DisplayStrategy.Dialog)
        {
            ExceptionHelper.ThrowIfNull(feedbackService, "feedbackService");
            ExceptionHelper.ThrowIfNull(title, "title");
            ExceptionHelper.ThrowIfNull(messageCellParameters, "messageCellParameters");
            ExceptionHelper.ThrowIfEmpty(messageId, "messageId");
            ExceptionHelper.ThrowIfEmpty(feedbackServiceId, "feedbackServiceId");

            var feedbackContext = feedbackService.DefaultContext;
            var oldTitle = feedbackContext.TitleMultiLanguageString;

            // The shared default context's title is swapped only for this one message. The finally
            // block restores it even when Log throws, so later messages do not inherit this title.
            try
            {
                feedbackContext.TitleMultiLanguageString = title;
                return feedbackContext.Log(feedbackServiceId, messageId, displayStrategy, messageCellParameters);
            }
            finally
            {
                feedbackContext.TitleMultiLanguageString = oldTitle;
            }
        }
        #endregion MessageBox

        #region ProjectLanguage
        /// <summary>
        /// Gets the culture info of the project language
        /// </summary>
        /// <param name="context">The core context</param>
        /// <returns>The culture info of the project language</returns>
        public static CultureInfo GetCurrentProjectLanguage(ICoreContext context)
        {
            ExceptionHelper.ThrowIfNull(context, "context");

            return context.DefaultLanguage;
        }
        #endregion ProjectLanguage

        #region ICoreObject

        /// <summary>
        /// Checks whether the object type of the given core object is of the given type.
        /// </summary>
        public static bool IsTypeOf(Type type, ICoreObject coreObject)
        {
            // A null object never matches a type.
            return coreObject != null && coreObject.GetObjectType().IsTypeOf(type);
        }

        /// <summary>
        /// Checks whether the object type of the given core object is of the given type.
        /// </summary>
        public static bool IsTypeOf(string type, ICoreObject coreObject)
        {
            return coreObject != null && coreObject.GetObjectType().IsTypeOf(type);
        }

        /// <summary>
        /// Checks whether the target of the given core object (or the object itself) is online.
        /// </summary>
        public static bool IsOnline(ICoreObject coreObject, IOnlineService onlineService)
        {
            ExceptionHelper.ThrowIfNull(coreObject, "coreObject");

            // An object without a target is checked as its own target.
            var target = coreObject.GetTarget() ?? coreObject;
            bool isOnline = false;
            // A null online service reports offline instead of throwing.
            if (target != null && onlineService != null && onlineService.GetOnlineState(target) == TargetOnlineState.Online)
            {
                isOnline = true;
            }

            return isOnline;
        }

        /// <summary>
        /// Checks whether any object is online.
        /// </summary>
        public static bool IsAnyObjectOnline(IOnlineService onlineService)
        {
            ExceptionHelper.ThrowIfNull(onlineService, "onlineService");

            // This reports the service's global online flag, not the state of any one target.
            return onlineService.IsOnline;
        }

        /// <summary>
        /// Gets/assists to get the parent of a particular type, Returns null if it can't be found
        /// </summary>
        /// <param name="type"></param>
        /// <param name="coreObject"></param>
        /// <returns></returns>
        public static ICoreObject GetParent(Type type, ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return coreObject;
            }

            if (coreObject.IsTypeOf(type))
            {
                return coreObject;
            }

            // The object itself counts as a match, so this returns the nearest ancestor of the
            // type, starting with the object. It returns null at the top of the chain.
            return GetParent(type, coreObject.GetParent());
        }

        /// <summary>
        /// Gets/assists to get the parent of a particular type, Returns null if it can't be found
        /// </summary>
        /// <param name="type"></param>
        /// <param name="coreObject"></param>
        /// <returns></returns>
        public static ICoreObject GetParent(string type, ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return coreObject;
            }

            if (IsTypeOf(type, coreObject))
            {
                return coreObject;
            }

            // This walks parents through the ICoreAttributes attribute set, not through GetParent.
            // An object without that attribute set ends the search with null.
            return GetParent(type, GetParentOf(coreObject));
        }

        /// <summary>
        /// Returns parent of the given object or null if none is found
        /// </summary>
        /// <param name="coreObject">Core object.</param>
        /// <returns>Returns parent of the given object or null if none is found</returns>
        public static ICoreObject GetParentOf(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }

            var attributes = s_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(coreObject);

            if (attributes != null)
            {
                return attributes.Parent;
            }

            return null;
        }
        #endregion ICoreObject

        #region ObjectTypeInfo

        /// <summary>
        /// Gets ObjectTypeInfo from class name
        /// </summary>
        /// <param name="coreContext"></param>
        /// <param name="className"></param>
        /// <returns></returns>
        public static IObjectTypeInfo GetObjectTypeMetaInfo(ICoreContext coreContext, string className)
        {
            ExceptionHelper.ThrowIfNull(coreContext, "coreContext");

            return coreContext.Meta.GetObjectType(className);
        }

        /// <summary>
        /// Gets ObjectTypeInfo from class type
        /// </summary>
        public static IObjectTypeInfo GetObjectTypeMetaInfo(ICoreContext coreContext, Type type)
        {
            ExceptionHelper.ThrowIfNull(coreContext, "coreContext");
            ExceptionHelper.ThrowIfNull(type, "type");

            return GetObjectTypeMetaInfo(coreContext, type.FullName);
        }
        #endregion ObjectTypeInfo

        #region Extract ICoreObject / IBrowsable
        /// <summary>
        /// Tries to get the ICoreObject portion from an instance of type object. Returns null if this is not possible.
        /// Possible instance types:
        ///  -IProvideCompareObjects (the working object , relevant for ProCom)
        ///  -IBrowsable (gets the ModelRepresentation from it, relevant for ProEng)
        ///  -IServiceProvider
        ///  -ICoreObject
        /// </summary>
        /// <param name="obj">An instance which may have the ICoreObject</param>
        /// <returns>The ICoreObject portion of the instance or null</returns>
        public static ICoreObject TryGetCoreObjectFromObject(object obj)
        {
            // For compare objects, only the Left side is used to find the core object.
            var iProvideCompareObjects = obj as IProvideCompareObjects;
            if (iProvideCompareObjects != null)
            {
                return TryGetCoreObjectFromIBrowsable(iProvideCompareObjects.Left);
            }

            var browsable = obj as IBrowsable;
            if (browsable != null)
            {
                var coreObject = TryGetModelRepresentation(browsable) as ICoreObject;
                if (coreObject != null)
                {
                    return coreObject;
                }
            }

            var serviceProvider = obj as IServiceProvider;
            if (serviceProvider != null)
            {
                var coreObject = serviceProvider.GetService(typeof(ICoreObject)) as ICoreObject;
                if (coreObject != null)
                {
                    return coreObject;
                }
            }

            return obj as ICoreObject;
        }

        /// <summary>
        /// Tries to get the ICoreObject from an IBrowsable. 
        /// Returns null if this is not possible.
        /// </summary>
        /// <param name="browsable"></param>
        /// <returns></returns>
        public static ICoreObject TryGetCoreObjectFromIBrowsable(IBrowsable browsable)
        {
            ICoreObject coreObject = null;

            if (browsable != null)
            {
                // The model parent is preferred. The fallback goes through
                // TryGetCoreObjectFromObject, which tries the model representation, then the
                // ICoreObject service, then the object itself.
                coreObject = TryGetModelParent(browsable) as ICoreObject;
                if (coreObject == null)
                {
                    coreObject = TryGetCoreObjectFromObject(browsable);
                }
            }

            return coreObject;
        }

        /// <summary>
        /// Try to figure out the ModelParent:
        /// <list type="kind">
        /// <item><term>If the browsable is provider for a Domain context, that is provided. </term></item>
        /// <item><term>If that is null, no ModelParent can be retrieved.</term></item>
        /// </list>
        /// </summary>
        /// <param name="browsable"></param>
        /// <returns></returns>
        public static IBrowsable TryGetModelParent(IBrowsable browsable)
        {
            var domainContext = GetDomainContextFromBrowsable(browsable);
            if (domainContext == null)
            {
                return null;
            }

            return domainContext.ModelParent;
        }

        //Get IDomainContext from browsable
        private static IDomainContext GetDomainContextFromBrowsable(IBrowsable browsable)
        {
            var provider = browsable as IServiceProvider;
            if (provider == null)
            {
                return null;
            }

            return GetService<IDomainContext>(provider);
        }

        /// <summary>
        /// Try to figure out the ModelRepresentation:
        /// <list type="kind">
        /// <item><term>If the browsable is provider for a Domain context, that is provided. </term></item>
        /// <item><term>If that is null, no ModelRepresentation can be retrieved.</term></item>
        /// </list>
        /// </summary>
        /// <param name="browsable"></param>
        /// <returns></returns>
        public static IBrowsable TryGetModelRepresentation(IBrowsable browsable)
        {
            var domainContext = GetDomainContextFromBrowsable(browsable);
            if (domainContext == null)
            {
                return null;
            }

            return domainContext.ModelRepresentation;
        }
        #endregion Extract ICoreObject / IBrowsable

        #region Blob
        /// <summary>
        /// Converts a blob to a string.
        /// </summary>
        /// <param name="blob"></param>
        /// <returns></returns>
        public static string Blob2String(CoreXmlBlob blob)
        {
            using (Stream stream = blob.GetStream())
            {
                // StreamReader detects the encoding from a byte order mark and otherwise reads
                // UTF-8. Disposing the reader also closes the blob stream.
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }
        #endregion Blob

        #region CoreTextAttribute
        /// <summary>
        /// Create and fill a CoreTextAttribute
        /// </summary>
        /// <param name="context">The core context of the project, the attribute is saved in.</param>
        /// <param name="comment">The comment value</param>
        /// <returns>Returns a CoreTextAttribute.</returns>
        public static CoreTextAttribute CreateCoreTextAttribute(ICoreContext context, string comment)
        {
            CoreTextAttribute textAttribute = CoreTextAttribute.CreateInstance();

            var multilingualHelper = GetService<ICultureManager>(context.EnvironmentRootObject);

            // The comment is stored only under the current editing culture. All other cultures
            // stay empty.
            textAttribute[multilingualHelper.EditingCulture] = comment;

            return textAttribute;
        }
        #endregion CoreTextAttribute

        #region DlcManager
        /// <summary>
        /// Tries to load a dlc. Unloads it, if it doesnt support the interface.
        /// </summary>
        /// <typeparam name="T">Interface, the dlc should support</typeparam>
        /// <param name="dlcManager"></param>
        /// <param name="serviceId"></param>
        /// <param name="throwOnError"></param>
        /// <returns>An instance of T, if the dlc supports it, null otherwise.</returns>
        public static T LoadDlc<T>(this IDlcManager dlcManager, string serviceId, bool throwOnError = false) where T : class
        {
            IDlc dlc = dlcManager.Load(serviceId, throwOnError);
            T dlcAsT = dlc as T;
            // The DLC is unloaded only when it loaded but lacks T. A failed load without
            // throwOnError returns null, and nothing needs unloading.
            if (dlc != null && dlcAsT == null)
            {
                //failed to get dlc of correct interface, unload
                dlcManager.Unload(dlc);
            }
            return dlcAsT;
        }
        #endregion DlcManager

        #region Message
        /// <summary>
        /// Gets the string of name attribute (IDrillDown.Mapping) 
        ///    or empty string when it has no name attribute or null.
        /// </summary>
        public static string GetBrowsableName(IBrowsable browsableObject)
        {
            ExceptionHelper.ThrowIfNull(browsableObject, "browsableObject");

            // The result is empty when the type has no name attribute, when the property container
            // or property is missing, or when the value is not a string or is whitespace.
            var name = browsableObject.GetBrowsableType().GetNameOfNameAttribute();
            if (!string.IsNullOrEmpty(name))
            {
                string value = browsableObject.AccessService<IPropertyContainer>()?[name]?.PropertyValue as string;
                if (!string.IsNullOrWhiteSpace(value)) return value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the names seperated by ", " (depending by current culture) 
        ///    from the browsableObjects.
        /// </summary>
        public static string GetBrowsableNames(IEnumerable<IBrowsable> browsableObjects)
        {
            string seperator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            // Count() enumerates the sequence once before the loop enumerates it again. Sequences
            // that cannot be enumerated twice give wrong or failing results.
            PEStringBuilder names = new PEStringBuilder(browsableObjects.Count() * 3);
            using (IEnumerator<IBrowsable> enumerator = browsableObjects.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    names.Append(GetBrowsableName(enumerator.Current));

                    while (enumerator.MoveNext())
                    {
                        names.Append(seperator);
                        // Each name after the first is preceded by the culture's list separator
                        // and a space. With "," as separator, two names give "A, B". An empty
                        // sequence gives an empty string.
                        names.Append(" ");
                        names.Append(GetBrowsableName(enumerator.Current));
                    }
                }
            }

            return names.ToString();
        }
        #endregion Message

        #region PropertyAdapter

        /// <summary>
        /// Get the property adapter, validate the value, return the state of validation
        /// </summary>
        /// <param name="container">The container which serves the adapter. Mustn t be null.</param>
        /// <param name="adapterName">The name of the adapter. Mustn t be null or empty.</param>
        /// <param name="errorDescription">Output parameter. The error description, empty for success.</param>
        /// <returns> Error state </returns>
        public static ErrorState GetPropertyAdapterErrorState(IPropertyContainer container, string adapterName, out MultiLanguageString errorDescription)
        {
            ExceptionHelper.ThrowIfNull(container, "container");
            ExceptionHelper.ThrowIfEmpty(adapterName, "adapterName");

            // NoError with an empty description is returned when the adapter is missing, not
            // browsable, or has no validation service.
            var errorState = ErrorState.NoError;
            errorDescription = new MultiLanguageString(string.Empty);

            var adapter = container[adapterName];
            if (adapter != null && adapter.Browsable)
            {
                var propertyValidateValue = GetService<IPropertyValidateValue>(adapter);

                if (propertyValidateValue != null)
                {
                    var cultureInfo = CultureInfo.CurrentCulture;
                    // Validation runs against the adapter's current value in the current UI
                    // culture. The rollout info carries the result.
                    var typeDescriptorContext = new PETypeDescriptorContext(null, adapter);
                    var rolloutInfo = new RolloutInfo();
                    propertyValidateValue.ValidateValue(adapter.PropertyValue, typeDescriptorContext, cultureInfo, rolloutInfo);
                    errorState = rolloutInfo.ErrorState;
                    errorDescription = new MultiLanguageString(rolloutInfo.ErrorDescription);
                }
            }

            return errorState;
        }

        /// <summary>
        /// Get the property adapter, validate the value, return the state of validation, 
        ///     the extension method of GetPropertyAdapterErrorState().
        /// </summary>
        /// <param name="container">The container which serves the adapter. Mustn t be null.</param>
        /// <param name="adapterName">The name of the adapter. Mustn t be null or empty.</param>
        /// <param name="errorDescription">Output parameter. The error description, empty for success.</param>
        /// <returns></returns>
        public static ErrorState PropertyAdapterErrorState(this IPropertyContainer container, string adapterName, out MultiLanguageString errorDescription)
        {
            return GetPropertyAdapterErrorState(container, adapterName, out errorDescription);
        }

        /// <summary>
        /// Create the property adapter forwarder.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="container"></param>
        /// <param name="properyName"></param>
        /// <returns></returns>
        public static PropertyAdapterForwarder CreatePropertyAdapterForwarder(IPropertyAdapterHost host, IPropertyContainer container, string properyName)
        {
            // A null container or an unknown property name gives null instead of a forwarder.
            var propertyAdapter = container != null ? container[properyName] : null;
            if (propertyAdapter != null)
            {
                return new PropertyAdapterForwarder(host, propertyAdapter, properyName);
            }

            return null;
        }
        #endregion PropertyAdapter

        #region CoreContex

        public static bool IsCoreContexReadOnly(IWorkingContext workingContext)
        {
            ExceptionHelper.ThrowIfNull(workingContext, "workingContext");

            // If the core context cannot be loaded, the project is reported as writable. When it
            // is loaded, it is unloaded in the finally block on every path.
            var coreContext = workingContext.DlcManager.LoadDlc<ICoreContext>(DlcServiceId.CoreContext);
            if (coreContext == null) return false;

            try
            {
                return coreContext.IsReadOnly;
            }
            finally
            {
                workingContext.DlcManager.Unload(coreContext);
            }
        }
        #endregion CoreContex

        #region SignalContainer
        /// <summary>
        /// Checks, if the signal container with the working context is readonly.
        /// </summary>
        /// <param name="signalContainer"></param>
        /// <returns>Returns true, if the signal container is readonly.</returns>
        public static bool IsSignalContainerReadonly(ISignalContainer signalContainer)
        {
            // A container that is no service provider counts as read-only. A provider that is not
            // also an IWorkingContextProvider fails the cast below with InvalidCastException.
            if (!(signalContainer is IServiceProvider)) return true;
            var workingContext = ((IWorkingContextProvider)signalContainer).WorkingContext;
            var isCoreContextReadOnly = IsCoreContexReadOnly(workingContext);

            var serviceProvider = signalContainer as IServiceProvider;
            var isSignalContainerPending = (ISignalContainerPending)serviceProvider?.GetService(typeof(ISignalContainerPending));
            // A pending container stays editable even in a read-only core context. Read-only means
            // core context read-only and no ISignalContainerPending service.
            var retVal = isCoreContextReadOnly && isSignalContainerPending == null;
            return retVal;
        }
        #endregion SignalContainer

        #region ProjectReadOnly
        /// <summary>
        /// Open a MessageBox with a warning, that the working project is set to ReadOnly.
        /// </summary>
        public static void ShowProjectReadOnlyWarning(IWorkingContext workingContext)
        {
            ExceptionHelper.ThrowIfNull(workingContext, "workingContext");

            var feedback = workingContext.DlcManager.LoadDlc<IFeedbackService>(DlcServiceId.FeedbackService);
            // When the feedback service cannot be loaded, the warning is skipped without any
            // notice.
            if (feedback == null) return;
            try
            {
                // The message cell from Log is disposed right away, because nothing keeps the
                // result.
                DisposeHelper.CallDispose(ShowEditorMessageBox(feedback, "ProjectCanNotBeChangedWarning", new MultiLanguageString("ProjectAddToHeader", typeof(CommonResource)), new MessageCellParameters()));
            }
            finally
            {
                workingContext.DlcManager.Unload(feedback);
            }
        }
        #endregion ProjectReadOnly

        #region GetSWTarget
        /// <summary>
        /// Determines the software target with respect of the working context.
        /// If target does not exists or it is to be deleted, then null is returned
        /// </summary>
        /// <param name="workingContext">The current working context.</param>
        /// <param name="targetOffline">The target to retrieve the corresponding software target from.</param>
        /// <param name="onlineService"></param>
        /// <returns>Software representation of the given core object.</returns>
        public static ICoreObject GetSWTarget(IWorkingContext workingContext, ICoreObject targetOffline, IOnlineService onlineService = null)
        {
            ExceptionHelper.ThrowIfNull(workingContext, "workingContext");
            ExceptionHelper.ThrowIfNull(targetOffline, "targetOffline");

            // The type check below uses the object as passed in. Only the resolver input and the
            // non-controller result use the offline counterpart found through the online service.
            ICoreObject swTargetObject = targetOffline;
            if (onlineService != null)
            {
                targetOffline = onlineService.FindOfflineTarget(targetOffline);
            }

            var objectType = swTargetObject.GetObjectType();
            if (!objectType.IsTypeOf(typeof(ControllerTargetData)) && !objectType.IsTypeOf(typeof(OnlineControllerTargetData)))
            {
                // Non-controller objects are returned as their offline counterpart, without a
                // software-target lookup.
                return targetOffline;
            }

            if (targetOffline.IsDeleted || targetOffline.IsDeleting)
            {
                return null;
            }

            // throwOnError is true, so a missing resolver throws here instead of returning null.
            // The resolver is unloaded in the finally block even if GetSWTarget throws.
            IDlc swTargetResolverDlc = workingContext.DlcManager.LoadDlc<IDlc>(DlcServiceId.SWTargetResolver, true);

            try
            {
                ISWTargetResolver swTargetResolver = GetService<ISWTargetResolver>(swTargetResolverDlc);
                if (swTargetResolver != null)
                {
                    // If the DLC offers no ISWTargetResolver, the object passed in is returned
                    // unchanged.
                    swTargetObject = swTargetResolver.GetSWTarget(targetOffline);
                }
            }
            finally
            {
                workingContext.DlcManager.Unload(swTargetResolverDlc);
            }

            return swTargetObject;
        }
        #endregion GetSWTarget

        #region FindOnlineTarget
        /// <summary>
        /// Finds the online target if any.
        /// If the device is offline and it is in H-System, then the online target of the primary CPU or secondary CPU is returned, based on which one is online;
        /// if none of them is online, the deviceCoreObject itself is returned.
        /// Otherwise the online target is returned if the device is online, else null.
        /// </summary>
        /// <param name="workingContext">The current working context.</param>
        /// <param name="onlineService"></param>
        /// <param name="deviceCoreObject">The target to find the online target from.</param>
        /// <returns>The online target if found, the deviceCoreObject itself for an H-System without online CPU, else null</returns>
        public static ICoreObject FindOnlineTarget(IWorkingContext workingContext, IOnlineService onlineService, ICoreObject deviceCoreObject)
        {
            ExceptionHelper.ThrowIfNull(deviceCoreObject, "deviceCoreObject");

            // The H-System lookup applies only to offline targets. Any other object, and any
            // offline target whose parent is not an H-System, falls through to the plain online
            // check below.
            if (onlineService != null && onlineService.IsOfflineTarget(deviceCoreObject))
            {
                // throwOnError is true, so a missing H-System DLC throws instead of returning
                // null.
                IHSystemInformation hSystemInformation = workingContext.DlcManager.LoadDlc<IHSystemInformation>(DlcServiceId.HSystemInformation, true);
                try
                {
                    ICoreObject parentTarget = deviceCoreObject.GetParent();
                    if (hSystemInformation.IsHSystem(parentTarget))
                    {
                        ICoreObject plc1Target = onlineService.FindOnlineTarget(hSystemInformation.GetPLC1(parentTarget));
                        ICoreObject plc2Target = onlineService.FindOnlineTarget(hSystemInformation.GetPLC2(parentTarget));

                        // If neither CPU has an online counterpart, the offline device itself is
                        // returned, not null. Callers can then tell an H-System apart from a plain
                        // offline device.
                        if (plc1Target == null && plc2Target == null)
                        {
                            return deviceCoreObject;
                        }

                        //If the device is offline and is in H-System, then
                        //For H-system, if PLC is available and online, then use the online PLCs
                        if (plc1Target != null)
                        {
                            TargetOnlineState plc1OnlineState = onlineService.GetOnlineState(plc1Target);
                            // A broken connection still counts here, so the target stays selected
                            // while the link drops. PLC1 wins when both CPUs qualify.
                            if (plc1OnlineState == TargetOnlineState.Online || plc1OnlineState == TargetOnlineState.ConnectionBroken)
                            {
                                return plc1Target;
                            }
                        }

                        if (plc2Target != null)
                        {
                            TargetOnlineState plc2OnlineState = onlineService.GetOnlineState(plc2Target);
                            if (plc2OnlineState == TargetOnlineState.Online || plc2OnlineState == TargetOnlineState.ConnectionBroken)
                            {
                                return plc2Target;
                            }
                        }

                        return deviceCoreObject;
                    }
                }
                finally
                {
                    workingContext.DlcManager.Unload(hSystemInformation);
                }
            }

            //If the device is not in H-System, then
            if (onlineService == null || onlineService.GetOnlineState(deviceCoreObject) != TargetOnlineState.Online)
            {
                return null;
            }

            return onlineService.FindOnlineTarget(deviceCoreObject);
        }
        #endregion FindOnlineTarget

        /// <summary>
        /// This is an iterator, which enumerates all signals (following the expansion) of the container.
        /// </summary>
        /// <param name="signalContainer">The container to enumerate the signals in.</param>
        /// <returns>All signals of the container (also the expanded ones)</returns>
        public static IEnumerable<ISignal> EnumerateAllSignals(ISignalContainer signalContainer)
        {
            if (signalContainer != null)
            {
                foreach (var signal in signalContainer.Signals)
                {
                    yield return signal;
                    // Each signal is yielded before its expanded signals, so a parent always comes
                    // before its children in the sequence.
                    foreach (var expandedSignal in signal.ExpandedSignal())
                    {
                        yield return expandedSignal;
                    }
                }
            }
        }

        #region Signal
        /// <summary>
        /// Copies the stored display settings (selection, group, visible range, color, format,
        /// autoscale) from the bufferables onto the live signals, matched by SignalId. Bufferables
        /// with no matching signal are skipped.
        /// </summary>
        internal static bool UpdateSignalsWithBufferables(IEnumerable<ISignal> signals, IEnumerable<ISignalBufferable> signalBufferables)
        {
            if (signalBufferables != null)
            {
                // ToDictionary throws ArgumentException if two signals share a SignalId, so
                // SignalIds must be unique across every signal passed in, expanded ones included.
                // A null signal in the sequence throws when its SignalId is read.
                var dictionary = signals.ToDictionary(s => s.SignalId, s => s); //This is not a costly operation. The maximum is 2500 Signals but mostly 2 up to 10 Signals
                foreach (var signalBufferable in signalBufferables)
                {
                    if (signalBufferable != null)
                    {
                        ISignal signal;
                        if (dictionary.TryGetValue(signalBufferable.SignalId, out signal) && signal != null)
                        {
                            // An unselected bufferable deselects the signal before the Group and
                            // range writes below. A selected bufferable is applied only at the
                            // later IsSelected check. So a signal is never selected while it still
                            // has its old group or range.
                            if (!signalBufferable.IsSelected && signal.IsSelected != signalBufferable.IsSelected)
                            {
                                signal.IsSelected = signalBufferable.IsSelected;
                            }
                            if (!signalBufferable.AutoScale)
                            {
                                signal.Group = signalBufferable.Group; //First Group, then YMin/YMax (do not change the order)
                                signal.VisibleYMinMax = signalBufferable.VisibleYMinMax;
                            }
                            else
                            {
                                // With AutoScale on, only the group is copied and the stored
                                // visible range is ignored. The signal keeps its own range until
                                // AutoScale is applied below.
                                signal.Group = signalBufferable.Group; //First Group with AutoScale
                            }
                            if (signal.DisplayColor != signalBufferable.DisplayColor)
                            {
                                signal.DisplayColor = signalBufferable.DisplayColor;
                            }
                            if (signal.DisplayFormat != signalBufferable.DisplayFormat)
                            {
                                signal.DisplayFormat = signalBufferable.DisplayFormat;
                            }

                            // This is the second IsSelected write. It covers the selecting case
                            // that the first check skips on purpose.
                            if (signal.IsSelected != signalBufferable.IsSelected)
                            {
                                signal.IsSelected = signalBufferable.IsSelected;
                            }
                            // AutoScale is written last, after group and range, so the range
                            // copied above is in place when scaling is switched off.
                            if (signal.AutoScale != signalBufferable.AutoScale)
                            {
                                signal.AutoScale = signalBufferable.AutoScale;
                            }
                            if (signalBufferable.IsExpandable)
                            {
                                // The recursion gets the whole signal sequence again and rebuilds
                                // the id map for each expandable bufferable. Expanded bufferables
                                // only match because the caller's sequence already holds the
                                // expanded signals, as EnumerateAllSignals yields them.
                                UpdateSignalsWithBufferables(signals, signalBufferable.ExpandedSignal);
                            }
                        }
                    }
                }
                // True means the bufferables were processed, not that any value differed. A
                // non-null but empty sequence also returns true.
                return true;
            }
            return false; //Not changed
        }
        #endregion Signal

        #region ContainerData
        /// <summary>
        /// Writes the live bufferable settings back into the stored signal data. Returns true only
        /// when at least one field, at any nesting level, actually changed, so callers can skip
        /// saving when nothing differs.
        /// </summary>
        internal static bool UpdateSignalsWithBufferables(bool isCombinedRecord, ConfigurationSignalData[] signalData, IEnumerable<ISignalBufferable> signalBufferables)
        {
            if (signalData == null || signalBufferables == null || !signalBufferables.Any())
            {
                return false;
            }

            bool changed = false;
            // Bufferables must have unique SignalIds, or ToDictionary throws. A null bufferable in
            // the top-level sequence throws here, before the null check at the lookup.
            var dict = signalBufferables.ToDictionary(s => s.SignalId, s => s);
            foreach (var signalDa in signalData)
            {
                // Only RecordSignalData entries carry these settings. Other
                // ConfigurationSignalData entries are left untouched.
                var recordSignalData = signalDa as RecordSignalData;
                if (recordSignalData != null)
                {
                    // In a combined record the bufferables are keyed by CombinedSignalId, not by
                    // the record's own SignalId, so the lookup key depends on the flag.
                    var id = isCombinedRecord ? recordSignalData.CombinedSignalId : signalDa.SignalId;
                    ISignalBufferable signalBufferable;
                    if (dict.TryGetValue(id, out signalBufferable) && signalBufferable != null)
                    {
                        if (signalDa.VisualisationData.DisplayColor != signalBufferable.DisplayColor)
                        {
                            changed = true;
                            signalDa.VisualisationData.DisplayColor = signalBufferable.DisplayColor;
                        }
                        if (recordSignalData.DisplayFormat != signalBufferable.DisplayFormat)
                        {
                            changed = true;
                            recordSignalData.DisplayFormat = signalBufferable.DisplayFormat;
                        }
                        if (recordSignalData.Group != signalBufferable.Group)
                        {
                            changed = true;
                            recordSignalData.Group = signalBufferable.Group;
                        }
                        // EqualityComparer<double>.Default treats NaN as equal to NaN, unlike ==.
                        // A NaN range that is already stored therefore does not count as a change
                        // on every pass.
                        if (!EqualityComparer<double>.Default.Equals(recordSignalData.MaxVisibleY, signalBufferable.VisibleYMinMax.Maximum))
                        {
                            changed = true;
                            recordSignalData.MaxVisibleY = signalBufferable.VisibleYMinMax.Maximum;
                        }
                        if (!EqualityComparer<double>.Default.Equals(recordSignalData.MinVisibleY, signalBufferable.VisibleYMinMax.Minimum))
                        {
                            changed = true;
                            recordSignalData.MinVisibleY = signalBufferable.VisibleYMinMax.Minimum;
                        }
                        if (recordSignalData.IsSelected != signalBufferable.IsSelected)
                        {
                            changed = true;
                            recordSignalData.IsSelected = signalBufferable.IsSelected;
                        }
                        if (recordSignalData.AutoScale != signalBufferable.AutoScale)
                        {
                            changed = true;
                            recordSignalData.AutoScale = signalBufferable.AutoScale;
                        }
                        if (recordSignalData.Expanded != null && signalBufferable.ExpandedSignal != null)
                        {
                            // The expanded entries are copied into a new array, but the elements
                            // are the same objects, so the writes reach the stored data. The |=
                            // keeps a change found at an outer level when the nested call returns
                            // false.
                            changed |= UpdateSignalsWithBufferables(isCombinedRecord, recordSignalData.Expanded.RecordSignalData.Cast<ConfigurationSignalData>().ToArray(), signalBufferable.ExpandedSignal);
                        }
                    }
                }
            } //foreach

            return changed;
        }
        #endregion ContainerData

        #region Version
        /// <summary>
        /// Get the project version
        /// </summary>
        /// <param name="workingContext"></param>
        /// <returns></returns>
        public static Version GetProjectVersion(IWorkingContext workingContext)
        {
            // throwOnError is true, so a missing compatibility service throws instead of returning
            // null.
            IProjectCompatibilityService projectCompatibilityService = (IProjectCompatibilityService)workingContext.DlcManager.Load(DlcServiceId.ProjectCompatibilityService, true);
            Version projectVersion = projectCompatibilityService.ProjectVersion;
            workingContext.DlcManager.Unload(projectCompatibilityService);

            return projectVersion;
        }

        /// <summary>
        /// Display version conflict message
        /// </summary>
        public static void DisplayVersionConflict(IDlcManager dlcManager)
        {
            // This uses the common feedback service id, not the editor's. The message itself is
            // still logged under the editor feedback id.
            IFeedbackService feedbackService = dlcManager.LoadDlc<IFeedbackService>("Siemens.Automation.CommonServices.FeedbackService", true);
            try
            {
                DisposeHelper.CallDispose(ShowEditorMessageBox(feedbackService, "VersionConflictWarning", new MultiLanguageString("VersionConflictWarningHeader", typeof(CommonResource)), new MessageCellParameters()));
            }
            finally
            {
                dlcManager.Unload(feedbackService);
            }
        }
        #endregion Version

        #region SignalContainerData

        /// <summary>
        /// Method which updates an ISignalContainer. It checks for the pending Signals and in case of pending Signals the SignalBufferables are used to update the ISignalContainer.
        /// </summary>
        /// <param name="signalContainer">The ISignalContainer which should be updated.</param>
        internal static void UpdatePendingSignals(ISignalContainer signalContainer)
        {
            //Update PendingSignals
            var signalBufferables = signalContainer.ViewSettings?["SignalBufferables"]?.PropertyValue as IEnumerable<ISignalBufferable>;
            // A missing "SignalBufferables" entry or a null ViewSettings gives null here.
            if (signalBufferables != null && signalBufferables.Any())
            {
                // Stored settings are applied only while the container data is pending. Otherwise
                // the live signals are taken as current.
                if (GetService<ISignalContainerPending>(signalContainer) != null) //Only when the ContainerData is pending
                {
                    UpdateSignalsWithBufferables(EnumerateAllSignals(signalContainer), signalBufferables); //This is not a costly operation. The maximum is 2500 Signals but mostly 2 up to 10 Signals
                }
            }
        }
        #endregion SignalContainerData

        #region PropertyContainer
        /// <summary>
        /// This helper method returns the <c>ReadOnly</c> state of the <see cref="IPropertyAdapter"/> with the given <paramref name="propertyAdapterName"/>.
        /// </summary>
        /// <param name="propertyContainer">The <c>IPropertyContainer</c> to query from.</param>
        /// <param name="propertyAdapterName">The name of the <c>IPropertyAdapter</c> to query.</param>
        /// <returns><c>True</c> if the IPropertyAdapter is <c>ReadOnly</c> else <c>False</c></returns>
        public static bool PropertyAdapterReadonly(IPropertyContainer propertyContainer, string propertyAdapterName)
        {
            var propertyAdapter = propertyContainer != null ? propertyContainer[propertyAdapterName] : null;
            // A missing container or adapter counts as writable.
            return propertyAdapter != null ? propertyAdapter.ReadOnly : false;
        }
        #endregion PropertyContainer

        #region ReflectionRelated
        /// <summary>
        /// Creates an aggregate HashCode from all properties of the given object. 
        /// If a property has a null value it will be ignored.
        /// </summary>
        /// <param name="containingObject">The object for which the hash code should be calculated.</param>
        /// <returns>A hash code.</returns>
        public static int GetHashCodeForAllNonNullProperties(object containingObject)
        {
            // Indexed properties make GetValue throw, because no index arguments are passed.
            var values =
                from property in containingObject.GetType().GetProperties()
                let value = property.GetValue(containingObject)
                where value != null
                select value.GetHashCode();

            // The seed 0 gives 0 when no property has a non-null value. XOR ignores property
            // order, and equal hashes cancel: two properties both hashing to 5 add 5 ^ 5 = 0.
            var hashCode = values.Aggregate(0, (total, nextCode) => total ^ nextCode);
            return hashCode;
        }
        #endregion ReflectionRelated
    }
}
