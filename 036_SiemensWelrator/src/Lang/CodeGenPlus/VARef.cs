namespace Siemens.Welrator.Lang.CodeGenPlus
{
    /// <summary>
    /// The varef, as its users build and read it: a reference into a memory area (the area, the number of its
    /// data block, the offset and length there) through a register.
    /// </summary>
    public class VARef
    {
        public byte Area { get; set; }

        public ushort DBNumber { get; set; }

        public uint Offset { get; set; }

        public uint Length { get; set; }

        /// <summary>The id of the register the reference goes through.</summary>
        public uint RID { get; set; }
    }
}
