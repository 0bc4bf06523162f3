/*
 * Turns a flat list of property adapters into channel rows under a parent browsable, without
 * grouping. Each value adapter fills a pending parameter info with style, help ID and adapter, and
 * the ".LABEL" adapter that follows names it and adds it to the current row. After every Columns
 * value-and-label pairs, the row is added to the parent and a new row starts. All of this runs in
 * the constructor, and AssociatedBrowsables stays an empty dictionary.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Controller
{
    /// <summary>
    /// Class to handle the NonHierarchical channel display
    /// </summary>
    internal class NonHierarchicalChannelsOverviewController : ChannelsOverviewController
    {
        #region private fields

        private IList<IPropertyAdapter> m_PropertyAdapters;

        private IConfigBase m_ModuleConfigObject;

        private IChannelsGridDetails m_ChannelProperties;

        /// <summary>
        /// Created empty and never filled in this class.
        /// </summary>
        private Dictionary<int, List<IBrowsable>> m_associatedBrowsables;

        private ParentChannelBrowsable m_ChannelParentBrowsable;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="moduleConfigObject"></param>
        /// <param name="propertyAdapters"></param>
        /// <param name="channelProperties"></param>
        internal NonHierarchicalChannelsOverviewController(IConfigBase moduleConfigObject, IList<IPropertyAdapter> propertyAdapters, IChannelsGridDetails channelProperties)
        {
            m_PropertyAdapters = propertyAdapters;
            m_ModuleConfigObject = moduleConfigObject;
            m_ChannelProperties = channelProperties;
            m_associatedBrowsables = new Dictionary<int, List<IBrowsable>>();
            ConfigObject = moduleConfigObject;
            // Intialize runs last because it reads the fields set above.
            Intialize();
        }
        #endregion;


        #region properties
        /// <summary>
        /// Property to fetch the ParentBrowsable
        /// </summary>
        public override IBrowsable ChannelParentBrowsable => m_ChannelParentBrowsable;

        /// <summary>
        /// Handling Goruping and multicolumn feature
        /// </summary>
        public override Dictionary<int, List<IBrowsable>> AssociatedBrowsables => m_associatedBrowsables;

        #endregion

        #region methods


        private void Intialize()
        {
            //Initialize the ParentBrowsable
            m_ChannelParentBrowsable = new ParentChannelBrowsable();
            m_ChannelParentBrowsable.HasChannelGrouping = m_ChannelProperties.HasGrouping;
            m_ChannelParentBrowsable.ParameterSeparator = m_ChannelProperties.ColumnSeparator;
            m_ChannelParentBrowsable.ColumnHeaders = m_ChannelProperties.MultiColumnHeaders;
            // The stored value is one more than the grid's ChildRows, and no rows are grouped
            // here.
            m_ChannelParentBrowsable.ChildRows = m_ChannelProperties.ChildRows + 1;

            int index = 0;
            // Rows end at adapter counts Columns*2, Columns*4 and so on; with 3 columns, a row
            // closes at 6, 12 and 18.
            int multiColumnCount = 2;

            #region  channel specific
            ChannelBrowsable channelBrowsable = new ChannelBrowsable();
            IChannelParameterInfo channelParam = new ChannelParameterInfo();
            foreach (IPropertyAdapter propertyAdapter in m_PropertyAdapters)
            {
                index++;

                // A label adapter completes the parameter prepared by the value adapter before it.
                // A label without one gets a parameter with no style, help ID or adapter.
                if (propertyAdapter.PropertyName.Contains(".LABEL"))
                {
                    channelParam.Name = new MultiLanguageString(propertyAdapter.PropertyValue.ToString().TrimEnd(':'));
                    //Set the columnName
                    channelParam.columnName = channelParam.Name.ToString();
                    channelBrowsable.ChannelParamtersInfos.Add(channelParam);
                    channelParam = new ChannelParameterInfo();

                    if (index == m_ChannelProperties.Columns * multiColumnCount)
                    {
                        // Adapters after the last full row stay in a row that is never added.
                        m_ChannelParentBrowsable.ChildBrowsables.Add(channelBrowsable);
                        channelBrowsable = new ChannelBrowsable();
                        multiColumnCount = multiColumnCount + 2;
                    }
                }
                else
                {
                    // Each value adapter needs Xdd STYLE and HELP attributes, or
                    // GetCompositeAttribute throws a ConfigException.
                    channelParam.Style = GetCompositeAttribute<string>(propertyAdapter.PropertyName, "STYLE");
                    channelParam.HelpId = GetHelpID(GetCompositeAttribute<string>(propertyAdapter.PropertyName, "HELP"));
                    channelParam.PropertyAdapter = propertyAdapter;
                }
            }
            #endregion
        }
        #endregion;
    }
}
