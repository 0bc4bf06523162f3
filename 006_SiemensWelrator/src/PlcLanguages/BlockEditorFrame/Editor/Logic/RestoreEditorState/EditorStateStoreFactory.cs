using System;
using Siemens.Automation.ObjectFrame.Storage;
using Siemens.Welrator.Lang.Code.Services.ProjectOptions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState
{
    /// <summary>
    /// This factory provides instances of <see cref="IEditorStateStore"/>.<br/>
    /// The actual <see cref="IEditorStateStore"/> implementation is depending on the
    /// <see cref="EditorMode"/>:<br/>
    /// If the editor is in offline mode (<see cref="EditorMode.Offline"/>) the actual
    /// <see cref="EditorStateStore"/> is provided.<br/>
    /// In any other case a <see cref="NullEditorStateStore"/> instance is provided (null objective pattern).
    /// </summary>
    internal class EditorStateStoreFactory
	{
		internal EditorStateStoreFactory(IProjectOptionService projectOptionService, IContextProvider viewFrameIdProvider)
		{
			if (projectOptionService == null)
			{
				throw new ArgumentNullException(nameof(projectOptionService));
			}

			if (viewFrameIdProvider == null)
			{
				throw new ArgumentNullException(nameof(viewFrameIdProvider));
			}

			m_ProjectOptionService = projectOptionService;
			m_ViewFrameIdProvider = viewFrameIdProvider;
		}

		internal IEditorStateStore CreateFor(EditorMode editorMode)
		{
			// Only offline editors persist selection; every other mode gets a store that does
			// nothing.
			if (editorMode == EditorMode.Offline)
			{
				return new EditorStateStore(m_ProjectOptionService, m_ViewFrameIdProvider);
			}

			return new NullEditorStateStore();
		}

		private readonly IProjectOptionService m_ProjectOptionService;
		private readonly IContextProvider m_ViewFrameIdProvider;
	}
}
