using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Condition of a jump statement.
    /// </summary>
    [PublicUse]
    public enum Condition
    {
        /// <summary>
        /// UNDEF is 0 and is therefore the default of an uninitialized field.
        /// </summary>
        UNDEF,
        RLO,
        NOT_RLO,
        BR,
        NOT_BR,
        OV,
        NOT_OV,
        OS,
        NOT_OS,
        /// <summary>
        /// The negated forms from NOT_EQ onward come after the plain ones, so their values are not
        /// the plain value plus one.
        /// </summary>
        EQ,
        NE,
        GT,
        LT,
        GE,
        LE,
        UO,
        NU,
        A1,
        A0,
        OR,
        NOT_OR,
        STA,
        NOT_STA,
        NFL,
        NOT_NFL,
        NOT_EQ,
        NOT_NE,
        NOT_GT,
        NOT_LT,
        NOT_GE,
        NOT_LE,
        NOT_UO,
        NOT_NU,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        B = 33,
        EQ_0 = 34,
        EQ_1 = 35,
        GE_0 = 36,
        GE_1 = 37,
        GT_0 = 38,
        GT_1 = 39,
        LE_0 = 40,
        LE_1 = 41,
        LT_0 = 42,
        LT_1 = 43,
        None = 44,
    }
}
