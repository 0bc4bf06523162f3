/*
 * Initializes a coded interface member that has an associated data member init protection element,
 * either by writing a computed value or by letting the element protect itself.
 */
using System;
using System.Linq.Expressions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.CodedMemberInitializer
{
    internal class WithProtectionElementInitializer : CodedMemberInitializerBase
    {
        public WithProtectionElementInitializer(IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory, ICodedTreeBSignatureResolver codedTreeBSignatureResolver, IEnumerable<IPlainToCodedValueCalculator> plainToCodedValueCalculators)
            : base(failsafeCodedProtectionFactory, codedTreeBSignatureResolver, plainToCodedValueCalculators)
        {
            // empty.
        }

        public override Expression<Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer>> InitializerSelector
        {
            get
            {
                // The selector picks this initializer only for members with an entry in
                // AssociatedProtectionElements and returns null otherwise, so Initialize can index
                // that map without a check.
                return (member, initdata) => initdata.AssociatedProtectionElements.ContainsKey(member) ? this : null;
            }
        }

        public override void Initialize(ICompileInterfaceMember member, IEvtalinbleInitData data)
        {
            // The tuple holds the long in Item1 and its ValueDatabaseType in Item2, and GetValue
            // takes them in the opposite order.
            Tuple<long, ValueDatabaseType> typedValue = GetTypedValue(member, data);
            IDataMemberInitProtectionElement protectionElement = data.AssociatedProtectionElements[member];
            // When SetValueActive is set, the element computes the value from the block, the type
            // and the long, and this initializer writes it. Otherwise nothing is written here and
            // the element's own Protect runs instead.
            if (protectionElement.SetValueActive)
            {
                long value = protectionElement.GetValue(data.BlockEvtalinble, typedValue.Item2, typedValue.Item1);
                SetValue(member, value, data);
            }
            else
            {
                protectionElement.Protect();
            }
        }
    }
}
