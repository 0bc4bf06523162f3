namespace Siemens.Welrator.Safety.Core.SignatureService.CrcSignature {
    /// <summary>
    /// Calculates the Crc for an F-dataBlock
    /// </summary>
    internal class FDataBlockCrcCalculator : CrcCalculatorBase {
        protected override void CalculateCrcSpecialParts() {
            // Unlike code blocks, data blocks hash only the code crc and the opti crc, in that
            // order.
            if(FBlock.HasBlockLoadableBinary) {
                // compute the crc for token in the special part section of the FDataBlock system-block.
                // The special parts are loadable binary
                this.CalculateCrcToken(this.GetValueInBigEndian(FBlock.LoadableBinary.FailsafeCodeCrc));
                this.CalculateCrcToken(this.GetValueInBigEndian(FBlock.LoadableBinary.FailsafeOptiCrc));
            }
        }
    }
}
