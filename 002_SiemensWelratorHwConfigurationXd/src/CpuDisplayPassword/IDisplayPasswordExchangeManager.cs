/*
 * Pre-exchange check that reports whether a log message was added, and a post-exchange password
 * reset.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    internal interface IDisplayPasswordExchangeManager
    {
        bool IsLogMessageAddedOnPreExchange();

        void ResetPasswordOnPostExchange();
    }
}
