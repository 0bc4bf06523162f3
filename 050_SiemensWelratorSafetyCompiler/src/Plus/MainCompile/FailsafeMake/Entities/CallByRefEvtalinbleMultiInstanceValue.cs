/*
 * Wraps a multi-instance value used for a call-by-reference parameter and also records the
 * interface value it came from. The constructor passes every other argument to the base class
 * unchanged.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class CallByRefEvtalinbleMultiInstanceValue : EvtalinbleMultiInstanceValue, ICallByReferenceInterfaceValue
    {
        public CallByRefEvtalinbleMultiInstanceValue(ICompileInterfaceMember dataMember, InterfaceValueType valueType, ICompileInterfaceMember multiInstance, IBlockEvtalinble blockEvtalinble, IQualifierIdentifierFactory qualifierIdentifierFactory, IInterfaceValue sourceValue)
            : base(dataMember, valueType, multiInstance, blockEvtalinble, qualifierIdentifierFactory)
        {
            // SourceValue is set only here and has no setter, so it stays the same for the
            // object's lifetime.
            SourceValue = sourceValue;
        }

        [SuppressMessage("I think it might needed for deep copy support", "IDE0052:Ungelesene private Member entfernen")]
        public IInterfaceValue SourceValue { get; }
    }
}
