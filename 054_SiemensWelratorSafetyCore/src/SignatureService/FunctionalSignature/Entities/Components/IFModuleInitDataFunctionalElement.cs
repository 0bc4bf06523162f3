namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// The functional element of the init data of an I/O module.
    /// </summary>
    internal interface IFModuleInitDataFunctionalElement : IFunctionalElement
    {
    }
}
