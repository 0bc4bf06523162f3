/*
 * Contract giving uint identifiers for an operand instance within an identifier context and for an
 * operator type, plus debug text for the instance.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IIdentifierAccessor
    {
        uint GetIdentifierForInstance(OperandExpressionInfo instanceInfo, IIdentifierContext context);
        uint GetIdentifierForOperator(OperatorType type);
        string GetDebugInfoFor(OperandExpressionInfo instanceInfo, IIdentifierContext context);
    }
}
