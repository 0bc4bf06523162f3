/*
 * Parses a parameter expression for an operator type into operand info and returns success;
 * parameters is a List, so the parser can change it.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IParameterExpressionParser
    {
        bool Parse(string expression, List<Parameter> parameters, OperatorType operatorType, out ParameterExpressionParser.OperandInfo operandInfo);
    }
}
