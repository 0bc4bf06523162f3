/*
 * Turns a flat list of property adapters into channel rows and groups child rows under parent
 * rows. Each value adapter fills a pending parameter info with style, help ID and adapter, and the
 * ".LABEL" adapter that follows gives it a name and adds it to the current row. A row closes after
 * every Columns value-and-label pairs. Rows at positions that are multiples of the stored
 * ChildRows become children of the parent browsable. The rows between them are collected and
 * stored in AssociatedBrowsables under a key read from the parent row they follow, and all of this
 * is built in the constructor.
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
    /// Class for handling HirarchicalChannel Overview
    /// </summary>
    internal class HirarchicalChannelsOverviewController : ChannelsOverviewController
    {
        #region private fields

        private IList<IPropertyAdapter> m_PropertyAdapters;

        private IConfigBase m_ModuleConfigObject;

        private IChannelsGridDetails m_ChannelProperties;

        private ParentChannelBrowsable m_ChannelParentBrowsable;

        /// <summary>
        /// Holds the child rows gathered since the last parent row, and is swapped for a new list
        /// each time it is stored.
        /// </summary>
        private List<IBrowsable> browsables;

        /// <summary>
        /// Maps a parent row's key to the child rows that follow it. Dictionary.Add throws on a
        /// repeated key, so parent rows need distinct keys.
        /// </summary>
        private Dictionary<int, List<IBrowsable>> m_associatedBrowsables;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="moduleConfigObject"></param>
        /// <param name="propertyAdapters"></param>
        /// <param name="channelProperties"></param>
        internal HirarchicalChannelsOverviewController(IConfigBase moduleConfigObject, IList<IPropertyAdapter> propertyAdapters, IChannelsGridDetails channelProperties)
        {
            m_PropertyAdapters = propertyAdapters;
            m_ModuleConfigObject = moduleConfigObject;
            m_ChannelProperties = channelProperties;
            browsables = new List<IBrowsable>();
            m_associatedBrowsables = new Dictionary<int, List<IBrowsable>>();
            ConfigObject = moduleConfigObject;
            Intialize();
        }

        #endregion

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

        /// <summary>
        /// Method the initialize the browsables
        /// </summary>
        private void Intialize()
        {
            //Initialize the ParentBrowsable
            m_ChannelParentBrowsable = new ParentChannelBrowsable();
            m_ChannelParentBrowsable.HasChannelGrouping = m_ChannelProperties.HasGrouping;
            m_ChannelParentBrowsable.ParameterSeparator = m_ChannelProperties.ColumnSeparator;
            m_ChannelParentBrowsable.ColumnHeaders = m_ChannelProperties.MultiColumnHeaders;
            // Adding one keeps the modulo below from dividing by zero and makes each group one
            // parent row plus ChildRows child rows.
            m_ChannelParentBrowsable.ChildRows = m_ChannelProperties.ChildRows + 1;

            int index = 0;
            // Rows end at adapter counts Columns*2, Columns*4 and so on, because every column
            // needs a value adapter and a label adapter; with 2 columns, rows close at 4, 8 and
            // 12.
            int multiColumnCount = 2;
            int parentIndex = 0;
            int key=0;
            #region  channel specific
            ChannelBrowsable channelBrowsable = new ChannelBrowsable();
            IChannelParameterInfo channelParam = new ChannelParameterInfo();
            foreach (IPropertyAdapter propertyAdapter in m_PropertyAdapters)
            {
                index++;

                if (propertyAdapter.PropertyName.Contains(".LABEL"))
                {
                    // Only a label adapter completes a parameter, so the value adapter has to come
                    // before its label.
                    channelParam.Name = new MultiLanguageString(propertyAdapter.PropertyValue.ToString().TrimEnd(':'));
                    //Set the columnName
                    channelParam.columnName = channelParam.Name.ToString();
                    channelBrowsable.ChannelParamtersInfos.Add(channelParam);
                    channelParam = new ChannelParameterInfo();

                    if (index == m_ChannelProperties.Columns * multiColumnCount)
                    {
                        // For example, with a stored ChildRows of 2, rows 0, 2 and 4 become parent
                        // children, while rows 1, 3 and 5 go to the group lists.
                        if (parentIndex % m_ChannelParentBrowsable.ChildRows == 0)
                        {
                            m_ChannelParentBrowsable.ChildBrowsables.Add(channelBrowsable);
                            // Called right after a new parent row is added, so the pending group
                            // belongs to the parent before it. For the first parent the list is
                            // still empty, and nothing is stored.
                            key = GetKey();
                            if (browsables.Count > 0)
                            {
                                m_associatedBrowsables.Add(key, browsables);
                                browsables = new List<IBrowsable>();
                            }
                        }
                        else
                        {
                            browsables.Add(channelBrowsable);
                        }
                        parentIndex++;
                        channelBrowsable = new ChannelBrowsable();
                        multiColumnCount = multiColumnCount + 2;
                    }
                }
                else
                {
                    // Each value adapter needs Xdd STYLE and HELP attributes, or a ConfigException
                    // is thrown.
                    channelParam.Style = GetCompositeAttribute<string>(propertyAdapter.PropertyName, "STYLE");
                    channelParam.HelpId = GetHelpID(GetCompositeAttribute<string>(propertyAdapter.PropertyName, "HELP"));
                    channelParam.PropertyAdapter = propertyAdapter;
                }
            }
            #endregion

            // Stores the child rows after the last parent row, since no later parent row closes
            // them.
            if (browsables.Count > 0)
            {
                key=GetKey();
                m_associatedBrowsables.Add(key, browsables);
                browsables = new List<IBrowsable>();
            }
        }

        /// <summary>
        /// Key to identify the Group
        /// </summary>
        /// <returns></returns>
        private Int32 GetKey()
        {
            int Key = 0;
            // With one parent row or none, the key stays 0.
            if (m_ChannelParentBrowsable != null && m_ChannelParentBrowsable.ChildBrowsables.Count > 1)
            {
                int loopCount = 2;
                // The group that completes Rows / ChildRows groups is the last one, and it is
                // stored after the loop with no newer parent added. Its parent is therefore the
                // last child rather than the second to last. For example, Rows 6 and ChildRows 2
                // give 3 groups; with two already stored, 2 + 1 equals 3, so loopCount becomes 1.
                if (m_associatedBrowsables.Count + 1f == (float)m_ChannelProperties.Rows / (float)m_ChannelParentBrowsable.ChildRows)
                {
                    loopCount = 1;
                }
                var commonChannelProperty = m_ChannelParentBrowsable.ChildBrowsables[m_ChannelParentBrowsable.ChildBrowsables.Count - loopCount] as IPropertyContainer;
                var parentChannelBrowsable = m_ChannelParentBrowsable.ChildBrowsables[m_ChannelParentBrowsable.ChildBrowsables.Count - loopCount] as IChannelInfo;
                if (parentChannelBrowsable != null)
                {
                    var propertyColumn = parentChannelBrowsable.ChannelParamtersInfos[0];
                    // The key is the value in the parent row's first column, read by its column
                    // name and converted to Int32.
                    Key = Convert.ToInt32(commonChannelProperty[propertyColumn.columnName].PropertyValue.ToString());
                }
            }
            return Key;
        }
        #endregion;
    }
}
