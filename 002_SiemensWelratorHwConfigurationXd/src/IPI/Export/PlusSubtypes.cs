/*
 * Subtype strings for three CPU families, each following the family.CPU.CpuCommon pattern.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    internal static class PlusSubtypes
    {
        internal const string c_S71500CpuCommon = "S71500.CPU.CpuCommon";

        internal const string c_S71200CpuCommon = "S71200.CPU.CpuCommon";

        internal const string c_S71200G2CpuCommon = "S71200G2.CPU.CpuCommon";
    }
}
