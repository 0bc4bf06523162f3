namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class DataType 
    /// </summary>
    internal class DataType : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.DataType
    {
        /// <summary>
        /// constructor
        /// </summary>
        public DataType()
        {
            // Data types take DataInterface as their parent.
            Parent = new DataInterface();
        }
    }
}
