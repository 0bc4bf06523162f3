using System;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Specifies the usage of any failsafe blocks
    /// </summary>
    [Flags]
    public enum FailsafeAttributes
    {
        /// <summary>
        /// No failsafe attribute set.
        /// </summary>
        None = 0,

        // 0x0001 can be used for a further failsafe attribute

        /// <summary>
        /// The block is not relevant for compare
        /// </summary>
        IsNotUserCompareRelevant = 0x0002,

        /// <summary>
        /// Marks a block as used in the fail-safe program; it is a separate bit, so it combines
        /// with the other attributes.
        /// </summary>
        IsUsedInFProgram = 0x0004,

        // 0x0008 can be used for a further failsafe attribute
    }
}
