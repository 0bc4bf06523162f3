namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class DB 
    /// </summary>
    internal class DB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.DB
    {
        /// <summary>
        /// constructor
        /// </summary>
        public DB()
        {
            // Data blocks take Block as their parent.
            Parent = new Block();
        }
    }
}
