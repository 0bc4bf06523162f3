/*
 * Fetches a chosen set of properties for the container of a core object through a shared command
 * factory. The constructor resolves that factory once from the object's working context by service
 * id. CallCommandGetProperties then builds a get-properties command, adds one item for the
 * container with the requested names and executes it. It returns the item's property container
 * only when execution reports Success, and null otherwise.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Command
{
    class CertificateUsageCommandHandler: ICertificateUsageCommandHandler
    {
        #region Private Fields

        /// <summary>
        /// Service id passed to DlcManager.Load to obtain the common command factory.
        /// </summary>
        private const string ServiceId = "Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory";
        private readonly ICoreObject m_CoreObject;
        private readonly IHwcnCommonCommandFactory m_CommonCommandFactory;

        #endregion

        internal CertificateUsageCommandHandler(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;

            // The factory is loaded once per handler and reused by every later call; the `as` cast
            // leaves the field null if the loaded service does not implement
            // IHwcnCommonCommandFactory.
            m_CommonCommandFactory = Basics.Utilities.GeneralUtilities.GetWorkingContext(m_CoreObject).DlcManager.Load(ServiceId, true) as IHwcnCommonCommandFactory;
        }
        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="selectedProperties">The selected properties.</param>
         IPropertyContainer ICertificateUsageCommandHandler.CallCommandGetProperties(IEnumerable<string> selectedProperties)
        {
            var getPropertiesCommand = m_CommonCommandFactory.CreateCommand<IGetPropertiesCommand>();

            // Properties are read from the container of the core object, not from the core object
            // itself.
            var containerobj = Basics.Utilities.NavigationUtilities.GetContainer(m_CoreObject);

            // The item is kept because its Properties are only filled in and read after Execute.
            var commandItem = getPropertiesCommand.AddGetSelectedPropertiesCommandItem(containerobj, selectedProperties);

            var commandResult = getPropertiesCommand.Execute();


            // Any result other than Success yields null; CertificateUsageViewModel checks for null
            // and then creates no adapters.
            if (commandResult != CommonCommandResult.Success)
            {
                return null;
            }

            return commandItem.Properties;

        }
    }
}
