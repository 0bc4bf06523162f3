namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class FunctionalObject 
    /// </summary>
    internal class FunctionalObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.FunctionalObject
    {
        /// <summary>
        /// constructor
        /// </summary>
        public FunctionalObject()
        {
            // FunctionalObject takes Block as its parent.
            Parent = new Block();
        }
    }
}
