using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Specifies the possible block types for F-FLibs (both application and system).
    /// </summary>
    public enum FlibBlkType
    {
        /// <summary>
        /// Invalid FLib block type which will cause any function with an unspecified block type as parameter to return
        /// an error.
        /// </summary>
        None = 0,

        /// <summary>
        /// One of the types for application F-FLibs. 
        /// </summary>
        Application = 1,

        /// <summary>
        /// One of the types for system F-FLibs.
        /// </summary>
        System = 2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        FApplicationBlk = 3,
        FSystemBlk = 4,
        FUnknown = 5,
    }

    /// <summary>
    /// Possible attribute types for F-FLibs.
    /// </summary>
    public enum FlibBlkAttribType
    {
        /// <summary>
        /// Boolean values as attribute type. 
        /// </summary>
        Bool = 0,

        /// <summary>
        /// 8 bit values as attribute type.
        /// </summary>
        Byte = 1,

        /// <summary>
        /// 16 bit values as attribute type.
        /// </summary>
        Short = 2,

        /// <summary>
        /// 32 bit values as attribute type.
        /// </summary>
        Long = 3,

        /// <summary>
        /// String values as attribute type. 
        /// </summary>
        String = 4,

        /// <summary>
        /// Timestamp values as attribute type (65 bits).
        /// </summary>
        Timestamp = 5,

        /// <summary>
        /// Variable-length byte arrays as attribute type.
        /// </summary>
        Longbinary = 6,
    }
}
