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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AA2 = 45,
        AA3 = 46,
        AA4 = 47,
        AA5 = 48,
        AA6 = 49,
        AA7 = 50,
        BA = 51,
        BA1 = 52,
        BA2 = 53,
        IA1 = 54,
        IA2 = 55,
        IA3 = 56,
        IA4 = 57,
        IA5 = 58,
        IA6 = 59,
        IA7 = 60,
        DE = 61,
        DE1 = 62,
        DE2 = 63,
        DE3 = 64,
        DE4 = 65,
        DE5 = 66,
        DE6 = 67,
        DE7 = 68,
        DS = 69,
        DS1 = 70,
        DS2 = 71,
        DS3 = 72,
        DS4 = 73,
        DS5 = 74,
        DS6 = 75,
        DS7 = 76,
        AA1 = 77,
    }
}
