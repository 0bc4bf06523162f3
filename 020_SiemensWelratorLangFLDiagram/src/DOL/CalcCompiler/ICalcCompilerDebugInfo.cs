/*
 * Declares per-wire lookups keyed by wire UId: an operand is stored for a wire and later read back
 * together with its after-convert callback, and FinalizeConvertAndAttachRlo completes that wire's
 * conversion.
 */
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler
{
  internal interface ICalcCompilerDebugInfo
  {
    AfterConvertCallback GetConvertCallback(int wireUid);
    IConvertibleOperand GetConvertibleOperand(int wireUid);
    void FinalizeConvertAndAttachRlo(int wireUid);
    void StoreConvertibleOperand(int wireUid, IConvertibleOperand operand);
  }
}
