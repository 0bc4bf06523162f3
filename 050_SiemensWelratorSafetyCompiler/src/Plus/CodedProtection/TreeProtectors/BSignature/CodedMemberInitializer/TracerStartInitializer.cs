/*
 * Sets the tracer start variable, the member named exactly TrStartName, to a coded start value.
 * Members of library-origin code blocks keep their existing value, passed through the matching
 * calculator. For other blocks the value is the B-signature of basic block 0 of the code block.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.CodedMemberInitializer
{
	internal class TracerStartInitializer : CodedMemberInitializerBase
	{
		public TracerStartInitializer(IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory,
			ICodedTreeBSignatureResolver codedTreeBSignatureResolver,
			IEnumerable<IPlainToCodedValueCalculator> plainToCodedValueCalculators)
			: base(failsafeCodedProtectionFactory, codedTreeBSignatureResolver, plainToCodedValueCalculators)
		{
		}

		public override Expression<Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer>> InitializerSelector
		{
			get
			{
				return
					(member, initData) =>
						IsTracerStartVariable(member)
						? this
						: (ICodedMemberInitializer)null;
			}
		}

		public override void Initialize(ICompileInterfaceMember member, IEvtalinbleInitData data)
		{
			long codedValue;

			if (data.BlockEvtalinble.HasCodeBlock && data.BlockEvtalinble.CodeBlock.IsOriginLibrary)
			{
				// When nothing is stored, GetValue falls back to the resolver's member value
				// tagged Targetsystemcode, so a calculator for that type must be registered.
				codedValue = GetValue(member, data);
			}
			else
			{
				codedValue = CodedTreeBSignatureResolver.GetBasicBlockBSignature(data.BlockEvtalinble.CodeBlock, 0)
					.BSignatureValue;
			}

			SetValue(member, codedValue, data);
		}

		private static bool IsTracerStartVariable(ICompileInterfaceMember member)
		{
			// The local is called postfix, but the test is full ordinal equality, not a suffix
			// match.
			string postfix = CodedProtectionId.TrStartName;

			return member.Name.Equals(postfix, StringComparison.Ordinal);
		}
	}
}
