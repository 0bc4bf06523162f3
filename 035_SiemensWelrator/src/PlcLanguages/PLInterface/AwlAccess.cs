using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// AWl-Addressing-Mode
    /// </summary>
    [PublicUse]
    public enum AwlAccess
    {
        /// <summary>
        /// Values are implicit from 0 in declaration order, so inserting or reordering members
        /// changes every value after that point.
        /// </summary>
        UNDEF,
        DIRECT,		// A E, A M 0.0, ...
        PARA_W,     // A P#E 12.0, A P#IB 17, ...
        PARA_D,     // A P#80.0, A P#60, ...
        RI_E1,		// A E[AR1,P#12.6], A E [AR1,100], ...
        RI_E2,		// A E[AR2,P#12.6], A E [AR2,100], ...
        RI_1,		// A M[AR1,P#12.6], A M [AR1,100], ...
        RI_2,		// A M[AR2,P#12.6], A M [AR2,100], ...
        MI_MD,		// A [MD 120]
        /// <summary>
        /// The example matches the one for MI_DW below.
        /// </summary>
        MI_DD,		// A [MD 120, P#10.1]
        MI_DXD,     // A [MD 120, MD 100]
        MI_LD,		// A [MD 120, LD 128]
        MI_MW,		// A [MD 12, MW 10]
        MI_DW,		// A [MD 120, P#10.1]
        MI_DXW,		// A [MD 12, MW 10]
        MI_LW,		// A [MD 12, LW 10]
    }
}
