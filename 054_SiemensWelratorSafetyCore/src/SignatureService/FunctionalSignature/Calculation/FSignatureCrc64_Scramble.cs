/*
 * Variant of the 64-bit CRC that keeps all of the base input handling and replaces only the
 * finishing step and the copy step; the base CalcFuncSigCRC_End calls this PerformEndAction, then
 * attaches the visualization and closes the CRC.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <inheritdoc cref="IFSignatureCrc"/>
    internal class FSignatureCrc64_Scramble : FSignatureCrc64
    {
        public FSignatureCrc64_Scramble(bool createContentVisualization = false)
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
            m_SignatureValue.Value = 0;

            if (m_CreateContentVisualization)
            {
                // The "[SCR]" marker takes the place of the base "[ROR]" entry in the
                // visualization list.
                m_ContentVisualization.Value.Add("[SCR]");
            }
        }

        /// <summary>
        /// Returns this subclass with the same visualization flag, so copies keep this finishing
        /// step.
        /// </summary>
        public override IFSignatureCrc CreateNew()
        {
            return new FSignatureCrc64_Scramble(m_CreateContentVisualization);
        }
    }
}
