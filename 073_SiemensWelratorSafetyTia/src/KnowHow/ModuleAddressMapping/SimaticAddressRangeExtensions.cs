using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
    /// <summary>
    /// The address range of a tag's address descriptor (and of a module's tag search) as the operand range the
    /// module address logic compares F-addresses by: inputs and outputs (also as periphery), bit memory, timers and
    /// counters; any other area is no operand range of a module.
    /// </summary>
    internal static class SimaticAddressRangeExtensions
    {
        public static OperandRange Convert(this SimaticAddressRange range)
        {
            switch (range)
            {
                case SimaticAddressRange.IAddressRange:
                case SimaticAddressRange.Input:
                case SimaticAddressRange.I:
                case SimaticAddressRange.IArea:
                case SimaticAddressRange.PE:
                case SimaticAddressRange.PPI:
                    return OperandRange.Inputs;
                case SimaticAddressRange.QAddressRange:
                case SimaticAddressRange.Output:
                case SimaticAddressRange.Q:
                case SimaticAddressRange.QArea:
                case SimaticAddressRange.PA:
                case SimaticAddressRange.PPO:
                    return OperandRange.Outputs;
                case SimaticAddressRange.AMAddressRange:
                case SimaticAddressRange.Memory:
                case SimaticAddressRange.M:
                case SimaticAddressRange.MArea:
                case SimaticAddressRange.Marker:
                    return OperandRange.Memory;
                case SimaticAddressRange.TAddressRange:
                case SimaticAddressRange.Timer:
                case SimaticAddressRange.TArea:
                    return OperandRange.Timer;
                case SimaticAddressRange.CAddressRange:
                case SimaticAddressRange.Counter:
                case SimaticAddressRange.CArea:
                    return OperandRange.Counter;
                default:
                    return OperandRange.Nothing;
            }
        }
    }
}
