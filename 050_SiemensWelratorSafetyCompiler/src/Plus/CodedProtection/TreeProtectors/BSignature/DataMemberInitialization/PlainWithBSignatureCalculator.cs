/*
 * Extends the plain encoding so that the added term is the member's current B signature value,
 * resolved in the context of the block's code block when the block has one.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Compiler.Utils.Trees.InitValueAnalyzer;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization
{
	internal class PlainWithBSignatureCalculator : PlainCalculator
	{
		private readonly ICodedTreeBSignatureResolver m_CodedTreeBSignatureResolver;

		public PlainWithBSignatureCalculator(ICodedTreeBSignatureResolver codedTreeBSignatureResolver)
		{
			if (codedTreeBSignatureResolver == null)
			{
				throw new ArgumentNullException("codedTreeBSignatureResolver");
			}
			m_CodedTreeBSignatureResolver = codedTreeBSignatureResolver;
		}

		protected override long AdditionalValue(ICompileInterfaceMember dataMember, IBlockEvtalinble evtalinble)
		{
			// The base Calculate accepts a null block, so this check is what makes a block context
			// mandatory for this calculator.
			if (evtalinble == null)
			{
				throw new ArgumentNullException("evtalinble");
			}
			// CodeBlock is only read when HasCodeBlock is true; otherwise null is passed. For
			// example, value 1 with a current B signature value of 7 encodes to 31541 + 7 = 31548.
			return m_CodedTreeBSignatureResolver.GetCurrentBOf(dataMember, (!evtalinble.HasCodeBlock) ? null : evtalinble.CodeBlock).BSignatureValue;
		}
	}
}
