using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Ident for trigger global bytes, addressed by job number, offset and bit size.
    /// </summary>
    public interface ITriggerGlobalBytes : IIdent
    {
        /// <summary>
        /// Job number that selects the trigger data.
        /// </summary>
        [ReaderMode_ReadAllowedAttribute()]
        uint TisJobNo { get; }

        /// <summary>
        /// Start position of the accessed bytes.
        /// </summary>
        [ReaderMode_ReadAllowedAttribute()]
        uint Offset { get; }

        /// <summary>
        /// The size of the accessed meaningful bits.
        /// 0 means no bit size (whole numbers)
        /// </summary>
        [ReaderMode_ReadAllowedAttribute()]
        uint BitSize { get; }
    }
}
