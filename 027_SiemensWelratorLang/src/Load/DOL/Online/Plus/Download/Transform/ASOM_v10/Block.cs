namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class Block 
    /// </summary>
    internal class Block : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.Block
    {
        /// <summary>
        /// constructor
        /// </summary>
        public Block()
        {
            // Blocks take DataInterface as their parent in this chain.
            Parent = new DataInterface();
        }
    }
}
