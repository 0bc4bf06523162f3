/*
 * Wraps an IDebugValue and links it to an IRealStatement as an input or an output, each link
 * reporting success as a bool. Every Attach overload returns an IDebugOperand, so calls can be
 * chained. They bind the operand to a wire, optionally with a monitoring type or UIdMeaning key,
 * to a part, or to compile-unit and language-element ids.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using IDebugValue = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal interface IDebugOperand
    {
        IDebugValue DebugValue { get; }

        bool LinkInputOperandToRealStatement(IRealStatement realStatement);
        bool LinkOutputOperandToRealStatement(IRealStatement realStatement);

        IDebugOperand Attach(IFLDWire wire, UIdMeaning? key = null);
        /// <summary>
        /// Unlike the Attach wire overloads, this key has no default, so every caller passes one,
        /// even if it is null.
        /// </summary>
        IDebugOperand AttachWireOnly(IFLDWire wire, UIdMeaning? key);
        IDebugOperand Attach(IFLDWire wire, TypeClass monitoringType, UIdMeaning? key = null);
        IDebugOperand Attach(IFLDPart part);
        IDebugOperand Attach(int compileUnitRefId, int languageElementId, TypeClass monitoringType, UIdMeaning? key = null);
    }
}
