namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.Lang.Model.Blocks;

    /// <summary>
    /// Belongs to a <see cref="IBlockProtection"/> object and provides
    /// at least one <see cref="IBlock"/> object to protect. Beside the
    /// block provider the block protection has a state.
    /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockEditorFrame.Protection.BlockProtectionProvider"/>
    /// </summary>
    public interface IBlockProtectionProvider
    {
        /// <summary>
        /// The block this provider hands to its IBlockProtection; the summary requires at least
        /// one.
        /// </summary>
        IBlock Block { get; }
    }
}
