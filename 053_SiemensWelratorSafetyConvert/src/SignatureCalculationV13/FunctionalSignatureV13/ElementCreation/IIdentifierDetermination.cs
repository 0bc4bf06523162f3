/*
 * Contract mapping a parameter type in an identifier context to a uint identifier, its name, and
 * debug text lines as a string array.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IIdentifierDetermination
    {
        uint GetIdentifier(ParameterType parameterType, IIdentifierContext context);
        string[] GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context);
        string GetIdentifierName(ParameterType parameterType, IIdentifierContext context);
    }
}
