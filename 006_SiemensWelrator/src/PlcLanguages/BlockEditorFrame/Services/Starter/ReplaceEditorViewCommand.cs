namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
	using System;
	using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
	using Siemens.Automation.FrameApplication;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
	using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.Impl.BRIVOBEX;
	using Siemens.Welrator.Lang.PLInternal.BlockInterface;

	internal class ReplaceEditorViewCommand : CommandTargetBase
	{
		private const string c_CommandId = "IECPL.BlockEditorFrame.ReplaceEditorView";
		private readonly IEditorRegistry m_EditorRegistry;

		public ReplaceEditorViewCommand(IEditorRegistry editorRegistry)
		{
			if (editorRegistry == null)
			{
				throw new ArgumentNullException(nameof(editorRegistry));
			}

			m_EditorRegistry = editorRegistry;
		}

		/// <summary>
		/// Helps to check if a command target is responsible for the specified command. A proposition about if the
		/// responsibility is at at this command target.
		/// </summary>
		/// <param name="command">Command to update the gui for</param>
		/// <returns>True, if the command target is responsible for the specified command, false otherwise</returns>
		public override bool IsResponsible(ICommand command)
		{
			if (command == null)
			{
				return false;
			}

			return command.CommandID.Equals(c_CommandId);
		}

		/// <summary>
		/// Executes the command "IECPL.BlockEditorFrame.ReplaceEditorView" by replacing the current view
		/// of the registered editor with the new view given in the command arguments.
		/// </summary>
		/// <param name="command">command instance</param>
		/// <returns>Command result to determine if the view was replaced successfully</returns>
		public override CommandResult Execute(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			if (!command.CommandID.Equals(c_CommandId))
			{
				return ErrorRollback;
			}

			var currentViewId = command.Arguments["ViewId"] as string;
			var newViewId = command.Arguments["NewViewId"] as string;
			// The context object can be a core object, a code block, or an interface editor
			// context; anything else makes the cast throw.
			var codeBlockCoreObject = command.ContextObject as ICoreObject ?? (command.ContextObject is ICodeBlock codeBlock ? codeBlock.CoreObject : ((InterfaceEditorContext)command.ContextObject).Block);

			if (!ReplaceEditorView(codeBlockCoreObject, command.WorkingContext, currentViewId, newViewId))
			{
				return ErrorRollback;
			}

			return Handled;
		}

		internal bool ReplaceEditorView(ICoreObject codeBlockCoreObject, IWorkingContext workingContext, string currentViewId, string newViewId)
		{
			// Fails when no editor is registered for the block or the current view is not among
			// its frames.
			var editor = m_EditorRegistry.GetRegisteredEditor(codeBlockCoreObject);
			if (editor == null)
			{
				return false;
			}

			int dontCare;
			var currentViewFrame = GetViewFrameById(currentViewId, editor.ViewFrames, out dontCare);
			if (currentViewFrame == null)
			{
				return false;
			}

			IEditorPayload payload = new EditorPayload(codeBlockCoreObject, workingContext, editor.LanguageServiceContainer);
			// The old view is deactivated before the new one is looked up or created, so at most
			// one view is active.
			currentViewFrame.Activate(false);

			var newViewFrame = GetViewFrameById(newViewId, editor.ViewFrames, out dontCare);
			if (newViewFrame == null)
			{
				// A view that is not open yet is created through the frame group and added to the
				// editor's frames, so the next switch finds it again.
				newViewFrame = (IViewFrame)editor.FrameGroup.Show(newViewId, payload, payload.WorkingContext);
				editor.ViewFrames.Add(newViewFrame);
			}

			IEditorFindReplaceSupport findReplaceSupport = editor.FindReplaceSupport;
			// Find and replace is rebound to the switched view before activation.
			findReplaceSupport.InitFindReplaceControllerWhileSwitching();
			findReplaceSupport.InitFindReplaceMruService(editor.MainViewFrame);
			newViewFrame.Activate(true);
			return true;
		}

		private IViewFrame GetViewFrameById(string id, IList<IViewFrame> viewFrames, out int index)
		{
			for (int i = 0; i < viewFrames.Count; i++)
			{
				var viewFrame = viewFrames[i];
				if (viewFrame.ViewId == id)
				{
					index = i;
					return viewFrame;
				}
			}

			// The index is -1 when no frame has the id.
			index = -1;
			return null;
		}
	}
}
