using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common
{
    /// <summary>
    /// List of interface related functionality supposed to be used by consistency checking and
    /// repair component(s). This should prevent tight coupling to underlying model and infrastructure
    /// code which could break down because of evolution of Core Object meta model and library, changes in
    /// the implementing infrastructure code or inappropriate usage of functionality.
    ///
    /// It's supposed to add new functionality to the implementation on demand and/or upon detection of a "drift" of
    /// underlying implementation components which might lead to loss of functionality or inappropriate behavior.
    /// </summary>
    internal class InterfaceObjectWrapper : IInterfaceObjectWrapper
    {
        /// <summary>
        /// Each member forwards directly to the model helpers, which keeps callers independent of
        /// those static APIs and lets them be replaced in tests.
        /// </summary>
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

        public ICoreObject FindOrCreateLinkTarget(Siemens.Automation.ObjectFrame.ICoreObject target, String name, BlockClass blockClass)
        {
            // The wrapper always passes false for the helper's last parameter, so callers cannot
            // set that option.
            return InterfaceModelHelper.FindOrCreateLinkTarget(target, name, blockClass, false);
        }

        public ICoreObject GetReleasedCopyVersionElement(ICoreObject typeLibInstance)
        {
            return InterfaceModelHelper.GetReleasedCopyVersionElement(typeLibInstance);
        }

        public Guid GetUserTypeVersionGuid(ICoreObject root)
        {
            return InterfaceModelHelper.GetUserTypeVersionGuid(root);
        }

        public void SetUserTypeVersionGuid(ICoreObject root, Guid newVersionGuid)
        {
            InterfaceModelHelper.SetUserTypeVersionGuid(root, newVersionGuid);
        }

        /// <summary>
        /// Both flags default to false, in which case the helper gets its default selection.
        /// </summary>
        public ICoreObject GetCopyVersionElement(ICoreObject typeLibInstance, bool returnInWork = false, bool returnOnlyNotInWork = false)
        {
            return InterfaceModelHelper.GetCopyVersionElement(typeLibInstance, returnInWork, returnOnlyNotInWork);
        }

        public void UpdateVersionGuid(ICoreObject copyVersionElement, string newGuid = null)
        {
            InterfaceModelHelper.UpdateVersionGuid(copyVersionElement, newGuid);
        }

        /// <summary>
        /// Singleton pattern.
        /// </summary>
        public static IInterfaceObjectWrapper Instance { get; } = new InterfaceObjectWrapper();
    }
}
