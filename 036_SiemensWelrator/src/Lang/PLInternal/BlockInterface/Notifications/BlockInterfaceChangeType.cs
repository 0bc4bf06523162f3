namespace Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications
{
  using System;

  /// <summary>
  /// Bit flags, so a subscriber can combine several kinds of change in one mask. Values 8 to 128
  /// are left unassigned. A combined value such as StructureChange | NameChange gives 4352.
  /// </summary>
  [Flags]
  public enum BlockInterfaceChangeType
  {
    /// <summary>
    /// Zero means no change. Testing with (x &amp; None) != 0 is always false, so compare to None
    /// with equality instead.
    /// </summary>
    None = 0,
    ObjectCreated = 1,
    ObjectDeleted = 2,
    AttributeChanged = 4,
    /// <summary>
    /// From here on, the member-level change kinds start at 256 and each one takes its own bit.
    /// </summary>
    StructureChange = 256, // 0x00000100
    OffsetStateChange = 512, // 0x00000200
    StateChanged = 1024, // 0x00000400
    SectionChanged = 2048, // 0x00000800
    NameChange = 4096, // 0x00001000
    TypeChange = 8192, // 0x00002000
    AccessibilityChanged = 16384, // 0x00004000
    ReadOnlyChanged = 32768, // 0x00008000
    RemanenceChanged = 65536, // 0x00010000
    CommentChange = 131072, // 0x00020000
    ValueChange = 262144, // 0x00040000
    OtherAttributeChanged = 524288, // 0x00080000
    TypeUpdated = 1048576, // 0x00100000
    // Members the PLC languages name that this copy lacked: the changes above under the names the ident manager's
    // subscriptions and the block interface's notification server give them (offset state for the offsets, the
    // comment for the description, created/deleted/changed for added, deleted and changed members, the name for the
    // item identifier, the structure for the item collection); the others the notification server raises or the
    // ident manager tests take a bit of their own above TypeUpdated, as subscribers match changes bit by bit.
    AccessedArea = 1 << 21,
    Accessibility = AccessibilityChanged,
    Added = ObjectCreated,
    Address = 1 << 22,
    Changed = AttributeChanged,
    Created = ObjectCreated,
    CreationDate = 1 << 23,
    DataOffsetsInvalidated = OffsetStateChange,
    DataType = TypeChange,
    Deleted = ObjectDeleted,
    Description = CommentChange,
    Extended = 1048588,
    InstanceHasBeenDirectlyAccessed = 1 << 24,
    Interface = 1048590,
    LocalConstantValue = ValueChange,
    MemberVersion = 1 << 25,
    Name = NameChange,
    Normal = 1048594,
    ParameterChangeOther = 1 << 26,
    Type = TypeChange,
    ItemIdentifier = NameChange,
    ItemCollection = StructureChange,
    FirstItemMoved = 1 << 27,
    // The change of a member's name path, which the ident manager's namespace handler takes as a rename.
    PathDependentInformation = NameChange,
  }
}
