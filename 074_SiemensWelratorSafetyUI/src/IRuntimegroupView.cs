using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// The runtime group view as the command logic sees it.
	/// </summary>
	internal interface IRuntimegroupView
	{
		/// <summary>
		/// Returns false when a child control fails validation. The command arguments should only
		/// be collected after this returns true.
		/// </summary>
		bool ValidateChildren();

		/// <summary>
		/// Gets the command arguments.
		/// </summary>
		NameObjectCollection GetCommandArguments();
	}
}
