namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
	using Automation.Basics;

	/// <summary>
	/// Interface for Pre Execution of commands 
	/// </summary>
	public interface IInterceptCommands
	{
		/// <summary>
		/// Pre ExecuteCommand
		/// </summary>
		/// <param name="arguments">Arguments</param>
		bool PreExecuteCommand(NameObjectCollection arguments);
		/// <summary>
		/// Pre ExecuteCommand without updating UI  
		///</summary>
		bool PreExecuteCommandUpdateUI(NameObjectCollection arguments);
	}
}
