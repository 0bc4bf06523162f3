/*
 * Emits the code for a two-operand calculation node into a fragment. Generate checks its
 * arguments, runs the base step, and then, when implicit conversion is enabled, converts each
 * operand to the operand type. Conversions are tracked per wire for input-node operands, and each
 * conversion statement is emitted before the operation. It then generates the typed operation,
 * frees the helper's natives and links conversion debug records to the resulting real statement.
 * Last, it may hand the last operand's native slot back for reuse.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.UnitCompiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes;

internal class BinaryOpNode : OpNode
{
    public BinaryOpNode(CalcOps op, CalcCompiler calcCompiler)
        : base(op, calcCompiler)
    {
    }

    public override IPlusStatement Generate(IFLDPlusFragment frag, IFLDPartConnection con, ICalcCompilerDebugInfo debugInfo)
    {
        if (frag == null)
        {
            throw new ArgumentNullException("frag");
        }

        if (con == null)
        {
            throw new ArgumentNullException("con");
        }

        base.Generate(frag, con, debugInfo);
        IIdent first = First.Output;
        IIdent last = Last.Output;
        IImplicitConvertHelper helper = con.GetNewImplicitConvertHelper(frag, OperandType);
        IConvertibleOperand convertibleOperandFirstInput = null;
        IConvertibleOperand convertibleOperandLastInput = null;
        if (FLDUnitCompilerImplHelper.ImplicitConvertEnabled)
        {
            // Only an operand that is an InputNode has its own incoming connection. Otherwise the
            // node's connection is used as the context for converting and reporting errors.
            IFLDPartConnection cFirst = First is InputNode inputNodeFirst ? inputNodeFirst.InConnection : null;
            AfterConvertCallback callbackFirst = cFirst != null ? debugInfo.GetConvertCallback(cFirst.Wire.UId) : null;
            // first is replaced by the converted identifier. A null result means no conversion
            // statement was produced.
            IPlusStatement plusFirst = helper.ConvertIfNeeded(cFirst ?? con, first, BlockLogicError.DifferentOperandTypes, out first, true, callbackFirst, true);
            if (cFirst != null)
            {
                convertibleOperandFirstInput = debugInfo.GetConvertibleOperand(cFirst.Wire.UId);
                debugInfo.FinalizeConvertAndAttachRlo(cFirst.Wire.UId);
            }

            if (plusFirst != null)
            {
                PostGen(plusFirst, con, frag);
            }

            // The last operand's auto-convert flag is true only when the first operand produced no
            // conversion statement.
            var autoConvertSecond = plusFirst == null;
            IFLDPartConnection cLast = Last is InputNode inputNodeLast ? inputNodeLast.InConnection : null;
            callbackFirst = cLast != null ? debugInfo.GetConvertCallback(cLast.Wire.UId) : null;
            var plusLast = helper.ConvertIfNeeded(cLast ?? con, last, BlockLogicError.DifferentOperandTypesForResult, out last, autoConvertSecond, callbackFirst, true);
            // Debug conversion data is fetched before it is finalized, so it can still be linked
            // to the operation statement further down.
            if (cLast != null)
            {
                convertibleOperandLastInput = debugInfo.GetConvertibleOperand(cLast.Wire.UId);
                debugInfo.FinalizeConvertAndAttachRlo(cLast.Wire.UId);
            }

            if (plusLast != null)
            {
                PostGen(plusLast, con, frag);
            }
        }
        PlusOperator op = Operator();
        IPlusStatement gfw = frag.GeneratesWithType(OType(con), op, con, Output.ToReference(con.GetLanguageElementId()), first.ToReference(GetLanguageElemenIdFromFirstNodeOrPart(con.Part)), last.ToReference(GetLanguageElemenIdFromLastNodeOrPart(con.Part)));
        // Natives used by the conversion statements are released only after the operation that
        // reads them has been generated.
        helper.FreeUsedNatives();
        con.Part.GateFacade.ConvertOperandTypes(gfw);
        IRealStatement debugOperation = gfw.ToRealStatement();
        // These stay null when implicit conversion is off or the operand is not an input node, so
        // nothing is linked.
        convertibleOperandFirstInput?.LinkOperandToRealStatement(debugOperation);
        convertibleOperandLastInput?.LinkOperandToRealStatement(debugOperation);

        var r0 = ResultNode.Info();
        string.Concat(Info(), string.Format(" BinaryOpNode frag.GeneratesWithType( {0},{1}, {2}) ", r0, First.Info(), Last.Info()));
        PostGen(gfw, con, frag);
        // The slot is reused only if last was not converted (it still equals Last.Output) and is
        // not this node's own output, so the result storage stays held.
        if (last is INativeIdent && last != Output && last == Last.Output)
        {
            CalcCompiler.ReuseStorageSlot(last);
        }

        return gfw;
    }

    private int GetLanguageElemenIdFromFirstNodeOrPart(IFLDPart part)
    {
        return GetLanguageElemenIdFromNodeOrPart(First as InputNode, part);
    }

    private int GetLanguageElemenIdFromLastNodeOrPart(IFLDPart part)
    {
        return GetLanguageElemenIdFromNodeOrPart(Last as InputNode, part);
    }

    /// <summary>
    /// For an InputNode, the id is the UId of its wire's reference. For any other node, it is the
    /// part's UId.
    /// </summary>
    private static int GetLanguageElemenIdFromNodeOrPart(InputNode node, IFLDPart part)
    {
        if (node != null)
        {
            return node.InConnection.Wire.GetReference().UId;
        }

        return part.UId;
    }
}
