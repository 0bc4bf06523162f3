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
        CommentReadOnly = 48,
        WriteAccessFromStandardIsAllowed = 64,
    }
}
