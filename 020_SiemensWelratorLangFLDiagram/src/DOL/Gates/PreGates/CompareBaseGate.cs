/*
 * Maps comparison relations between the forms the code generator needs: a Condition can be
 * logically negated or have its operands swapped, a comparison gate type can be turned into a
 * Condition, and the four ordering plus operators can be swapped for their dynamic variants. A
 * fixed-set check on a TypeClass value decides whether a compare counts as calculable. All methods
 * are static and keep no state, and GetInverseRelation works only by delegating to GetRelation
 * with the flag flipped. Each relation mapping returns CC_null for any input its switch does not
 * cover, so a CC_null result marks an unsupported value.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates
{
    using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;

    static class CompareBaseGate
    {
        /// <summary>
        /// Flips bNegated before delegating, so passing false yields the complement (CC_LT gives
        /// CC_GE) and passing true returns the input relation unchanged.
        /// </summary>
        public static Siemens.Welrator.PlcLanguages.PLInterface.Condition GetInverseRelation(Siemens.Welrator.PlcLanguages.PLInterface.Condition inRelation, bool bNegated)
        {
            return GetRelation(inRelation, !bNegated);
        }

        /// <summary>
        /// Negation here is the logical complement, not an operand swap: each relation maps to the
        /// one that holds exactly when it fails, so CC_GT negated is CC_LE, not CC_LT.
        /// </summary>
        public static Siemens.Welrator.PlcLanguages.PLInterface.Condition GetRelation(Siemens.Welrator.PlcLanguages.PLInterface.Condition inRelation, bool bNegated)
        {
            // CC_null stays as the result for any value outside the six relations, including
            // CC_null itself.
            Siemens.Welrator.PlcLanguages.PLInterface.Condition localRelation = Siemens.Welrator.PlcLanguages.PLInterface.Condition.CC_null;

            switch (inRelation)
            {
                case PLInterface.Condition.CC_LT:
                    localRelation = bNegated ? PLInterface.Condition.CC_GE : PLInterface.Condition.CC_LT;
                    break;
                case PLInterface.Condition.CC_GT:
                    localRelation = bNegated ? PLInterface.Condition.CC_LE : PLInterface.Condition.CC_GT;
                    break;
                case PLInterface.Condition.CC_EQ:
                    localRelation = bNegated ? PLInterface.Condition.CC_NE : PLInterface.Condition.CC_EQ;
                    break;
                case PLInterface.Condition.CC_LE:
                    localRelation = bNegated ? PLInterface.Condition.CC_GT : PLInterface.Condition.CC_LE;
                    break;
                case PLInterface.Condition.CC_GE:
                    localRelation = bNegated ? PLInterface.Condition.CC_LT : PLInterface.Condition.CC_GE;
                    break;
                case PLInterface.Condition.CC_NE:
                    localRelation = bNegated ? PLInterface.Condition.CC_EQ : PLInterface.Condition.CC_NE;
                    break;
            }

            return localRelation;
        }

        /// <summary>
        /// With bNegated set, the input comes back unchanged; without it, LT and GT swap and LE and
        /// GE swap, while EQ and NE stay.
        /// </summary>
        public static Siemens.Welrator.PlcLanguages.PLInterface.Condition GetOppositeRelation(Siemens.Welrator.PlcLanguages.PLInterface.Condition inRelation, bool bNegated)
        {
            // Starting at CC_null means values other than the six relations come back as CC_null
            // rather than unchanged, even when bNegated is set.
            Siemens.Welrator.PlcLanguages.PLInterface.Condition localRelation = Siemens.Welrator.PlcLanguages.PLInterface.Condition.CC_null;

            switch (inRelation)
            {
                case PLInterface.Condition.CC_LT:
                    localRelation = bNegated ? PLInterface.Condition.CC_LT : PLInterface.Condition.CC_GT;
                    break;
                case PLInterface.Condition.CC_GT:
                    localRelation = bNegated ? PLInterface.Condition.CC_GT : PLInterface.Condition.CC_LT;
                    break;
                // Equality and inequality do not depend on operand order, so these two cases
                // ignore bNegated.
                case PLInterface.Condition.CC_EQ:
                    localRelation = PLInterface.Condition.CC_EQ;
                    break;
                case PLInterface.Condition.CC_LE:
                    localRelation = bNegated ? PLInterface.Condition.CC_LE : PLInterface.Condition.CC_GE;
                    break;
                case PLInterface.Condition.CC_GE:
                    localRelation = bNegated ? PLInterface.Condition.CC_GE : PLInterface.Condition.CC_LE;
                    break;
                case PLInterface.Condition.CC_NE:
                    localRelation = PLInterface.Condition.CC_NE;
                    break;
            }

            return localRelation;
        }

        /// <summary>
        /// Applies the same complement mapping as the Condition overload, keyed by gate type; for
        /// example a Ge gate with bNegated true yields CC_LT, and any gate type that is not one of
        /// the six comparisons yields CC_null.
        /// </summary>
        public static Siemens.Welrator.PlcLanguages.PLInterface.Condition GetRelation(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal type, bool bNegated)
        {
            Siemens.Welrator.PlcLanguages.PLInterface.Condition localRelation = Siemens.Welrator.PlcLanguages.PLInterface.Condition.CC_null;

            switch (type)
            {
                case GateTypeInternal.Ge:
                    localRelation = bNegated ? PLInterface.Condition.CC_LT : PLInterface.Condition.CC_GE;
                    break;
                case GateTypeInternal.Gt:
                    localRelation = bNegated ? PLInterface.Condition.CC_LE : PLInterface.Condition.CC_GT;
                    break;
                case GateTypeInternal.Eq:
                    localRelation = bNegated ? PLInterface.Condition.CC_NE : PLInterface.Condition.CC_EQ;
                    break;
                case GateTypeInternal.Le:
                    localRelation = bNegated ? PLInterface.Condition.CC_GT : PLInterface.Condition.CC_LE;
                    break;
                case GateTypeInternal.Lt:
                    localRelation = bNegated ? PLInterface.Condition.CC_GE : PLInterface.Condition.CC_LT;
                    break;
                case GateTypeInternal.Ne:
                    localRelation = bNegated ? PLInterface.Condition.CC_EQ : PLInterface.Condition.CC_NE;
                    break;
            }

            return localRelation;
        }

        /// <summary>
        /// Only the four ordering operators have a dynamic counterpart here; every other operator,
        /// including equality ones, falls to the default and is returned as is.
        /// </summary>
        public static PlusOperator GetDynamicPlusOperator(PlusOperator op)
        {
            switch (op)
            {
                case PlusOperator.CF_Ge: return PlusOperator.CF_DYN_Ge;
                case PlusOperator.CF_Gt: return PlusOperator.CF_DYN_Gt;
                case PlusOperator.CF_Le: return PlusOperator.CF_DYN_Le;
                case PlusOperator.CF_Lt: return PlusOperator.CF_DYN_Lt;

                default: return op;
            }
        }

        public static bool CanCalulateCompare(TypeClass compareType)
        {
            bool bCanCalculate = false;
            // Switches on the underlying integer of the TypeClass, so the result depends on the
            // enum's numeric values, not its names: it is true only for 2 through 9, 48 through
            // 55, 61 and 64, and false for every other value.
            switch ((int)compareType)
            {
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 48:
                case 49:
                case 50:
                case 51:
                case 52:
                case 53:
                case 54:
                case 55:
                case 61:
                case 64:
                    bCanCalculate = true;
                    break;
            }
            return bCanCalculate;
        }
    }
}
