namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// A POINTER value: the data block number and the 32-bit area and bit address.
    /// </summary>
    public struct S7Pointer
    {
        public ushort DbNumber;
        public uint Ptr;
    }
}
