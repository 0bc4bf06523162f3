using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// Resolves the editor state for a given core object within the context 
	/// of the safety editor.
	/// </summary>
	internal interface ISafetyEditor
	{
		/// <summary>
		/// Gets the editor state for a given target child core object.
		/// </summary>
		/// <param name="targetChildCoreObject">The target child core object.</param>
		EditorState GetEditorState(ICoreObject targetChildCoreObject);

		/// <summary>
		/// Extract the offline failsafe info object.
		/// </summary>
		/// <param name="command">The command context to determine the target.</param>
		/// <returns>The offline failsafe info source. Otherwise null if such information is inappropriate in this context.</returns>
		ICoreObject ExtractOfflineFailsafeInfoObject(ICommand command);

		/// <summary>
		/// Gets the safety view for a given target child core object.
		/// </summary>
		/// <param name="targetChildCoreObject">The target child core object.</param>
		ISafetyView GetSafetyView(ICoreObject targetChildCoreObject);

		/// <summary>
		/// Closes all safety views for the given f cpu.
		/// </summary>
		/// <param name="fCpu">The f cpu, message target.</param>
		void CloseView(IFCpu fCpu);
	}
}
