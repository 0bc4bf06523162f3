namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class FunctionalObjectWithDB 
    /// </summary>
    internal class FunctionalObjectWithDB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.FunctionalObjectWithDB
    {
        /// <summary>
        /// constructor
        /// </summary>
        public FunctionalObjectWithDB()
        {
            // FunctionalObjectWithDB takes FunctionalObject as its parent.
            Parent = new FunctionalObject();
        }
    }
}
