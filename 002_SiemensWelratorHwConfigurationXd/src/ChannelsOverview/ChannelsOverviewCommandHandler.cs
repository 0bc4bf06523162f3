/*
 * Reads a named property set from one core object by running a get-properties command. The command
 * factory comes from that object's working context. The result is null when the factory cannot be
 * loaded, the command cannot be created or its execution does not report Okay.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview
{
    internal class ChannelsOverviewCommandHandler : IChannelsOverviewCommandHandler
    {
        private readonly ICoreObject m_CpuCommonModule;
        internal ChannelsOverviewCommandHandler(ICoreObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }
        IPropertyContainer IChannelsOverviewCommandHandler.GetPropertyContainer(string identifierOfProperties)
        {
            // Each null-conditional step lets a failed factory load or command creation leave
            // command null. That case then falls through to the null return below.
            IGetPropertiesCommand command = (Siemens.Welrator.HwConfiguration.Basics.Utilities.GeneralUtilities.GetWorkingContext(m_CpuCommonModule).DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory", true) as IHwcnCommonCommandFactory)?.CreateCommand<IGetPropertiesCommand>();
            IGetPropertiesCommandItem item = command?.AddGetPropertiesItem(m_CpuCommonModule, identifierOfProperties);
            // A null command makes this comparison true, so item is never read when it could be
            // null.
            if (command?.Execute() != CommonCommandResult.Okay)
            {
                return null;
            }
            return item.Properties;
        }
    }
}
