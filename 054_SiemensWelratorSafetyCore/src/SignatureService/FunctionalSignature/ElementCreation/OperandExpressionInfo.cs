/*
 * Holds one dotted segment of an operand expression with the parameters assigned to it. When no
 * parameters are given, Parameters stays null and HasParameters stays false, so callers must check
 * HasParameters first.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class OperandExpressionInfo
    {
        public OperandExpressionInfo(string value, params Parameter[] parameters)
        {
            Value = value;
            if (parameters != null && parameters.Length != 0)
            {
                Parameters = new List<Parameter>(parameters);
                HasParameters = true;
            }
        }

        public string Value { get; }

        public List<Parameter> Parameters { get; }

        public bool HasParameters { get; }
    }
}
