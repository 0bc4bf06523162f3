using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// The hardware configuration's services for one working context: configuration objects for core
    /// objects, method and action data and their managers, and the services the objects share.
    /// </summary>
    public interface IHwcnBasicsFacade
    {
        IWorkingContext WorkingContext { get; }

        /// <summary>Whether the context is a temporary one (e.g. of a catalog or a compare), not the project's.</summary>
        bool IsTemporaryContext { get; }

        EngineeringSystemStates EngineeringSystemState { get; }

        /// <summary>The context of the configuration the facade works on; null before there is one.</summary>
        ConfigCoreContext CurrentConfigCoreContext { get; }

        /// <summary>The context the core object belongs to.</summary>
        ConfigCoreContext GetConfigCoreContext(ICoreObject coreObject);

        IHwcnMetaService HwcnMetaService { get; }

        ICacheService CacheService { get; }

        IFeedbackService FeedbackService { get; }

        ILinkNavigator LinkNavigator { get; }

        /// <summary>The release management of the working context (e.g. the version the project is compatible with).</summary>
        Siemens.Automation.CommonServices.ReleaseManagement.IReleaseManagementService ReleaseManagementService { get; }

        /// <summary>The settings service of the engineering system (callers cast it to the interface they need).</summary>
        object SettingsServiceV11 { get; }

        /// <summary>The configuration object of the core object (with its ACFs loaded).</summary>
        IConfigObject GetConfigObject(ICoreObject coreObject);

        /// <summary>The configuration object of the core object without loading its ACFs.</summary>
        ILeanConfigObject GetLeanConfigObject(ICoreObject coreObject);

        /// <summary>The object as the given smart-config interface, or null when it offers none.</summary>
        object GetSmartConfigObject(ICoreObject coreObject, Type smartConfigType);

        object GetSmartConfigObject(IConfigBase configObject, Type smartConfigType);

        /// <summary>The type of the given name (e.g. <c>IDevice\MDD_Virtual_PnSubmodule_1.0</c>) in the version this project works with.</summary>
        IConfigObjectTypeInfo GetCompatibleConfigObjectType(string typeName);

        IMethodData CreateMethodData();

        /// <summary>Forgets the configuration objects whose core objects were deleted (e.g. after an upload's temporary objects are gone).</summary>
        void RemoveDisposedObjects();

        /// <summary>
        /// Calls the method of the name on the target (a configuration object or a core object) with the arguments
        /// given; <paramref name="returnValue"/> is the method's return value. False where there is no target or the
        /// target's configuration object does not handle the method.
        /// </summary>
        bool CallMethod(string methodName, object target, NameObjectCollection arguments, out object returnValue);

        IConfigObjectCollection CreateConfigObjectCollection();

        IConfigObjectCollection CreateConfigObjectCollection(IEnumerable<ICoreObject> coreObjects, bool isReadOnly);

        ILocationNavigator CreateLocationNavigator(object location, string section, string view);

        IActionData CreateActionData();

        IEditActionData CreateEditActionData();

        IExchangeActionData CreateExchangeActionData();

        /// <summary>Creates an object of the type below the parent, in the named aggregation, with the creation parameters given.</summary>
        IConfigObject CreateObject(IConfigObjectTypeInfo objectType, IConfigBase parent, string aggregation, NameObjectCollection parameters, IFeedbackContext feedbackContext);

        /// <summary>Whether <see cref="CreateObject(IConfigObjectTypeInfo, IConfigBase, string, NameObjectCollection, IFeedbackContext)"/> can create the object.</summary>
        bool CanCreateObject(IConfigObjectTypeInfo objectType, IConfigBase parent, string aggregation, NameObjectCollection parameters, IFeedbackContext feedbackContext);

        ICreateActionData CreateCreateActionData();

        IActionManager CreateCreateActionManager();

        IActionManager CreateEditActionManager();

        IActionManager CreateDeleteActionManager();

        IActionManager CreateExchangeActionManager();

        IActionManager CreateCopyActionManager();

        IActionManager CreateMoveActionManager();

        /// <summary>Subscribes the handler to the changes of the hardware object; null where its context reports none.</summary>
        Notification.IHwcnNotification SubscribeHwcnNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
            Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes changesOfInterest, ICoreObject hardwareObject, Notification.HwcnNotificationHandler handler);

        /// <summary>The nodes of the core object of the node type (3: Ethernet).</summary>
        IHwcnCoreObjectCollection GetNodes(ICoreObject coreObject, int nodeType);
    }
}
