/*
 * Declares one contract that turns a field name, a parameter list and an identifier context into a
 * string.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IParameterResolver
    {
        string Resolve(string fieldName, List<Parameter> parameters, IIdentifierContext context);
    }
}
