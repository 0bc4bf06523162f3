using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// 
    /// List of Pseudoregisters ind cpu registers (Stw, Accu1-4, ar1-2)
    /// See also adident.idl / RegisterNames
    /// 
    /// </summary>
    [PublicUse]
#pragma warning disable 1591
    public enum RegisterName
    {
        /// <summary>
        /// The values are not sequential. Stw, Accu1 and Accu2 take 0 to 2, AR1 and AR2 take 3 and
        /// 4, DB1 and DB2 take 8 and 9, and Accu3 and Accu4 take 32 and 33.
        /// </summary>
        Stw,
        Accu1,
        Accu2,
        Accu3 = 32,
        Accu4 = 33,
        AR1 = 3,
        AR2 = 4,
        DB1 = 8,
        DB2 = 9,
        ER = 16,
        /// <summary>
        /// Continues from ER = 16, so RLO through BR take 17 to 24. Reordering these members would
        /// change their values.
        /// </summary>
        RLO,
        STA,
        OR,
        OS,
        OV,
        A0,
        A1,
        BR,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ACCU1 = 34,
        ACCU1H = 35,
        ACCU1L = 36,
        ACCU2 = 37,
        ADR1 = 38,
        ADR2 = 39,
        AKKU1 = 40,
        AKKU2 = 41,
        F2 = 42,
        LAR1 = 43,
        LAR2 = 44,
        LDB_RB = 45,
        QClient1 = 46,
        QWSClient1 = 47,
        RT = 48,
        STATUSD1 = 49,
        STATUSD2 = 50,
        Status0 = 51,
        UNKNOWN = 52,
    }
#pragma warning restore 1591
}
