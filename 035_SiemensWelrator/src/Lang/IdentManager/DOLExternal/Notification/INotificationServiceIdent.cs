using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>
    /// Defines a service to subscribe/unsubscribe to ident events.
    /// </summary>
    [PublicUse]
    public interface INotificationServiceIdent
    {
        /// <summary>
        /// Subscribes for ident changed inside a parent.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="changesOfInterest">The changes of interest.</param>
        /// <param name="notificationHandler">The notification handler.</param>
        /// <returns>An identifier for the subscription. </returns>
        IIdentManagerCookie SubscribeForIdentsOfParent(NotificationType notificationType,
            IdentChangeTypes changesOfInterest,
            Action<NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler);

        /// <summary>
        /// Subscribes for ident changed inside a parent.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="changesOfInterest">The changes of interest.</param>
        /// <param name="notificationHandler">The notification handler.</param>
        /// <returns>An identifier for the subscription. </returns>
        IIdentManagerCookie SubscribeForIdentsOfParent(NotificationType notificationType,
            ExtendedIdentChangeTypes changesOfInterest,
            Action<NotificationType, ExtendedIdentChangeTypes, IIdentChanges> notificationHandler);
        /// <summary>
        /// Subscribes for ident changed for one specific net.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="changesOfInterest">The changes of interest.</param>
        /// <param name="netId">The network reference identifier</param>
        /// <param name="notificationHandler">The notification handler.</param>
        /// <returns>An identifier for the subscription. </returns>
        IIdentManagerCookie SubscribeForIdentsOfNet(NotificationType notificationType,
            IdentChangeTypes changesOfInterest, int netId,
            Action<NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler);

        /// <summary>
        /// Subscribes for ident changed for one specific net.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="changesOfInterest">The changes of interest.</param>
        /// <param name="netId">The network reference identifier</param>
        /// <param name="notificationHandler">The notification handler.</param>
        /// <returns>An identifier for the subscription. </returns>
        IIdentManagerCookie SubscribeForIdentsOfNet(NotificationType notificationType,
            ExtendedIdentChangeTypes changesOfInterest, int netId,
            Action<NotificationType, ExtendedIdentChangeTypes, IIdentChanges> notificationHandler);

        /// <summary>
        /// Subscribes for ident changed for specified idents.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="changesOfInterest">The changes of interest.</param>
        /// <param name="refIds">The reference ids.</param>
        /// <param name="notificationHandler">The notification handler.</param>
        /// <returns>
        /// An identifier for the subscription.
        /// </returns>
        IIdentManagerCookie SubscribeForIdents(NotificationType notificationType, IdentChangeTypes changesOfInterest,
            IList<int> refIds,
            Action<NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler);

        /// <summary>
        /// Subscribes for ident changed for specified idents.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="changesOfInterest">The changes of interest.</param>
        /// <param name="refIds">The reference ids.</param>
        /// <param name="notificationHandler">The notification handler.</param>
        /// <returns>
        /// An identifier for the subscription.
        /// </returns>
        IIdentManagerCookie SubscribeForIdents(NotificationType notificationType,
            ExtendedIdentChangeTypes changesOfInterest,
            IList<int> refIds,
            Action<NotificationType, ExtendedIdentChangeTypes, IIdentChanges> notificationHandler);

        /// <summary>
        /// Un-subscribes the notification.
        /// </summary>
        /// <param name="notificationId">The notification id.</param>
        void UnsubscribeNotification(IIdentManagerCookie notificationId);
    }

    /// <summary>
    /// Subscribe ident events.
    /// <para>
    /// There is one ev that cannot be singalled by OMS, because it is the root cause for deleting the whole object:
    /// ICoreObject.Deleted
    /// </para>
    /// </summary>
    [Flags]
    [PublicUse]
    public enum IdentChangeTypes : long
    {
        /// <summary />
        None = 0,
        /// <summary>
        /// when created
        /// </summary>
        ObjectCreated = 1 << 0,
        /// <summary>
        /// when deleted.
        /// </summary>
        ObjectDeleted = 1 << 1,

#pragma warning disable 1591
        /// <summary>
        /// IdentsMerged uses bit 4, below the ObjectChanged range. Bits 2, 3 and 5 to 7 are
        /// unassigned, so a flag added there stays outside both RecheckIdent and ObjectChanged.
        /// </summary>
        IdentsMerged = 1 << 4,
        
        /// <summary>
        /// Each flag from here to DataChildrenModifiedChanged takes its own bit so the changes can
        /// be combined. Values must stay distinct single bits within 8 to 15 to keep the
        /// RecheckIdent mask correct.
        /// </summary>
        AddressChanged = 1 << 8,
        TypeChanged = 1 << 9,
        LinkChanged = 1 << 10,
        IdentityChanged = 1 << 11,
        InterfaceChanged = 1 << 12,
        ParameterChanged = 1 << 13,
        FailSafeChanged = 1 << 14,
        DataChildrenModifiedChanged = 1 << 15,
        /// <summary>
        /// RecheckIdent is the union of bits 8 to 15, which is 0xFF00. It equals AddressChanged
        /// through DataChildrenModifiedChanged combined. Adding a flag inside that range requires
        /// adding it here too, or it will not count as a recheck change. Testing with
        /// HasFlag(RecheckIdent) needs all eight bits set, so test a single change with a bitwise
        /// AND against this mask instead.
        /// </summary>
        RecheckIdent = 1 << 8 | 1 << 9 | 1 << 10 | 1 << 11 | 1 << 12 | 1 << 13 | 1 << 14 | 1 << 15,
        
        /// <summary>
        /// Name and comment changes sit above the RecheckIdent mask. They fall under ObjectChanged
        /// but do not count as a recheck change.
        /// </summary>
        NameChanged = 1 << 16,
        CommentChanged = 1 << 17,
        

        /// <summary>
        /// ObjectChanged is 0xFFFF00, which covers bits 8 through 23. It therefore includes every
        /// RecheckIdent bit plus NameChanged (0x10000) and CommentChanged (0x20000). It also covers
        /// bits 18 to 23, which no member names yet, so a new flag placed there is inside
        /// ObjectChanged automatically. It excludes ObjectCreated, ObjectDeleted and IdentsMerged,
        /// so subscribing with ObjectChanged alone never reports creation, deletion or merging.
        /// </summary>
        ObjectChanged = 0xFFFF00,
        // Kinds its users name, on the bits above ObjectChanged (0xFFFF00); IdentChanged is every ident change kind but
        // creation, deletion and merging (bits 0, 1 and 4), as in ExtendedIdentChangeTypes.
        IdentGlobalMetaInformationChange = 1 << 24,
        IdentLocalMetaInformationChange = 1 << 25,
        XrefChange = 1 << 26,
        Scope = 1 << 27,
        TagNameChange = 1 << 28,
        LocalIdentNameChange = 1 << 29,
        IdentChanged = 0x3FFFFFEC,
        Global = 0x3FFFFFFF,
#pragma warning restore 1591
        // Members the PLC languages name that this copy lacked: a bit of its own where code tests it or sets it alone,
        // else the member its name means, or None.
        ADMIN = IdentState,
        ALL = IdentChanged,
        ALL_CHANGEABLE_PROPERTIES = ObjectChanged,
        ALL_PROPERTIES = ObjectChanged,
        AbsoluteAccessible = None,
        Add = ObjectCreated,
        Address = AddressChanged,
        AddressType = 1L << 52,
        All = IdentChanged,
        AllChanges = IdentChanged,
        AllExtended = IdentChanged,
        AllIdentStatesChanged = IdentState,
        AllModifyingTypes = ObjectChanged,
        AllPossibleChangeTypes = IdentChanged,
        AllUnitAccessChange = UnitAccessibility,
        AttributesChanged = None,
        BLTimestampMismatch = TimeStamp,
        BlockNumberChanged = None,
        BlockTypeChanged = TypeChanged,
        BrivobexCode = None,
        CallParametersModified = ParameterChanged,
        ChangeCommitId = 1L << 36,
        Change_Hidden = None,
        Change_Label = None,
        Change_Locked = None,
        Change_ParentAccessObjectRenamed = NameChanged,
        Change_RelevantFailsafeProperty = FailSafeChanged,
        Change_Text = CommentChanged,
        Change_Title = CommentChanged,
        Change_Type = TypeChanged,
        Changed = ObjectChanged,
        Comment = CommentChanged,
        Consistency = 1L << 41,
        ConstantChanged = Value,
        ConstantOperands = Value,
        Created = ObjectCreated,
        Creation = ObjectCreated,
        DataType = TypeChanged,
        Delete = ObjectDeleted,
        DeleteAll = ObjectDeleted,
        Deleted = ObjectDeleted,
        DependencyRefId = None,
        Destruction = ObjectDeleted,
        DisplayChanged = NameChanged,
        END_OFFSET = AddressChanged,
        EditorDataChanged = None,
        ElementBitSizeOfTag = None,
        ErrorCaused = 1L << 42,
        ErrorEliminated = 1L << 43,
        ExternalWriteAccessible = None,
        FB_InterfaceModified = InterfaceChanged,
        FailSafe = FailSafeChanged,
        FailSafeMode = FailSafeChanged,
        FailsafeError = None,
        General_NeedsSymbolAssignment = 1L << 44,
        GuardedChanged = None,
        HmiVisible = None,
        HmiWriteAccessible = None,
        IDENT_CHANGE_FAILSAFE = FailSafeChanged,
        IDENT_CHANGE_NAME = NameChanged,
        IDENT_CHANGE_NONE = None,
        IDENT_CHANGE_TYPE = TypeChanged,
        IDENT_CHANGE_VALUE = Value,
        IOOffset = AddressChanged,
        IdPath = 1L << 2,
        IdentDeleted = ObjectDeleted,
        IdentDetail1Changed = 1L << 45,
        IdentMerged = IdentsMerged,
        IdentState = 1L << 19,
        IdentStateToReachable = IdentState,
        IdentStateToReady = IdentState,
        IdentStateToReadyForDelete = IdentState,
        IdentStateToReadyForDeleteViaReachable = IdentState,
        IdentStateToUnreachable = IdentState,
        IdentStateToUnreachableViaReachable = IdentState,
        IdentTypeOutOfRange = None,
        Identifier = IdentityChanged,
        ImTypeChanged = TypeChanged,
        Init = Value,
        InitValue = Value,
        InstanceSource = None,
        InstanceType = TypeChanged,
        IntTypeChanged = TypeChanged,
        Interface = InterfaceChanged,
        InterfaceCompileRelevant = InterfaceChanged,
        InterfaceModified = InterfaceChanged,
        InterfaceModifiedChanged = InterfaceChanged,
        IoPotentiallyChanged = 1L << 7,
        LinkTag = LinkChanged,
        LinkedToOtherVersionMask = 1L << 33,
        LinkedToVersion = 1L << 32,
        MainChanges = ObjectChanged,
        MaskPresentation = 1L << 46,
        MaskStatusBar = None,
        MemberMask = 1L << 3,
        MemoryAreaOutOfRange = None,
        Merge = IdentsMerged,
        Merged = IdentsMerged,
        ModifyAll = ObjectChanged,
        NAME = NameChanged,
        NONE = None,
        Name = NameChanged,
        Namespace = 1L << 47,
        NoChange = None,
        NoChanges = None,
        NotificationAllBlockChanges = ObjectChanged,
        NotificationAllBlockStateChangesPublic = IdentState,
        NumericalValue = Value,
        Object = ObjectChanged,
        OpRefSizeChanged = None,
        OperandMergeChange = IdentsMerged,
        OperandRenamed = NameChanged,
        OrderChanged = None,
        PLIRelevant = 1L << 30,
        ParameterModified = ParameterChanged,
        PartsModified = DataChildrenModifiedChanged,
        PlausibilityError = 1L << 39,
        PlcTypeAvailability = TypeChanged,
        Recompiled = 1L << 48,
        RefIdFromUpdateOffset = None,
        ReferencedBlockChanged = None,
        ReferencedIdentChanged = None,
        ReferencedIdentNameChanged = NameChanged,
        RefreshIdent = None,
        RelocationType = 1L << 6,
        Rename = NameChanged,
        ReplacedByTargetLocal = 1L << 49,
        SYMBOLONLY = SymbolicOnly,
        SafetyChanged = FailSafeChanged,
        SettingsChanged = 1L << 31,
        ShowStateLostFlag = 1L << 37,
        ShowStateRestoredFlag = 1L << 38,
        Statement = 1L << 50,
        StatementAccessibility = UnitAccessibility,
        SwClass = None,
        SymbolCommentChanged = CommentChanged,
        SymbolNameChanged = NameChanged,
        SymbolicOnly = 1L << 5,
        TYPECLASS = TypeChanged,
        Tag = None,
        TagManagerAttachedExternalObject = 1L << 51,
        TextChangesDefaults = NameChanged | CommentChanged,
        TimeStamp = 1L << 22,
        Type = TypeChanged,
        TypeName = 1L << 20,
        TypeOperand = TypeChanged,
        UnChanged = None,
        Undefined = None,
        UnitAccessibility = 1L << 40,
        UnitReference = UnitAccessibility,
        Unknown = None,
        Usage = 1L << 21,
        VALUE = Value,
        Value = 1L << 18,
        ValueType = 1L << 53,
        ValuesAll = Value,
        WidthDiffers = 1L << 23,
        WriteProtectedChanged = None,
        MergedIdents = IdentsMerged,
        CreatedIdents = ObjectCreated,
        DeletedIdents = ObjectDeleted,
        PlcLanguageRefreshNeeded = 1L << 34,
        DeleteReferences = 1L << 35,
    }
}
