/*
 * Pairs a macro description with one of its compiler usages; both references are stored as given,
 * without checks.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
	internal class MacroDescriptionAndUsageSelection
	{
		public MacroDescriptionAndUsageSelection(MacroDescription description, MacroCompilerUsageDescription usageDescription)
		{
			this.Description = description;
			this.UsageDescription = usageDescription;
		}

		public MacroDescription Description { get; }
		public MacroCompilerUsageDescription UsageDescription { get; }
	}
}
