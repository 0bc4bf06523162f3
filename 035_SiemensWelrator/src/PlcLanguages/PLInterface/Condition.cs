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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AA2 = 33,
        AA3 = 34,
        AA4 = 35,
        AA5 = 36,
        AA6 = 37,
        AA7 = 38,
        BA = 39,
        BA1 = 40,
        BA2 = 41,
        IA1 = 42,
        IA2 = 43,
        IA3 = 44,
        IA4 = 45,
        IA5 = 46,
        IA6 = 47,
        IA7 = 48,
        DE = 49,
        DE1 = 50,
        DE2 = 51,
        DE3 = 52,
        DE4 = 53,
        DE5 = 54,
        DE6 = 55,
        DE7 = 56,
        DS = 57,
        DS1 = 58,
        DS2 = 59,
        DS3 = 60,
        DS4 = 61,
        DS5 = 62,
        DS6 = 63,
        DS7 = 64,
        AA1 = 65,
    }
}
