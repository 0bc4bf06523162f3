/*
 * Converts between the two condition enums used by the MC7plus code and the PLInterface layer, in
 * both directions, through explicit switch statements. Each listed member maps to the member with
 * the same name on the other side, so converting a value there and back gives the original value.
 * Neither method depends on the numeric values of the two enums matching, because only the names
 * listed in the cases are translated.
 */
using System;
using PLConditions = Siemens.Welrator.PlcLanguages.PLInterface.Condition;
using PlusConditions = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition;

namespace Siemens.Welrator.PlcLanguages.MC7plus
{
    /// <summary>
    /// Holds only extension methods, so callers write value.ToCondition() or
    /// value.ToPlusCondition() on either enum type without creating an instance.
    /// </summary>
    public static class ConditionExtensions
    {
        /// <summary>
        /// Maps a PlusCondition to the PLInterface condition of the same name. The cases cover AA1
        /// to AA7, BA, BA1, BA2, IA1 to IA7, DE, DE1 to DE7 and DS, DS1 to DS7; for example,
        /// PlusConditions.DE3 returns PLConditions.DE3.
        /// </summary>
        public static PLConditions ToCondition(this PlusConditions plusCondition)
        {
            switch (plusCondition)
            {
                // The code uses a name-for-name table instead of a cast, so the two enums may
                // number their members differently without changing the result.
                case PlusConditions.AA1:
                    return PLConditions.AA1;
                case PlusConditions.AA2:
                    return PLConditions.AA2;
                case PlusConditions.AA3:
                    return PLConditions.AA3;
                case PlusConditions.AA4:
                    return PLConditions.AA4;
                case PlusConditions.AA5:
                    return PLConditions.AA5;
                case PlusConditions.AA6:
                    return PLConditions.AA6;
                case PlusConditions.AA7:
                    return PLConditions.AA7;
                // BA, DE and DS each have an unnumbered member next to their numbered ones, while
                // AA and IA start at 1; each of these is mapped separately.
                case PlusConditions.BA:
                    return PLConditions.BA;
                case PlusConditions.BA1:
                    return PLConditions.BA1;
                case PlusConditions.BA2:
                    return PLConditions.BA2;
                case PlusConditions.IA1:
                    return PLConditions.IA1;
                case PlusConditions.IA2:
                    return PLConditions.IA2;
                case PlusConditions.IA3:
                    return PLConditions.IA3;
                case PlusConditions.IA4:
                    return PLConditions.IA4;
                case PlusConditions.IA5:
                    return PLConditions.IA5;
                case PlusConditions.IA6:
                    return PLConditions.IA6;
                case PlusConditions.IA7:
                    return PLConditions.IA7;
                case PlusConditions.DE:
                    return PLConditions.DE;
                case PlusConditions.DE1:
                    return PLConditions.DE1;
                case PlusConditions.DE2:
                    return PLConditions.DE2;
                case PlusConditions.DE3:
                    return PLConditions.DE3;
                case PlusConditions.DE4:
                    return PLConditions.DE4;
                case PlusConditions.DE5:
                    return PLConditions.DE5;
                case PlusConditions.DE6:
                    return PLConditions.DE6;
                case PlusConditions.DE7:
                    return PLConditions.DE7;
                case PlusConditions.DS:
                    return PLConditions.DS;
                case PlusConditions.DS1:
                    return PLConditions.DS1;
                case PlusConditions.DS2:
                    return PLConditions.DS2;
                case PlusConditions.DS3:
                    return PLConditions.DS3;
                case PlusConditions.DS4:
                    return PLConditions.DS4;
                case PlusConditions.DS5:
                    return PLConditions.DS5;
                case PlusConditions.DS6:
                    return PLConditions.DS6;
                case PlusConditions.DS7:
                    return PLConditions.DS7;
                // Any value without a case ends here and throws, including an integer cast to the
                // enum or a member that has no case. A member added to both enums therefore needs
                // a case in this method and in ToPlusCondition.
                default:
                    throw new ArgumentOutOfRangeException(nameof(plusCondition), plusCondition, null);
            }
        }

        /// <summary>
        /// Inverse of ToCondition over the same list of members, so ToCondition(ToPlusCondition(c))
        /// returns c for each member listed here.
        /// </summary>
        public static PlusConditions ToPlusCondition(this PLConditions condition)
        {
            switch (condition)
            {
                case PLConditions.AA1:
                    return PlusConditions.AA1;
                case PLConditions.AA2:
                    return PlusConditions.AA2;
                case PLConditions.AA3:
                    return PlusConditions.AA3;
                case PLConditions.AA4:
                    return PlusConditions.AA4;
                case PLConditions.AA5:
                    return PlusConditions.AA5;
                case PLConditions.AA6:
                    return PlusConditions.AA6;
                case PLConditions.AA7:
                    return PlusConditions.AA7;
                case PLConditions.BA:
                    return PlusConditions.BA;
                case PLConditions.BA1:
                    return PlusConditions.BA1;
                case PLConditions.BA2:
                    return PlusConditions.BA2;
                case PLConditions.IA1:
                    return PlusConditions.IA1;
                case PLConditions.IA2:
                    return PlusConditions.IA2;
                case PLConditions.IA3:
                    return PlusConditions.IA3;
                case PLConditions.IA4:
                    return PlusConditions.IA4;
                case PLConditions.IA5:
                    return PlusConditions.IA5;
                case PLConditions.IA6:
                    return PlusConditions.IA6;
                case PLConditions.IA7:
                    return PlusConditions.IA7;
                case PLConditions.DE:
                    return PlusConditions.DE;
                case PLConditions.DE1:
                    return PlusConditions.DE1;
                case PLConditions.DE2:
                    return PlusConditions.DE2;
                case PLConditions.DE3:
                    return PlusConditions.DE3;
                case PLConditions.DE4:
                    return PlusConditions.DE4;
                case PLConditions.DE5:
                    return PlusConditions.DE5;
                case PLConditions.DE6:
                    return PlusConditions.DE6;
                case PLConditions.DE7:
                    return PlusConditions.DE7;
                case PLConditions.DS:
                    return PlusConditions.DS;
                case PLConditions.DS1:
                    return PlusConditions.DS1;
                case PLConditions.DS2:
                    return PlusConditions.DS2;
                case PLConditions.DS3:
                    return PlusConditions.DS3;
                case PLConditions.DS4:
                    return PlusConditions.DS4;
                case PLConditions.DS5:
                    return PlusConditions.DS5;
                case PLConditions.DS6:
                    return PlusConditions.DS6;
                case PLConditions.DS7:
                    return PlusConditions.DS7;
                // Throws for any PLInterface condition outside the listed members and puts the
                // rejected value in the exception. Callers that may pass conditions with no
                // MC7plus counterpart must check first or catch this.
                default:
                    throw new ArgumentOutOfRangeException(nameof(condition), condition, null);
            }
        }
    }
}
