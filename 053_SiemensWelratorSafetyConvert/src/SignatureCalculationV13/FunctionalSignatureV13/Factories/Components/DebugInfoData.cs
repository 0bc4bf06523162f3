/*
 * Holds a debug text that is set once at construction; the operand and operator description data
 * derive from it to carry that text.
 */
using IDebugInfoData = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components.IDebugInfoData;
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.Components
{
    internal class DebugInfoData : IDebugInfoData
    {
        public DebugInfoData(string debugInfo)
        {
            DebugInfo = debugInfo;
        }

        public string DebugInfo { get; }
    }
}
