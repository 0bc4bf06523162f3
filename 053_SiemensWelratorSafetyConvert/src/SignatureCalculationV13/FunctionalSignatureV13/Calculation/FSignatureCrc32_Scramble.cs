using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary> CRC32 implementation with end scrambling </summary>
    internal class FSignatureCrc32_Scramble : FSignatureCrc32
    {
        protected override void PerformEndAction()
        {
            // We create a crc of the current value value. This is equal to the behaviour of the sci method 'crc32_2' in file 'CRC32.SCI'
            var fSignatureValue = this.m_SignatureValue.GetValue().Scramble();

            if (fSignatureValue == 0)
            {
                // As in the base class, a zero result is replaced by 1.
                fSignatureValue = 1;
            }
            this.m_SignatureValue.SetValue(fSignatureValue);
        }
        /// <summary>
        /// Overridden so that copies keep the scrambling end action.
        /// </summary>
        public override IFSignatureCrc CreateNew()
        {
            return new FSignatureCrc32_Scramble();
        }
    }
}
