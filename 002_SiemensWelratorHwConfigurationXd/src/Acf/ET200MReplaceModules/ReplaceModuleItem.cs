namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules
{
    /// <summary>
    /// This class defines the items for the replace module dialog. 
    /// </summary>
    internal class ReplaceModuleItem
    {
        /// <summary>
        /// Order No of module
        /// </summary>
        private string m_OrderNumber;
        /// <summary>
        /// Slot
        /// </summary>
        private string m_Slot;

        /// <summary>
        /// This property returns the order no
        /// </summary>
        public string OrderNumber
        {
            // This can hold two article numbers joined with " or " for the default row.
            get { return m_OrderNumber; }
            set { m_OrderNumber = value; }
        }

        /// <summary>
        /// This property returns the slot
        /// </summary>
        public string Slot
        {
            // This is a single slot such as "7" or a pair such as "4,5"; for the default row it is
            // "0" or "1,2".
            get { return m_Slot; }
            set { m_Slot = value; }
        }
    }
}
