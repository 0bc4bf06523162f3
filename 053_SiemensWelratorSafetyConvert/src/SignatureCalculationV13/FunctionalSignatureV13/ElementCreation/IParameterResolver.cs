using System.Collections.Generic;
using Parameter = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parameter;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IParameterResolver
    {
        string Resolve(string fieldName, List<Parameter> parameters, IIdentifierContext context);
    }
}
