using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Notifications
{
    /// <summary>
    /// Flags enum: values combine by bitwise OR, so a subscriber can ask for several change kinds
    /// with one mask.
    /// </summary>
    [Flags]
    public enum IecplObjectChangeTypes : long
    {
        /// <summary>
        /// Zero means no change kind; it matches no flag when tested with a bitwise AND.
        /// </summary>
        None = 0x00000000,

        // Changelog flags
        ObjectCreated                   = 0x00000001,
        /// <summary>
        /// Creation and deletion use the low nibble (bits 0 to 3), which the AttributeChanged mask
        /// leaves out.
        /// </summary>
        ObjectDeleted                   = 0x00000002,

        // Attribute change flags (changes to properties or attributes of an object)
        TitelChanged                    = 0x00000010, 
        /// <summary>
        /// Each attribute flag is a single bit from 0x10 upward, so every one of them falls inside
        /// AttributeChanged.
        /// </summary>
        NameChanged                     = 0x00000020,
        CommentChanged                  = 0x00000040,
        LanguageChanged                 = 0x00000080,
        AddressChanged                  = 0x00000100,
        InterfaceModifiedChanged        = 0x00000200,
        StructureModifiedChanged        = 0x00000400,
        CodeModifiedChanged             = 0x00000800,
        CompileStatusChanged            = 0x00001000,
        IsFailSafeChanged               = 0x00002000,
        HasFailsafeIntentChanged        = 0x00004000,
        LoadRelevantModifiedChanged     = 0x00008000,
        CreationIdChanged               = 0x00010000,
        ExpandoChanged                  = 0x00020000,
        OnlySymbolicAccessChanged       = 0x00040000,
        UnitAccessibilityChanged        = 0x00080000,
        MakeDataOffsetsValidChanged     = 0x00100000,
        HasNamespaceChanged             = 0x00200000,
        AutoNumberChanged               = 0x00400000,

        /// <summary>
        /// Catch-all for attribute changes without a dedicated flag; bit 30 also lies inside
        /// AttributeChanged.
        /// </summary>
        OtherAttributeChanged           = 0x40000000,

        // This marks any attribute/property change
        AttributeChanged                = 0x7FFFFFF0,
        // Kinds its users name: insertion and removal beside creation and deletion in the low nibble; the others
        // on the free bits 23 to 29.
        Inserted = 0x00000004,
        Removed = 0x00000008,
        AttributesChangedIndirectlyContained = 0x00800000,
        BlCreated = 0x01000000,
        BlAccessProperties = 0x02000000,
        BlNameChanged = 0x04000000,
        AttributesChangedIndirectly = 0x08000000,
        AttributesChangedDirectly = 0x10000000,
        BlDeleted = 0x20000000,
        Any = 0x7FFFFFFF,
        // Kinds its users name under other names, and the changes an identifier manager asks after (its
        // PlChanges): no bit is left, so each stands for the change above it is.
        BlocklogicObjectRevisionChanged = OtherAttributeChanged,
        BlocklogicObjectStructureModified = StructureModifiedChanged,
        CaseSensitiveNameChanged = NameChanged,
        Change = AttributeChanged,
        ContentChange = CodeModifiedChanged,
        Create = ObjectCreated,
        DataModified = OtherAttributeChanged,
        Delete = ObjectDeleted,
        InterfaceChanged = InterfaceModifiedChanged,
        Merge = OtherAttributeChanged,
        Property = AttributeChanged,
        TargetStructure = StructureModifiedChanged,
        UnitCodeChanged = CodeModifiedChanged,
        Address = AddressChanged,
        CompilerInputInterface = InterfaceModifiedChanged,
        CompilerMachinecode = CodeModifiedChanged,
        CurrentVersion = OtherAttributeChanged,
        DataOffsets = MakeDataOffsetsValidChanged,
        ExecutionBehaviour = OtherAttributeChanged,
        FailsafeIntent = HasFailsafeIntentChanged,
        IsFailSafe = IsFailSafeChanged,
        MemoryLayout = StructureModifiedChanged,
        Name = NameChanged,
        NamespaceId = HasNamespaceChanged,
        Settings = OtherAttributeChanged,
        ProgrammingLanguageChanged = LanguageChanged,
        AllExceptReadOnlyOrModified = Any & ~(InterfaceModifiedChanged | StructureModifiedChanged | CodeModifiedChanged | LoadRelevantModifiedChanged),
        IecplObjectCreated = 2147483648,
        IecplObjectDeleted = 4294967296,
        IecplObjectAddressChanged = 8589934592,
        // Names the PLC languages give kinds above (no bit is free for more).
        Created = ObjectCreated,
        Deleted = ObjectDeleted,
        ObjectAdded = Inserted,
        ObjectRemoved = Removed,
        Comment = CommentChanged,
        BlockCommentChanged = CommentChanged,
        Title = TitelChanged,
        TitleChanged = TitelChanged,
        IdChanged = CreationIdChanged,
        Attributes = AttributeChanged,
        ObjectAttributeChange = AttributeChanged,
        ObjectAttributeModified = AttributeChanged,
        ObjectAttributeInitialized = AttributeChanged,
        ObjectAttributeUnset = AttributeChanged,
        CurrentChangeState = AttributeChanged,
    }


    /// <summary>
    /// Receives the kind of notification, the matched change flags and the change details for one
    /// committed change.
    /// </summary>
    public delegate void IecplObjectNotificationHandler(NotificationType notificationType, IecplObjectChangeTypes iecplObjectChangeTypes, IIecplObjectChanges iecplObjectChanges);

    /// <summary>
    /// Subscriptions return an integer id, and that id is the only handle UnsubscribeNotification
    /// accepts.
    /// </summary>
    public interface INotificationServiceIecplObjects
    {
        /// <summary>
        /// Use this function to register a handler function to be called when changes concerning this 
        /// object in the controllertarget (OB::(OB X+/-MC7A, PB) FB Xx, Konstante, Global Variable, UDT, Error) become commited.
        /// </summary>
        /// <param name="notificationType">notification type</param>
        /// <param name="changesOfInterest">Only changes, that match the change flags combination are reported.</param>
        /// <param name="iecplObject">The object that should be observed.</param>
        /// <param name="notificationHandler">The notification handler method that should be called, in case 
        /// the object changes as described by notificationType parameter.</param>
        /// <returns>A notificationID. This id can be used to unregister the notification again.</returns>
        int SubscribeForObject(NotificationType notificationType, IecplObjectChangeTypes changesOfInterest, IIECPLObject iecplObject, IecplObjectNotificationHandler notificationHandler);

        /// <summary>
        /// Use this function to register a handler function to be called when changes concerning any IECPL object  
        /// in the controllertarget/archive (OB::(OB X+/-MC7A, PB) FB Xx, Konstante, Global Variable, UDT, Error) become commited.
        /// </summary>
        /// <param name="notificationType">notification type</param>
        /// <param name="changesOfInterest">Only changes, that match the change flags combination are reported.</param>
        /// <param name="controllerTarget">The controller target to be observed.</param>
        /// <param name="notificationHandler">The notification handler method that should be called, in case 
        /// a iecpl object changes as described by notificationType parameter.</param>
        /// <returns>A notificationID. This id can be used to unregister the notification again.</returns>
        int SubscribeForObjectsInTarget(NotificationType notificationType, IecplObjectChangeTypes changesOfInterest, ICoreObject controllerTarget, IecplObjectNotificationHandler notificationHandler);

        /// <summary>
        /// When the notification is no longer required, this function can be used to unregister it.
        /// </summary>
        /// <param name="notificationId">The notification id returned by "SubscribeNotificationTo...()" method.</param>
        void UnsubscribeNotification(int notificationId);
    }


    /// <summary>
    /// Provides function to return the old value of an attribute (the value of the attribut, which it 
    /// had, before the attribute was changed).
    /// </summary>
    public interface IObjectAttributeChange
    {
        /// <summary>
        /// Returns the name of the attribute.
        /// </summary>
        string AttributeName { get; }

        /// <summary>
        /// Returns the value of the attribut, which it had, before the attribute was changed.
        /// </summary>
        /// <returns>The old Value of the changed attribute.</returns>
        object GetOldValue();
    }
}
