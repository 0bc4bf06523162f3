namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// The roles an action's data gives to its objects. The callers test more names than a long has bits, so some bits
    /// are shared. Roles of different action kinds never meet in one action's data, so a name may share a bit with a
    /// name of another kind: exchange roles (ACF_ProjectCS, ActionPreDelete, ActionReplaced, Cpu*, CurrentParent,
    /// CurrentShadow*, DestinationConfiguration, DeviceProxy, FutureParent, Master, NewObject, OldDevice, OtherParent,
    /// SourceConfiguration, SpecificResourceTarget) share the bits of paste/copy/move, create, edit and system-data roles;
    /// paste/copy/move roles (Child, Contained, Copied, CopySource, DestinationContainer, Device, Module, MoveSource,
    /// Moved, NewOwnerObject, NewRoot, OldOwnerObject, OldRoot, Proxy, ReplacedObject, ReplacingObject, SourceRoot),
    /// create roles (Container, Creation) and edit roles (Export, PrioEditItem) share the bits of exchange roles;
    /// the online roles (Online, Offline, OfflineTarget) share the bits of edit roles. A bit is never shared with a
    /// role of the same kind, nor with a role every kind gives (Source, Target, Parent, CurrentObject, Create ...), nor
    /// between names a caller combines in one expression. Invalid and Unspecified are the empty set: callers compare a
    /// masked role set to them.
    /// </summary>
    [System.Flags]
    public enum ActionObjectRoles : long
    {
        None = 0,
        ActionObject = 1L << 1,
        Adapter = 1L << 2,
        Any = 1L << 3,
        Changed = 1L << 4,
        ChildRole = 1L << 5,
        ConfigObject = 1L << 6,
        ControllerOwnInterface = 1L << 7,
        CopiedObjectsRoot = 1L << 8,
        Create = 1L << 9,
        CreateTopLevel = 1L << 10,
        CreatedObject = 1L << 11,
        CurrentObject = 1L << 12,
        DestinationObjectsRoot = 1L << 13,
        Downwards = 1L << 14,
        DragDropModule = 1L << 15,
        DropTarget = 1L << 16,
        EditRoot = 1L << 17,
        Exchange = 1L << 18,
        ExchangeDestination = 1L << 19,
        ExchangeFrom = 1L << 20,
        ExchangeNew = 1L << 21,
        ExchangeOld = 1L << 22,
        ExchangeSource = 1L << 23,
        ExchangeTo = 1L << 24,
        HmiTarget = 1L << 25,
        IODevice = 1L << 26,
        Inserted = 1L << 27,
        InterfaceSubmodule = 1L << 28,
        Invalid = None,
        Main = 1L << 30,
        MirrorRoot = 1L << 31,
        MoveRoot = 1L << 32,
        MovedObject = 1L << 33,
        NewTarget = 1L << 34,
        Original = 1L << 35,
        Originator = 1L << 36,
        Owner = 1L << 37,
        Parent = 1L << 38,
        PasteRoot = 1L << 39,
        PastedObject = 1L << 40,
        PriorisationObject = 1L << 41,
        PriorityItem = 1L << 42,
        RuntimeNortaVel = 1L << 43,
        Self = 1L << 44,
        Source = 1L << 45,
        SourceObject = 1L << 46,
        Src = 1L << 47,
        SubjectObject = 1L << 48,
        Successor = 1L << 49,
        Target = 1L << 50,
        TargetCopy = 1L << 51,
        TargetNew = 1L << 52,
        TargetObject = 1L << 53,
        TargetParent = 1L << 54,
        TargetRoot = 1L << 55,
        Unspecified = None,
        UserObject = 1L << 57,
        Destination = 1L << 58,
        Created = 1L << 59,
        MasterInterface = 1L << 60,

        // Exchange roles.
        Acf = 1L << 0,
        SourceParent = 1L << 29,
        DeviceProxy = 1L << 56,
        Old = 1L << 61,
        SwapPartner = 1L << 62,
        NewDevice = 1L << 63,
        ActionPreDelete = 1L << 8,
        ActionReplaced = 1L << 13,
        CpuSourceDisplaySubmodule = 1L << 15,
        CpuTargetDisplaySubmodule = 1L << 31,
        DestinationConfiguration = 1L << 32,
        SourceConfiguration = 1L << 33,
        NewObject = 1L << 11,
        Master = 1L << 59,
        OldDevice = 1L << 60,
        ACF_ProjectCS = 1L << 2,
        CpuCommonData = 1L << 5,
        CpuStationData = 1L << 7,
        CurrentParent = 1L << 14,
        OtherParent = 1L << 17,
        CurrentShadow = 1L << 25,
        CurrentShadowPartner = 1L << 41,
        FutureParent = 1L << 42,
        SpecificResourceTarget = 1L << 43,

        // Paste, copy and move roles.
        Child = 1L << 4,
        Contained = 1L << 18,
        Copied = 1L << 19,
        CopySource = 1L << 20,
        DestinationContainer = 1L << 21,
        Device = 1L << 22,
        Module = 1L << 23,
        MoveSource = 1L << 24,
        Moved = 1L << 26,
        NewOwnerObject = 1L << 28,
        NewRoot = 1L << 34,
        OldOwnerObject = 1L << 35,
        OldRoot = 1L << 36,
        Proxy = 1L << 49,
        ReplacedObject = 1L << 51,
        ReplacingObject = 1L << 52,
        SourceRoot = 1L << 47,

        // Create roles.
        Container = 1L << 58,
        Creation = 1L << 16,

        // Edit roles.
        Export = 1L << 53,
        PrioEditItem = 1L << 55,

        // Online roles.
        Online = 1L << 30,
        Offline = 1L << 48,
        OfflineTarget = 1L << 57
    }
}
