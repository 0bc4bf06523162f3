/*
 * Splits an operand's value into instance segments and a field name, using a regex chosen by
 * operator type, and assigns each parameter to a segment by its Instance number. Parse fills an
 * OperandInfo whose Instances follow the order of the segments and whose Parameter holds the
 * field, and the transformer consumes that result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class ParameterExpressionParser : IParameterExpressionParser
    {
        #region constructor

        public ParameterExpressionParser()
        {
        }

        #endregion constructor

        #region public methods

        /// <summary>
        /// Parses the value of the operand and the assigned parameters into objects.
        /// </summary>
        public bool Parse(Operand operand, List<Parameter> parameters, OperatorType operatorType, out OperandInfo operandInfo)
        {
            operandInfo = new OperandInfo();
            // The five predicates are mutually exclusive, so dictionary order does not decide the
            // choice; an operator type that matches none makes First throw
            // InvalidOperationException.
            var regex = GetRegexByOperatorType(operatorType, operand);
            // The move and reference pattern can match an empty string, so it always succeeds; the
            // other patterns fail on an empty value, and Parse then returns false.
            if (regex.IsMatch(operand.Value))
            {
                var matchedGroups = regex.Matches(operand.Value);
                var instanceNumber = 0;
                foreach (Match matchedGroup in matchedGroups)
                {
                    foreach (Capture instance in matchedGroup.Groups["inst"].Captures)
                    {
                        // Segments are numbered 0, 1, 2 across all matches: for a move operand
                        // "a.b.c", a gets the parameters with Instance 0, b those with Instance 1,
                        // and the field c those with Instance 2.
                        operandInfo.Instances.Add(new OperandExpressionInfo(instance.Value, GetAssignedParameters(instanceNumber++, parameters).ToArray()));
                    }
                    // The call pattern has no field group, so the field is empty. With several
                    // matches, as for "a.b" under Call, each match overwrites Parameter, and the
                    // last one, holding the parameters numbered 2, remains.
                    operandInfo.Parameter = new OperandExpressionInfo(matchedGroup.Groups["field"].Value, GetAssignedParameters(instanceNumber, parameters).ToArray());
                }
                return true;
            }
            return false;
        }

        #endregion public methods


        #region private methods

        private Regex GetRegexByOperatorType(OperatorType operatorType, Operand operand)
        {
            return m_RegexByOperatorType.First(t => t.Key(operatorType, operand)).Value;
        }

        private IEnumerable<Parameter> GetAssignedParameters(int instanceNumber, List<Parameter> parameters)
        {
            return parameters.Where(t => t.Instance == instanceNumber);
        }

        #endregion private methods

        #region fields

        // Pattern: p1.p2.p3.fieldName
        private const string PatternMoveCombinedTypeOperands = @"(?<field>.+)";
        private const string PatternMoveOperands = @"^(?:(?<inst>[^\.]+)\.)*(?<field>[^\.]+)*";
        private const string PatternCallOperands = @"(?<inst>[^\.]+)";
        private const string PatternComConverterOperands = @"(?<field>.+)";

        private readonly IDictionary<System.Func<OperatorType,Operand,bool>, Regex> m_RegexByOperatorType 
            = new Dictionary<System.Func<OperatorType,Operand, bool>, Regex>
                  {
                      {(operatorType,operand) => operatorType == OperatorType.Call, new Regex(PatternCallOperands)} ,
                      {(operatorType,operand) => operatorType == OperatorType.PlainMove && !operand.IsCombinedType, new Regex(PatternMoveOperands)},
                      {(operatorType, operand) => operatorType == OperatorType.PlainMove && operand.IsCombinedType, new Regex(PatternMoveCombinedTypeOperands)},
                      {(operatorType, operand) => operatorType == OperatorType.Reference, new Regex(PatternMoveOperands)},
                      {(operatorType, operand) => operatorType == OperatorType.PlainComConverter, new Regex(PatternComConverterOperands)}
                  };

        public class OperandInfo
        {
            public OperandExpressionInfo Parameter { get; set; }
            
            public List<OperandExpressionInfo> Instances { get; } = new List<OperandExpressionInfo>();
        }
        #endregion fields
    }
}
