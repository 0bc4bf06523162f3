/*
 * Encodes a plain value as value times 31541 plus an extra term that subclasses supply by
 * overriding AdditionalValue; in this base class the term is zero.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization
{
	internal class PlainCalculator : IPlainToCodedValueCalculator
	{
		public long Calculate(ICompileInterfaceMember dataMember, IBlockEvtalinble evtalinble, long value)
		{
			// For example, value 2 gives 2 * 31541 = 63082 here, and PlainWithBSignatureCalculator
			// adds its B signature value to that.
			return value * 31541 + AdditionalValue(dataMember, evtalinble);
		}

		protected virtual long AdditionalValue(ICompileInterfaceMember dataMember, IBlockEvtalinble evtalinble)
		{
			return 0;
		}

		public ValueDatabaseType ResponsibleType => ValueDatabaseType.Plain;
	}
}
