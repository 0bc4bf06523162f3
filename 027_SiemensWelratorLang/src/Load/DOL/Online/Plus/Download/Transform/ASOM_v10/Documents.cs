namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class Documents SW 
    /// </summary>
    internal class Documents : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.Documents
    {
        /// <summary>
        /// constructor
        /// </summary>
        public Documents()
        {
            // Documents take SWObject as their parent.
            Parent = new SWObject();
        }
    }
}
