/*
 * Describes an operand that may go through a type conversion. It gives debug operands for the
 * source, the destination and the RLO after the conversion, plus two hooks of the same
 * AfterConvertCallback type, a plain one and an explicit one. FinalizeConvert and
 * FinalizeConvertAndAttachRlo are two alternative completing calls. LinkOperandToRealStatement
 * ties the operand to an IRealStatement.
 */
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.ConnectionValue;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeProviders;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.OperandValue;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.SpecialValue;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.BinaryValue.AssignValue;
using Siemens.Welrator.Lang.Types.DOLExternal.StorageTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal interface IConvertibleOperand
    {
        IDebugOperand SrcOperand { get; }
        IDebugOperand DestOperand { get; }
        IDebugOperand RloAfterConvert { get; }

        AfterConvertCallback AfterConvertCallback { get; }
        AfterConvertCallback ExplicitAfterConvertCallback { get; }

        void FinalizeConvert();
        void FinalizeConvertAndAttachRlo();
        void LinkOperandToRealStatement(IRealStatement realStatement);
    }
}
