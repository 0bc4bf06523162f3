/*
 * Single entry for identifier numbers of operand instances and of operator types, plus debug text
 * for an operand.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface IIdentifierAccessorFacade
   {
      uint GetIdentifierForInstance(OperandExpressionInfo instanceInfo, IIdentifierContext context);
      uint GetIdentifierForOperator(OperatorType type);
      string GetDebugInfoFor(OperandExpressionInfo instanceInfo, IIdentifierContext context);
   }
}
