namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Class for conversion of bytestreams to hex.
    /// </summary>
    interface IByteArrayConverter
    {
        /// <summary>
        /// Converts a byte array to a hex string of format X2.
        /// </summary>
        /// <param name="bytes">byte array</param>
        /// <returns>hex value as string</returns>
        string ToHexString(byte[] bytes);

        /// <summary>
        /// Checks whether a byte array is a denormal or not.
        /// A denormal is a floating-point value that represents a number too small to be represented as a normal number.
        /// If the value is too small, it may result in an overflow or underflow condition. 
        /// </summary>
        /// <param name="bytes">bytearray to check </param>
        /// <returns>flag denotes if bytearray is denormal</returns>
        bool IsDenormal(byte[] bytes);

        /// <summary>
        /// checks whether a certain char array in the file is in hex format (cleverly figures out the start and end format markers. i.e "##" or "__" internally)
        /// </summary>
        /// <param name="sampleLine">the char array read from the sdf file.</param>
        /// <param name="startIndex">start index to start searching from in the sdf file.</param>
        /// <returns>true if this is a hex value / false if it is a double value or an integer value. </returns>
        bool IsHexValue(char[] sampleLine, int startIndex);

        /// <summary>
        /// Converts the hex value(s) given as a string into a byte array.
        /// Example:
        /// byte[] encryptedBytes = StringToByteArray("####42A6000000000000000000000000000000####");
        /// </summary>
        /// <param name="hexString">hex value(s) given as a string</param>
        /// <returns> value as an unsigned byte array</returns>
        byte[] StringToByteArray(string hexString);

    }
}
