/*
 * Editor control reporting its selected core object, whether a block is selected, and its dialog
 * result.
 */
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IFailsafeUITypeEditorControl
	{
		ICoreObject SelectedObject { get; }
		bool IsBlockSelected { get; }
		DialogResult DialogResult { get; }

		void CloseEditor();
	}
}
