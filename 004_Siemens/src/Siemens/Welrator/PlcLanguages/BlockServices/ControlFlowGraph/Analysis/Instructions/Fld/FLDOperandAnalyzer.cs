/*
 * Derives which registers an operand identifier uses and defines: use comes from the range of a
 * simple access, def from the data block reference of a global access.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld
{
    internal class FLDOperandAnalyzer : IFLDOperandAnalyzer
    {
        public Mc7RegisterSet GetRegUse(IIdent operand)
        {
            Mc7RegisterSet use = Mc7RegisterSet.Empty;

            // Operands that are not simple accesses give Empty, as do ranges other than DB and DI;
            // a DB range gives DB and a DI range gives DI.
            ISimpleAccess simpleAccess = operand as ISimpleAccess;
            if (simpleAccess != null)
            {
                switch (simpleAccess.Range)
                {
                    case OperandRange.DB:
                        use |= Mc7RegisterSet.DB;
                        break;
                    case OperandRange.DI:
                        use |= Mc7RegisterSet.DI;
                        break;
                }
            }
            return use;
        }

        public Mc7RegisterSet GetRegDef(IIdent operand)
        {
            Mc7RegisterSet def = Mc7RegisterSet.Empty;

            IGlobalAccess identGlobalAccess = operand as IGlobalAccess;
            // A DBRefID of 0 counts as no reference, so the result stays Empty.
            if (identGlobalAccess != null && identGlobalAccess.DBRefID != 0)
            {
                def |= Mc7RegisterSet.DB;
            }
            return def;
        }
    }
}
