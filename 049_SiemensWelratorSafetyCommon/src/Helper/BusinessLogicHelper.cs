/*
 * Static lookups for the failsafe-related objects of a controller: failsafe info, program
 * settings, the F key, program and user data type folders, and business logic blocks. Every
 * failsafe info lookup ends in GetFailsafeInfoCoreObject, which reads the CPU model's failsafe
 * info and, if that object is online, replaces it with its offline counterpart through
 * TryGetOfflineFailsafeInfo. Other helpers load DLCs from a working context, such as the core
 * context, the generic browser and the notification service. Null handling differs between
 * methods: some return null for missing input and others throw ArgumentNullException.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Online.Model;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Common.Helper
{
  public static class BusinessLogicHelper
  {
    /// <summary>
    /// Returns null when failsafeInfo is null; otherwise it returns whatever the program settings
    /// link yields, which may also be null.
    /// </summary>
    public static ICoreObject GetProgramSettingsCore(ICoreObject failsafeInfo)
    {
      ICoreObject coreObject = (ICoreObject) null;
      if (failsafeInfo != null)
        coreObject = failsafeInfo.GetLinkedObject(FailsafeInfo.FailsafeInfoToFailsafeProgramSettings);
      return coreObject;
    }

    /// <summary>
    /// Goes through the GetFailsafeInfoCore extension, so an online failsafe info is resolved to
    /// its offline object first. The result is null if the device or its failsafe info is missing.
    /// </summary>
    public static IFailsafeInfo GetFailsafeInfo(IProgrammableDevice controllerTarget)
    {
      IFailsafeInfo failsafeInfo = (IFailsafeInfo) null;
      if (controllerTarget != null)
      {
        ICoreObject failsafeInfoCore = BusinessLogicHelper.GetFailsafeInfoCore(controllerTarget);
        if (failsafeInfoCore != null)
          failsafeInfo = failsafeInfoCore.GetAttributeSet<IFailsafeInfo>();
      }
      return failsafeInfo;
    }

    /// <summary>
    /// A folder is returned only for S7 controller targets, online controller targets and card
    /// reader slots that have a context; any other object gives null. The folder is the one the
    /// folder service picks for the code block object type.
    /// </summary>
    public static ICoreObject GetProgramFolder(
      ICoreObject controllerTarget,
      IFolderService folderService)
    {
      if (controllerTarget == null)
        throw new ArgumentNullException(nameof (controllerTarget));
      if (folderService == null)
        throw new ArgumentNullException(nameof (folderService));
      if (controllerTarget.Context != null && (controllerTarget.GetObjectType().IsTypeOf(typeof (S7ControllerTargetData)) || controllerTarget.GetObjectType().IsTypeOf(typeof (S7ControllerOnlineTargetData)) || controllerTarget.GetObjectType().IsTypeOf(typeof (CardReaderSlotData))))
        return folderService.GetAppropriateFolder(controllerTarget, controllerTarget.Context.Meta.GetObjectType(CodeBlockData.TypeId), false);
      return (ICoreObject) null;
    }

    /// <summary>
    /// Applies the same type check as the core-object overload, but starts from the device's
    /// wrapped core object and wraps the found folder as IFolder through the object factory. The
    /// cast to IFObject requires the device to implement that interface, otherwise
    /// InvalidCastException is thrown.
    /// </summary>
    public static IFolder GetProgramFolder(
      IProgrammableDevice controllerTarget,
      IFolderService folderService,
      IFailsafeObjectFactory objectFactory)
    {
      if (controllerTarget == null)
        throw new ArgumentNullException(nameof (controllerTarget));
      if (folderService == null)
        throw new ArgumentNullException(nameof (folderService));
      if (objectFactory == null)
        throw new ArgumentNullException(nameof (objectFactory));
      ICoreObject coreObject = ((IFObject) controllerTarget).ExtractEncapsulatedCoreObject();
      if (coreObject.Context != null && (coreObject.GetObjectType().IsTypeOf(typeof (S7ControllerTargetData)) || coreObject.GetObjectType().IsTypeOf(typeof (S7ControllerOnlineTargetData)) || coreObject.GetObjectType().IsTypeOf(typeof (CardReaderSlotData))))
        return ((IAbstractFailsafeObjectFactory<ICoreObject>) objectFactory).Create<IFolder>(folderService.GetAppropriateFolder(coreObject, coreObject.Context.Meta.GetObjectType(CodeBlockData.TypeId), false));
      return (IFolder) null;
    }

    public static ICoreObject GetFailsafeInfoCore(this IProgrammableDevice fDevice)
    {
      return BusinessLogicHelper.GetFailsafeInfoCoreObject(fDevice);
    }

    /// <summary>
    /// Returns null when either argument is null or the factory cannot build a programmable device
    /// from the core object. Setup treats all of these cases the same as a missing failsafe info.
    /// </summary>
    public static ICoreObject GetFailsafeInfoCore(
      this ICoreObject controllerTarget,
      IFailsafeObjectFactory failsafeObjectFactory)
    {
      IProgrammableDevice programmableDevice;
      if (controllerTarget == null || failsafeObjectFactory == null || !((IAbstractFailsafeObjectFactory<ICoreObject>) failsafeObjectFactory).TryCreate<IProgrammableDevice>(controllerTarget, out programmableDevice))
        return (ICoreObject) null;
      return BusinessLogicHelper.GetFailsafeInfoCoreObject(programmableDevice);
    }

    private static ICoreObject GetFailsafeInfoCoreObject(
      IProgrammableDevice programmableDevice)
    {
      // A null device gives null. A null FailsafeInfoCore passes unchanged through
      // TryGetOfflineFailsafeInfo and also comes back as null.
      if (programmableDevice != null)
        return BusinessLogicHelper.TryGetOfflineFailsafeInfo(programmableDevice.CpuModel.FailsafeInfoCore);
      return (ICoreObject) null;
    }

    /// <summary>
    /// Null cores, transient references and deleted objects yield null, and so does any business
    /// logic object that is not an IBlock.
    /// </summary>
    public static IBlock GetBlock(ICoreObject blockCore)
    {
      IBlock block = (IBlock) null;
      if (blockCore != null && !blockCore.IsTRef && !blockCore.IsDeleted)
        block = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(blockCore) as IBlock;
      return block;
    }

    /// <summary>
    /// Only a collection with exactly one element is resolved; empty or larger collections give
    /// null. The element is typed as object, so it goes to the object overload, and a nested
    /// one-element list is unwrapped again there.
    /// </summary>
    public static IBlock GetBlock(IList blockCollection)
    {
      if (blockCollection != null && blockCollection.Count == 1)
        return BusinessLogicHelper.GetBlock(blockCollection[0]);
      return (IBlock) null;
    }

    /// <summary>
    /// Core objects are tested before lists, and any other value, including null, returns null. For
    /// example, a list holding one core object goes to the list overload, comes back here with that
    /// element, and ends in the core-object overload.
    /// </summary>
    public static IBlock GetBlock(object blockOrCollection)
    {
      ICoreObject blockCore = blockOrCollection as ICoreObject;
      if (blockCore != null)
        return BusinessLogicHelper.GetBlock(blockCore);
      IList blockCollection = blockOrCollection as IList;
      if (blockCollection != null)
        return BusinessLogicHelper.GetBlock(blockCollection);
      return (IBlock) null;
    }

    /// <summary>
    /// Returns null unless both the failsafe info and its F key link exist.
    /// </summary>
    public static ICoreObject GetKeyCore(
      ICoreObject controllerTarget,
      IFailsafeObjectFactory failsafeObjectFactory)
    {
      ICoreObject coreObject = (ICoreObject) null;
      ICoreObject failsafeInfoCore = BusinessLogicHelper.GetFailsafeInfoCore(controllerTarget, failsafeObjectFactory);
      if (failsafeInfoCore != null)
        coreObject = failsafeInfoCore.GetLinkedObject(FailsafeInfo.FailsafeInfoToFKey);
      return coreObject;
    }

    public static ICoreContext GetCoreContext(IWorkingContext workingContext)
    {
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      // The DLC manager's result is cast directly, so a loaded object that is not an ICoreContext
      // throws InvalidCastException.
      return (ICoreContext) workingContext.DlcManager.Load(Dlcs.CoreContext, true);
    }

    public static bool ContainsKey(NameObjectCollection collection, string key)
    {
      if (collection == null)
        throw new ArgumentNullException(nameof (collection));
      if (key == null)
        throw new ArgumentNullException(nameof (key));
      // Checks the collection's AllKeys using the sequence overload below.
      return BusinessLogicHelper.ContainsKey((IEnumerable<string>) collection.AllKeys, key);
    }

    public static bool ContainsKey(IEnumerable<string> collection, string key)
    {
      if (collection == null)
        throw new ArgumentNullException(nameof (collection));
      if (key == null)
        throw new ArgumentNullException(nameof (key));
      // The scan is linear and uses string.Equals, so matching is ordinal and case-sensitive. A
      // null entry throws NullReferenceException if it is reached before a match.
      foreach (string str in collection)
      {
        if (str.Equals(key))
          return true;
      }
      return false;
    }

    public static IGenericBrowser GetGenericBrowser(IWorkingContext workingContext)
    {
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      return BusinessLogicHelper.InitBrowserForPnv((IGenericBrowser) workingContext.DlcManager.Load(Dlcs.GenericBrowser, true));
    }

    /// <summary>
    /// Initializes the browser for the project navigator and returns the same instance, which lets
    /// GetGenericBrowser load and initialize in a single expression.
    /// </summary>
    public static IGenericBrowser InitBrowserForPnv(IGenericBrowser genericBrowser)
    {
      if (genericBrowser == null)
        throw new ArgumentNullException(nameof (genericBrowser));
      genericBrowser.InitBrowser("ProjectNavigator");
      return genericBrowser;
    }

    /// <summary>
    /// A null target counts as not transient.
    /// </summary>
    public static bool IsTransient(ICoreObject controllerTarget)
    {
      if (controllerTarget != null)
        return controllerTarget.IsTransient;
      return false;
    }

    /// <summary>
    /// The checks run in order: a scope life list outranks deleted, and deleted outranks reference
    /// project. A deleted object inside a reference project therefore reports Deleted.
    /// </summary>
    public static FailsafeEditorMode GetFailsafeEditorMode(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
        throw new ArgumentNullException(nameof (controllerTarget));
      if (IecplUtilities.IsScopeLifeList(controllerTarget))
        return FailsafeEditorMode.ScopeLifeList;
      if (controllerTarget.IsDeleted)
        return FailsafeEditorMode.Deleted;
      return ModelUtilities.IsReferenceProject(controllerTarget) ? FailsafeEditorMode.ReferenceProject : FailsafeEditorMode.Normal;
    }

    /// <summary>
    /// Only objects of type OnlineFailsafeInfo are mapped, and the F online DLC supplies their
    /// offline object. The online object itself is returned when the DLC finds no offline object or
    /// the context has no working context. Null input and offline objects come back unchanged. The
    /// context is cast to IDlc, which requires the object's context to be a DLC.
    /// </summary>
    public static ICoreObject TryGetOfflineFailsafeInfo(ICoreObject failsafeInfo)
    {
      if (failsafeInfo != null && failsafeInfo.GetObjectType().IsTypeOf(typeof (OnlineFailsafeInfo)))
      {
        IWorkingContext workingContext = ((IDlc) failsafeInfo.Context).WorkingContext;
        if (workingContext != null)
        {
          ICoreObject coreObject = ((IFOnlineDlc) workingContext.DlcManager.Load(Dlcs.FOnlineDlc)).GetOfflineObject(failsafeInfo);
          return coreObject ?? failsafeInfo;
        }
      }
      return failsafeInfo;
    }

    public static INotificationService GetNotificationService(
      IWorkingContext workingContext)
    {
      // GetCoreContext throws ArgumentNullException for a null working context, so only a null
      // core context or a service that is not an INotificationService leads to the null result
      // below.
      ICoreContext coreContext = BusinessLogicHelper.GetCoreContext(workingContext);
      if (coreContext != null)
        return ((IServiceProvider) coreContext).GetService(typeof (INotificationService)) as INotificationService;
      return (INotificationService) null;
    }

    /// <summary>
    /// Applies the same controller type check as GetProgramFolder but looks up the user data type
    /// folder. It also returns null when the folder service DLC cannot be loaded as an
    /// IFolderService.
    /// </summary>
    public static ICoreObject GetUserDataTypeFolder(
      ICoreObject controllerTarget,
      IWorkingContext workingContext)
    {
      if (controllerTarget == null)
        throw new ArgumentNullException(nameof (controllerTarget));
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      if (controllerTarget.Context != null && (controllerTarget.GetObjectType().IsTypeOf(typeof (S7ControllerTargetData)) || controllerTarget.GetObjectType().IsTypeOf(typeof (S7ControllerOnlineTargetData)) || controllerTarget.GetObjectType().IsTypeOf(typeof (CardReaderSlotData))))
      {
        if (workingContext.DlcManager.Load("Siemens.Automation.DomainServices.FolderService") is IFolderService folderService)
          return folderService.GetAppropriateFolder(controllerTarget, controllerTarget.Context.Meta.GetObjectType(UserTypeData.TypeId), false);
      }
      return (ICoreObject) null;
    }
  }
}
