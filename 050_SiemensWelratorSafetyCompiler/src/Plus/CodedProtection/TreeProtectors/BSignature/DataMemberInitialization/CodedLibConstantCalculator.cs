/*
 * Encodes a plain value for members of the Codedlibconstant database type as value times 31541
 * plus the B signature value that the resolver reports as the first one of the member.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Compiler.Utils.Trees.InitValueAnalyzer;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization
{
	internal class CodedLibConstantCalculator : IPlainToCodedValueCalculator
	{
		private readonly ICodedTreeBSignatureResolver m_CodedTreeBSignatureResolver;

		public CodedLibConstantCalculator(ICodedTreeBSignatureResolver codedTreeBSignatureResolver)
		{
			// Rejecting null here lets Calculate dereference the resolver without further checks.
			if (codedTreeBSignatureResolver == null)
			{
				throw new ArgumentNullException("codedTreeBSignatureResolver");
			}
			m_CodedTreeBSignatureResolver = codedTreeBSignatureResolver;
		}

		public long Calculate(ICompileInterfaceMember dataMember, IBlockEvtalinble evtalinble, long value)
		{
			long bSignatureValue = m_CodedTreeBSignatureResolver.GetFirstBOf(dataMember).BSignatureValue;
			// For example, value 3 with a first B signature value of 100 gives 3 * 31541 + 100 =
			// 94723; the block context is not used, so every block gets the same result for a
			// member.
			return value * 31541 + bSignatureValue;
		}

		public ValueDatabaseType ResponsibleType => ValueDatabaseType.Codedlibconstant;
	}
}
