using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Compare
{
	/// <summary>
	/// Checks and displays the differences of two IECPL editors. 
	/// </summary>
	public abstract class IECPLCompareSync : ICompareSync, IDisposable
	{
		/// <summary>
		/// default init.
		/// </summary>
		protected IECPLCompareSync()
		{
			// Splitter syncing is on by default for a new instance.
			SyncScrolling = true;
		}

		#region Private variables
		private BlockEditorLogicBase m_LeftLogic;
		private BlockEditorLogicBase m_RightLogic;
		/// <summary>
		/// -1 means nothing is selected yet, so the first Next lands on message 0 and the first
		/// Previous clamps to 0.
		/// </summary>
		private int m_ResultFeedbackSelection = -1;
		private IFeedbackView m_FeedbackView;
		private IFeedbackContext m_FeedbackContext;
		/// <summary>
		/// Tracks whether the splitter and scroll handlers are attached, so register and unregister
		/// always come in pairs.
		/// </summary>
		private bool m_AreEventsRegistered;
		#endregion

		#region Protected Properties
		/// <summary>
		/// Access to IECPL comparer object. 
		/// </summary>
		protected IECPLComparer IECPLComparer { get; set; }

		/// <summary>
		/// Gets block compare options.  
		/// </summary>
		protected NameObjectCollection CompareOptions { get; private set; }

		/// <summary>
		/// Gets access to the source block editor logic. 
		/// </summary>
		protected BlockEditorLogicBase LeftLogic
		{
			get
			{
				return m_LeftLogic;
			}                              
		}

		/// <summary>
		/// Gets access to the target block editor logic. 
		/// </summary>
		protected BlockEditorLogicBase RightLogic
		{
			get
			{
				return m_RightLogic;
			}
		}

		/// <summary>
		/// Gets or sets selected feedback message. [-1, no selection]
		/// </summary>
		protected int ResultFeedbackSelection
		{
			get
			{
				return m_ResultFeedbackSelection;
			}
			set
			{
				m_ResultFeedbackSelection = value;
			}
		}

		/// <summary>
		/// Gets access to feedback view messages. 
		/// </summary>
		protected IFeedbackView FeedbackView
		{
			get
			{
				return m_FeedbackView;
			}
		}

		/// <summary>
		/// Gets or sets if splitpostion is changing. 
		/// </summary>
		protected bool IsChanging { get; set; }

		#endregion

		#region public Methods & Properties
		/// <summary>
		/// Gets feedback context, that contains all compare results. 
		/// </summary>
		public IFeedbackContext ResultFeedbackContext
		{
			get
			{
				// Created lazily from the left logic and reused afterwards, so m_LeftLogic must be
				// set by InitializeData before the first access. Dispose releases the same
				// instance.
				m_FeedbackContext = m_FeedbackContext ?? m_LeftLogic.CreateFeedbackContext(null);
				return m_FeedbackContext;
			}
		}

		/// <summary>
		/// Gets or sets splitter syncing
		/// </summary>
		public bool SyncScrolling { get; set; }

		/// <summary>
		/// Gets access to the source editor. 
		/// </summary>
		public BlockEditorControlBase LeftEditor
		{
			get
			{
				// The as cast yields null if the control is not a BlockEditorControlBase. The
				// splitter code reads ParentControl from this result.
				return m_LeftLogic.BlockEditorControlBase as BlockEditorControlBase;
			}
		}

		/// <summary>
		/// Gets access to the target editor. 
		/// </summary>
		public BlockEditorControlBase RightEditor
		{
			get
			{
				return m_RightLogic.BlockEditorControlBase as BlockEditorControlBase;
			}
		}

		/// <summary>
		/// Navigate to a compare conflict. 
		/// </summary>
		/// <param name="location">Location to navigate first, previous, next, last.</param>
		/// <returns>Always <c>false</c>.</returns>
		public bool GotoCompareConflict(CompareNavigate location)
		{
			IFeedbackContext feedbackContext = ResultFeedbackContext;
			IMessageList feedbackMessageList = feedbackContext.GetInnerMessageList();

			// With no compare results, return before touching the selection, so an empty list
			// never causes an indexer call.
			if (feedbackMessageList.Count <= 0)
			{
				return false;
			}

			switch (location)
			{
				case CompareNavigate.First:
					{
						// reset ResultFeedbackSelection index
						ResultFeedbackSelection = 0;
						break;
					}
				case CompareNavigate.Previous:
					{
						// decrease ResultFeedbackSelection index
						if (ResultFeedbackSelection <= 0)
						{
							ResultFeedbackSelection = 0;
						}
						else
						{
							ResultFeedbackSelection--;
						}

						break;
					}
				case CompareNavigate.Next:
					{
						// increase ResultFeedbackSelection index
						if (ResultFeedbackSelection >= (feedbackMessageList.Count - 1))
						{
							ResultFeedbackSelection = feedbackMessageList.Count - 1;
						}
						else
						{
							ResultFeedbackSelection++;
						}

						break;
					}
				case CompareNavigate.Last:
					{
						// set ResultFeedbackSelection index to the last element
						ResultFeedbackSelection = feedbackMessageList.Count - 1;
						break;
					}
			}

			// After the switch the index is clamped to 0 through Count - 1. With 3 messages, Next
			// from -1 gives 0, Next from 2 stays 2, and Previous from 0 stays 0.
			var msgCell = feedbackMessageList[ResultFeedbackSelection];

			if (msgCell == null)
			{
				return false;
			}

			feedbackContext.FlushDelayed(msgCell, DisplayStrategy.Delayed);

			// navigate on the left block.
			msgCell.LocationNavigator?.Goto(m_LeftLogic?.WorkingContext, msgCell);

			// The result is false whether or not navigation took place.
			return false;
		}
		#endregion

		/// <summary>
		/// Initializes the data of this instance.
		/// </summary>
		/// <param name="leftLogic">Left Logic </param>
		/// <param name="leftInterfaceView">Left Interface View</param>
		/// <param name="rightLogic">Right Logic</param>
		/// <param name="rightInterfaceView">Right Interface View</param>
		public virtual void Initialize(BlockEditorLogicBase leftLogic,
			IView leftInterfaceView,
			BlockEditorLogicBase rightLogic,
			IView rightInterfaceView)
		{
			TemplateInitialize(leftLogic, rightLogic, leftInterfaceView, rightInterfaceView);
		}

		/// <summary>
		/// Decoration template pattern for Initialize. Calls CreateMergeSupport, DoCheck, SynchronizeEditors
		/// </summary>
		/// <param name="leftLogic">Block Editor Logic for left side</param>
		/// <param name="rightLogic">Block Editor Logic for right side</param>
		/// <param name="leftInterfaceView">ViewServices used to access FeedbackView at left side</param>
		/// <param name="rightInterfaceView">ViewServices used to VariableTree at right side</param>
		public void TemplateInitialize(BlockEditorLogicBase leftLogic,
							   BlockEditorLogicBase rightLogic,
							   IView leftInterfaceView,
							   IView rightInterfaceView)
		{
			// Handlers attached to the current editors are detached before the logics are replaced.
			UnregisterLogicEvents();

			// initializes checkers
			InitializeData(leftLogic, rightLogic, leftInterfaceView, rightInterfaceView);

			// The check runs with splitter and scroll sync detached and reattaches them
			// afterwards. Because of the registration flag, this call does nothing on first
			// initialization.
			UnregisterLogicEvents();
			DoCheck();
			RegisterLogicEvents();

			// synchronize selection
			SynchronizeEditors(m_LeftLogic);
		}

		/// <summary>
		/// Recheck the current block from left and right side and update the UI
		/// </summary>
		public void RecheckBlock()
		{
			// The order matters: old results are cleared, sync is detached, the compare status is
			// reset, the check runs again, sync is reattached, and only then is the screen redrawn
			// with the new results.
			ClearOldData();

			UnregisterLogicEvents();

			// Reset diff branches and unsynch all editor arrows
			ResetCompareStatus();

			// check again.
			DoCheck();

			RegisterLogicEvents();

			// shows possible differences in compared block segments
			UpdateScreen();
		}

		/// <summary>
		/// Needed for analyze mode. Does nothing
		/// </summary>
		/// <param name="doRecheck">If true, re-evaluation of compare results will be implemented</param>
		public void ResumeRecheckBlock(bool doRecheck)
		{

		}

		/// <summary>
		/// Needed for analyze mode. Does nothing
		/// </summary>
		public void SuspendRecheckBlock()
		{
		}

		/// <summary>
		/// Initializes the data of this instance.
		/// </summary>
		/// <param name="leftLogic">Left Logic </param>
		/// <param name="leftInterfaceView">Left Interface View</param>
		/// <param name="rightLogic">Right Logic</param>
		/// <param name="rightInterfaceView">Right Interface View</param>
		/// <param name="feedBackViewName">The optional feedback view name.</param>
		protected virtual void InitializeData(BlockEditorLogicBase leftLogic,
			BlockEditorLogicBase rightLogic,
			IView leftInterfaceView,
			IView rightInterfaceView,
			string feedBackViewName = "")
		{

			if (leftLogic == null)
			{
				throw new ArgumentNullException("leftLogic");
			}

			if (rightLogic == null)
			{
				throw new ArgumentNullException("rightLogic");
			}

			m_LeftLogic = leftLogic;
			m_RightLogic = rightLogic;

			// Set the sync property in the compare logic
			m_LeftLogic.CompareSync = this;
			m_RightLogic.CompareSync = this;

			m_LeftLogic.EditorMode = EditorMode.CompareSource;
			m_RightLogic.EditorMode = EditorMode.CompareTarget;

			// One online block on either side switches both editors to online compare. Both sides
			// always get the same mode.
			EditorCompareMode mode = m_LeftLogic.KindOfBlock == BlockKind.OnlineProject
				  || m_RightLogic.KindOfBlock == BlockKind.OnlineProject
				? EditorCompareMode.CompareOnline
				: EditorCompareMode.CompareOffline;

			m_LeftLogic.CompareMode = mode;
			m_RightLogic.CompareMode = mode;

			// init compare options
			CompareOptions = new NameObjectCollection();
			// This must follow the assignment of m_LeftLogic, because it reads LeftEditor and
			// ResultFeedbackContext. With the default empty name no view is attached, and
			// FeedbackView stays null.
			InitializeFeedbackView(feedBackViewName);

			// Runs last, so that the derived class sees both logics, their modes, the compare
			// options and the feedback view already set.
			CreateMergeSupport();
		}

		#region Event handling
		/// <summary>
		/// Unregisters splitter and scrolling sync events of left and right editors
		/// </summary>
		protected void UnregisterLogicEvents()
		{
			// The flag keeps the handlers from being removed twice, which makes repeated calls
			// harmless.
			if (m_AreEventsRegistered == false)
			{
				return;
			}

			DeInitializeTopSpeedySplitterSync();
			DeInitializeScrollingSync();

			m_AreEventsRegistered = false;
		}

		/// <summary>
		/// Registers splitter and scrolling sync events of left and right editors
		/// </summary>
		protected void RegisterLogicEvents()
		{
			// The flag keeps the handlers from being added twice. Otherwise one splitter move
			// would run the handler several times.
			if (m_AreEventsRegistered == true)
			{
				return;
			}

			InitializeTopSpeedySplitterSync();
			InitializeScrollingSync();

			m_AreEventsRegistered = true;
		}

		private void InitializeTopSpeedySplitterSync()
		{
			// The top splitter is taken from index 1 of the child controls of the editor parent's
			// grandparent. If that chain is not built yet, nothing is hooked. The grandparent
			// needs at least two children, or the indexer throws.
			if (LeftEditor.ParentControl != null &&
				 LeftEditor.ParentControl.Parent != null &&
				 LeftEditor.ParentControl.Parent.Parent != null)
			{
				SpeedySplitter speedySplitter = LeftEditor.ParentControl.Parent.Parent.Controls[1] as SpeedySplitter;
				if (speedySplitter != null)
				{
					speedySplitter.SplitterMoved += LeftTopSplitter_SplitterMoved;
				}
			}

			if (RightEditor.ParentControl != null &&
				RightEditor.ParentControl.Parent != null &&
				RightEditor.ParentControl.Parent.Parent != null)
			{
				SpeedySplitter speedySplitter = RightEditor.ParentControl.Parent.Parent.Controls[1] as SpeedySplitter;
				if (speedySplitter != null)
				{
					speedySplitter.SplitterMoved += RightTopSplitter_SplitterMoved;
				}
			}
		}

		private void DeInitializeTopSpeedySplitterSync()
		{
			// The splitters are looked up the same way as when they were hooked, so the handlers
			// are removed from the same controls as long as the control tree is unchanged.
			if (LeftEditor.ParentControl != null &&
				LeftEditor.ParentControl.Parent != null &&
				LeftEditor.ParentControl.Parent.Parent != null)
			{
				SpeedySplitter speedySplitter = LeftEditor.ParentControl.Parent.Parent.Controls[1] as SpeedySplitter;
				if (speedySplitter != null)
				{
					speedySplitter.SplitterMoved -= LeftTopSplitter_SplitterMoved;
				}
			}

			if (RightEditor.ParentControl != null &&
				RightEditor.ParentControl.Parent != null &&
				RightEditor.ParentControl.Parent.Parent != null)
			{
				SpeedySplitter speedySplitter = RightEditor.ParentControl.Parent.Parent.Controls[1] as SpeedySplitter;
				if (speedySplitter != null)
				{
					speedySplitter.SplitterMoved -= RightTopSplitter_SplitterMoved;
				}
			}
		}

		private void LeftTopSplitter_SplitterMoved(object sender, SplitterEventArgs e)
		{
			// With SyncScrolling off, each splitter moves on its own.
			if (!SyncScrolling || IsChanging)
			{
				return;
			}

			// IsChanging stays set while one splitter copies its position to the other. Any
			// SplitterMoved raised during the copy is ignored, so the position is not copied back.
			IsChanging = true;
			SpeedySplitter leftSpeedySplitter = LeftEditor.ParentControl.Parent.Parent.Controls[1] as SpeedySplitter;
			if (leftSpeedySplitter == null)
			{
				IsChanging = false;
				return;
			}

			SpeedySplitter rightSpeedySplitter = RightEditor.ParentControl.Parent.Parent.Controls[1] as SpeedySplitter;
			if (rightSpeedySplitter == null)
			{
				IsChanging = false;
				return;
			}

			// The right splitter follows the position of the left one.
			rightSpeedySplitter.SplitPosition = leftSpeedySplitter.SplitPosition;
			IsChanging = false;
		}

		private void RightTopSplitter_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if (!SyncScrolling || IsChanging)
			{
				return;
			}

			IsChanging = true;
			SpeedySplitter leftSpeedySplitter = LeftEditor.ParentControl.Parent.Parent.Controls[1] as SpeedySplitter;
			if (leftSpeedySplitter == null)
			{
				IsChanging = false;
				return;
			}

			SpeedySplitter rightSpeedySplitter = RightEditor.ParentControl.Parent.Parent.Controls[1] as SpeedySplitter;
			if (rightSpeedySplitter == null)
			{
				IsChanging = false;
				return;
			}

			// The left splitter follows the position of the right one.
			leftSpeedySplitter.SplitPosition = rightSpeedySplitter.SplitPosition;
			IsChanging = false;
		}
		#endregion

		/// <summary>
		/// Initialize FeedbackView at left side. 
		/// </summary>
		/// <param name="viewName">id of FeedbackView instance</param>
		private void InitializeFeedbackView(string viewName)
		{
			if (string.IsNullOrEmpty(viewName))
			{
				return;
			}

			IView treeView = LeftEditor.FindToolControl(viewName);
			// The tool control must implement IServiceProvider, or the cast throws. A missing view
			// or a missing service leaves the feedback view unset.
			var sourceLogView = (treeView != null ? ((IServiceProvider)treeView).GetService(typeof(IFeedbackView)) : null) as IFeedbackView;

			if (sourceLogView == null || ResultFeedbackContext == null)
			{
				return;
			}

			// BeginInit and EndInit bracket the assignment of both properties, and EndInit runs
			// even when an assignment throws.
			try
			{
				((ISupportInitialize)sourceLogView).BeginInit();

				// Already created, so pass along the current FeedbackContext to the LogView.
				sourceLogView.FeedbackContext = ResultFeedbackContext;
				sourceLogView.GenericBrowserId = viewName;
			}
			finally
			{
				((ISupportInitialize)sourceLogView).EndInit();
			}

			// This is stored only after the view has received the context and id.
			m_FeedbackView = sourceLogView;
		}

		/// <summary>
		/// Initialize MergeSupports for FB/FC/OB compare.
		/// </summary>
		protected abstract void CreateMergeSupport();

		/// <summary>
		/// Updates screen
		/// </summary>
		protected abstract void UpdateScreen();

        /// <summary>
        /// Clear the old data
        /// </summary>
        protected abstract void ClearOldData();

		/// <summary>
		/// Initializes syncing of scrolling in editors.
		/// </summary>
		protected abstract void InitializeScrollingSync();

		/// <summary>
		/// Deinitializes scrolling in editors.
		/// </summary>
		protected abstract void DeInitializeScrollingSync();

		/// <summary>
		/// Implements a check for unequal block segments on an IEC-PL comparison.
		/// </summary>
		protected abstract void DoCheck();

		/// <summary>
		/// Resets the compare status.  
		/// </summary>
		protected abstract void ResetCompareStatus();

		/// <summary>
		/// Creates compare navigators for interface changes.  
		/// </summary>
		/// <param name="interfaceChanges">Interface changes</param>
		protected abstract void CreateInterfaceNavigators(IEnumerable<IEditScript> interfaceChanges);

		/// <summary>
		/// Synchronizes editors after initialization. 
		/// </summary>
		/// <param name="blockEditorLogicBase">Block editor logic to synchronize</param>
		public abstract void SynchronizeEditors(BlockEditorLogicBase blockEditorLogicBase);

		#region IDisposable Support
		private bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.

		/// <summary>
		/// Free Resources
		/// </summary>
		/// <param name="disposing">Indicates whether managed resources should be released</param>        
		protected virtual void Dispose(bool disposing)
		{
			// A second call to Dispose does nothing.
			if (disposedValue == false)
			{
				// Bereinigen, wenn disposing true ist.
				if (disposing)
				{
					((IDisposable)ResultFeedbackContext).Dispose();
					// Sync handlers are removed after the feedback context is released, so the
					// splitters stop calling back into this instance.
					UnregisterLogicEvents();
				}

				disposedValue = true;
			}
		}

		/// <summary>
		/// Free resources
		/// </summary>
		public void Dispose()
		{
			// Diesen Code nicht ändern. Bereinigungscode in Dispose(bool disposing) oben einfügen.
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
