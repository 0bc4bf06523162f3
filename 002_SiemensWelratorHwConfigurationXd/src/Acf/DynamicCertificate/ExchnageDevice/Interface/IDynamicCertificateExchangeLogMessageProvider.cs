using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ExchnageDevice.Interface 
{
    /// <summary>
    /// IDynamicCertificateExchangeLogMessageProvider interface
    /// </summary>
    interface IDynamicCertificateExchangeLogMessageProvider
    {
        /// <summary>
        /// Logs the dynamic certificate settings while exchnaging devices(S7-1500<->S7-1500), (S7-1500<->S7-1200)
        /// </summary>
        /// <param name="actionData"></param>
        void ExchangeLogMessageUpgrade(IExchangeActionData actionData);
    }
}
