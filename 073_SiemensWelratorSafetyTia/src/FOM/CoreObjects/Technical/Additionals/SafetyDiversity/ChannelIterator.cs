namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity
{
    /// <summary>
    /// Class to iterate from channel to channel
    /// </summary>
    internal class ChannelIterator
    {
        /// <summary>
        /// Starttime of the current qualifier in bits
        /// </summary>
        internal uint CurrQualifierBitAdress { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelIterator"/> class.
        /// </summary>
        internal ChannelIterator(uint qualifierArrayBitStartIndex, uint inputBitStartAdress, uint outputBitStartAdress)
        {
            // The qualifier cursor starts at the qualifier array start, so QualifierByteLength is
            // zero until qualifier bits are added.
            QualifierArrayBitStartIndex = qualifierArrayBitStartIndex;
            CurrQualifierBitAdress = QualifierArrayBitStartIndex;
            InputBitStartAdress = inputBitStartAdress;
            OutputBitStartAdress = outputBitStartAdress;
            ChannelNumber = 0;
            // Value byte indices are counted separately for inputs and outputs and are relative to
            // their own start bit addresses.
            CurrentInputArrayByteIndex = 0;
            CurrentOutputArrayByteIndex = 0;
        }

        /// <summary>
        /// Gets the byte length of the last qualifier
        /// </summary>
        internal uint QualifierByteLength 
        {
            // The length counts only the qualifier bits consumed since the start, rounded up to
            // whole bytes; a cursor below the start would wrap the unsigned subtraction.
            get { return GetByteLengthWithPaddingBitsFor(CurrQualifierBitAdress - QualifierArrayBitStartIndex); }
        }

        /// <summary>
        /// Input channels starttime element
        /// </summary>
        private uint InputBitStartAdress { get; }

        /// <summary>
        /// Output channels starttime element
        /// </summary>
        private uint OutputBitStartAdress { get; }

        /// <summary>
        /// Channelnumber in datastructure
        /// </summary>
        internal uint ChannelNumber { get; set; }

        /// <summary>
        /// Current index of input process value
        /// </summary>
        private uint CurrentInputArrayByteIndex { get; set; }

        /// <summary>
        /// Current index of output process value
        /// </summary>
        private uint CurrentOutputArrayByteIndex { get; set; }

        /// <summary>
        /// Index of qualifier at start
        /// </summary>
        private uint QualifierArrayBitStartIndex { get; }

        /// <summary>
        /// Extention method for calculating the byteLength with byte Padding bits added
        /// </summary>
        /// <param name="bitAddress">Length of qualifier in bits</param>
        /// <returns>Length in byte</returns>
        private uint GetByteLengthWithPaddingBitsFor(uint bitAddress)
        {
            // Rounds a bit count up to whole bytes, for example 13 bits give 2 bytes, 16 bits give
            // 2 bytes and 0 bits give 0.
            return bitAddress % 8 == 0 ? bitAddress / 8 : bitAddress / 8 + 1;
        }

        /// <summary>
        /// Add Bytes for current type
        /// </summary>
        internal void AddValueBytesFor(bool input, uint byteCount)
        {
            // Inputs and outputs advance independent cursors, so interleaving input and output
            // channels does not shift either layout.
            if (input)
            {
                CurrentInputArrayByteIndex += byteCount;
            }
            else
            {
                // Unsigned addition; no overflow check is made, so callers must keep the byte
                // count within range.
                CurrentOutputArrayByteIndex += byteCount;
            }
        }

        /// <summary>
        /// Gets the offset of the StartAdress in Bitdistance
        /// </summary>
        /// <param name="isInput">if true input value will be send else output value</param>
        /// <returns>The offset</returns>
        internal uint GetBitStartAdressFor(bool isInput)
        {
            // The returned start address is in bits, not bytes.
            return isInput ? InputBitStartAdress : OutputBitStartAdress;
        }
        
        /// <summary>
        /// Gets the current Byteindex in the process value array
        /// </summary>
        /// <param name="isInput">if true input value will be send, otherwise output value</param>
        /// <returns>the index</returns>
        internal uint GetCurrValueByteFor(bool isInput)
        {
            return isInput ? CurrentInputArrayByteIndex : CurrentOutputArrayByteIndex;
        }

        /// <summary>
        /// Calculate the Bitaddress in ProcessImage of the current Type
        /// </summary>
        /// <param name="isInput">Depends if input or output</param>
        /// <returns>Calculated Bitaddress in process image</returns>
        internal uint GetCurrBitAddressFor(bool isInput)
        {
            // Converts the byte cursor to bits and adds the start offset, for example byte index 3
            // with a start of 64 bits gives 3 * 8 + 64 = 88.
            return GetCurrValueByteFor(isInput) * 8 + GetBitStartAdressFor(isInput);
        }
    }
}
