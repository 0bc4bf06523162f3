/*
 * Extends a debug value with its operand width, a replaceable data address, disposal and a Reset
 * operation.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal interface IDebugValueForSTL : IDebugValue, IDisposable
    {
        OperandWidth OperandWidth { get; }

        IDebugDataAddress DataAddress { get; set; }

        void Reset();
    }
}
