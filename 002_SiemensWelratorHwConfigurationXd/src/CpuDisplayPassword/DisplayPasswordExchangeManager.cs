/*
 * Decides, during a CPU exchange, whether the display password must be reset because the source
 * and target display submodules use different encryption algorithm versions, and then carries out
 * that reset. The pre-exchange check logs a UI message and stores a flag in the exchange's custom
 * arguments. The post-exchange step reads that flag back, so it depends on the pre-exchange check
 * having run first on the same exchange data. Both steps act on the exchange's current object
 * through one data access created in the constructor.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    /// <summary>
    /// Exchange manager for Display Password attribute.
    /// </summary>
    internal class DisplayPasswordExchangeManager : IDisplayPasswordExchangeManager
    {
        /// <summary>
        /// Key under which the pre-exchange step records that a message was logged, which is the
        /// hand-off to the post-exchange reset.
        /// </summary>
        private const string IsLogMessageAdded = "DisplayPasswordEncryptionChangeLogMessageAdded";

        private readonly IConfigBase m_DisplaySubmodule;

        private readonly IExchangeActionData m_ExchangeData;

        private readonly ICpuDisplayPasswordConfigObjectDataAccess m_CpuDisplayPasswordConfigObjectDataAccess;

        private readonly ICpuDisplayPasswordDataAccessFactory m_CpuDisplayPasswordDataAccessFactory;

        internal DisplayPasswordExchangeManager(IExchangeActionData exchangeData, ICpuDisplayPasswordDataAccessFactory cpuDisplayPasswordDataAccessFactory)
        {
            this.m_ExchangeData = exchangeData;
            this.m_DisplaySubmodule = this.m_ExchangeData.CurrentObject;
            this.m_CpuDisplayPasswordDataAccessFactory = cpuDisplayPasswordDataAccessFactory;
            // The data access is bound to the current exchange object once, so both exchange steps
            // read and write the same submodule.
            this.m_CpuDisplayPasswordConfigObjectDataAccess = this.m_CpuDisplayPasswordDataAccessFactory.Create(this.m_DisplaySubmodule);
        }

        bool IDisplayPasswordExchangeManager.IsLogMessageAddedOnPreExchange()
        {
            // Without display protection there is no password to invalidate, so no message is
            // logged and no flag is set.
            if (!this.m_CpuDisplayPasswordConfigObjectDataAccess.EnableDisplayProtection)
            {
                return false;
            }

            var sourceDisplaySubmodule = this.m_ExchangeData.GetFirstItem(
                this.m_DisplaySubmodule,
                ActionObjectRoles.CpuSourceDisplaySubmodule) as IActionDataExchangeItem;
            if (sourceDisplaySubmodule == null)
            {
                return false;
            }

            // The source version comes from the source item's object type, while the target
            // version comes from the current configured object.
            var sourceEncryptionAlgorithmVersion = this.m_CpuDisplayPasswordDataAccessFactory.Create(sourceDisplaySubmodule.ConfigObjectType).DisplayPasswordEncryptionAlgorithmVersion;
            var targetEncryptionAlgorithmVersion = this.m_CpuDisplayPasswordConfigObjectDataAccess.DisplayPasswordEncryptionAlgorithmVersion;

            if (targetEncryptionAlgorithmVersion == sourceEncryptionAlgorithmVersion)
            {
                return false;
            }
            else
            {
                string logMessage;
                // For example, a target version of 1 and a source version of 2 select the
                // higher-algorithm message, and 2 against 1 selects the lower one.
                if (targetEncryptionAlgorithmVersion < sourceEncryptionAlgorithmVersion)
                {
                    logMessage = "Exc_ToHigherEncryptionAlgorithmModule_ResetDisplayPassword";
                }
                else
                {
                    logMessage = "Exc_ToLowerEncryptionAlgorithmModule_ResetDisplayPassword";
                }

                this.LogExchangeMessage(logMessage);

                // Stores true only when a message was logged; equal versions or a missing source
                // leave the key unset.
                this.m_ExchangeData.CustomArguments.Add(IsLogMessageAdded, true);

                return true;
            }
        }

        void IDisplayPasswordExchangeManager.ResetPasswordOnPostExchange()
        {
            // A null value means the pre-exchange step never set the flag, so nothing is reset.
            var version = this.m_ExchangeData.CustomArguments[IsLogMessageAdded];
            if (version == null)
            {
                return;
            }

            if ((bool)version)
            {
                // Switching protection off and back on is the step paired with the reset-password
                // message logged before the exchange.
                this.m_CpuDisplayPasswordConfigObjectDataAccess.EnableDisplayProtection = false;

                this.m_CpuDisplayPasswordConfigObjectDataAccess.EnableDisplayProtection = true;
            }
        }

        private void LogExchangeMessage(string exchangeLogMessage)
        {
            this.m_ExchangeData.FeedbackContext.Log(
                "CpuDisplayPasswordProviderFeedback",
                exchangeLogMessage,
                DisplayStrategy.ShowInUi,
                new MessageCellParameters(null, null));
        }
    }
}
