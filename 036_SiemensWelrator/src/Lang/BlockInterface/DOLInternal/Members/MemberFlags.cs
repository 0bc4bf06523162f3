namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members
{
    /// <summary>
    /// The member flags values its users tell apart.
    /// </summary>
    [System.Flags]
    public enum MemberFlags : long
    {
        // A new line gets IsHmiAccessible|IsHmiVisible|IsUserVisible|IsUserDeletable and a stored
        // "MFlags" of 0x0F is left out, so these four are bits 0-3; a new root interface gets
        // DuplicateName|InvalidDatablockName|InvalidLocalName|InvalidType under the same 0x0F.
        // The set-point flag is the one IsSetPoint reads, the Ame/HmiRo raw flags are the ones the
        // HMI getters read, the line that has an SW index is the IsLocalEM one that
        // RemoveFlagRecursively clears, D_Visible is exported as UserVisible (imported into
        // IsUserVisible), and HideChildren is what the library export reads back as D_Visible.
        SetPointLeadingSelector = SetPoint,
        IsHmiAccessible = 1 << 0,
        IsHmiVisible = 1 << 1,
        IsUserVisible = 1 << 2,
        IsLocalEM = 1 << 4,
        SetPoint = 1 << 5,
        ExtensionMemoryRequired = 1 << 6,
        AmeAccessible = IsHmiAccessible,
        AmeVisible = IsHmiVisible,
        HmiRoVariant = IsHmiReadOnly,
        IsUserDeletable = 1 << 3,
        IsHmiReadOnly = 1 << 11,
        LogText = 1 << 12,
        Mandatory = 1 << 13,
        D_Visible = IsUserVisible,
        HideChildren = D_Visible,
        PseudoStruct = 1 << 16,
        Observable = 1 << 17,
        ChildrenFlagsMask = HasHmiInternalMember | HasHmiProtectedMember | HasHmiPublicMember | HasMemberThatIsUserReadOnly | InsidePartWithFlag,
        ExternalMemory = 1 << 19,
        HasSWIndex = IsLocalEM,
        IsUserReadOnly = 1 << 21,
        IsCommentUserReadOnly = 1 << 22,
        IsByteBool = 1 << 23,
        StructuralConstantRequired = 1 << 24,
        IsBool = IsByteBool,
        // Members the PLC languages name that this copy lacked. One a test reads (Has) has a bit of its
        // own or is the member the test plainly means (S7_Visible is written "false" when set, as
        // hideBase hides; S7_ReadOnly/ReadOnly/CodeReadOnly are what IsCodeReadOnly sets; Vis1-3 are
        // written as HmiAccessible/HmiVisible/HmiReadOnly); one that is only set, combined or masked
        // is None or the member its caller's property names.
        AutoReadAccessLT1 = isReadOnly,
        BaseClass = 1 << 7,
        CompilerSetpoint = SetPoint,
        ConstUpdatedWhileLocked = 1 << 8,
        DB_NO_EXT_SUPPORT = 1 << 9,
        D_ReadOnly = IsUserReadOnly,
        DisplayLibExtensionError = 1 << 10,
        EnclosedByNoComplexAccessBlock = 1L << 31,
        FixedSafe = 1 << 14,
        FlagKHPDeclared = None,
        FlagKHPImplSourceIsProtected = None,
        HandleWithExtensionMemory = None,
        HasHmiInternalMember = None,
        HasHmiProtectedMember = None,
        HasHmiPublicMember = None,
        HasMemberThatIsUserReadOnly = None,
        HmiAccessible = IsHmiAccessible,
        HmiExtMemoryAvailable = 1 << 15,
        HmiReadonlyChildren = None,
        IllegalBlock = None,
        InsidePartWithFlag = None,
        InvisibleInTIA = hideBase,
        IsReadOnly = IsHmiReadOnly,
        IsThisSet = None,
        NoComplexAccess = noComplexAccess,
        None = 0,
        OwnBlockReader = None,
        ReadAccess = None,
        ReadOnly = isReadOnly,
        ReadOnlyContained = None,
        S7_NoComplexAccess = noComplexAccess,
        S7_ReadOnly = isReadOnly,
        S7_Visible = hideBase,
        SystemBlock = None,
        TempWriteAccess = None,
        UnPacked = None,
        UserCmntVariant = IsCommentUserReadOnly,
        UserDeletable = IsUserDeletable,
        UserHidden = 1 << 30,
        UserReadOnly = IsUserReadOnly,
        UserReadOnlyVariant = IsUserReadOnly,
        UserVisible = IsUserVisible,
        Vis1 = IsHmiAccessible,
        Vis2 = IsHmiVisible,
        Vis3 = IsHmiReadOnly,
        Visible = IsUserVisible,
        WriteAccess = None,
        hideBase = 1 << 26,
        hideInAggregatedBlock = 1 << 20,
        isCodeReadOnly = isReadOnly,
        isHmiReadOnly = IsHmiReadOnly,
        isMandatory = Mandatory,
        isReadOnly = 1 << 28,
        isShareable = 1 << 18,
        makeAssignableInAggregatedBlock = 1 << 25,
        makeVisibleInAggregatedBlock = 1 << 27,
        noComplexAccess = 1 << 29,
        // Members the callers name that this copy lacked (a root interface's error flags, see above).
        BaseParentValid = None,
        DuplicateName = 1 << 0,
        HasExtensionMemoryUpdateInfo = None,
        InvalidDatablockName = 1 << 1,
        InvalidLocalName = 1 << 2,
        InvalidType = 1 << 3,
        IsSetPoint = SetPoint,
        IsUserData = None,
        // The flags the extension name validation tests (a library property line; a line with a name
        // or type): bits no other member holds, above the 32 the stored "MFlags" keeps; nothing sets them.
        LibraryPropertyFlag = 1L << 32,
        IsNameFlag = 1L << 33,
        IsTypeFlag = 1L << 34,
    }
}
