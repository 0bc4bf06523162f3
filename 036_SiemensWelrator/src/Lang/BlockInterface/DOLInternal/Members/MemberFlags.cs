namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members
{
    /// <summary>
    /// The member flags values its users tell apart.
    /// </summary>
    [System.Flags]
    public enum MemberFlags
    {
        SetPointLeadingSelector = 1 << 0,
        IsHmiAccessible = 1 << 1,
        IsHmiVisible = 1 << 2,
        IsUserVisible = 1 << 3,
        IsLocalEM = 1 << 4,
        SetPoint = 1 << 5,
        ExtensionMemoryRequired = 1 << 6,
        AmeAccessible = 1 << 7,
        AmeVisible = 1 << 8,
        HmiRoVariant = 1 << 9,
        IsUserDeletable = 1 << 10,
        IsHmiReadOnly = 1 << 11,
        LogText = 1 << 12,
        Mandatory = 1 << 13,
        D_Visible = 1 << 14,
        HideChildren = 1 << 15,
        PseudoStruct = 1 << 16,
        Observable = 1 << 17,
        ChildrenFlagsMask = 1 << 18,
        ExternalMemory = 1 << 19,
        HasSWIndex = 1 << 20,
        IsUserReadOnly = 1 << 21,
        IsCommentUserReadOnly = 1 << 22,
        IsByteBool = 1 << 23,
        StructuralConstantRequired = 1 << 24,
        IsBool = 1 << 25
    }
}
