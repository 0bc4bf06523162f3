/*
 * Puts a set of static interface-model helpers behind the IInterfaceObjectWrapper interface, so
 * callers depend on an interface instead of on static calls. Each method passes its arguments to
 * InterfaceModelHelper or ModelHelper and returns that helper's result. The class keeps no state,
 * so the shared Instance can be used from anywhere.
 */
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Automation.ObjectFrame;
using System;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common
{
   internal class InterfaceObjectWrapper : IInterfaceObjectWrapper
   {
      /// <summary>
      /// Created once when the type is initialized. The class has no fields, so sharing this
      /// instance carries no per-caller state.
      /// </summary>
      public static IInterfaceObjectWrapper Instance { get; } = new InterfaceObjectWrapper();

      public InterfaceContext GetRootContext(ICoreObject root)
      {
         return InterfaceModelHelper.GetRootContext(root);
      }

      public InterfacePartKind GetPartKind(ICoreObject xmlPart)
      {
         return ModelHelper.GetPartKind(xmlPart);
      }

      public IInterfaceVersionData GetRootData(ICoreObject root)
      {
         return InterfaceModelHelper.GetRootData(root);
      }

      public ICoreObject FindOrCreateLinkTarget(
         ICoreObject target,
         string name,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockClass)
      {
         // The fourth argument is always false, so callers of this wrapper cannot choose that
         // option. The interface exposes only the three-argument form.
         return InterfaceModelHelper.FindOrCreateLinkTarget(target, name, blockClass, false);
      }

      public ICoreObject GetReleasedCopyVersionElement(ICoreObject typeLibInstance)
      {
         return InterfaceModelHelper.GetReleasedCopyVersionElement(typeLibInstance);
      }

      public System.Guid GetUserTypeVersionGuid(ICoreObject root)
      {
         return InterfaceModelHelper.GetUserTypeVersionGuid(root);
      }

      public void SetUserTypeVersionGuid(ICoreObject root, System.Guid newVersionGuid)
      {
         InterfaceModelHelper.SetUserTypeVersionGuid(root, newVersionGuid);
      }

      public ICoreObject GetCopyVersionElement(
         ICoreObject typeLibInstance,
         bool returnInWork = false,
         bool returnOnlyNotInWork = false)
      {
         // Both flags default to false and are forwarded as given, so callers that omit them get
         // the helper's behaviour for false, false.
         return InterfaceModelHelper.GetCopyVersionElement(typeLibInstance, returnInWork, returnOnlyNotInWork);
      }

      public void UpdateVersionGuid(ICoreObject copyVersionElement, string newGuid = null)
      {
         // A null newGuid is forwarded as null, and its meaning is decided by
         // InterfaceModelHelper.
         InterfaceModelHelper.UpdateVersionGuid(copyVersionElement, newGuid);
      }
   }
}
