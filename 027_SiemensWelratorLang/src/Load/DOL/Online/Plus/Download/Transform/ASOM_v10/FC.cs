namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class FC 
    /// </summary>
    internal class FC : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.FC
    {
        /// <summary>
        /// constructor
        /// </summary>
        public FC()
        {
            // FCs take FunctionalObject as their parent.
            Parent = new FunctionalObject();
        }
    }
}
