/*
 * Parses an operand against parameters for an operator type; the bool reports success and the
 * operand info comes out.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;

   internal interface IParameterExpressionParser
   {
      bool Parse(Operand operand, List<Parameter> parameters, OperatorType operatorType, out ParameterExpressionParser.OperandInfo operandInfo);
   }
}
