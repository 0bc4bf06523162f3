/*
 * Initializes coded members, those whose name or array name ends in "_C", by adding the instance
 * B-sum to their coded value and storing the result tagged Coded. The selector has no array check,
 * so coded arrays match both this selector and the one in CodedArrayInitializer.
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
	internal class CodedInitializer : CodedMemberInitializerBase
	{
		public CodedInitializer(IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory,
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
				return
					(member, initdata) =>
						IsCodedVariable(member)
						? this
						: (ICodedMemberInitializer)null;
			}
		}

		public override void Initialize(ICompileInterfaceMember member, IEvtalinbleInitData data)
		{
			// GetValue has already passed the stored or default value through the calculator for
			// its type; if it returns 100 and InstanceBSum is 7, SetValue gets 107 to convert and
			// store.
			long value = GetValue(member, data);
			value += data.InstanceBSum;
			SetValue(member, value, data);
		}
	}
}
