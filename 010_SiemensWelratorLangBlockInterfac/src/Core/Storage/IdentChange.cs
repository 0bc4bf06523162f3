using System;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Flag set of identifier changes; several changes can be combined in one value.
    /// </summary>
    [Flags]
    internal enum IdentChange : int
    {
        None            = 0x00,
        LocalName       = 0x01,
        GlobalName      = 0x02,
        NameInvalid     = 0x04,
        Moved           = 0x08,
        Deleted         = 0x10,
        TypeChanged     = 0x20,
        ValueChanged    = 0x40,
        ObjectCreated   = 0x80,
        /// <summary>
        /// Type, value and creation changes together: 0x20 | 0x40 | 0x80 = 0xE0. Test with (change
        /// &amp; BlobRelevant) != 0.
        /// </summary>
        BlobRelevant    = TypeChanged | ValueChanged | ObjectCreated,
        // Members the PLC languages name that this copy lacked (bits of their own, as they are
        // ORed with the others).
        GlobalScopeChanged = 0x100,
        LocalScopeChanged = 0x200,
    }
}
