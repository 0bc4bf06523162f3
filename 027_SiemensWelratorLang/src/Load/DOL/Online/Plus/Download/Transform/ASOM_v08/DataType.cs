namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Wrapper class for atomic type ASOM_v07.DataType.
    /// </summary>
    class DataType : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.DataType
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataType()
        {
            // DataType adds one level above DataInterface. Chain: DataType, DataInterface,
            // SWObject.
            Parent = new DataInterface();
        }
    }
}
