/*
 * Maps an editor to the options context keyed by its core object's Id, returning null when the
 * editor has no core object; a null editor throws.
 */
using System;
using Siemens.Welrator.Lang.Code.Services.ProjectOptions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState
{
	internal class ContextProvider : IContextProvider
	{
		object IContextProvider.ProvideFor(IEditor editor)
		{
			if (editor == null)
			{
				throw new ArgumentNullException(nameof(editor));
			}

			var editorCoreObject = editor.CoreObject;
			return editorCoreObject is null ? null : new ObjectIdContext(editorCoreObject.Id);
		}
	}
}
