/*
 * Declares a factory that creates the selector for ISafetyClient instances.
 */
namespace Siemens.Welrator.Safety.Tia.SafetyClientService
{
    internal interface ISafetyClientServiceFactory
    {
        ISafetyClientSelector<Siemens.Welrator.Safety.Interface.ISafetyClient> CreateSafetyClientSelector();
    }
}
