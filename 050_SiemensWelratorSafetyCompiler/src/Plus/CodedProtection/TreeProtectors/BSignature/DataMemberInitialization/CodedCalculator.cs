/*
 * Passes the value through unchanged for members stored as Coded, ignoring the member and the
 * block context.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization
{
	internal class CodedCalculator : IPlainToCodedValueCalculator
	{
		public long Calculate(ICompileInterfaceMember dataMember, IBlockEvtalinble evtalinble, long value)
		{
			// No encoding step is applied here, unlike PlainCalculator, which multiplies by 31541
			// and adds an extra term.
			return value;
		}

		public ValueDatabaseType ResponsibleType => ValueDatabaseType.Coded;
	}
}
