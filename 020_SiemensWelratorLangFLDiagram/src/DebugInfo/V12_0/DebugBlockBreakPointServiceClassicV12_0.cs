/*
 * Supplies the SAC-to-id mapping for the classic block kind. It finds the compile unit that holds
 * the SAC, asks that unit's breakpoint supplier for the unit id, and reports the unit's RefID as
 * netId.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
    internal class DebugBlockBreakPointServiceClassicV12_0 : DebugBlockBreakPointServiceBaseV12_0
    {
        public DebugBlockBreakPointServiceClassicV12_0(DebugBlockSupplierBaseV12_0 debugBlockSupplierBase)
            : base(debugBlockSupplierBase)
        {
        }

        /// <summary>
        /// A negative SAC, an unattached supplier or a missing block gives false with both ids at
        /// 0.
        /// </summary>
        public override bool GetIdFromSac(long sac, out int netId, out int uId)
        {
            netId = 0;
            uId = 0;
            if (sac < 0)
            {
                return false;
            }
            if (DebugBlockSupplierBase == null)
            {
                return false;
            }
            if (!DebugBlockSupplierBase.IsAttachedToCodeBlock)
            {
                return false;
            }
            if (CodeBlock == null)
            {
                return false;
            }
            // Unlike the next-breakpoint search, this does not move on to later units. A unit
            // without debug information, supplier or breakpoint service gives false.
            int compileUnitIndex = DebugBlockSupplierBase.GetCompileUnitIndex(sac);
            if (compileUnitIndex < 0 || compileUnitIndex >= ((IBlock)CodeBlock).CompileUnits.Count)
            {
                return false;
            }
            ICompileUnit compileUnit = ((IBlock)CodeBlock).CompileUnits[compileUnitIndex];
            if (compileUnit == null || compileUnit.DebugUnitInformation == null)
            {
                return false;
            }
            if (!(compileUnit.DebugUnitInformation.GetDebugUnitSupplier() is IServiceProvider serviceProvider))
            {
                return false;
            }
            if (!(serviceProvider.GetService(typeof(IDebugUnitBreakPointSupplier)) is IDebugUnitBreakPointSupplier debugUnitBreakPointSupplier))
            {
                return false;
            }
            // netId takes the unit's RefID even when the unit supplier finds no id, so only the
            // return value tells whether uId is valid.
            bool found = debugUnitBreakPointSupplier.GetIdFromSac(sac, out uId);
            netId = ((IBlock)CodeBlock).CompileUnits[compileUnitIndex].RefID;
            return found;
        }
    }
}
