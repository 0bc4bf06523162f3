using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Parses an operand's expression and its parameters into instance parts and a field part. The V13 operators are a
    /// plain move (every dot-separated part but the last is an instance, the last the field) and a call (every
    /// dot-free part is an instance, the field stays empty).
    /// </summary>
    internal class ParameterExpressionParser : IParameterExpressionParser
    {
        /// <summary>
        /// Instances get running numbers across all matches; the field takes the parameters whose Instance equals the
        /// count of instances. A failed parse still returns a non-null info with no instances.
        /// </summary>
        public bool Parse(string expression, List<Parameter> parameters, OperatorType operatorType, out OperandInfo operandInfo)
        {
            operandInfo = new OperandInfo();
            var regex = m_RegexByOperatorType[operatorType];
            if (regex.IsMatch(expression))
            {
                var instanceNumber = 0;
                foreach (Match matchedGroup in regex.Matches(expression))
                {
                    foreach (Capture instance in matchedGroup.Groups["inst"].Captures)
                    {
                        operandInfo.Instances.Add(new OperandExpressionInfo(instance.Value, GetAssignedParameters(instanceNumber++, parameters).ToArray()));
                    }
                    operandInfo.Parameter = new OperandExpressionInfo(matchedGroup.Groups["field"].Value, GetAssignedParameters(instanceNumber, parameters).ToArray());
                }
                return true;
            }
            return false;
        }

        private IEnumerable<Parameter> GetAssignedParameters(int instanceNumber, List<Parameter> parameters)
        {
            return parameters.Where(t => t.Instance == instanceNumber);
        }

        // Pattern: p1.p2.p3.fieldName
        private const string PatternMoveOperands = @"^(?:(?<inst>[^\.]+)\.)*(?<field>[^\.]+)*";
        private const string PatternCallOperands = @"(?<inst>[^\.]+)";

        private readonly IDictionary<OperatorType, Regex> m_RegexByOperatorType = new Dictionary<OperatorType, Regex>
        {
            { OperatorType.Call, new Regex(PatternCallOperands) },
            { OperatorType.PlainMove, new Regex(PatternMoveOperands) }
        };

        public class OperandInfo
        {
            public OperandExpressionInfo Parameter { get; set; }

            public List<OperandExpressionInfo> Instances { get; } = new List<OperandExpressionInfo>();
        }
    }
}
