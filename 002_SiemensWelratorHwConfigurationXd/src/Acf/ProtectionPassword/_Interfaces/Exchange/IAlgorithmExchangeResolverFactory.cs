/*
 * Factory whose parameterless Create method supplies an IAlgorithmExchangeResolver, needing no
 * input from the caller.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Interfaces.Exchange
{
    interface IAlgorithmExchangeResolverFactory
    {
        IAlgorithmExchangeResolver Create();
    }
}
