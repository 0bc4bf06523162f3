// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.PropertyChangedReason.
namespace Siemens.Automation.Basics.DataBinding
{
    [System.Flags]
    public enum PropertyChangedReason
    {
        None = 0,
        ValueChanged = 1,
        ErrorChanged = 2,
        ReadOnly = 4,
        NamedValues = 8,
        Model = 16,
        SetPropertySource = 32,
        External = 64,
        Validation = 128,
        DataChanged = 256,
        EnumChanged = 512,
        GotChildNodes = 1024,
        LostChildNodes = 2048,
        InstanceValue = 4096,
        LiveUpdate = 8192,
        General = 16384,
        Forced = 32768,
        CommandExecuted = 65536,
        New = 131072,
        ObjectChanged = 262144,
        PropagateForUi = 524288,
        User = 1048576,
        AnotherPropertyChanged = 2097152,
        UndoStatePush = 4194304,
        UndoStatePop = 8388608,
        RedoStatePush = 16777216,
        RedoStatePop = 33554432,
        RedoStateExecuted = 67108864,
        Value = ValueChanged,
        PropertyValue = ValueChanged,
        NamedValue = NamedValues,
        NamedValuesChanged = NamedValues,
        Undefined = None,
        UnknownReason = None,
        Unspecified = None,
        All = 0x7FFFFFFF,
        Everything = All,
        Any = All,
        ReasonAll = All,
        AllPropertyChanged = All,
        EntireObject = All,
        AnyReason = All,
        MaskAllManipulationReasons = All,
        /// <summary>Whether the property is enabled changed (the bit of EnabledChanged).</summary>
        EnableState = 1 << 27
    }
}
