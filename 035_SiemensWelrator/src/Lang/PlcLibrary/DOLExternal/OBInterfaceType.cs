using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// Defines the interface type of an OB block.
    /// </summary>
    [PublicUse]
    public enum OBInterfaceType : int
    {
        /// <summary>
        /// No Interface type.
        /// </summary>
        Undef = 0,
        /// <summary>
        /// STEP7-Micro/WIN: an Improved interface with two sections.
        /// </summary>
        Improved = 1,
        /// <summary>
        /// STEP7-Micro/WIN: an Classic interface with one section.
        /// </summary>
        None = 2,
        /// <summary>
        /// Classic OBs have only a LocalIdentSegment.
        /// </summary>
        Classic = 3
    }
}
