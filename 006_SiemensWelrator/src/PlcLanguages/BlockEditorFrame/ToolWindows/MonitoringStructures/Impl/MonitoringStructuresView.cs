using System;
using System.ComponentModel;
using System.Windows.Forms;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using BrowsableGridSupport = Siemens.Automation.FrameApplication.BrowsableGridSupport;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
	/// <summary>
	///   The monitoring structures view.
	/// </summary>
	internal class MonitoringStructuresView
		: AbstractViewDlc<Control>, IViewFrameProvider
	{
		/// <summary>
		///   An abstraction for the member <see cref="IView.ViewFrame"/>.
		/// </summary>
		IViewFrame IViewFrameProvider.ViewFrame
		{
			get { return ViewFrame; }
		}


		/// <summary>
		///   The support for additional features in <see cref="BrowsableGridCreator"/>.
		/// </summary>
		private const Automation.FrameApplication.BrowsableGridSupport.Supports c_GridSupports =
			  Automation.FrameApplication.BrowsableGridSupport.Supports.UndoRedo
			| Automation.FrameApplication.BrowsableGridSupport.Supports.ColumnChooser
			| Automation.FrameApplication.BrowsableGridSupport.Supports.PropertyGrid;

		/// <summary>
		///   The command dispatcher, which handles the commands of the view.
		/// </summary>
		private readonly CommandDispatcher m_CommandDispatcher;

		/// <summary>
		///   The logic of the view.
		/// </summary>
		private readonly MonitoringStructuresLogic m_Logic;

		/// <summary>
		///   The support for debugging the use case selected block
		/// </summary>
		private readonly DebugSupport m_DebugSupport;

		/// <summary>
		///   The factory for the collection of browsables
		/// </summary>
		private readonly IBrowsableFactory m_BrowsableFactory;

		/// <summary>
		///   The check
		/// </summary>
		private readonly ISelectionInfoCheck m_SelectionInfoCheck;


		private AppendDebugValuesToJobWhenJobPrepared m_AppendDebugValuesToJobWhenJobPrepared;
		private readonly CancelCollectionUpdateWhenDebugModeIsInactive m_CancelCollectionUpdateWhenDebugModeIsInactive;
		private readonly CancelCollectionUpdateWhenViewFrameInvisible m_CancelCollectionUpdateWhenViewFrameInvisible;
		private readonly CancelPrepareJobWhenViewFrameInvisible m_CancelPrepareJobWhenViewFrameInvisible;
		private readonly NavigateToSelectionWhenLinkLabelClicked m_NavigateToSelectionWhenLinkLabelClicked;
		private UpdateCollectionWhenSelectionChanged m_UpdateCollectionWhenSelectionChanged;
		private UpdateCollectionOnceWhenControlParentChanged m_UpdateCollectionOnceWhenControlParentChanged;
		private UpdateCollectionWhenViewFrameVisibilityChanged m_UpdateCollectionWhenViewFrameVisibilityChanged;
		private ShowEmptyPageWhenCollectionIsEmpty m_ShowEmptyPageWhenCollectionIsEmpty;
		private UpdateCollectionWhenDebugModeChanged m_ShowEmpytPageThenDebugModeIsInactive;
		private ILocalSelectionProvider m_LocalSelectionProvider;

		/// <summary>
		///   Initializes a new instance of a <see cref="MonitoringStructuresView"/>.
		/// </summary>
		public MonitoringStructuresView()
		{
			// The logic object serves both as selection source and as the IMonitoringStructures
			// service; DebugSupport receives it twice, so it must exist before every helper below.
			m_Logic = new MonitoringStructuresLogic();
			// The debug support must exist before the selection check and the browsable factory,
			// because both consult its debug mode and monitoring supplier.
			m_DebugSupport = new DebugSupport(m_Logic, m_Logic);
			m_SelectionInfoCheck = new SelectionInfoCheck(m_DebugSupport);
			m_CommandDispatcher = new CommandDispatcher(this);
			// Only the monitor value command is registered here; the copy command is added once
			// the grid exists in CreateViewControl.
			m_CommandDispatcher.Add(MonitorValueCommandHandler.CommandId, new MonitorValueCommandHandler(this, m_Logic, m_SelectionInfoCheck));
			m_BrowsableFactory = new BrowsableFactory(m_DebugSupport, m_Logic);
			m_CancelCollectionUpdateWhenDebugModeIsInactive = new CancelCollectionUpdateWhenDebugModeIsInactive(m_DebugSupport);
			m_CancelCollectionUpdateWhenViewFrameInvisible = new CancelCollectionUpdateWhenViewFrameInvisible(this);
			m_NavigateToSelectionWhenLinkLabelClicked = new NavigateToSelectionWhenLinkLabelClicked();
			// Attached in the constructor rather than with the grid, so job preparation is
			// cancelled for an invisible frame even before the view control is created; Close
			// always detaches it.
			m_CancelPrepareJobWhenViewFrameInvisible = new CancelPrepareJobWhenViewFrameInvisible(this);
			m_CancelPrepareJobWhenViewFrameInvisible.Attach(m_DebugSupport);
		}

		#region IView Member
		/// <summary>
		///   Creates the display control of this view.
		/// </summary>
		/// <returns>
		///   The display control.
		/// </returns>
		protected override Control CreateViewControl()
		{
			// Read-only, so the grid shows the structure and its values but offers no editing of
			// them.
			var collection = new BrowsableCollection(BrowsableCollectionBehavior.ReadOnly);

			var grid = BrowsableGridCreator.CreateGrid(WorkingContext, new SupportCreatorProvider(collection), c_GridSupports);
			var textualCopyCommandTarget = new GridTexturalCopyCommandTarget(WorkingContext);
			textualCopyCommandTarget.GridControl = grid;
			// The copy target needs the grid, so this registration can only happen after the grid
			// is created; until then "Common.Copy" is not handled by this view.
			m_CommandDispatcher.Add("Common.Copy", textualCopyCommandTarget);
			var logic = new MonitoringStructuresViewLogic(collection, grid, m_BrowsableFactory, m_SelectionInfoCheck);
			var container = new GridContainerControl(grid);

			// These helpers depend on the grid or the view logic, so they are created here rather
			// than in the constructor and stay null until the control exists; Close checks them
			// for null for that reason.
			m_AppendDebugValuesToJobWhenJobPrepared = new AppendDebugValuesToJobWhenJobPrepared(grid.Body.GridData);
			m_AppendDebugValuesToJobWhenJobPrepared.Attach(m_DebugSupport);
			m_CancelCollectionUpdateWhenDebugModeIsInactive.Attach(logic);
			m_CancelCollectionUpdateWhenViewFrameInvisible.Attach(logic);
			m_NavigateToSelectionWhenLinkLabelClicked.Attach(grid.Body);
			// Fills the collection once the container is placed in a parent, so a view opened with
			// an existing selection shows content without waiting for a selection change.
			m_UpdateCollectionOnceWhenControlParentChanged = new UpdateCollectionOnceWhenControlParentChanged(m_Logic, logic);
			m_UpdateCollectionOnceWhenControlParentChanged.Attach(container);
			m_UpdateCollectionWhenSelectionChanged = new UpdateCollectionWhenSelectionChanged(logic);
			m_UpdateCollectionWhenSelectionChanged.Attach(m_Logic);
			m_UpdateCollectionWhenViewFrameVisibilityChanged = new UpdateCollectionWhenViewFrameVisibilityChanged(m_Logic, logic);
			// ViewFrame may be replaced later; OnViewFrameChanged attaches this handler again to
			// the new frame.
			m_UpdateCollectionWhenViewFrameVisibilityChanged.Attach(ViewFrame);
			m_ShowEmpytPageThenDebugModeIsInactive = new UpdateCollectionWhenDebugModeChanged(logic, m_Logic);
			m_ShowEmpytPageThenDebugModeIsInactive.Attach(m_DebugSupport);
			// Attached to the view logic, so it reacts to each Updated event raised after the
			// collection is filled or cleared.
			m_ShowEmptyPageWhenCollectionIsEmpty = new ShowEmptyPageWhenCollectionIsEmpty(container);
			m_ShowEmptyPageWhenCollectionIsEmpty.Attach(logic);
			m_LocalSelectionProvider = new GridSelectionProvider(grid);

			return container;
		}

		/// <summary>
		///   Closes the view and releases all resources used by the view
		///   (Frame and controls).
		/// </summary>
		public override void Close()
		{
			// Each helper built in CreateViewControl is null if the control was never created, so
			// it is only detached when present and then nulled so a second Close does nothing.
			if (m_AppendDebugValuesToJobWhenJobPrepared != null) {
				m_AppendDebugValuesToJobWhenJobPrepared.Detach();
				m_AppendDebugValuesToJobWhenJobPrepared = null;
			}

			// The constructor always creates these, so they are detached without a null check.
			m_CancelCollectionUpdateWhenDebugModeIsInactive.Detach();
			m_CancelCollectionUpdateWhenViewFrameInvisible.Detach();
			m_CancelPrepareJobWhenViewFrameInvisible.Detach();
			m_NavigateToSelectionWhenLinkLabelClicked.Detach();
			if (m_UpdateCollectionOnceWhenControlParentChanged != null) {
				m_UpdateCollectionOnceWhenControlParentChanged.Detach();
				m_UpdateCollectionOnceWhenControlParentChanged = null;
			}
			if (m_UpdateCollectionWhenSelectionChanged != null) {
				m_UpdateCollectionWhenSelectionChanged.Detach();
				m_UpdateCollectionWhenSelectionChanged = null;
			}
			if (m_UpdateCollectionWhenViewFrameVisibilityChanged != null) {
				m_UpdateCollectionWhenViewFrameVisibilityChanged.Detach();
				m_UpdateCollectionWhenViewFrameVisibilityChanged = null;
			}
			if (m_ShowEmptyPageWhenCollectionIsEmpty != null) {
				m_ShowEmptyPageWhenCollectionIsEmpty.Detach();
				m_ShowEmptyPageWhenCollectionIsEmpty = null;
			}
			if (m_ShowEmpytPageThenDebugModeIsInactive != null) {
				m_ShowEmpytPageThenDebugModeIsInactive.Detach();
				m_ShowEmpytPageThenDebugModeIsInactive = null;
			}

			// Detaching comes first so no handler fires on a control that base.Close releases.
			base.Close();
		}

		#endregion IView Member

		#region System.ComponentModel.IServiceProvider Member
		/// <summary>
		///   Gets the service object of the specified type.
		/// </summary>
		/// <remarks>
		///   Implements the interface System.ComponentModel.IServiceProvider.
		///   This method overrides <see cref="Siemens.Automation.FrameApplication.ViewManager.AbstractViewDlc.GetService"/>.
		/// </remarks>
		/// <param name="serviceType">An object that specifies the type of service object to get. </param>
		/// <returns>
		///   A service object of type serviceType. -or- null if there is no service object
		///   of type serviceType.
		/// </returns>
		protected override Object GetService(Type serviceType)
		{
			// IMonitoringStructures, ICommandTarget, CommandDispatcher, IDebugBlock and
			// ILocalSelectionProvider are served by this view; all other types fall through to the
			// base class.
			if (serviceType == typeof(IMonitoringStructures))
			{
				return m_Logic;
			}
			else if (serviceType == typeof(ICommandTarget))
			{
				return m_CommandDispatcher;
			}
			else if (serviceType == typeof(CommandDispatcher))
			{
				return m_CommandDispatcher;
			}
			else if (serviceType == typeof(IDebugBlock))
			{
				return m_DebugSupport;
			}
			else if (serviceType == typeof(ILocalSelectionProvider))
			{
				// Null until CreateViewControl has built the grid.
				return m_LocalSelectionProvider;
			}

			return base.GetService(serviceType);
		}

		#endregion System.ComponentModel.IServiceProvider Member

		#region AbstractViewDlc Member
		/// <summary>
		///   Called when the view frame of the view has changed.
		/// </summary>
		/// <param name="currentViewFrame">The current view frame.</param>
		/// <param name="previousViewFrame">The previous view frame.</param>
		protected override void OnViewFrameChanged(IViewFrame currentViewFrame, IViewFrame previousViewFrame)
		{
			// Null before the view control exists; in that case CreateViewControl attaches the
			// handler to the then current frame.
			if (m_UpdateCollectionWhenViewFrameVisibilityChanged != null)
			{
				m_UpdateCollectionWhenViewFrameVisibilityChanged.Attach(currentViewFrame);
			}

			base.OnViewFrameChanged(currentViewFrame, previousViewFrame);
		}

		#endregion AbstractViewDlc Member
	}
}
