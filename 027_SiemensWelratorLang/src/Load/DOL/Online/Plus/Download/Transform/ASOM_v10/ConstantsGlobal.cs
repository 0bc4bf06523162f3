namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class Constants Global SW 
    /// </summary>
    internal class ConstantsGlobal : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.ConstantsGlobal
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ConstantsGlobal()
        {
            // Global constants are hung under SWObject in the parent chain.
            Parent = new SWObject();
        }
    }
}
