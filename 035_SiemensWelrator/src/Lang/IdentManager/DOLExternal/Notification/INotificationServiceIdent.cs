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
        // Kinds its users name, on the bits above ObjectChanged (0xFFFF00); IdentChanged is every ident change kind.
        IdentGlobalMetaInformationChange = 1 << 24,
        IdentLocalMetaInformationChange = 1 << 25,
        XrefChange = 1 << 26,
        Scope = 1 << 27,
        TagNameChange = 1 << 28,
        LocalIdentNameChange = 1 << 29,
        IdentChanged = 0x3FFFFFFC,
        Global = 0x3FFFFFFF,
#pragma warning restore 1591
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ADMIN,
        ALL,
        ALL_CHANGEABLE_PROPERTIES,
        ALL_PROPERTIES,
        AbsoluteAccessible,
        Add,
        Address,
        AddressType,
        All,
        AllChanges,
        AllExtended,
        AllIdentStatesChanged,
        AllModifyingTypes,
        AllPossibleChangeTypes,
        AllUnitAccessChange,
        AttributesChanged,
        BLTimestampMismatch,
        BlockNumberChanged,
        BlockTypeChanged,
        BrivobexCode,
        CallParametersModified,
        ChangeCommitId,
        Change_Hidden,
        Change_Label,
        Change_Locked,
        Change_ParentAccessObjectRenamed,
        Change_RelevantFailsafeProperty,
        Change_Text,
        Change_Title,
        Change_Type,
        Changed,
        Comment,
        Consistency,
        ConstantChanged,
        ConstantOperands,
        Created,
        Creation,
        DataType,
        Delete,
        DeleteAll,
        Deleted,
        DependencyRefId,
        Destruction,
        DisplayChanged,
        END_OFFSET,
        EditorDataChanged,
        ElementBitSizeOfTag,
        ErrorCaused,
        ErrorEliminated,
        ExternalWriteAccessible,
        FB_InterfaceModified,
        FailSafe,
        FailSafeMode,
        FailsafeError,
        General_NeedsSymbolAssignment,
        GuardedChanged,
        HmiVisible,
        HmiWriteAccessible,
        IDENT_CHANGE_FAILSAFE,
        IDENT_CHANGE_NAME,
        IDENT_CHANGE_NONE,
        IDENT_CHANGE_TYPE,
        IDENT_CHANGE_VALUE,
        IOOffset,
        IdPath,
        IdentDeleted,
        IdentDetail1Changed,
        IdentMerged,
        IdentState,
        IdentStateToReachable,
        IdentStateToReady,
        IdentStateToReadyForDelete,
        IdentStateToReadyForDeleteViaReachable,
        IdentStateToUnreachable,
        IdentStateToUnreachableViaReachable,
        IdentTypeOutOfRange,
        Identifier,
        ImTypeChanged,
        Init,
        InitValue,
        InstanceSource,
        InstanceType,
        IntTypeChanged,
        Interface,
        InterfaceCompileRelevant,
        InterfaceModified,
        InterfaceModifiedChanged,
        IoPotentiallyChanged,
        LinkTag,
        LinkedToOtherVersionMask,
        LinkedToVersion,
        MainChanges,
        MaskPresentation,
        MaskStatusBar,
        MemberMask,
        MemoryAreaOutOfRange,
        Merge,
        Merged,
        ModifyAll,
        NAME,
        NONE,
        Name,
        Namespace,
        NoChange,
        NoChanges,
        NotificationAllBlockChanges,
        NotificationAllBlockStateChangesPublic,
        NumericalValue,
        Object,
        OpRefSizeChanged,
        OperandMergeChange,
        OperandRenamed,
        OrderChanged,
        PLIRelevant,
        ParameterModified,
        PartsModified,
        PlausibilityError,
        PlcTypeAvailability,
        Recompiled,
        RefIdFromUpdateOffset,
        ReferencedBlockChanged,
        ReferencedIdentChanged,
        ReferencedIdentNameChanged,
        RefreshIdent,
        RelocationType,
        Rename,
        ReplacedByTargetLocal,
        SYMBOLONLY,
        SafetyChanged,
        SettingsChanged,
        ShowStateLostFlag,
        ShowStateRestoredFlag,
        Statement,
        StatementAccessibility,
        SwClass,
        SymbolCommentChanged,
        SymbolNameChanged,
        SymbolicOnly,
        TYPECLASS,
        Tag,
        TagManagerAttachedExternalObject,
        TextChangesDefaults,
        TimeStamp,
        Type,
        TypeName,
        TypeOperand,
        UnChanged,
        Undefined,
        UnitAccessibility,
        UnitReference,
        Unknown,
        Usage,
        VALUE,
        Value,
        ValueType,
        ValuesAll,
        WidthDiffers,
        WriteProtectedChanged,
        MergedIdents = 2147483648,
        CreatedIdents = 4294967296,
        DeletedIdents = 8589934592,
        PlcLanguageRefreshNeeded = 17179869184,
        DeleteReferences = 34359738368,
    }
}
