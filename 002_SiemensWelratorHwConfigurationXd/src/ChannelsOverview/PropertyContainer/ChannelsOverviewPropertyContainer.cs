using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.PropertyContainer
{
    /// <summary>
    /// Implementation of <see cref="IHwcnCommonCommandPropertyContainer"/> for Channel overview UI
    /// </summary>
    internal class ChannelsOverviewPropertyContainer : HwcnCommonCommandPropertyContainerBase
    {
        /// <summary>
        /// Collection of MDD property adapters of this row
        /// </summary>
        private readonly IEnumerable<IPropertyAdapter> m_MddPropertyAdapters;
        /// <summary>
        /// Callback interface to SWA Factory
        /// </summary>
        private readonly IChannelsOverviewPropertyAdapterFactory m_ChannelsOverviewPropertyAdapterFactory;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hardwareObject">Hardware CO</param>
        /// <param name="adapterFactory">Property adapter factory for create SWA property adapters</param>
        /// <param name="propertyAdapters">Collection of MDD Property adapters</param>
        public ChannelsOverviewPropertyContainer(ICoreObject hardwareObject, IChannelsOverviewPropertyAdapterFactory adapterFactory, IEnumerable<IPropertyAdapter> propertyAdapters) : base(hardwareObject)
        {
            // Fields are set before CreatePropertyAdapters because that method reads both of them.
            m_MddPropertyAdapters = propertyAdapters;
            m_ChannelsOverviewPropertyAdapterFactory = adapterFactory;
            CreatePropertyAdapters();
            AddStyle(HwcnCommonCommandStyles.ChannelsOverview);
        }

        /// <summary>
        /// Method to iterate through m_MddPropertyAdapters and add the SWA property adapters.
        /// </summary>
        private void CreatePropertyAdapters()
        {
            // A null or empty adapter sequence gives a row container with no property adapters,
            // but it still gets the row style.
            if (m_MddPropertyAdapters == null || !m_MddPropertyAdapters.Any())
            {
                return;
            }
            foreach (IPropertyAdapter mddPropertyAdapter in m_MddPropertyAdapters)
            {
                // Factory results that are not HwcnCommonCommandPropertyAdapterBase are dropped
                // instead of being added.
                HwcnCommonCommandPropertyAdapterBase propertyAdapter = m_ChannelsOverviewPropertyAdapterFactory.CreatePropertyAdapter(this, mddPropertyAdapter)  as HwcnCommonCommandPropertyAdapterBase;
                if (propertyAdapter != null)
                {
                    AddPropertyAdapter(propertyAdapter);    
                }
            }
        }

    }

    /// <summary>
    /// Property container class for channel overview browsable grid root
    /// </summary>
    internal class ChannelsOverviewRootPropertyContainer : HwcnCommonCommandPropertyContainerBase
    {
        /// <summary>
        /// Hardware config object
        /// </summary>
        private readonly ICoreObject m_ConfigObject;
        /// <summary>
        /// A property container factory object for the rows to create with in the CO reference
        /// </summary>
        private readonly IChannelsOverviewPropertyContainerFactory m_ChannelsOverviewPropertyContainerFactory;
        /// <summary>
        /// A collection containing m_RowsCount * m_ColumnsCount property adapters
        /// </summary>
        private readonly IEnumerable<IPropertyAdapter> m_MddPropertyAdapters;
        /// <summary>
        /// Total rows to create
        /// </summary>
        private readonly int m_RowsCount;
        /// <summary>
        /// Total columns to create
        /// </summary>
        private readonly int m_ColumnsCount;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hardwareObject">Hardware config object</param>
        /// <param name="propertyContainerFactory">Property container factory </param>
        /// <param name="mddPropertyAdapters">MDD Property adapter collection</param>
        /// <param name="rowsCount">Total rows to create</param>
        /// <param name="columnsCount">Total columns to create</param>
        public ChannelsOverviewRootPropertyContainer(ICoreObject hardwareObject, IChannelsOverviewPropertyContainerFactory propertyContainerFactory, IEnumerable<IPropertyAdapter> mddPropertyAdapters, int rowsCount, int columnsCount) : base(hardwareObject)
        {
            m_ConfigObject = hardwareObject;
            m_ChannelsOverviewPropertyContainerFactory= propertyContainerFactory;
            m_MddPropertyAdapters = mddPropertyAdapters;
            m_RowsCount = rowsCount;
            m_ColumnsCount = columnsCount;
            // Runs in the constructor, so all rows exist once construction finishes.
            CreatePropertyContainers();
        }
        /// <summary>
        /// Create property container and add to root container
        /// </summary>
        private void CreatePropertyContainers()
        {
            // Rows are numbered from 1 and named "Row1", "Row2", and so on.
            for (int rowCounter = 1; rowCounter <= m_RowsCount; rowCounter++)
            {
                // The flat adapter list is read row by row. Example: with 4 columns, row 3 takes
                // adapters 8 to 11. A short list leaves the last rows partly filled or empty.
                AddPropertyContainer(m_ChannelsOverviewPropertyContainerFactory.CreatePropertyContainer( m_MddPropertyAdapters.Skip((rowCounter - 1) * m_ColumnsCount).Take(m_ColumnsCount)), "Row" + rowCounter.ToString(), m_ConfigObject);
            }
            AddStyle(HwcnCommonCommandStyles.ChannelsOverviewWholeGrid);
        }
    }
    /// <summary>
    /// Implementation of IChannelOverviewCommonCommandStyleProvider to provide the 
    /// style mapping specific to the channels overview.
    /// </summary>
    internal class ChannelOverviewAdapterStyleProvider : IChannelOverviewCommonCommandStyleProvider
    {
        /// <summary>
        /// Dictionary mapping rendering control name to HwcnCommonCommandStyles enumaration
        /// </summary>
        private IDictionary<string, HwcnCommonCommandStyles> m_StyleMapping;

        /// <summary>
        /// Config object reference
        /// </summary>
        private readonly ICoreObject m_CoreObject;

        /// <summary>
        /// /// Constructor
        /// </summary>
        /// <param name="hardwareObject">Hardware CO</param>
        internal ChannelOverviewAdapterStyleProvider(ICoreObject hardwareObject)
        {
            m_CoreObject = hardwareObject;
            // Create inner syle names and their HwcnCommonCommandStyles reference
            CreateStyleMapping();
        }
        /// <summary>
        /// Get the style which matches the specific property name
        /// </summary>
        /// <param name="propertyName">property adapter name to check the style from XDD MLFB</param>
        /// <returns>HwcnCommonCommandStyles matched to property name</returns>
        HwcnCommonCommandStyles IChannelOverviewCommonCommandStyleProvider.GetStyle(string propertyName)
        {
            HwcnCommonCommandStyles hwcnCommonCommandStyle = HwcnCommonCommandStyles.TextBox;
            if (m_StyleMapping.TryGetValue(propertyName, out hwcnCommonCommandStyle) == true)
            {
                return hwcnCommonCommandStyle;
            }
            // Throws ConfigException when the property has no STYLE attribute. A STYLE value that
            // is not in the mapping falls back to TextBox.
            string styleString = GetCompositeAttribute(propertyName, "STYLE");
            if (!m_StyleMapping.TryGetValue(styleString, out hwcnCommonCommandStyle))
            {
                hwcnCommonCommandStyle = HwcnCommonCommandStyles.TextBox;
            }
            return hwcnCommonCommandStyle;
        }

        /// <summary>
        /// Create mapping of rendering controls names to HwcnCommonCommandStyles enuemration
        /// Enum reference is stored as value to dictionary which uses rendering control string as dictionary key
        /// </summary>
        private void CreateStyleMapping()
        {
            // Keys are case sensitive, so STYLE values must use these exact upper-case names.
            m_StyleMapping = new Dictionary<string, HwcnCommonCommandStyles>() {
                { "TEXTBOX", HwcnCommonCommandStyles.TextBox },
                { "COMBOBOX", HwcnCommonCommandStyles.ComboBox },
                { "CHECKBOX", HwcnCommonCommandStyles.CheckBox },
                { "LABEL", HwcnCommonCommandStyles.Label },
                { "PASSWORDTEXTBOX", HwcnCommonCommandStyles.PasswordTextBox },
                { "RADIOBUTTON", HwcnCommonCommandStyles.RadioButton },
                {"STATUSICON", HwcnCommonCommandStyles.StatusIcon },
                {"BUTTON" , HwcnCommonCommandStyles.Button}
             };
        }
        /// <summary>
        /// Helper method to get the attribute value
        /// </summary>
        /// <param name="propertyName">Property name from MDD object</param>
        /// <param name="attributeName">Attribute to find MDD</param>
        /// <returns>attribute value</returns>
        private string GetCompositeAttribute(string propertyName, string attributeName)
        {
            // The attribute path has the form "Xdd:<property>/<attribute>", for example
            // "Xdd:Mode/STYLE".
            ICompositeAttribute compositeAttribute = m_CoreObject.GetConfigObject().AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + propertyName + "/" + attributeName, new AttributeAccessCode(), null);
            if (compositeAttribute == null)
            {
                throw new ConfigException(propertyName + " does not have" + attributeName);
            }
            string styleString;
            compositeAttribute.GetValueAsString(out styleString);
            return styleString;
        }
    }
}
