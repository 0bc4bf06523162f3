using System;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Settings of a variable.
    /// </summary>
    [Flags]
    public enum VariableSettings
    {
        /// <summary>
        /// Flags combine bitwise; each single setting has a power-of-two value.
        /// </summary>
        None = 0,
        HmiAccessible = 1,
        HmiVisible = 2,
        HmiReadOnly = 4,
        UserReadOnly = 8,
        UserVisible = 16,
        UserDeletable = 32,
        CommentReadOnly = 67108864,
        WriteAccessFromStandardIsAllowed = 64,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AllowInternalAttributes = 128,
        CLDReadOnly = 256,
        Constant = 512,
        All = 1024,
        ExportFromOcGraphic = 2048,
        HardwiredAddress = 4096,
        IdentFreeVariable = 8192,
        Input = 16384,
        IsHmiAccessible = 32768,
        IsHmiVisible = 65536,
        IsUserVisible = 131072,
        Is_Variable_Visible = 262144,
        NO_UNDEFINED = 524288,
        Preinitializable = 1048576,
        ReadOnly_GraphicOnly = 2097152,
        RetainValue = 4194304,
        SafetyAckOpOut = 8388608,
        SaveReadOnly = 16777216,
        Translatable = 33554432,
    }
}
