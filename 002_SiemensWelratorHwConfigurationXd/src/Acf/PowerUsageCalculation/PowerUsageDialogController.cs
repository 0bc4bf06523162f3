/*
 * Contributes one tree node under the PowerUsageMenu anchor. When that node requests its page, the
 * controller adds the power usage grid adapter to the page's property container. FillNodeInfo
 * gives the node the id PowerUsageMenu, and OnRequestPropertyPageContent matches on that same id,
 * so the two must stay in step. GetClientCallbacks registers the controller itself under the grid
 * key and a new grid view description under its type's full name.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.BasicsBrowsables;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation
{
    /// <summary>
    /// The property view of the power usage calculation: a page under the "PowerUsageMenu" anchor
    /// with the power usage grid, whose rows the configured browsable collection provider builds.
    /// </summary>
    internal class PowerUsageDialogController : PropertyViewControllerBase
    {
        /// <summary>
        /// The controller of the power usage page of the ACF's configuration object.
        /// </summary>
        public PowerUsageDialogController(AcfPowerUsage acf, string controlPrefix, string dialogId)
            : base(acf.ConfigObject, controlPrefix, dialogId)
        {
            // The only anchor; FillNodeInfo returns a node for this anchor and for no other.
            TreeAnchors = new List<string> { PowerUsageConstants.PowerUsageMenu };
        }

        protected override IDictionary<string, object> GetClientCallbacks()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // The controller itself serves as the callback object for the grid key.
            dictionary.Add(PowerUsageConstants.PowerUsageGrid, this);
            // Keyed by the description type's full name; each call creates a new description
            // instance.
            dictionary.Add(typeof(PowerUsageGridViewDescription).FullName, new PowerUsageGridViewDescription());
            return dictionary;
        }

        protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            // A null entry gets nothing, not even the base handling.
            if (requestingTreeEntry != null)
            {
                // The base handling runs for every non-null entry, but the grid adapter is added
                // only for the power usage entry.
                base.OnRequestPropertyPageContentViaAbstraction(requestingTreeEntry, propertyContainer);
                if (requestingTreeEntry.Id == PowerUsageConstants.PowerUsageMenu)
                {
                    // The as cast yields null for any other container type, and the override then
                    // adds no grid adapter.
                    CreatePropertyAdapters(propertyContainer as ConfigPropertyContainer);
                }
            }
        }

        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            // The base adapters are created first, and the grid adapter is added after them.
            base.CreatePropertyAdapters(propertyContainer);
            if (propertyContainer != null)
            {
                // The rows validate their own supply cells (see PowerUsageCalculator).
                IPropertyAdapter gridAdapter = new HwcnCommonGridPropertyAdapter<BrowsableCollection>(PowerUsageConstants.PowerUsagePropertyAdapter,
                    null, ConfigObject);
                // The key and the adapter's own name are the same constant.
                propertyContainer.TryAddPropertyAdapter(PowerUsageConstants.PowerUsagePropertyAdapter, gridAdapter);
            }
        }

        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            // Other anchors get no node from this controller.
            if (anchorId != PowerUsageConstants.PowerUsageMenu)
            {
                return null;
            }
            MultiLanguageString text = new MultiLanguageString(PowerUsageConstants.TextSystemPowerSupply, typeof(DialogResource));
            // The node's id is PowerUsageMenu, the id that OnRequestPropertyPageContent checks, so
            // requesting this node creates the grid adapter.
            return new RequestedNodeInfo(text, PowerUsageConstants.PowerUsageMenu, PowerUsageConstants.PowerUsage);
        }
    }
}
