/*
 * Runs the instruction palette search in the direction a subclass supplies, as a command target
 * for a search command. Attach must run first, because it loads the search factory and the active
 * editor service that Execute and UpdateCommandUI use. Execute works only while the active editor
 * is the docked one. It asks the toolbar custom control's facade to update its value, then reads
 * the search text from the frame property container. It then searches from the current focus. A
 * miss is logged as feedback, and a hit is invoked. The toolbar lookup uses a reflection accessor
 * that all instances cache and share.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.TaskCards;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	internal abstract class SearchUpDownBase : DlcBase, ICommandTarget
	{
		private ISearchableFactory m_SearchFactory;
		private IActiveEditorService m_ActiveEditorService;

		private const string c_BasicInstructionsPaletteId = "BaseLanguage.BasicInstructionsBrowser";
		private const string c_IToolbarContainerFrame = "Siemens.Automation.FrameApplication.IToolbarContainerFrame";

		/// <summary>
		/// Compiled accessor for the toolbar container's Toolbars property. It is static, so the
		/// accessor built from the first frame that implements the interface is reused for every
		/// later frame.
		/// </summary>
		private static Func<IHierarchyFrame, Control[]> s_ToolbarsGetter;

		protected abstract SearchDirection SearchDirection { get; }

		public abstract bool IsResponsible(ICommand command);
		public abstract void GetDescription(
			ICommand command,
			out MultiLanguageString simpleDescription,
			out MultiLanguageString detailedDescription,
			out MultiLanguageString tooltipText);

		public CommandResult Execute(ICommand command)
		{
			if (IsActiveEditorDocked() == false)
			{
				return CommandResults.ErrorRollback();
			}

			var searchable = m_SearchFactory.CreateSearchable(c_BasicInstructionsPaletteId);

			// Runs before GetSearchText, so the facade is asked to update its value before the
			// text is read.
			UpdateAdapter();

			var text = GetSearchText();
			// Blank or missing text ends the command as Unexecuted without searching.
			if (string.IsNullOrWhiteSpace(text))
			{
				return new CommandResult(CommandReturnCodes.Unexecuted);
			}

			var result = searchable.SearchNext(text, SearchDirection, SearchMode.IncludeCurrentFocus);
			// When nothing matches, the user sees a "search finished" feedback message.
			// RemoveOldFeedback is used, so repeated misses do not pile up messages. The command
			// still reports Unexecuted.
			if (result.IsEmpty)
			{
				var feedbackContext = Feedback.GetDefaultFeedbackContext(WorkingContext);

				var feedback = new FeedbackBuilder()
					.SetTitle(new MultiLanguageString(
						BlockEditorFrameFeedback.MessageIdInstructionSearchTitle,
						typeof(BlockEditorFrame.Resources.FeedbackResources)))
					.SetServiceId(BlockEditorFrameFeedback.ServiceId)
					.SetMessageId(BlockEditorFrameFeedback.MessageIdInstructionSearchFinished)
					.SetDisplayStrategy(DisplayStrategy.RemoveOldFeedback)
					.Build();

				feedback.Log(feedbackContext);

				return new CommandResult(CommandReturnCodes.Unexecuted);
			}

			result.Invoke();

			return new CommandResult(CommandReturnCodes.Ok);
		}

		public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			if (updateUI == null)
			{
				throw new ArgumentNullException(nameof(updateUI));
			}

			// The command is enabled exactly when Execute would get past its docking check.
			// Returning true tells the caller this target handled the update.
			updateUI.Enabled = IsActiveEditorDocked();

			return true;
		}

		public TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			return TargetUndoBehavior.NotCreateUndoStep;
		}

		public string CreateMacro(ICommand command)
		{
			return null;
		}

		protected override void Attach()
		{
			base.Attach();

			// The factory load throws on failure, but the editor service load passes no such flag.
			m_SearchFactory = WorkingContext.DlcManager.LoadByDlcId<ISearchableFactory>(
				DlcIds.Iecpl.Frame.TaskcardSearchFactory,
				ThrowOnError.Yes);

			m_ActiveEditorService = WorkingContext.DlcManager.LoadByDlcId<IActiveEditorService>(
				DlcIds.Platform.FrameApplication.ActiveEditorService);
		}

		private string GetSearchText()
		{
			var container = WorkingContext.DlcManager.LoadByDlcId<Automation.Basics.DataBinding.IPropertyContainer>(
				DlcIds.Iecpl.Frame.FramePropertyContainer,
				true);

			// Returns null when there is no adapter, and also when the adapter's value is not a
			// string.
			var adapter = container[BlockEditorFramePropertyContainer.SearchTextAdapterPropertyName];
			if (adapter == null)
			{
				return null;
			}

			return adapter.PropertyValue as string;
		}

		private void UpdateAdapter()
		{
			var toolbar = FindToolbarCustomControl();
			if (toolbar == null)
			{
				return;
			}

			var facade = (CustomControlFacade)toolbar.GetService<global::Siemens.Automation.UI.Controls.IControlFacade>();
			facade.UpdateValue();
		}

		/// <summary>
		/// Finds the first palette with the basic instructions id, takes its parent frame's
		/// toolbars, and returns the first CustomControl in a depth-first walk of their controls.
		/// It throws when no such palette exists, and returns null when there is no parent frame or
		/// no toolbars.
		/// </summary>
		private CustomControl FindToolbarCustomControl()
		{
			var activeEditorService = WorkingContext.DlcManager.LoadByDlcId<IActiveEditorService>(
				DlcIds.Platform.FrameApplication.ActiveEditorService);
			var editorPage = activeEditorService.ActiveEditorPage;
			var taskCardService = editorPage.GetService<ITaskCardService>();

			var palettes = taskCardService.FindPalettes(c_BasicInstructionsPaletteId);
			if (palettes == null || palettes.Length == 0)
			{
				throw new ArgumentException("Palette not found");
			}

			var frameControl = (IHierarchyFrame)palettes[0].ParentFrame;
			if (frameControl == null)
			{
				return null;
			}

			var toolbars = GetToolbars(frameControl);
			if (toolbars == null)
			{
				return null;
			}

			return toolbars
				.SelectMany(c => c.ControlsRecursive())
				.OfType<CustomControl>()
				.FirstOrDefault();
		}

		private static Control[] GetToolbars(IHierarchyFrame frame)
		{
			if (frame == null)
			{
				throw new ArgumentNullException(nameof(frame));
			}

			// If the frame lacks the interface, null is returned and nothing is cached, so the
			// lookup is tried again on the next call.
			if (s_ToolbarsGetter == null)
			{
				var frameType = frame.GetInterface(c_IToolbarContainerFrame);
				if (null == frameType)
				{
					return null;
				}

				s_ToolbarsGetter = frameType.PropertyGetAccessor<Control[]>("Toolbars");
			}

			return s_ToolbarsGetter(frame);
		}

		private bool IsActiveEditorDocked()
		{
			if (m_ActiveEditorService.ActiveEditor == null)
			{
				return false;
			}

			// Returns false when there is no active editor. Otherwise the result is true only if
			// the active editor equals the docked editor.
			return m_ActiveEditorService.ActiveEditor.Equals(m_ActiveEditorService.DockedEditor);
		}
	}
}
