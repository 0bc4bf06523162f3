/*
 * Represents a D-signature operand value in one of two forms. One is a constant integer wrapped as
 * a single constant qualifier. The other is a compile-interface data member that the factory
 * expands into its fully qualified identifier. Both constructors set every property once, so the
 * object does not change afterwards.
 */
using System.Diagnostics;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    [DebuggerDisplay("Value:{Siemens.Simatic.Safety.Common.Qualifiers.QualifierIdentifier.DebugConvertDisplay(this)}")]
    internal class DSignatureValue : IDSignatureValue
    {
        public bool IsConstant { get; }

        public System.Collections.Generic.IEnumerable<IQualifierIdentifier> Qualifier { get; }

        public DSignatureValue(int value, IQualifierIdentifierFactory qualifierIdentifierFactory)
        {
            IsConstant = true;
            // A one-element array, so a constant value always yields exactly one qualifier.
            Qualifier = new[] { qualifierIdentifierFactory.CreateQualifierForConstant(value) };
        }

        public DSignatureValue(ICompileInterfaceMember dataMember, IQualifierIdentifierFactory qualifierIdentifierFactory)
        {
            IsConstant = false;
            Qualifier = qualifierIdentifierFactory.CreateFullyQualifiedIdentifier(dataMember, false);
        }
    }
}
