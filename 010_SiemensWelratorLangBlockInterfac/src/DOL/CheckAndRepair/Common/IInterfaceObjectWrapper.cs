/*
 * Gives check-and-repair access to interface objects. It reads a root's context, version data and
 * user type version guid, and tells an xml part's kind. It finds or creates link targets and
 * reaches the copy version elements of library instances.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common
{
    internal interface IInterfaceObjectWrapper
    {
        InterfaceContext GetRootContext(ICoreObject root);

        InterfacePartKind GetPartKind(ICoreObject xmlPart);

        IInterfaceVersionData GetRootData(ICoreObject root);

        ICoreObject FindOrCreateLinkTarget(ICoreObject target, string name, BlockClass blockClass);

        ICoreObject GetReleasedCopyVersionElement(ICoreObject typeLibInstance);

        Guid GetUserTypeVersionGuid(ICoreObject root);

        void SetUserTypeVersionGuid(ICoreObject root, Guid newVersionGuid);

        /// <summary>
        /// Two flags, both false by default, narrow which copy version element is returned.
        /// </summary>
        ICoreObject GetCopyVersionElement(ICoreObject typeLibInstance, bool returnInWork = false, bool returnOnlyNotInWork = false);

        /// <summary>
        /// newGuid may be left null.
        /// </summary>
        void UpdateVersionGuid(ICoreObject copyVersionElement, string newGuid = null);
    }
}
