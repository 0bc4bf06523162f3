using System;
using System.Collections.Generic;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Automation.ObjectFrame;
    using BlockInterface;
    using Lang.Types.DOLExternal.TypeSystem;
    using Lang.Infrastructure.ComponentContracts;
    using Lang.NamedValueTypes.PublicInterfaces;
    using Lang.PlatformInterfaces.External;

    // Remark: This LVS interface might be internal, but due to usage it was decided to let it public.

    /// <summary>
    /// Tell the BL that the underlying data has been changed.
    /// </summary>
    [PublicUse]
    public sealed class LVSStorageChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The fields are set only by the constructor and have no setters, so the arguments do not
        /// change after construction, apart from the contents of the list.
        /// </summary>
        private ICoreObject m_ControllerTarget;
        private StorageChangedKind m_StorageKind;
        /// <summary>
        /// The list reference is stored as passed. Handlers see any later changes the sender makes
        /// to it, and it may be null.
        /// </summary>
        private List<Guid> m_GuidList;
        private bool m_DoNotification;

        /// <summary>
        /// The controller target of interest.
        /// </summary>
        public ICoreObject ControllerTarget
        {
            get { return m_ControllerTarget; }
        }

        /// <summary>
        /// The specific storage kind that has changed.
        /// </summary>
        public StorageChangedKind StorageKind
        {
            get { return m_StorageKind; }
        }

        /// <summary>
        /// List of affected block ids (does not contain controller id).
        /// </summary>
        public List<Guid> GuidList
        {
            get { return m_GuidList; }
        }

        /// <summary>
        /// Notification flag.
        /// </summary>
        public bool DoNotification
        {
            get { return m_DoNotification; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="controllerTarget">Controller target of interest.</param>
        /// <param name="storageKind">Specific or all storage.</param>
        /// <param name="guidList">List of block ids.</param>
        /// <param name="doNotification">Notification flag.</param>
        public LVSStorageChangedEventArgs(ICoreObject controllerTarget, StorageChangedKind storageKind, List<Guid> guidList, bool doNotification)
        {
            // No argument is checked. Null values are passed through to the handlers unchanged.
            m_ControllerTarget = controllerTarget;
            m_StorageKind = storageKind;
            m_GuidList = guidList;
            m_DoNotification = doNotification;
        }
    }

    /// <summary>
    /// Tell the BL that a controller has been exchanged.
    /// </summary>
    [PublicUse]
    public class PLCExchangedEventArgs : EventArgs
    {
        /// <summary>
        /// The controller target of interest.
        /// </summary>
        public ICoreObject ControllerTarget { get; private set; }

        /// <summary>
        /// True if the BL shall be updated.
        /// </summary>
        public bool UpdateBL { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="controllerTarget">Controller target of interest.</param>
        /// <param name="updateBL">True if the BL shall be updated.</param>
        public PLCExchangedEventArgs(ICoreObject controllerTarget, bool updateBL)
        {
            // The setters are private, so only this constructor assigns the values, even in
            // derived classes.
            ControllerTarget = controllerTarget;
            UpdateBL = updateBL;
        }
    }

    /// <summary>
    /// Tell the BL that a library element has been deleted.
    /// </summary>
    [PublicUse]
    public sealed class LibElementDeletedArgs : EventArgs
    {
        /// <summary>
        /// The controller target of interest.
        /// </summary>
        public ICoreObject ControllerTarget { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="controllerTarget">Controller target of interest.</param>
        public LibElementDeletedArgs(ICoreObject controllerTarget)
        {
            // Stored without a null check.
            ControllerTarget = controllerTarget;
        }
    }
}
