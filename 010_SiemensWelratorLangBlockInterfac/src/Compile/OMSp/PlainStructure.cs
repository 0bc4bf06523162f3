using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    /// <summary>
    /// The plain structure, as its users build and read it.
    /// </summary>
    public class PlainStructure
    {
        /// <summary>
        /// A member of a plain structure.
        /// </summary>
        public class Member
        {
            /// <summary>
            /// Where the member stands, in bytes and (for a BOOL) bits, in the classic and the non-optimized layout.
            /// </summary>
            public struct OffsetInfo
            {
                public OffsetInfo(uint offsetClassic, uint offsetNena, PLMEvtalinbility evtalinbility)
                    : this()
                {
                    OffsetClassic = offsetClassic;
                    OffsetNena = offsetNena;
                    Evtalinbility = evtalinbility;
                }

                public PLMEvtalinbility Evtalinbility { get; set; }
                public uint OffsetClassic { get; set; }
                public uint OffsetNena { get; set; }
                public byte BitOffsetClassic { get; set; }
                public byte BitOffsetNena { get; set; }
            }
        }
    }
}
