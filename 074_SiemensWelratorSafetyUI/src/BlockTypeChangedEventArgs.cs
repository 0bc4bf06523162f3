namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// The block an adapter shows changed its class (e.g. the main safety block became an FB or an
    /// FC): the new class.
    /// </summary>
    public class BlockTypeChangedEventArgs : System.EventArgs
    {
        public BlockTypeChangedEventArgs(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType)
        {
            BlockType = blockType;
        }

        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass BlockType { get; }
    }
}
