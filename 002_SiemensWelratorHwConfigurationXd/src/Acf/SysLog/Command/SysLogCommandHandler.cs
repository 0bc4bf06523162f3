using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Command
{
    /// <summary>
    /// Reads the selected system-logging properties of the CPU common module through the common
    /// get-properties command (the same way the certificate usage dialog reads its properties).
    /// </summary>
    internal class SysLogCommandHandler : ISysLogCommandHandler
    {
        private const string ServiceId = "Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory";
        private readonly ICoreObject m_CoreObject;
        private readonly IHwcnCommonCommandFactory m_CommonCommandFactory;

        internal SysLogCommandHandler(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
            m_CommonCommandFactory = Basics.Utilities.GeneralUtilities.GetWorkingContext(m_CoreObject).DlcManager.Load(ServiceId, true) as IHwcnCommonCommandFactory;
        }

        /// <summary>
        /// Null unless the command succeeds.
        /// </summary>
        IPropertyContainer ISysLogCommandHandler.CallCommandGetProperties(IEnumerable<string> selectedProperties)
        {
            var getPropertiesCommand = m_CommonCommandFactory.CreateCommand<IGetPropertiesCommand>();
            var commandItem = getPropertiesCommand.AddGetSelectedPropertiesCommandItem(m_CoreObject, selectedProperties);
            if (getPropertiesCommand.Execute() != CommonCommandResult.Success)
            {
                return null;
            }
            return commandItem.Properties;
        }
    }
}
