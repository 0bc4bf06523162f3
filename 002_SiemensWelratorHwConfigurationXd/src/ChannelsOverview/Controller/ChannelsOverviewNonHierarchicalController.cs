/*
 * Builds the channel grid model from the command handler's property container. The parent
 * browsable comes from the factory and takes the grid's grouping, separator, headers and row
 * settings. Each channel property whose value is a common command property container becomes one
 * child browsable. Every cell adapter in such a channel adds a parameter info holding its label
 * text, upper-cased style, help ID and the adapter itself. All of this happens in the constructor,
 * and AssociatedBrowsables gives a new empty dictionary on each read, so this controller keeps no
 * groups.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Controller
{
    /// <summary>
    /// Class to handle channel grouping and multicolumn
    /// </summary>
    internal class ChannelsOverviewNonHierarchicalController : ChannelsOverviewController
    {
        #region private fields

        private readonly IChannelsGridDetails m_ChannelProperties;

        /// <summary>
        /// Typed as ICommonChannelsInfo but also cast to IBrowsable and
        /// IChannelOverviewParentBrowsable, so the factory's parent object has to implement all
        /// three.
        /// </summary>
        private ICommonChannelsInfo m_ChannelParentBrowsable;

        private readonly IChannelsOverviewCommandHandler m_ChannelsOverviewCommandHandler;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="moduleConfigObject"></param>
        /// <param name="channelProperties"></param>
        /// <param name="browsableFactory"></param>
        /// <param name="identifierOfKnowProperty"></param>
        /// <param name="commandHandler"></param>
        internal ChannelsOverviewNonHierarchicalController(IConfigBase moduleConfigObject, IChannelsGridDetails channelProperties,
            IChannelsOverviewCommandHandler commandHandler, IChannelsOverviewBrowsableFactory browsableFactory,
            string identifierOfKnowProperty)
        {
            m_ChannelProperties = channelProperties;
            m_ChannelsOverviewCommandHandler = commandHandler;
            ConfigObject = moduleConfigObject;
            // Initialize runs last because it reads the grid details and the command handler set
            // above.
            Initialize(browsableFactory, identifierOfKnowProperty);
        }

        #endregion

        #region properties

        /// <summary>
        /// Property to fetch the ParentBrowsable
        /// </summary>
        public override IBrowsable ChannelParentBrowsable => (IBrowsable)m_ChannelParentBrowsable;

        /// <summary>
        /// Handling Goruping and multicolumn feature
        /// </summary>
        public override Dictionary<int, List<IBrowsable>> AssociatedBrowsables => new Dictionary<int, List<IBrowsable>>();

        #endregion

        #region methods

        /// <summary>
        /// Method to initialize the Channel Parent Browsable
        /// </summary>
        private void Initialize(IChannelsOverviewBrowsableFactory browsableFactory, string identifierOfKnowProperty)
        {
            m_ChannelParentBrowsable = browsableFactory.CreateParentBrowsable();
            m_ChannelParentBrowsable.HasChannelGrouping = m_ChannelProperties.HasGrouping;
            m_ChannelParentBrowsable.ParameterSeparator = m_ChannelProperties.ColumnSeparator;
            m_ChannelParentBrowsable.ColumnHeaders = m_ChannelProperties.MultiColumnHeaders;
            // The stored value is one more than the grid's ChildRows; for example, 2 child rows
            // give 3.
            m_ChannelParentBrowsable.ChildRows = m_ChannelProperties.ChildRows + 1;

            // When no handler is set, or the handler returns no container, the parent is left
            // without children.
            GenerateBrowable(GetPropertyAdapters(identifierOfKnowProperty), browsableFactory);
        }

        /// <summary>
        /// Method to Channel outBrowsable
        /// </summary>
        /// <param name="propertyContainer"> IPropertyContainer</param>
        private void GenerateBrowable(IPropertyContainer propertyContainer, IChannelsOverviewBrowsableFactory browsableFactory)
        {
            if (propertyContainer == null)
            {
                return;
            }
            foreach (string channel in propertyContainer.Properties)
            {
                // A browsable is made for every channel, but it is only added when the channel's
                // value is a common command property container.
                IChannelInfo channelBrowsable = browsableFactory.CreateBrowsable();
                var container = propertyContainer[channel].PropertyValue as IHwcnCommonCommandPropertyContainer;
                if (container != null)
                {
                    foreach (var property in container.PropertyAdapterNames)
                    {
                        var cellAdapter = container[property];
                        // The cell adapter must implement IServiceProvider. If it offers no label
                        // support, the name stays null.
                        IHwcnCommonCommandLabelSupport label = ((IServiceProvider)cellAdapter).GetService(typeof(IHwcnCommonCommandLabelSupport)) as IHwcnCommonCommandLabelSupport;
                        // Trailing colons are dropped, so "Gain:" becomes "Gain".
                        string name = label?.Label?.ToString().TrimEnd(':');
                        IChannelParameterInfo propertyColumnField = browsableFactory.CreateChannelParam();
                        propertyColumnField.Name = (MultiLanguageString)name;
                        propertyColumnField.columnName = name;
                        IHwcnCommonCommandStyleSupport styleSupport = ((IServiceProvider)cellAdapter).
                            GetService(typeof(IHwcnCommonCommandStyleSupport)) as IHwcnCommonCommandStyleSupport;
                        // Without style support, the style stays null.
                        propertyColumnField.Style = styleSupport?.Style.ToString().ToUpperInvariant();
                        // Every cell needs an Xdd HELP attribute, or GetCompositeAttribute throws
                        // a ConfigException. An ID with a hash such as "a#b" becomes "oh-hlp:a/b",
                        // and any other ID is placed after "oh-hlp:CTHWC/".
                        propertyColumnField.HelpId = GetHelpID(GetCompositeAttribute<string>(cellAdapter.PropertyName, "HELP"));
                        propertyColumnField.PropertyAdapter = cellAdapter;
                        // Parameters are added in the order of PropertyAdapterNames, so each
                        // channel keeps that order.
                        channelBrowsable.ChannelParamtersInfos.Add(propertyColumnField);
                    }
                    //add Child
                    (m_ChannelParentBrowsable as IChannelOverviewParentBrowsable).ChildBrowsables.Add(channelBrowsable as IBrowsable);
                }
            }
        }

        /// <summary>
        /// Method to fetch the XDD Property Adapters
        /// </summary>
        /// <returns>List of PropertyAdapter</returns>
        private IPropertyContainer GetPropertyAdapters(string identifierOfKnowProperty)
        {
            // Returns null when no command handler was passed.
            return m_ChannelsOverviewCommandHandler?.GetPropertyContainer(identifierOfKnowProperty);
        }

        #endregion
    }
}
