using System.Collections.Generic;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary> 
    /// class to convert idents (constants, vars, regs) to compiler idents (native, indirect nativ, inferface access, virtual)
    /// </summary>
    internal class IdentTransformer
    {
        /// <summary>
        /// Adds compiler idents for all constants, variable, react registers in the plusstatement 
        /// variable references to the var are allready set
        /// </summary>
        /// <param name="oldPlusStatements"></param>
        internal void AddCompileIdents(IList<IBaseStatement> oldPlusStatements)
        {
            // loop through statement lists
            for (int j = 0; j < oldPlusStatements.Count; j++)
            {
                // Statements are changed in place; only the CompilerIdent of each reference is
                // set.
                IBaseStatement oldStmnt = oldPlusStatements[j];

                if (oldStmnt.Operands != null)
                {
                    // loop through statement -> expand pragma entries
                    for (int i = 0; i < oldStmnt.Operands.Length; i++)
                    {

                        // the pragma enalble/disable stmnt may contain empty references!!
                        IReference pp = oldStmnt.Operands[i];
                        if (pp != null) {
                            IConstant cEntry = pp.Operand as IConstant;
                            // Trap and DB constants and unsupported types keep no compiler ident;
                            // only the types listed by IsSupportedType are turned into constants,
                            // stored as a 64-bit value.
                            if ((cEntry != null) &&
                                (cEntry.Scope != OperandScope.Trap) &&
                                (cEntry.Scope != OperandScope.DB) &&
                                (CompilerInitInfo.IsSupportedType(cEntry.ConstantValue.DataType)))
                            //Operand falls out if the const should be initialized with an unsupported type e.g. string
                            {
                                var cIdent = CompilerIdentFactory.CreateConstant(
                                    cEntry.ConstantValue.DataType,
                                    cEntry.ConstantValue.LIntVal,
                                    cEntry.RefId);
                                oldStmnt.Operands[i].CompilerIdent = cIdent;
                            }

                            // special variables
                            IVirtualResource iV = pp.Operand as IVirtualResource;
                            // Only virtual-scope resources at a supported constant location get a
                            // virtual ident, keyed by the reference UId rather than the operand
                            // RefId.
                            if ((iV != null) &&
                                (iV.Scope == OperandScope.Virtual) &&
                                CompilerVirtualResource.IsSupportedLocation(iV.Location))
                            {
                                var iv = CompilerIdentFactory.CreateVirtualResource(
                                    (iV as IOperand).Type,
                                    pp.UId,
                                    iV.Number);

                                oldStmnt.Operands[i].CompilerIdent = iv;
                            }

                            // in-outs
                            IInterfaceAccess iIf = pp.Operand as IInterfaceAccess;
                            // Interface accesses always get an ident; they start with a relative
                            // offset of 0.
                            if (iIf != null)
                            {
                                var ina = CompilerIdentFactory.CreateInterfaceAccess(
                                    (iIf as IOperand).Type,
                                    iIf.Section,
                                    iIf.AccessedArea,
                                    iIf.AbsOffset,
                                    iIf.RefId,
                                    iIf.IsByteBool);

                                oldStmnt.Operands[i].CompilerIdent = ina;
                            }
                        };
                    }
                }
            }
        }
    }
}
