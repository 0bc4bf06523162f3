/*
 * Selects array members whose name, or array name, ends in "_C" and initializes them by passing
 * each child element, with the same init data, to data.ProtectMember; no value is written for the
 * array member itself.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.CodedMemberInitializer
{
	internal class CodedArrayInitializer : CodedMemberInitializerBase
	{
		public CodedArrayInitializer(IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory,
			ICodedTreeBSignatureResolver codedTreeBSignatureResolver,
			IEnumerable<IPlainToCodedValueCalculator> plainToCodedValueCalculators)
			: base(
				failsafeCodedProtectionFactory,
				codedTreeBSignatureResolver,
				plainToCodedValueCalculators)
		{
		}

		public override Expression<Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer>> InitializerSelector
		{
			get
			{
				// The selector yields this initializer or null, and a null result means the member
				// is not handled here.
				return
					(member, initdata) =>
						IsCodedVariable(member) && member.TypeData.IsArray
						? this
						: (ICodedMemberInitializer)null;
			}
		}

		public override void Initialize(ICompileInterfaceMember member, IEvtalinbleInitData data)
		{
			// An array with no children leaves the init data untouched, and elements are visited
			// in the order member.Children gives.
			foreach (ICompileInterfaceMember arrayChild in member.Children)
			{
				data.ProtectMember(arrayChild, data);
			}
		}
	}
}
