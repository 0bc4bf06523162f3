/*
 * Resolves a parameter, contravariant in its type, to the functional element it targets.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IParameterTargetsResolver<in TParam>
    {
        IFunctionalElement GetFunctionalElementByParameter(TParam param);
    }
}
