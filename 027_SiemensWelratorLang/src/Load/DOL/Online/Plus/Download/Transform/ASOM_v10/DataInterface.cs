namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class DataInterface
    /// </summary>
    internal class DataInterface : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.DataInterface
    {
        /// <summary>
        /// constructor
        /// </summary>
        public DataInterface()
        {
            // DataInterface takes SWObject as its parent.
            Parent = new SWObject();
        }
    }
}
