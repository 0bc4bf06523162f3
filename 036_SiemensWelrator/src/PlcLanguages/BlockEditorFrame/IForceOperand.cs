/*
 * Forces operands for debugging. CanForce reports which DebugModifyType an operand allows, and
 * CanRemoveForce reports whether a force can be lifted. The four force actions each take a handler
 * for ModifyDebugValueArgs and return a bool.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Provides operations to force operands
    /// </summary>
    public interface IForceOperand
    {
        DebugModifyType CanForce(IOperand operand);
        bool CanRemoveForce(IOperand operand);

        bool ForceToOne(IOperand operand, EventHandler<ModifyDebugValueArgs> handler);
        bool ForceToZero(IOperand operand, EventHandler<ModifyDebugValueArgs> handler);
        bool ForceToValue(IOperand operand, EventHandler<ModifyDebugValueArgs> handler);
        bool RemoveForce(IOperand operand, EventHandler<ModifyDebugValueArgs> handler);
    }
}
