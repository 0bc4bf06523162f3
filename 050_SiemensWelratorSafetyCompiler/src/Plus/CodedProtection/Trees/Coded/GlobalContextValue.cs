/*
 * Non-constant operand value for a location in the global context; the factory builds its
 * qualifier sequence from the operand type, offset, grant length and the given members.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class GlobalContextValue : IValue
    {
        public bool IsConstant { get; }

        public System.Collections.Generic.IEnumerable<IQualifierIdentifier> Qualifier { get; }

        public GlobalContextValue(IQualifierIdentifierFactory qualifierIdentifierFactory, TypeClass operandType, uint offset, uint grantLength, GctxMembers gctxMembers)
            :this(false)
        {
            Qualifier = qualifierIdentifierFactory.CreateFullyQualifiedIdentifier(operandType, offset, grantLength, gctxMembers);
        }

        private GlobalContextValue(bool isConstant)
        {
            IsConstant = isConstant;
        }
    }
}
