using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port
{
    /// <summary>
    /// Class contains the info related to name and activity checkbox column.Its an item in the grid. 
    /// </summary>
    class PnPortGridItem
    {
        /// <summary>
        /// Adapter.
        /// </summary>
        IPropertyAdapter m_Adapter;

        /// <summary>
        /// Name
        /// </summary>
        string m_Name;

        /// <summary>
        /// Status whether the port activitybox is checked or not.
        /// </summary>
        bool m_Active;

        /// <summary>
        /// Accesible name.
        /// </summary>
        string m_AccName;

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string AccName
        {
            // This is held separately from Name, so the two can differ.
            get { return m_AccName; }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            // The check-box painter compares this with the add-partner heading to decide whether a
            // box is drawn.
            get { return m_Name; }
        }

        /// <summary>
        /// Gets the bool property to get the status of activebox.
        /// </summary>
        public bool Active
        {
            get { return m_Active; }
        }

        /// <summary>
        /// Gets the Adapter property to get the adapter of the portname.
        /// </summary>
        public IPropertyAdapter Adapter
        {
            get { return m_Adapter; }
        }

        /// <summary>
        /// All values are fixed at construction. With no setters, a change needs a new item.
        /// </summary>
        public PnPortGridItem(string name, bool active, IPropertyAdapter adapter, string accName)
        {
            m_Name = name;
            m_Active = active;
            m_Adapter = adapter;
            m_AccName = accName;
        }
    }
}
