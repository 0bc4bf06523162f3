/*
 * Initializes coded members that sit in a shared fail-safe data block and are user-array based, by
 * writing a coded value directly into each child element. Each element's value combines the
 * array's static B-signature, the element's stored value scaled by a constant, and the element's
 * own static B-signature. No calculator or operand-type converter is applied.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.CodedMemberInitializer
{
	internal class CodedUserArrayInitializer : CodedMemberInitializerBase
	{
		public CodedUserArrayInitializer(IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory,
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
					(member, initdata) =>
						IsCodedVariable(member) && IsUserArrayBased(member)
						? this
						: (ICodedMemberInitializer)null;
			}
		}

		private bool IsUserArrayBased(ICompileInterfaceMember member)
		{
			return member.Block is IFSharedDataBlock && member.IsUserArrayBased();
		}

		public override void Initialize(ICompileInterfaceMember member, IEvtalinbleInitData data)
		{
			this.Protect(data, member);
		}

		private void Protect(IEvtalinbleInitData data, ICompileInterfaceMember arrayMember)
		{
			// Fetched once per array; GetFirstBOf always uses the static mapping.
			IBSignature bSigArray = CodedTreeBSignatureResolver.GetFirstBOf(arrayMember);

			foreach (ICompileInterfaceMember child in arrayMember.Children)
			{
				IBSignature bSigMember = CodedTreeBSignatureResolver.GetFirstBOf(child);

				IValueDatabaseInstance<long> typeInstance = data.ValueDatabase.GetTypeInstance<long>();
				long plainValue;
				ValueDatabaseType type;

				typeInstance.TryGetValue(child, out plainValue, out type);
				long codedValue = this.CalculateCodedValue(plainValue, bSigArray, bSigMember);
				typeInstance.SetValue(child, codedValue, ValueDatabaseType.Coded);
			}
		}

		private long CalculateCodedValue(long plainValue, IBSignature bSigArray, IBSignature bSigMember)
		{
			const int dGool = 31541;

			// With an array B-signature of 10, a stored value of 2 and an element B-signature of
			// 5, the result is 10 + 31541*2 + 5 = 63097; in the default unchecked context long
			// arithmetic wraps on overflow.
			return bSigArray.BSignatureValue + dGool*plainValue + bSigMember.BSignatureValue;
		}
	}
}
