/*
 * Computes numeric identifiers and debug strings for instance operands and operators. An instance
 * operand must carry exactly one parameter with a specified type. That type selects one of five
 * determination strategies through a two-step lookup, and the strategy computes the identifier
 * from the parameter type and the caller's identifier context. Operator identifiers come from a
 * fixed table instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>Identifiert elements</summary>
    internal class IdentifierAccessor : IIdentifierAccessor
    {
        /// <summary>
        /// One strategy object per determiner, created with each accessor. The module driver and
        /// cover strategies each receive their own CodedIdentificationStartValues instance.
        /// </summary>
        private readonly IDictionary<IdentifierDeterminer, IIdentifierDetermination> m_IdentifierDeterminationInstances =
            new Dictionary<IdentifierDeterminer, IIdentifierDetermination>
            {
                {IdentifierDeterminer.Constant, new ConstantIdentifierDetermination()},
                {
                    IdentifierDeterminer.ModuleDriver,
                    new ModuleDriverIdentifierDetermination(new CodedIdentificationStartValues())
                },
                {IdentifierDeterminer.ChannelDriver, new ChannelDriverIdentifierDetermination()},
                {IdentifierDeterminer.Cover, new CoverIdentifierDetermination(new CodedIdentificationStartValues())},
                {IdentifierDeterminer.QConvert, new QConvertIdentifierDetermination()}
            };

        /// <summary>
        /// Only PlainMove and Call have identifiers; any other OperatorType is absent from this
        /// table.
        /// </summary>
        private readonly IDictionary<OperatorType, uint> m_OperatorIdentfiers =
            new Dictionary<OperatorType, uint>
            {
                {OperatorType.PlainMove, 0x02},
                {OperatorType.Call, 0x01}
            };

        /// <summary>
        /// Several parameter types share a strategy. For example, CoverIn, Cover and CoverOut all
        /// go to the cover strategy, which is still passed the original parameter type.
        /// </summary>
        private readonly IDictionary<ParameterType, IdentifierDeterminer> m_InstanceIdentifierMapping =
            new Dictionary<ParameterType, IdentifierDeterminer>
            {
                {ParameterType.Channel, IdentifierDeterminer.ChannelDriver},
                {ParameterType.CoverIn, IdentifierDeterminer.Cover},
                {ParameterType.Cover, IdentifierDeterminer.Cover},
                {ParameterType.CoverOut, IdentifierDeterminer.Cover},
                {ParameterType.MainSafety, IdentifierDeterminer.Constant},
                {ParameterType.MainSafety_C, IdentifierDeterminer.Constant},
                {ParameterType.ReceiveModule, IdentifierDeterminer.ModuleDriver},
                {ParameterType.SendModule, IdentifierDeterminer.ModuleDriver},
                {ParameterType.F_CTRL1, IdentifierDeterminer.Constant},
                {ParameterType.F_CTRL2, IdentifierDeterminer.Constant},
                {ParameterType.F_CTRLD, IdentifierDeterminer.Constant},
                {ParameterType.QConvert, IdentifierDeterminer.QConvert}
            };

        private enum IdentifierDeterminer
        {
            Constant,
            ModuleDriver,
            ChannelDriver,
            Cover,
            QConvert
        }

        #region IIdentifierAccessor Members

        /// <summary>
        /// Throws FunctionalSignatureException when the operand lacks a single typed parameter or
        /// its type has no mapping. Otherwise it returns whatever the mapped strategy computes, and
        /// that strategy may itself throw when the context lacks the data it needs.
        /// </summary>
        public uint GetIdentifierForInstance(OperandExpressionInfo instanceInfo, IIdentifierContext context)
        {
            var parameter = GetSingleParameter(instanceInfo);

            IdentifierDeterminer determiner;
            if (parameter.TypeSpecified &&
                m_InstanceIdentifierMapping.TryGetValue(parameter.Type, out determiner))
                return m_IdentifierDeterminationInstances[determiner].GetIdentifier(parameter.Type, context);

            throw new FunctionalSignatureException(
                "Requested the identifier of an unknown instance type " + instanceInfo.Value);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an operator type missing from the table.
        /// </summary>
        public uint GetIdentifierForOperator(OperatorType type)
        {
            return m_OperatorIdentfiers[type];
        }

        /// <summary>
        /// Produces text of the form name(identifier[parts]). For example, a strategy naming itself
        /// N, computing 42 and reporting parts 3 and 5 yields N(42[3, 5]). The identifier is
        /// rendered in invariant culture, and computing it here can throw just as it can in
        /// GetIdentifierForInstance.
        /// </summary>
        public string GetDebugInfoFor(OperandExpressionInfo instanceInfo, IIdentifierContext context)
        {
            var parameter = GetSingleParameter(instanceInfo);

            IdentifierDeterminer determiner;
            if (m_InstanceIdentifierMapping.TryGetValue(parameter.Type, out determiner))
            {
                var identifictionDetermination = m_IdentifierDeterminationInstances[determiner];
                var builder = new StringBuilder();
                builder.Append(identifictionDetermination.GetIdentifierName(parameter.Type, context));
                builder.Append("(");
                builder.Append(identifictionDetermination.GetIdentifier(parameter.Type, context)
                    .ToString(CultureInfo.InvariantCulture));
                builder.Append("[");
                // Parts are joined with ", " (comma, then a space).
                builder.Append(string.Join(", ", identifictionDetermination.GetDebugInfoFor(parameter.Type, context)));
                builder.Append("])");

                return builder.ToString();
            }
            throw new FunctionalSignatureException(string.Format(
                "Requested the identifier of an uknown parametertype {0}", parameter.Type));
        }

        #endregion

        /// <summary>
        /// Yields the parameter only when the operand has parameters, exactly one of them, and that
        /// one has TypeSpecified. Zero parameters, two or more, or a single untyped one all throw
        /// FunctionalSignatureException. HasParameters is checked first so that Parameters is not
        /// read when it is absent.
        /// </summary>
        private Parameter GetSingleParameter(OperandExpressionInfo instanceInfo)
        {
            var functionInstanceType = instanceInfo.HasParameters && instanceInfo.Parameters.Count == 1
                ? instanceInfo.Parameters.FirstOrDefault(p => p.TypeSpecified)
                : null;
            if (functionInstanceType != null)
                return functionInstanceType;

            throw new FunctionalSignatureException(
                "Detected an operandinfo instance without parameter or type: " + instanceInfo.Value);
        }
    }
}
