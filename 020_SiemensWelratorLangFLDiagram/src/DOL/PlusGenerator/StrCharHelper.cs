/*
 * Emits a GET_CHAR_IN_STRING statement that reads one character of a string into a new temporary,
 * or returns the operand unchanged when it is not a string-character access. Both paths notify an
 * optional convertible operand through its AfterConvertCallback: with no-convert data on the
 * pass-through path, or with a pair converter, the source operand, the temporary and the new
 * statement when code is emitted. Frag, IdentInfo, Type and GetTemp are inherited from
 * CompilerHelper, which receives the constructor arguments.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Hierarchy;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.CommonServices.Diagnose;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Operand;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Fundamental;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.Storage;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Arithmetic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    internal class StrCharHelper : CompilerHelper
    {
        public StrCharHelper(IFLDPlusFragment  frag,
                    IIdentManager identManager,
                    TypeClass tempType)
            : base(frag, identManager, tempType)
        {
        }

        /// <summary>
        /// GET_CHAR_IN_STRING
        /// </summary>
        public IIdent GenerateGet(IFLDPartConnection con,
            IReference inOperandReference, bool bCond, out IPlusStatement  getSt, IConvertibleOperand inOperandValue)
        {
            // getSt stays null on the pass-through path, so callers must check it before using it.
            getSt = null;
            if (!IdentInfo.IsCharInString(inOperandReference.Operand))
            {
                // On the pass-through path the callback, if set, gets no-convert data naming the
                // original operand.
                if (inOperandValue != null)
                {
                    inOperandValue.AfterConvertCallback?.Invoke(Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface.ConvertCallbackData.ForNoConvert(inOperandReference.Operand, null));
                }

                // No temporary is allocated here and no statement is produced.
                return inOperandReference.Operand;
            }
            // Only the source may be replaced by its parent. The position below is still taken
            // from the original operand.
            var varToGetCharFrom = inOperandReference.Operand;
            if ((varToGetCharFrom is ISimaticStorage) && (varToGetCharFrom as ISimaticStorage).IsStringChar)
            {
                //变量是string[x]，获取var1的parent var1
                varToGetCharFrom = con.Net.Dependency.IdentFactoryExtensions.GetTempParentIdent(varToGetCharFrom as ISimaticStorage);
            }

            // The character index comes from the original storage, resolved within this network.
            var inOperandPos = PlusGenerator.GetStringCharPos(inOperandReference.Operand as ISimaticStorage, con.Net);
            // Example: with Type DInt, Types[1] becomes Int; with any other Type it becomes DInt.
            TypeClass posTypeClass = (Type == TypeClass.DInt) ? TypeClass.Int : TypeClass.DInt;
            var retVal = GetTemp();

            // Operands in order are the result temporary, the source string and the position. All
            // three references carry the input reference's UId.
            getSt = Frag.GeneratesWithType(
                                    Type,
                                    PlusOperator.GET_CHAR_IN_STRING, 
                                    con,
                                    retVal.ToReference(inOperandReference.UId),
                                    varToGetCharFrom.ToReference(inOperandReference.UId),
                                    inOperandPos.ToReference(inOperandReference.UId));
            // Slot types are overwritten after creation. Slot 1 gets posTypeClass and slot 2 gets
            // the position operand's own type class.
            getSt.Types[1] = posTypeClass;
            getSt.Types[2] = (inOperandPos as IOperand).Type.TypeClass;
            getSt.Eno = true;
            // The statement is emitted with ENO enabled and runs conditionally when bCond is true.
            getSt.Cond = bCond;


            if (inOperandValue != null)
            {
                // The operand is linked to the real statement before the callback fires, so the
                // callback sees it already bound to getSt.
                inOperandValue.LinkOperandToRealStatement(getSt.ToRealStatement());
                if (inOperandValue.AfterConvertCallback != null)
                {
                    // The pair converter uses Type as both its source and target type.
                    inOperandValue.AfterConvertCallback(Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface.ConvertCallbackData.ForConvert(
                                                 new Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters.SGetCharInStringPair(new Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency.ConvertiblePairDependency(IdentInfo, con.Net.Dependency.IdentFactoryExtensions), Type, Type),
                                                 inOperandReference.Operand,
                                                 retVal,
                                                 getSt));

                }
            }

            // Callers receive the temporary, which holds the extracted character, instead of the
            // original operand.
            return retVal;
        }
    }
}
