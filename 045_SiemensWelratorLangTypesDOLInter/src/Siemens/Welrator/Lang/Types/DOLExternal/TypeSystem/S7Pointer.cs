namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// A POINTER value: the data block number and the 32-bit area and bit address.
    /// </summary>
    public struct S7Pointer
    {
        public ushort DbNumber;
        public uint Ptr;

        /// <summary>The pointer as the PLC holds it: the DB number (a word), then the area pointer (a double word), most significant byte first.</summary>
        public byte[] GetBytesBigEndian()
        {
            return new[] { (byte)(DbNumber >> 8), (byte)DbNumber, (byte)(Ptr >> 24), (byte)(Ptr >> 16), (byte)(Ptr >> 8), (byte)Ptr };
        }
    }
}
