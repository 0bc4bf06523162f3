using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileFilter
{
	/// <summary>
	/// Represents a failsafe compilation filter which is only matching special container blocks, see
	/// base class <see cref="FCompileFilterBase" />.
	/// </summary>
	internal class FDisabledCompileFilter : FCompileFilterBase
	{
		public FDisabledCompileFilter(
			IFailsafeObjectFactory failsafeObjectFactory,
			IUnspecificCpu cpu) : base(
				failsafeObjectFactory,
				cpu,
				IecplCompilePhase.Disabled)
		{
		}

		/// <summary>
		/// Only the base rule's cover, system info and create interface blocks match in the
		/// disabled phase.
		/// </summary>
		protected override bool OnIsMatching(IFBlock fBlock)
		{
			return false;
		}

		/// <summary>
		/// Non-safety blocks still compile while safety compilation is disabled.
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
