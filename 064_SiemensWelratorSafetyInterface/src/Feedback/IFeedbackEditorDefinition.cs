using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
	/// <summary>
	/// An IFeedbackEditorDefinition contains the information which should be given to an editor when it should navigate to  an
	/// element by providing an IPathObject.
	/// </summary>
	public interface IFeedbackEditorDefinition
	{
		/// <summary>
		/// Returns the location navigator for the given locationpath.
		/// </summary>
		/// <returns></returns>
		ILocationNavigator GetLocationNavigator(ICommandProcessor commandProcessor, IPathObject pathObject);
	}
}
