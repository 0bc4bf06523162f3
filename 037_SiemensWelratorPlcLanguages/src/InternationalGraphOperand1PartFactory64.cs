/*
 * Hands the regex engine a new InternationalGraphOperand1PartRunner64 whenever it needs a runner.
 */
using System.Text.RegularExpressions;
namespace Siemens.Welrator.PlcLanguages
{
	internal class InternationalGraphOperand1PartFactory64 : RegexRunnerFactory
	{
		protected override RegexRunner CreateInstance()
		{
			return new InternationalGraphOperand1PartRunner64();
		}
	}
}
