/*
 * Recognizes the three global-context variables by exact ordinal name and claims them with an
 * Initialize that does nothing, so any value already stored for them stays as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.CodedMemberInitializer
{
	internal class GlobalContextVariableInitializer : CodedMemberInitializerBase
	{
		/// <summary>
		/// Ordinal set, so matching is case-sensitive and does not depend on culture.
		/// </summary>
		private readonly HashSet<String> m_GlobalContextVariableNames;

		public GlobalContextVariableInitializer(IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory,
			ICodedTreeBSignatureResolver codedTreeBSignatureResolver,
			IEnumerable<IPlainToCodedValueCalculator> plainToCodedValueCalculators)
			: base(failsafeCodedProtectionFactory, codedTreeBSignatureResolver, plainToCodedValueCalculators)
		{
			m_GlobalContextVariableNames = new HashSet<String>(StringComparer.Ordinal)
        {
          CodedProtectionId.GlobalContextDbNumberVariableName,
          CodedProtectionId.GlobalContextDIntOffsetInDbVariableName,
          CodedProtectionId.GlobalContextDIntCorrectionVariableName
        };
		}

		public override Expression<Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer>> InitializerSelector
		{
			get
			{
				return
					(member, initData) =>
						IsGlobalContextVariable(member)
						? this
						: (ICodedMemberInitializer)null;
			}
		}

		public override void Initialize(ICompileInterfaceMember member, IEvtalinbleInitData data)
		{
		}

		private bool IsGlobalContextVariable(ICompileInterfaceMember member)
		{
			// Only Name is compared, never ArrayName, so an array element matches only if its own
			// Name equals one of the three.
			return m_GlobalContextVariableNames.Contains(member.Name);
		}
	}
}
