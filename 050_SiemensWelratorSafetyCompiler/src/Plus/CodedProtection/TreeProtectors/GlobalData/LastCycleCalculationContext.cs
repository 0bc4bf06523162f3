/*
 * A calculation context whose value is the negated PosDDg constant for the INT type class. The
 * constant is computed again on each access. It carries the debug text " - dDg" and passes the
 * direction and parent to the base context.
 */
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using TypeClass = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    class LastCycleCalculationContext : CalculationContext
    {
        private const string DebugNegDdg = " - dDg";
        /// <summary>
        /// For example, if PosDDg returned 5 for INT, this context's value would be -5.
        /// </summary>
        private static long NegDdgValue => -1 * ProtectionConstants.PosDDg((Lang.Types.DOLExternal.TypeSystem.TypeClass)TypeClass.INT);
        public LastCycleCalculationContext(ICalculationContext parent, GlobalContextDirectionType directionType) 
            : base(NegDdgValue, DebugNegDdg, directionType, parent)
        {
        }
    }
}
