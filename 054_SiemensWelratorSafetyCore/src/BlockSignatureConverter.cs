using Siemens.Welrator.Safety.Interface.TypeConverter;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Provides methods to convert block signatures in its displayable representation.
    /// </summary>
    public class BlockSignatureConverter : SignatureConverter
    {
        /// <summary>
        /// Converts a signature value into its displayable representation.
        /// </summary>
        /// <param name="value">Signature value that should be converted.</param>
        /// <returns>Displayable signature of the supplied signature value.</returns>
        public string ConvertSignature(uint value)
        {
            // Uppercase hex padded to at least four digits: 0xAB becomes "0x00AB". Longer values
            // are not cut, so 0x12345 becomes "0x12345".
            return string.Format("0x{0:X04}", value);
        }
    }
}
