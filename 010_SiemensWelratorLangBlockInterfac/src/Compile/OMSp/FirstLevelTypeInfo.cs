using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    /// <summary>
    /// The first level type info, as its users build and read it.
    /// </summary>
    public class FirstLevelTypeInfo
    {
        /// <summary>
        /// A first level member that holds a multi-instance: where its areas start, in bytes.
        /// </summary>
        public class MultiInstanceMember
        {
            public struct OffsetInfo
            {
                public PLMEvtalinbility Evtalinbility { get; set; }
                public uint TComOffset { get; set; }
                public uint OffsetClassic { get; set; }
                public uint OffsetRetain { get; set; }
                public uint OffsetVolatile { get; set; }
            }
        }

        /// <summary>
        /// A plain first level member: its byte offset and, for a BOOL, its bit, in the block and in the TCom layout.
        /// </summary>
        public class PlainMember
        {
            public struct OffsetInfo
            {
                public PLMEvtalinbility Evtalinbility { get; set; }
                public uint Offset { get; set; }
                public uint TComOffset { get; set; }
                public byte BitOffset { get; set; }
                public byte TComBitOffset { get; set; }
            }
        }
    }
}
