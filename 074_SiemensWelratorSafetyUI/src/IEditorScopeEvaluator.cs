using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// Is used to determine and return the general editor scope depending on the selected Core.
	/// </summary>
	public interface IEditorScopeEvaluator
	{
		/// <summary>
		/// Evaluates and returns the correct editor scope for the given coreobject
		/// </summary>
		/// <param name="inputCore">The input core, needed to compute the editor scope</param>
		/// <returns>The editor scope for the given core</returns>
		EditorScope EvaluateEditorScope(ICoreObject inputCore);

		/// <summary>
		/// Checks whether the given object is a child of the LifeList scope in any way, without updating the context.
		/// </summary>
		/// <param name="inputCore">The core object to check.</param>
		/// <returns><c>true</c> if the object is in the LifeList scope, <c>false</c> otherwise.</returns>
		bool HasTargetOfCoreObjectLifeListScope(ICoreObject inputCore);
	}
}
