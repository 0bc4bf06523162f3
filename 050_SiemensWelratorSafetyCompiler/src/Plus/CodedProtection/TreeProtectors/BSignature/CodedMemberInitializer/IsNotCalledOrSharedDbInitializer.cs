/*
 * Claims members whenever the init data reports IsNotCalledOrSharedDb and then writes nothing, so
 * the values stored for them are left as they are.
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
	internal class IsNotCalledOrSharedDbInitializer : CodedMemberInitializerBase
	{
		public IsNotCalledOrSharedDbInitializer(IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory,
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
						initdata.IsNotCalledOrSharedDb
						? this
						: (ICodedMemberInitializer)null;
			}
		}

		public override void Initialize(ICompileInterfaceMember member, IEvtalinbleInitData data)
		{
		}
	}
}
