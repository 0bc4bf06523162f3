using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding.Build;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.FrameApplication.ViewManager.SubView;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Shared;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.BrowsableGridSupports;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    /// <summary>
    /// Contains Methods and Data Members regarding the "Meta" GridView
    /// </summary>
    internal sealed class GridSubView : ISubView, IServiceProvider
    {
        internal IWorkingContext WorkingContext { get; }

        /// <summary>
        /// Gets the control to manipulate.
        /// </summary>
        /// <value>
        /// The control.
        /// </value>
        public Control Control => m_BrowsableGrid;

        /// <summary>
        /// Gets the name of the instance, eg. for diagnostics.
        /// </summary>
        /// <value>
        /// The name of the instance.
        /// </value>
        public string InstanceName => "Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector.GridSubView";

        #region Private
        /// <summary>
        /// Hidden so the grid can only be created with its working context, signals and
        /// configuration.
        /// </summary>
        private GridSubView()
        {
        }
        #endregion Private

        #region Public
        /// <summary>
        /// Initializes a new instance of the <see cref="GridSubView"/> class.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <param name="signalsLineCollection">The signals line collection.</param>
        /// <param name="configurationContainer">The configuration container.</param>
        public GridSubView(IWorkingContext workingContext, SignalsLineCollection signalsLineCollection
                     , Configuration.IBaseConfigurationContainer configurationContainer)
        {
            Editor.Common.ExceptionHelper.ThrowIfNull( workingContext, "workingContext" );
            Editor.Common.ExceptionHelper.ThrowIfNull( signalsLineCollection, "signalsLineCollection" );
            Editor.Common.ExceptionHelper.ThrowIfNull( configurationContainer, "configurationContainer" );
            this.WorkingContext = workingContext;

            var signalsGridDefaultClipboardtarget = new SignalsGridDefaultClipboardTarget( signalsLineCollection.ClipboardService, WorkingContext, configurationContainer );

            // The grid is built with multi-cell, context menu, delete row and insert row support.
            m_BrowsableGrid = BrowsableGridCreator.CreateGrid( WorkingContext, new SignalsGridSupportCreatorProvider( this, signalsLineCollection, WorkingContext, signalsGridDefaultClipboardtarget ), s_RequiredSupports );
            // Lets grid supports reach this sub-view through the grid's services.
            m_BrowsableGrid.AddService( typeof( ISubView ), this );

            // The command target is loaded as a Dlc here and unloaded in Dispose.
            m_SignalGridCommandTarget = (ICommandTarget)WorkingContext.DlcManager.Load( SignalsGridCommandTarget.DlcId ); // Dlc from the sub-assembly - Commands
            m_GridViewSessionStateProvider = new GridViewSessionStateProvider( m_BrowsableGrid );
            m_GridUndoDisplayContext = new GridUndoDisplayContext( new MultiLanguageString( "SignalGrid_DisplayName" ) );
            m_GridSelectionProvider = new GridSelectionProvider( m_BrowsableGrid ) ;

            var gridCommandTarget = new GridCommandTarget( WorkingContext, m_BrowsableGrid, m_SignalGridCommandTarget );
            // Commands for the control go through the mediator, which passes them to the grid
            // command target.
            m_ControlCommandMediator = new ControlCommandMediator( Control, WorkingContext, gridCommandTarget );
        }
        #endregion Public

        #region Private Member

        /// <summary>
        /// The required supports for Signal grid
        /// multi-cell support (397) + 
        /// ContextMenu support (64) + 
        /// Delete Row support (16) +
        /// Insert Row support (4)
        /// </summary>
        private const Supports s_RequiredSupports = Supports.MultiCellSupport | Supports.ContextMenuSupport |
                                                  Supports.DeleteRowSupport
                                                  | Supports.InsertRowSupport;

        Grid m_BrowsableGrid;
        private ILocalSelectionProvider m_GridSelectionProvider;
        private readonly ICommandTarget m_ControlCommandMediator;
        private readonly IViewSessionState m_GridViewSessionStateProvider;
        private readonly IUndoDisplayContext m_GridUndoDisplayContext;
        private ICommandTarget m_SignalGridCommandTarget;
        #endregion Private Member

        #region ISubView Member
        /// <summary>
        /// Determines whether this instance is disposed.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDisposed { get; private set; }


        /// <summary>
        /// Releases all resources used by the current instance of the <see cref="ISubView" /> interface.
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
        }

        private void Dispose( bool disposing )
        {
            // Repeated calls do nothing after the first.
            if(!IsDisposed)
            {
                if(disposing)
                {
                    if(m_GridSelectionProvider != null)
                    {
                        // This is kind of hack to clear the selection in the grid
                        // The current selection of grid should be cleared so that the 
                        // dispose() method of m_SelectionProvider doesn't make any calls
                        m_GridSelectionProvider.SetSelection( null, null, null );

                        // The provider is only disposed while the grid still has a body.
                        if(ReferenceEquals( m_BrowsableGrid.Body, null ) == false)
                        {
                            // Dispose of the grid selection provider
                            DisposeHelper.CallDispose( m_GridSelectionProvider );
                        }
                        m_GridSelectionProvider = null;
                    }
                    // The Dlc is only unloaded while the working context is attached; otherwise
                    // the reference is kept.
                    if( m_SignalGridCommandTarget != null && !WorkingContext.IsDetached && !WorkingContext.IsDetaching)
                    {
                        WorkingContext.DlcManager.Unload((IDlc)m_SignalGridCommandTarget);
                        m_SignalGridCommandTarget = null;
                    }
                    if(m_BrowsableGrid != null)
                    {
                        // The grid is disposed last, after the selection provider and command
                        // target that refer to it.
                        m_BrowsableGrid.Dispose();
                        m_BrowsableGrid = null;
                    }
                }
                IsDisposed = true;
            }
        }

        /// <summary>
        /// Gets the specified service object.
        /// </summary>
        /// <param name="serviceType">The type of service object to get.</param>
        /// <returns>The service that is of the requested type.</returns>
        public object GetService(Type serviceType)
        {
            if(serviceType == typeof( IUndoDisplayContext ))
            {
                return m_GridUndoDisplayContext;
            }
            if(serviceType == typeof( IViewSessionState ))
            {
                return m_GridViewSessionStateProvider;
            }
            if(serviceType == typeof( ICommandTarget ))
            {
                return m_ControlCommandMediator;
            }
            // Both selection interfaces are served by the same provider; it is null after Dispose.
            if(serviceType == typeof( ILocalSelectionProvider ) || serviceType == typeof( ISelectionProvider ))
            {
                return m_GridSelectionProvider;
            }
            // Unknown service types return null.
            return null;
        }
        #endregion
    }
}
