namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    public interface IFModuleInitDataFunctionalElement
    {
    }
}
