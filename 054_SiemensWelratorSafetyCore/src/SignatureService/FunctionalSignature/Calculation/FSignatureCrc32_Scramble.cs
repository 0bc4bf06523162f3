using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// The class is used to calculate the function signature.
    /// </summary>
    internal class FSignatureCrc32_Scramble : FSignatureCrc32
    {
        public FSignatureCrc32_Scramble(bool createContentVisualization = false)
            : base(createContentVisualization)
        {
        }

        /// <summary>
        ///  Calculates the end value, that must be the same as 'CalcFuncSigCRC_NextValue'.
        /// </summary>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage("Design", "VSTHRD200:Ggf. Async-Anhang an Methodennamen anhängen", Justification = "Will never used as async.")]
        public override void PerformEndAction(bool enableZeroValues = false)
        {
            // Unlike the base version, EndValue is not XORed in here.
            var value = m_SignatureValue.Value.Scramble();
            if (!enableZeroValues && value == 0)
            {
                value = 1;
            }
            m_SignatureValue.Value = value;

            if (m_CreateContentVisualization)
            {
                m_ContentVisualization.Value.Add("[SCR]");
            }
        }

        public override IFSignatureCrc CreateNew()
        {
            return new FSignatureCrc32_Scramble(m_CreateContentVisualization);
        }
    }
}
