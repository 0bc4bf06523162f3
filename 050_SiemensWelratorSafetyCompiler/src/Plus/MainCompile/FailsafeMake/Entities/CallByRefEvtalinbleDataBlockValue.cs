/*
 * Wraps a data block value so that it also carries the interface value it was passed from in a
 * by-reference call. Every argument except the source value is forwarded unchanged to the base
 * data block value, and the source is kept as a read-only property.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class CallByRefEvtalinbleDataBlockValue : EvtalinbleDataBlockValue, ICallByReferenceInterfaceValue
    {
        public CallByRefEvtalinbleDataBlockValue(ICompileInterfaceMember dataMember,
                                   InterfaceValueType valueType,
                                   IFDataBlock block,
                                   IBlockEvtalinble blockEvtalinble,
                                   IQualifierIdentifierFactory qualifierIdentifierFactory,
                                   IInterfaceValue sourceValue)
            : base(dataMember, valueType, block, blockEvtalinble, qualifierIdentifierFactory)
        {
            // Stored as given, with no null check, so a null source stays null in SourceValue.
            SourceValue = sourceValue;
        }

        #region Implementation of ICallByReferenceInterfaceValue

        public IInterfaceValue SourceValue { get; }

        #endregion
    }
}
