/*
 * Exposes system blocks as a container functional element.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface ISystemBlocksOwner
    {
        IContainerFunctionalElement SystemBlocksHandler { get; }
    }
}
