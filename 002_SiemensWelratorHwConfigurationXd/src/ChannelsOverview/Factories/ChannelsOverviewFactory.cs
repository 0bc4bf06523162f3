/*
 * Working-context component that creates the channels-overview user control on request. It
 * recognises one control identifier; any other identifier, or null, gives null.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Factories
{
    internal class ChannelsOverviewFactory : DlcBase, IUserControlFactory
    {
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // The working context is not used; every clone is a new factory with no state.
            return new ChannelsOverviewFactory();
        }

        public object CreateUserControl(string userControlId)
        {
            if (userControlId == null)
            {
                return null;
            }

            // The comparison is ordinal and case-sensitive, so only the exact text
            // "ChannelsOverviewMenu" creates the control.
            if (userControlId.Equals("ChannelsOverviewMenu"))
            {
                return new ChannelsOverviewControl();
            }

            return null;
        }
    }
}
