/*
 * Chooses which channels-overview controller to build from the grid description stored in a
 * configuration attribute. Without grouping, the flat controller is used. A feature switch decides
 * between the command-handler variant and the older property-adapter variant. With grouping, the
 * hierarchical controller is used.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Controller;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Parser;
using Siemens.Automation.Features;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Factories
{
    internal static class ChannelsOverveiwControllerFactory
    {
        internal static IChannelsOverviewController CreateChannelsOverviewController(IList<IPropertyAdapter> propertyAdapters, IConfigBase configObject, string attributeName, string currentSeletedMenu = "")
        {
            // The grid description is parsed before any controller is built, so a malformed value
            // throws ConfigException and no controller is returned.
            var gridDetails = ChannelsInformationParser.ParseGridDetails(configObject, attributeName);
            if (!gridDetails.HasGrouping)
            {
                if (FeatureSet.Current.IsEnabled("Hwcn-ChannelsOverview-WithEnhancedPropertyContainer"))
                {
                    // This variant ignores propertyAdapters and reads properties through a command
                    // handler bound to the configuration object's core object. It is also the only
                    // path that receives currentSeletedMenu.
                    return new ChannelsOverviewNonHierarchicalController(configObject, gridDetails, new ChannelsOverviewCommandHandler(configObject.ConfigObject.CoreObject), new ChannelsOverviewBrowsableFactory(), currentSeletedMenu);
                }
                return new NonHierarchicalChannelsOverviewController(configObject, propertyAdapters, gridDetails);
            }
            return new HirarchicalChannelsOverviewController(configObject, propertyAdapters, gridDetails);
        }
    }
}
