namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class ASObjectSimple 
    /// </summary>
    internal class ASObjectSimple : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.ASObjectSimple
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ASObjectSimple()
        {
            // Top of the parent chain; nothing sits above ASObjectSimple.
            Parent = null;
        }
    }
}
