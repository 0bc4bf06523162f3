/*
 * Holds one part of a parsed operand expression together with the parameters assigned to it.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class OperandExpressionInfo
    {
        public OperandExpressionInfo(string value, params Parameter[] parameters)
        {
            Value = value;
            // Without parameters, Parameters stays null and HasParameters false, so HasParameters
            // must be checked first.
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
