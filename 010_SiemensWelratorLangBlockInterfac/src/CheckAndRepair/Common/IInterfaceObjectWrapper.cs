using System;
using Automation = Siemens.Automation;
using BIdent = Siemens.Welrator.Lang.BlockInterface.Common;
using DOLExternal = Siemens.Welrator.Lang.Types.DOLExternal;
using Model = Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common
{
    internal interface IInterfaceObjectWrapper
    {
        /// <summary>
        /// Get the InterfaceContext type of a root object.
        /// </summary>
        /// <param name="root">The root object as ICoreObject containing the type.</param>
        /// <returns>TheInterfaceContext type.</returns>
        Model.Structures.InterfaceContext GetRootContext(Automation::ObjectFrame.ICoreObject root);

        /// <summary>
        /// Get the InterfacePartKind  of a XmlPart object.
        /// </summary>
        /// <param name="xmlPart">The xml part object as ICoreObject containing the type.</param>
        /// <returns>The InterfacePartKind.</returns>
        /// <exception cref="System.ArgumentNullException">When xmlPart is null.</exception>
        Model.Structures.InterfacePartKind GetPartKind(Automation::ObjectFrame.ICoreObject xmlPart);

        /// <summary>
        /// Gets the version data of the root object.
        /// </summary>
        /// <param name="root">The object that holds the data.</param>
        /// <returns>The interface version data of the root object.</returns>
        /// <exception cref="ArgumentNullException">Thrown when root is null.</exception>
        Model.Structures.IInterfaceVersionData GetRootData(Automation::ObjectFrame.ICoreObject root);

        /// <summary>
        /// Searches for a data type holder object (e.g TargetContainer within a LinkTarget) with a given name or creates
        /// a new holder with given data type and name in the hierarchy tree if it doesn't exist.
        /// </summary>
        /// <param name="target">The target container in which the core object needs to be found or created.</param>
        /// <param name="name">The name of the data type.</param>
        /// <param name="blockClass">The block class of the data type.</param>
        /// <returns>The core object found in the tree or the target object of newly created data type if tree doesn't exist.</returns>
        Automation::ObjectFrame.ICoreObject FindOrCreateLinkTarget(
            Automation::ObjectFrame.ICoreObject target,
            string name,
            DOLExternal::TypeSystem.BlockClass blockClass);

        /// <summary>
        /// Gets the released copy version element from a type library instance.
        /// </summary>
        /// <remarks>
        /// In case the type libraries are in process of being deleted, the typelibinstance may already have a HideLevel and subsequently no CopyVersionElement.
        /// In these situations we need to get the copy version element from its CopyObject instead.
        /// </remarks>
        /// <param name="typeLibInstance">The type library instance to get the released copy version element from.</param>
        /// <returns>The released copy version element, or <c>null</c> if the type library instance is invalid.</returns>
        Automation::ObjectFrame.ICoreObject GetReleasedCopyVersionElement(Automation::ObjectFrame.ICoreObject typeLibInstance);

        /// <summary>
        /// Gets the User Data Type version guid if core object is the Root.
        /// </summary>
        /// <param name="root">Block containing root.</param>
        /// <returns>User Data Type version guid. Empty guid if user data type version guid is not set or any exception occurs.</returns>
        Guid GetUserTypeVersionGuid(Automation::ObjectFrame.ICoreObject root);

        /// <summary>
        /// Sets version guid, if no version guid available.
        /// </summary>
        /// <param name="root">The root object of the user data type.</param>
        /// <param name="newVersionGuid">New version Guid.</param>
        void SetUserTypeVersionGuid(Automation::ObjectFrame.ICoreObject root, Guid newVersionGuid);

        /// <summary>
        /// Returns the version element of the type lib instance.
        /// </summary>
        /// <param name="typeLibInstance">block container having either version element or copy object or both.</param>
        /// <param name="returnInWork">If <c>true</c>, returns the version element even if the element is inwork.</param>
        /// <param name="returnOnlyNotInWork">If <c>true</c>, returns the version element even if element is not inwork.</param>
        /// <returns>CoreObject holding the version element of the typeLibInstance. <c>null</c> otherwise.</returns>
        Automation::ObjectFrame.ICoreObject GetCopyVersionElement(Automation::ObjectFrame.ICoreObject typeLibInstance, bool returnInWork = false, bool returnOnlyNotInWork = false);

        /// <summary>
        /// Updates version guid of a version element.
        /// </summary>
        /// <remarks>If attaching null, new guid will be generated internally and set to the version element.</remarks>
        /// <param name="copyVersionElement">Copy version element containing block type definition.</param>
        /// <param name="newGuid">Guid to be set, or <c>null</c> to generate new Guid.</param>
        void UpdateVersionGuid(Automation::ObjectFrame.ICoreObject copyVersionElement, string newGuid = null);
    }
}
