using Siemens.Automation.Basics.DataBinding;
using System;
namespace Siemens.Welrator.PlcLanguages.Services.AutoCompletion {
	/// <summary>
	/// Provides an additional selected solution event.
	/// </summary>
	public interface IAutoCompletionFinishProvider : IAutoCompletionSelectedSolution {
		/// <summary>
		/// Raised if a syntax help solution is selected.
		/// </summary>
		event EventHandler SolutionSelected;
	}
}
