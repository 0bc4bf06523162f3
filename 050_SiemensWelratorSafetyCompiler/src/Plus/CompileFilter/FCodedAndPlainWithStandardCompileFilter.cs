using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileFilter
{
	/// <summary>
	/// Represents a failsafe compilation of safety programs, which takes plain and coded blocks and a default for standard blocks into account.
	/// </summary>
	internal class FCodedAndPlainWithStandardCompileFilter : FCompileFilterBase
	{
		public FCodedAndPlainWithStandardCompileFilter(
			IFailsafeObjectFactory failsafeObjectFactory,
			IUnspecificCpu cpu) : base(
				failsafeObjectFactory,
				cpu)
		{
		}

		/// <summary>
		/// Every block the factory recognizes matches, so this filter compiles all safety blocks
		/// regardless of plain or coded role.
		/// </summary>
		protected override bool OnIsMatching(IFBlock fBlock)
		{
			return true;
		}

		/// <summary>
		/// Blocks the factory cannot turn into an IFBlock are compiled too, so nothing is excluded
		/// in this phase.
		/// </summary>
		protected override bool DefaultForStandardBlock
		{
			get
			{
				return true;
			}
		}
	}
}
