/*
 * Collects the identifier accessors supplied by every plain system signature extension. It answers
 * identifier requests by delegating to the first accessor that declares itself responsible for an
 * operand's parameter type, while operators get fixed small numbers from a local table. Accessors
 * are asked in the order the extensions and their plugins enumerate them, so when two accessors
 * claim the same type, the earlier one wins.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class IdentifierAccessorFacade : IIdentifierAccessorFacade
    {
        /// <summary>
        /// GetIdentifierForOperator throws KeyNotFoundException for any operator type not listed
        /// here.
        /// </summary>
        private readonly IDictionary<OperatorType, uint> m_OperatorIdentfiers = new Dictionary<OperatorType, uint>
        {
            {OperatorType.PlainMove, 2 },
            {OperatorType.Call, 1 },
            {OperatorType.PlainComConverter, 3 },
            {OperatorType.Reference, 4 }
        };
        private IList<IIdentifierAccessor> m_IdentifierAccessors = new List<IIdentifierAccessor>();

        public IdentifierAccessorFacade(IEnumerable<IPlainSystemSignatureExtension> plainSystemSignatureExtensions)
        {

            foreach (IPlainSystemSignatureExtension systemSignatureExtension in plainSystemSignatureExtensions)
            {
                foreach (IIdentifierAccessor identifierAccessorPlugin in systemSignatureExtension.GetSystemSignatureIdentifierAccessorPlugin().GetIdentifierAccessors())
                {
                    m_IdentifierAccessors.Add(identifierAccessorPlugin);
                }
            }
        }

        public uint GetIdentifierForInstance(OperandExpressionInfo instanceInfo, IIdentifierContext context)
        {
            Parameter param = GetSingleParameter(instanceInfo);
            if (param.TypeSpecified)
            {
                foreach (IIdentifierAccessor identifierAccessorPlugin in m_IdentifierAccessors)
                {
                    if (identifierAccessorPlugin.IsResponsibleFor(param.Type))
                    {
                        return identifierAccessorPlugin.GetIdentifierForInstance(param.Type, context);
                    }
                }
            }
            // Reached when no collected accessor is responsible for the parameter type.
            throw new FunctionalSignatureException("Requested the identifier of an uknown instance type " + instanceInfo.Value);
        }

        public uint GetIdentifierForOperator(OperatorType type)
        {
            return m_OperatorIdentfiers[type];
        }

        public string GetDebugInfoFor(OperandExpressionInfo instanceInfo, IIdentifierContext context)
        {
            Parameter param = GetSingleParameter(instanceInfo);
            foreach (IIdentifierAccessor identifierAccessorPlugin in m_IdentifierAccessors)
            {
                if (identifierAccessorPlugin.IsResponsibleFor(param.Type))
                {
                    // Returns the accessor's debug text; "n.a." is returned only when no accessor
                    // claims the type, while a malformed operand still throws in
                    // GetSingleParameter.
                    return identifierAccessorPlugin.GetDebugInfoFor(param.Type, context);
                }
            }
            return "n.a.";
        }

        private Parameter GetSingleParameter(OperandExpressionInfo instanceInfo)
        {
            // An operand qualifies only with exactly one parameter whose type is specified; an
            // operand with two parameters, or none, throws.
            if (instanceInfo.HasParameters && instanceInfo.Parameters.Count == 1 && instanceInfo.Parameters[0].TypeSpecified)
            {
                return instanceInfo.Parameters[0];
            }
            throw new FunctionalSignatureException("Detected an operandinfo instance without parameter or type: " + instanceInfo.Value);
        }
    }
}
