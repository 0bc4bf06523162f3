using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.UI.CommandTarget.CommandEvaluator
{
	/// <summary>
	/// Command evaluator interface for property IsValidToExecute
	/// </summary>
	public interface ICommandEvaluator
	{
		/// <summary>
		/// Gets a value indicating whether this instance is valid to execute.
		/// </summary>
		/// <value><c>true</c> if this instance is valid to execute; otherwise, <c>false</c>.</value>
		bool IsValidToExecute { get; }

	}

	/// <summary>
	/// Creates evaluator for IsValidToExecute
	/// </summary>
	public interface ICommandEvaluatorFactory
	{
		/// <summary>
		/// Decides whether opening the safety editor from a global search result can be run for the
		/// given command.
		/// </summary>
		ICommandEvaluator CreateOpenSaeFromGlobalSearchEvaluator(ICommand command);
	}
}
