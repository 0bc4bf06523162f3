namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class FB
    /// </summary>
    internal class FB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.FB
    {
        /// <summary>
        /// constructor
        /// </summary>
        public FB()
        {
            // FBs go through FunctionalObjectWithDB as their parent.
            Parent = new FunctionalObjectWithDB();
        }
    }
}
