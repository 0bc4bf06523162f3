namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// An ANY pointer value: syntax id, data type and repetition count in front of a
    /// <see cref="S7Pointer"/>.
    /// </summary>
    public struct S7Any
    {
        public byte syntax_id;
        public byte datatyp;
        public ushort count;
        public S7Pointer pointer_val;

        /// <summary>The empty ANY pointer (all its fields zero).</summary>
        public static readonly S7Any Null = default(S7Any);

        /// <summary>The ANY pointer as the PLC holds it (ten bytes): syntax id, data type, repetition count (a word), then the pointer, most significant byte first.</summary>
        public byte[] GetBytesBigEndian()
        {
            var bytes = new byte[10];
            bytes[0] = syntax_id;
            bytes[1] = datatyp;
            bytes[2] = (byte)(count >> 8);
            bytes[3] = (byte)count;
            pointer_val.GetBytesBigEndian().CopyTo(bytes, 4);
            return bytes;
        }
    }
}
