/*
 * Chooses check or repair mode, with Undefinied as the zero default.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency {
    public enum CheckOrRepair {
        Undefinied,
        Check,
        Repair
    }
}
