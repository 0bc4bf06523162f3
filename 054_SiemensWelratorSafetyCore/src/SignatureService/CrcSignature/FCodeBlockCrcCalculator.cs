namespace Siemens.Welrator.Safety.Core.SignatureService.CrcSignature {
    using System.Linq;

    /// <summary>
    /// Calculates the Crc for an F-code block.
    /// </summary>
    internal class FCodeBlockCrcCalculator : CrcCalculatorBase {
        protected override void CalculateCrcSpecialParts() {
            // A block without a loadable binary adds nothing here, and its crc then covers only
            // the flag, the id and the name.
            if(FBlock.HasBlockLoadableBinary) {
                // compute the crc for token in the special part section of the FCodeBlock system-block.
                // The special parts are loadable binary and value for the closed long constants.
                this.CalculateCrcToken(this.GetValueInBigEndian(FBlock.LoadableBinary.FailsafeCodeCrc));
                // The long constants go in as raw bytes, and their length adds to the buffer
                // length.
                this.CalculateCrcToken(FBlock.LoadableBinary.Longconstants.ToArray());

                // The closed long constants crc is added only when such constants exist, so this
                // token is optional.
                if(FBlock.LoadableBinary.HasClosedLongConstants) {
                    this.CalculateCrcToken(this.GetValueInBigEndian(FBlock.LoadableBinary.FailsafeClosedLongConstantsCrc));
                }

                this.CalculateCrcToken(this.GetValueInBigEndian(FBlock.LoadableBinary.FailsafeOptiCrc));
            }
        }
    }
}
