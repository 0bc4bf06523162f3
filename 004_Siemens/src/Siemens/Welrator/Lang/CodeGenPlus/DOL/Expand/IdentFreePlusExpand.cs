/*
 * Rewrites a plus statement into a new statement whose operands carry replacement compiler idents.
 * A helper turns each interface access into a native indirect ident addressed by its combined byte
 * offset, but only for move operations. Every other operand keeps its original ident. The new
 * statement receives the original's types, flags, condition and UId, and it is appended to the
 * expanded list before its operands are filled in.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public static class IdentFreePlusExpand
    {
        internal static IPlusStatement 
            ExpandLocalGlobalAccess_IdentFree(
                IList<IBaseStatement> plusStatements, 
                int stmtIndex, 
                IPlusStatement plusStatement, 
                IPlusStatement realStatement, 
                IExpandedPlusStatementList ExpandedLinkList,
                IPlusStatement newStatement)
        {
            // These two arrays are indexed like the operands and hold the original idents and
            // their replacements.
            var replacedCompilerIdents = new ICompilerIdent[plusStatement.Operands.Length];

            var originalCompilerOperands = new ICompilerOperand[plusStatement.Operands.Length];

            newStatement.Types = plusStatement.Types;

            PlusExpandUtilities.CopyFlagsAndCondition(newStatement, plusStatement);

            newStatement.UId = plusStatement.UId;            

            for (int i = 0; i < plusStatement.Operands.Length; i++)
            {
                var reference = plusStatement.Operands[i];
                var compilerIdent = reference.CompilerIdent;

                // An ident that is not an ICompilerOperand becomes null here, and the helper then
                // throws.
                originalCompilerOperands[i] = compilerIdent as ICompilerOperand;

                replacedCompilerIdents[i] = ExpandCompilerParameter(
                    originalCompilerOperands[i],
                    realStatement.Operation == PlusOperator.MOVE);

                // A null result means no replacement, so the original ident is kept. After this
                // loop no slot is null.
                if (replacedCompilerIdents[i] == null)
                {
                    replacedCompilerIdents[i] = originalCompilerOperands[i];
                }
            }

            //Must add before adding references to operands, else we have duplicates in the debug info
            ExpandedLinkList.AddPStmntEnd(newStatement);

            {
                var i = 0;

                int j = 0;
                foreach (var reference in plusStatement.Operands)
                {
                    ICompilerIdent compilerIdent = null;

                    compilerIdent = replacedCompilerIdents[i];
                    if (compilerIdent != null)
                    {
                        // Each operand is a fresh reference created on the new statement, copying
                        // UId and operand from the same original position.
                        var operand = newStatement.CreateReference(reference.UId, reference.Operand);
                        newStatement.Operands[j] = operand;

                        operand.CompilerIdent = compilerIdent;
                        operand.Operand = reference.Operand;
                        operand.UId = reference.UId;
                    }
                    else
                    {
                        var operand = newStatement.CreateReference(reference.UId, reference.Operand);
                        newStatement.Operands[j] = operand;

                        operand.CompilerIdent = reference.CompilerIdent;
                        operand.Operand = reference.Operand;
                        operand.UId = reference.UId;
                    }

                    // i and j advance together, so operand positions match the original one to
                    // one.
                    newStatement.Operands[j].UId = reference.UId;
                    i++;
                    j++;
                }
            }

            return newStatement;
        }

        private static ICompilerIdent ExpandCompilerParameter(ICompilerOperand originalCompilerOperand, bool isMoveStatement)
        {
            ICompilerOperand returnValue = null;

            if (originalCompilerOperand == null)
            {
                // A null operand aborts the whole expansion with PlusExpandException.
                throw new PlusExpandException("originalCompilerOperand was null for:" + originalCompilerOperand);
            }

            if (originalCompilerOperand is ICompilerInterfaceAccess)
            {
                // Interface accesses outside move statements, and every other ident kind, fall
                // through and return null.
                if (isMoveStatement)
                {
                    var interfaceAccess = originalCompilerOperand as ICompilerInterfaceAccess;
                    // For one built by CompilerInterfaceAccess, RelOffset is always 0, so for
                    // example AbsOffset 20 yields byte offset 20.
                    uint byteOffset = interfaceAccess.AbsOffset + interfaceAccess.RelOffset;

                    var replacementOperand = CompilerIdentFactory.CreateNativeIndirect(
                        interfaceAccess.Type,
                        interfaceAccess.RefId,
                        true,
                        PlusExpandUtilities.IsTypeSafe(interfaceAccess.AccessedArea),
                        byteOffset);

                    // IsByteBool is not a constructor argument, so it is copied separately after
                    // creation.
                    replacementOperand.IsByteBool = interfaceAccess.IsByteBool;

                    returnValue = replacementOperand;
                }
            }
            return returnValue;
        }
    }
}
