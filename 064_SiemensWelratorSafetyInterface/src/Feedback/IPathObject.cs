using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
	/// <summary>
	/// A path object is an object used e.g. by ILocationNavigator to find/open a corresponding element.
	/// </summary>
	public interface IPathObject
	{
		/// <summary>
		/// Gets the location text.
		/// </summary>
		MultiLanguageString LocationText { get; }
	}
}
