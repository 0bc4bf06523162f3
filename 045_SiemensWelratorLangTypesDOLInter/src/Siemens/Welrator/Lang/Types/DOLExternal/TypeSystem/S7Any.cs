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
    }
}
