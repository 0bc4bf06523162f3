using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Specifies the reasons for an invocation of interface MakeConsistencyInfo.
    /// </summary>
    [PublicUse]
    public enum MakeReason
    {
        /// <summary>
        /// This enum has no Flags attribute, so values are single reasons rather than combinations.
        /// </summary>
        Unknown = 0x00,      // No Operation
        BlockProperties = 0x01,
        Interface = 0x02,    // interface has changed
        /// <summary>
        /// Numerically equal to BlockProperties | Interface. Bitwise tests on this enum would
        /// confuse the two.
        /// </summary>
        Body = 0x03, // body has changed and section is program
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Time = 4,
        None = 0,
        Consistency = 5,
    }
}
