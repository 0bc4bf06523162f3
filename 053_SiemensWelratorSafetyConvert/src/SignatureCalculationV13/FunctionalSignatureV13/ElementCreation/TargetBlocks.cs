using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Mapping of Signature elem to targetblock in interface
    /// For some eles no mapping is needed, it's always the cover block
    /// </summary>
    [UsedImplicitly]
    public enum TargetBlocks
    {
        /// <summary>
        /// Default target; per the summary, elements with no explicit mapping land here.
        /// </summary>
        Cover,
        CoverSH,
        FOB
    }
}
