/*
 * Builds the autocompletion setup for a controller target, optionally tied to a reference block.
 * The main constructor creates the options, a column layout for the solution list, a nested group
 * of contributors and the filter factories, sets the factories on the options, and then passes the
 * contributors, the option storage and the column layout to a language solution provider. Editors
 * reach the provider, converter, listener and options through explicit interface members.
 * Filtering subscribers can stop intellisense through the provider's confirmation event. Session
 * states are kept in memory per reason.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Services.AutoCompletion;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal class AutoCompletionSupport : IAutoCompletionSupportInternal
	{
		/// <summary>
		/// With no reference block, the options are built from the controller target alone.
		/// </summary>
		public AutoCompletionSupport(IWorkingContext workingContext, ICoreObject controllerTarget)
			: this(workingContext, controllerTarget, null as IIECPLObject)
		{
		}

		/// <summary>
		/// The controller target is read from the block, so a null block throws a
		/// NullReferenceException before the main constructor's null checks run.
		/// </summary>
		public AutoCompletionSupport(IWorkingContext workingContext, IIECPLObject referenceBlock)
			: this(workingContext, referenceBlock.ControllerTarget, referenceBlock)
		{
		}

		private readonly ContributorGroup m_Contributors;
		private readonly AutoCompletionDisplayInfo m_DisplayInfo;
		private readonly LanguageSolutionProvider m_SolutionProvider;
		private readonly TypeConverter m_TypeConverter;
		private readonly ISelectedSolutionListener m_SelectedSolutionListener;
		/// <summary>
		/// Each instance gets its own storage, so Clone does not carry session states over.
		/// </summary>
		private IViewSessionState m_ViewSessionState = new SimpleSessionStateStorage();
		
		private AutoCompletionSupport(IWorkingContext workingContext, ICoreObject controllerTarget, IIECPLObject referenceBlock)
		{
			if (workingContext == null)
			{
				throw new ArgumentNullException("workingContext");
			}
			if (controllerTarget == null)
			{
				throw new ArgumentNullException("controllerTarget");
			}

			// Options must exist first, because the steps below set its service provider, filter
			// factory and behaviour provider, and the solution provider reads its Storage.
			Options = AutoCompletionOptions.Create(workingContext, controllerTarget, referenceBlock);
			// This defines five columns: a 16-wide icon column, followed by four value columns
			// named Name, Info, Extra and Comment.
			m_DisplayInfo = new AutoCompletionDisplayInfo { { AutoCompleteSolutionColumnType.Normal, "Icon", 16 }, { AutoCompleteSolutionColumnType.Value, "Name", 180 }, { AutoCompleteSolutionColumnType.Value, "Info", 100 }, { AutoCompleteSolutionColumnType.Value, "Extra", 100 }, { AutoCompleteSolutionColumnType.Value, "Comment", 100 } };

			m_Contributors = new ContributorGroup
			{
				DefaultContributors.BlockInterface,
				new ContributorGroup
				{
					DefaultContributors.Label,
					DefaultContributors.Keyword,
					DefaultContributors.CustomSolutions
				},
				new ContributorGroup
				{
					DefaultContributors.TagByAddress,
					DefaultContributors.TagByName,
					DefaultContributors.DataBlock,
					DefaultContributors.OrganizationBlock,
					DefaultContributors.CodeBlock,
					DefaultContributors.SymbolicConstant
				},
				DefaultContributors.LibraryElement,
				DefaultContributors.NamedValueType,
				DefaultContributors.NamedValue,
				DefaultContributors.MatchingType
			};

			var serviceProvider = new AutoCompletionServiceProvider(workingContext);
			Options.ServiceProvider = serviceProvider;

			// Loads basic services required for working with autocompletion
			var blockService = workingContext.DlcManager.LoadByDlcId<IBlockService>(DlcIds.Iecpl.BlockLogic.BlockService);
			var elementaryDataTypeService = workingContext.DlcManager.LoadByDlcId<IElementaryDataTypeService>(DlcIds.Platform.DomainServices.ElementaryDataTypeService);
			// The filter factory and the behaviour provider share one block finder, and it is
			// scoped to the same controller target as the options.
			var blockFinder = new BlockFinder(blockService, controllerTarget);

			var autoCompletionFilterFactory = new AutoCompletionFilterFactory(controllerTarget, blockFinder, elementaryDataTypeService);
			Options.FilterFactory = autoCompletionFilterFactory;

			var filterBehaviourFactory = new FilterBehaviourProvider(autoCompletionFilterFactory, blockFinder);
			Options.BehaviourProvider = filterBehaviourFactory;

			m_SolutionProvider = new LanguageSolutionProvider(m_Contributors, Options.Storage, m_DisplayInfo);
			m_TypeConverter = new SolutionTypeConverter();
			m_SelectedSolutionListener = new AutoCompletionSolutionListener();
		}

		private AutoCompletionSupport(AutoCompletionOptions options)
		{
			Options = options;
		}

		IAutoCompletionSolutionProvider IAutoCompletionSupport.SolutionProvider { get { return m_SolutionProvider; } }

		TypeConverter IAutoCompletionSupport.TypeConverter { get { return m_TypeConverter; } }

		ISelectedSolutionListener IAutoCompletionSupport.SelectedSolutionListener { get { return m_SelectedSolutionListener; } }

		IAutoCompletionOptions IAutoCompletionSupport.Options { get { return Options; } }

		IAutoCompletionAdditionalOptions IAutoCompletionSupportInternal.AdditionalOptions { get { return Options; } }

		public IViewSessionState SessionState { get { return m_ViewSessionState; } }

		private AutoCompletionOptions Options { get; set; }

		private event CancelEventHandler FilteringInternal;
		/// <summary>
		/// A fresh CancelEventArgs is passed to every handler. If the last value of Cancel is true,
		/// intellisense is suppressed. With no handlers, Cancel stays false and intellisense runs.
		/// </summary>
		private void SolutionProvider_ConfirmIntellisense(object sender, ref ConfirmIntellisenseEventArgs e)
		{
			var args = new CancelEventArgs();

			if (FilteringInternal != null)
			{
				FilteringInternal(this, args);
			}

			e.ExecuteIntellisense = !args.Cancel;
		}

		public event CancelEventHandler Filtering
		{
			add
			{
				// The provider handler is attached only when the first subscriber is added, so it
				// is added once however many subscribers join.
				if (FilteringInternal == null)
				{
					m_SolutionProvider.ConfirmIntellisense += this.SolutionProvider_ConfirmIntellisense;
				}

				FilteringInternal += value;
			}

			remove
			{
				// Once the last subscriber is removed, the provider handler is detached, so the
				// provider stops calling this instance.
				FilteringInternal -= value;

				if (FilteringInternal == null)
				{
					m_SolutionProvider.ConfirmIntellisense -= this.SolutionProvider_ConfirmIntellisense;
				}
			}
		}

		/// <summary>
		/// Handlers are forwarded unchanged to the provider's ButtonPressed event.
		/// </summary>
		public event EventHandler ButtonClicked
		{
			add
			{
				m_SolutionProvider.ButtonPressed += value;
			}

			remove
			{
				m_SolutionProvider.ButtonPressed -= value;
			}
		}

		/// <summary>
		/// Each call creates a new finish object for the given text box, and every such object
		/// shares this instance's converter and listener.
		/// </summary>
		public IAutoCompletionFinishProvider GetFinishProvider(TextBox textBox)
		{
			return new AutoCompletionSelectedSolution(textBox, m_TypeConverter, m_SelectedSolutionListener);
		}

		/// <summary>
		/// The reference block is tried first so the copy keeps its block-specific options. If
		/// there is no block, the controller target is used. Null is returned only when neither is
		/// set.
		/// </summary>
		public IAutoCompletionSupportInternal Clone()
		{
			if (Options.ReferenceBlock != null)
			{
				return new AutoCompletionSupport(Options.WorkingContext, Options.ReferenceBlock);
			}

			if (Options.ControllerTarget != null)
			{
				return new AutoCompletionSupport(Options.WorkingContext, Options.ControllerTarget);
			}

			return null;
		}

		private class SimpleSessionStateStorage : IViewSessionState
		{
			private readonly IDictionary<SessionReason, object> m_States = new PEDictionary<SessionReason, object>();

			/// <summary>
			/// An unknown reason returns null, which cannot be told apart from a stored null.
			/// </summary>
			public object GetSession(SessionReason sessionReason)
			{
				object value;
				if (m_States.TryGetValue(sessionReason, out value))
				{
					return value;
				}
				return null;
			}

			/// <summary>
			/// A later call for the same reason overwrites the earlier session.
			/// </summary>
			public void RestoreSession(object session, SessionReason sessionReason)
			{
				m_States[sessionReason] = session;
			}
		}
	}
}
