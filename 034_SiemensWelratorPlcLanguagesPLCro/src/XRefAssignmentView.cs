/*
 * Hosts the cross-reference assignment editor as a view: it creates the XRefAssignmentControl with
 * its IQ, Memory, Timer and Counter grids, answers service requests for printing, selection and
 * commands, and runs find (replace is disabled) across those grids. The host is expected to call
 * Attach to supply the working context and SetPayload to supply the frame information before
 * Control is read, because the control is only built once both are present. SetPayload also
 * subscribes to deletion of the target program, and that event closes the view frame. A find
 * request walks the grids in an order that depends on the search direction, asks each grid's
 * factory to look up a match, and on a hit scrolls that grid to the matching row and bit column
 * through a command. Close removes the subscription, disposes the grids, clears the local
 * selection and disposes the view.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.CommonServices.Printing.Client;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.Printing.Content;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// PostAttach, PreDetach, Detach and SetDomainLogic are empty, Clone returns null, and CanClose
    /// and CanUnload always agree, so the view's lifetime is driven by Attach, SetPayload, Close
    /// and Dispose.
    /// </summary>
    public class XRefAssignmentView : IXRefAssignmentView, IDlc, IView, IServiceProvider, IDisposable
    {
        /// <summary>
        /// Both helpers are built here so they exist before any host call: the selection support
        /// hands each object to IsReadOnly through a delegate, and the find container is wired to
        /// the button handler.
        /// </summary>
        public XRefAssignmentView()
        {
            // Add selection handling
            IReadOnlySelectionSupport supporter = ReadOnlySelectionSupportFactory.CreateDelegateBased(f => this.IsReadOnly(f));
            m_LocalSelectionProvider = new LocalSelectionProvider(supporter);
            this.InitializeFindReplaceDataContainer();
        }

        #region Instance members
        #region Instance members (private)

        /// <summary>
        /// Frame that hosts this view, set through ViewFrame; OnObjectDeleted closes it when the
        /// target program is deleted.
        /// </summary>
        private IViewFrame m_ViewFrame;
        /// <summary>
        /// Supplied by Attach; the command processor, the grid factories and the find message
        /// service are all loaded through its DlcManager, so Attach has to run before any of them
        /// is used.
        /// </summary>
        private IWorkingContext m_WorkingContext = null;
        /// <summary>
        /// Created on the first read of Control and released in Dispose; the find code reads its
        /// grids and m_ShowTimerCounter, so find requests need the control to exist.
        /// </summary>
        private XRefAssignmentControl m_XrefAssignmentControl = null;
        private LocalSelectionProvider m_LocalSelectionProvider = null;
        private IFrameInformation m_FrameInformation = null;
        /// <summary>
        /// Created in the constructor and configured by InitializeFindReplaceDataContainer; its
        /// ButtonClicked event starts every find.
        /// </summary>
        private FindReplaceDataContainerDefault m_FindReplaceDataContainer = null;
        private ICommandProcessor m_CommandProcessor = null;

        /// <summary>
        /// Grid type of the latest hit, written by FindDomainGridObject; it starts at IQ, the first
        /// grid a downward search visits.
        /// </summary>
        private AssignmentConstants.GridType m_LastFindReplaceGrid = AssignmentConstants.GridType.IQ;

        // holds the object we are currently in.
        private ICoreObject m_CoreObject = null;


        /// <summary>
        /// Loaded by name on first use and cached; if the load does not yield an ICommandProcessor
        /// the field stays null and the next read loads again.
        /// </summary>
        private ICommandProcessor CommandProcessor
        {
            get
            {
                if (this.m_CommandProcessor == null)
                {
                    this.m_CommandProcessor = this.m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
                }
                return this.m_CommandProcessor;
            }
        }

        #endregion Instance members (private)

        #region Instance members (internal)
        #region IXRefAssignmentView Members

        /// <summary>
        /// Holds the payload given to SetPayload; Close treats a non-null value as the sign that
        /// the deletion subscription and the grids need cleaning up, and Dispose sets it back to
        /// null.
        /// </summary>
        public IFrameInformation FrameInformations
        {
            get
            {
                return this.m_FrameInformation;
            }
            set
            {
                this.m_FrameInformation = value;
            }
        }

        #endregion

        /// <summary>
        /// Returned by GetService for ILocalSelectionProvider; Close pushes an empty selection to
        /// it before the view is disposed.
        /// </summary>
        public ILocalSelectionProvider LocalSelectionProvider
        {
            get { return this.m_LocalSelectionProvider; }
        }

        #endregion Instance members (internal)
        #endregion Instance members
        #region Instance methods (private)
        #region Find and Replace

        /// <summary>
        /// Subscribed in SetPayload and removed in Close; deleting the target program closes this
        /// view's frame.
        /// </summary>
        private void OnObjectDeleted(object sender, CoreObjectEventArgs e)
        {
            this.m_ViewFrame.Close();
        }

        /// <summary>
        /// Searches the grids one by one and stops at the first grid whose factory returns a match;
        /// FindDomainGridObject already scrolls to that match, so this method only reports a miss.
        /// Timer and Counter grids are searched only when the control shows them. Example: a
        /// downward search for a name present only in the Timer grid checks IQ, then Memory, then
        /// Timer and stops there; with m_ShowTimerCounter false the same search ends after Memory
        /// and shows the no-items message.
        /// </summary>
        public void On_FindReplaceDataContainer_ButtonClicked(object sender, ButtonClickedEventArgs e)
        {
            FindReplaceDataContainerDefault findReplaceDataContainerDefault = sender as FindReplaceDataContainerDefault;
            if (findReplaceDataContainerDefault != null && !string.IsNullOrEmpty(findReplaceDataContainerDefault.FindText))
            {
                IDomainGridObject dgo = null;
                if (findReplaceDataContainerDefault.SearchDirection == SearchDirection.Down)
                {
                    // search order IQ-Grid -> Memory-Grid -> Timer-Grid -> Counter-Grid
                    dgo = this.FindDomainGridObject(AssignmentConstants.GridType.IQ, findReplaceDataContainerDefault);
                    if (dgo == null)
                    {
                        dgo = this.FindDomainGridObject(AssignmentConstants.GridType.Memory, findReplaceDataContainerDefault);
                    }
                    if (dgo == null && this.m_XrefAssignmentControl.m_ShowTimerCounter)
                    {
                        dgo = this.FindDomainGridObject(AssignmentConstants.GridType.Timer, findReplaceDataContainerDefault);
                    }
                    if (dgo == null && this.m_XrefAssignmentControl.m_ShowTimerCounter)
                    {
                        dgo = this.FindDomainGridObject(AssignmentConstants.GridType.Counter, findReplaceDataContainerDefault);
                    }
                }
                else //SearchDirection.Up
                {
                    // search order Counter-Grid -> Timer-Grid -> Memory-Grid -> IQ-Grid
                    if (this.m_XrefAssignmentControl.m_ShowTimerCounter)
                    {
                        dgo = this.FindDomainGridObject(AssignmentConstants.GridType.Counter, findReplaceDataContainerDefault);
                    }
                    if (dgo == null && this.m_XrefAssignmentControl.m_ShowTimerCounter)
                    {
                        dgo = this.FindDomainGridObject(AssignmentConstants.GridType.Timer, findReplaceDataContainerDefault);
                    }
                    if (dgo == null)
                    {
                        dgo = this.FindDomainGridObject(AssignmentConstants.GridType.Memory, findReplaceDataContainerDefault);
                    }
                    if (dgo == null)
                    {
                        dgo = this.FindDomainGridObject(AssignmentConstants.GridType.IQ, findReplaceDataContainerDefault);
                    }
                }

                if (dgo == null)
                {
                    this.ShowFindMessageBox();
                }
            }
            else
            {
                // A sender that is not the default container, or an empty find text, ends in the
                // no-items message without searching any grid.
                this.ShowFindMessageBox();
            }
        }
        /// <summary>
        /// Search argument handed to each factory's Lookup, keyed by the find container;
        /// FindDomainGridObject resets it to container→null before each lookup and on a hit stores
        /// container→match, so it holds one entry after every call.
        /// </summary>
        private IDictionary<FindReplaceDataContainerDefault, IDomainGridObject> m_LastFoundObject = new System.Collections.Generic.Dictionary<FindReplaceDataContainerDefault, IDomainGridObject>();
        #endregion

        #region Instance methods
        #region Instance methods (public)

        public string ClassName
        {
            get { return this.GetType().FullName; }
        }

        public IWorkingContext WorkingContext
        {
            get { return this.m_WorkingContext; }
        }

        public void PostAttach()
        {
        }

        /// <summary>
        /// Only stores the context and always reports success; everything that loads services
        /// through the context must run afterwards.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            this.m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Returns null, so this view offers no copy for another working context.
        /// </summary>
        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        public void PreDetach()
        {
        }

        public PreDetachResults CanUnload
        {
            get
            {
                return PreDetachResults.Ok;
            }
        }

        public void Detach()
        {
        }

        public bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Cleanup order: unsubscribe from deletion, dispose each grid that exists, clear the local
        /// selection, then dispose the view. The first two steps run only while FrameInformations
        /// is set; because Dispose nulls it once a control has existed, a later Close skips them.
        /// </summary>
        public void Close()
        {
            if (this.FrameInformations != null)
            {
                ICoreObjectEvents ce = m_CoreObject as ICoreObjectEvents;
                if (ce != null)
                {
                    // Removes the handler added in SetPayload, so a later deletion of the program
                    // no longer reaches OnObjectDeleted.
                    ce.ObjectDeletedEvent -= OnObjectDeleted;
                }

                XRefAssignmentControl xrefAssignmentControl = this.m_XrefAssignmentControl;
                if (xrefAssignmentControl != null)
                {
                    // Each grid is checked on its own, so a control with only some grids built
                    // still closes.
                    if (xrefAssignmentControl.IQDomainGrid != null)
                    {
                        xrefAssignmentControl.IQDomainGrid.DisposeGrid();
                    }
                    if (xrefAssignmentControl.MemoryDomainGrid != null)
                    {
                        xrefAssignmentControl.MemoryDomainGrid.DisposeGrid();
                    }
                    if (xrefAssignmentControl.TimerDomainGrid != null)
                    {
                        xrefAssignmentControl.TimerDomainGrid.DisposeGrid();
                    }
                    if (xrefAssignmentControl.CounterDomainGrid != null)
                    {
                        xrefAssignmentControl.CounterDomainGrid.DisposeGrid();
                    }
                }
            }

            // At the moment the editor is the only caller of LocalSelectionProvider.SetSelection().
            // So if we want to avoid small code changes to constructive deal with the StatusBar while coding
            // (in a C/C++ way ;-() we can notify selections to the local provider from close.
            // This is not nice ui design since the close is seen by the user and for example a small description
            // within the status bar is missing then and the description that is shown is wrong in this case
            // because the controls are disposed and the selection is not a valid one.
            // Instead of doing redundant code designed to handle properties of multiple editors we react only on the
            // close here.

            this.m_LocalSelectionProvider.SetSelection(null, null, null);

            // Runs after the selection is cleared, because Dispose(true) disposes the selection
            // provider itself.
            this.Dispose();

        }

        /// <summary>
        /// The payload is cast to FrameInformation and its TargetProgram becomes the object watched
        /// for deletion; a null payload leaves the view unchanged.
        /// </summary>
        public void SetPayload(object payload)
        {
            if (payload != null)
            {
                this.FrameInformations = payload as FrameInformation;

                m_CoreObject = FrameInformations.TargetProgram;
                if (m_CoreObject != null)
                {
                    ICoreObjectEvents ce = m_CoreObject as ICoreObjectEvents;
                    if (ce != null)
                    {
                        // Subscribed only when the program raises core object events; Close
                        // removes the same handler.
                        ce.ObjectDeletedEvent += OnObjectDeleted; 
                    }
                }
            }
        }

        public void SetDomainLogic(IViewDomainLogic domainLogic)
        {
        }

        /// <summary>
        /// Builds the control on the first read once Attach and SetPayload have supplied the
        /// working context and frame information; until then it returns null. The new control is
        /// also stored in FrameInformations.Control, so the frame and this view share one instance.
        /// </summary>
        public Control Control
        {
            get
            {
                if (this.m_XrefAssignmentControl == null && this.WorkingContext != null && this.FrameInformations != null)
                {
                    this.m_XrefAssignmentControl = new XRefAssignmentControl(this);

                    this.FrameInformations.Control = m_XrefAssignmentControl;
                }

                return this.m_XrefAssignmentControl;
            }
        }

        public IViewFrame ViewFrame
        {
            get { return m_ViewFrame; }
            set { m_ViewFrame = value; }
        }

        /// <summary>
        /// Answers four service types: documentation options (always null), the grid print
        /// extractor once the control exists, the local selection provider, and the control itself
        /// as command target. Reading Control here can create the control, so a request for
        /// ICommandTarget before Attach and SetPayload yields null.
        /// </summary>
        public object GetService(System.Type serviceType)
        {
            //
            // In case of APM Print, we have to deliver the LocalSelectionProvider
            // because this is addressed by the generic Print Core (Siemens.Automation.UI.CommonServices.Print).
            // Then only address and page footer are printed.
            //
            if (serviceType == typeof(IDocumentationOptionProvider))
            {
                //
                // We leave the OnGetHelp solution to support C1.
                // The Print Dialog and the OnGetHelp Dialog have equivalent APIs.
                //
                return null;
            }

            // Null until the Control getter has built the control, because the extractor belongs
            // to the control's structured print supporter.
            if (serviceType == typeof(IDocumentationContentExtractor))
            {
                if (this.m_XrefAssignmentControl != null)
                {
                    return this.m_XrefAssignmentControl.m_PrintSupporterStructured.DomainGridPrintContentExtractor;
                }
                return null;
            }

            if (serviceType == typeof(ILocalSelectionProvider))
            {
                return this.LocalSelectionProvider;
            }

            if (serviceType == typeof(ICommandTarget))
            {
                return this.Control;
            }

            return null;
        }
        #endregion Instance methods (public)

        #region IDisposable Members

        #region Instance members (private)

        /// <summary>
        /// Set by Dispose(bool) so that later calls skip the release of managed objects.
        /// </summary>
        private bool m_Disposed = false;

        #endregion none

        #region Instance methods (public)
        /// <summary>
        ///     This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
        #endregion Instance methods (public)

        #region Instance methods (protected)

        /// <summary>
        ///     Dispose(bool disposing) executes in two distinct scenarios.
        ///     If disposing equals true, the method has been called directly
        ///     or indirectly by a user's code. Managed and unmanaged resources
        ///     can be disposed.
        ///     If disposing equals false, the method has been called by the
        ///     runtime from inside the finalizer and you should not reference
        ///     other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.m_Disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // The frame information is dropped and the control's View back-reference
                    // cleared before the control is disposed; this block runs only if a control
                    // was built.
                    if (m_XrefAssignmentControl != null)
                    {
                        this.m_FrameInformation = null;
                        this.m_XrefAssignmentControl.View = null;
                        this.m_XrefAssignmentControl.Dispose();
                        this.m_XrefAssignmentControl = null;
                    }

                    // Disposed whenever the view is disposed, so Close has to clear the selection
                    // before calling Dispose.
                    this.m_LocalSelectionProvider.Dispose();
                } // if (disposing)
            }// if (!this.m_Disposed)
            // Set even when disposing is false, so a later Dispose(true) skips managed cleanup.
            m_Disposed = true;
        }

        #endregion Instance methods (protected)
        #endregion IDisposable Members

        #endregion Instance methods (private)

        #region Find and Replace
        /// <summary>
        /// Initializes the find replace data container.
        /// </summary>
        private void InitializeFindReplaceDataContainer()
        {
            // Replace is disabled and both replace buttons are hidden, leaving find as the only
            // action, and the search is limited to the current object. Matching is whole-word,
            // without wildcards and case-insensitive, in line with the full-name, lowercased
            // comparison SetGridSelection uses to pick a column.
            this.m_FindReplaceDataContainer = new FindReplaceDataContainerDefault();
            this.m_FindReplaceDataContainer.ButtonClicked += new ButtonClickedEventHandler(this.On_FindReplaceDataContainer_ButtonClicked);
            this.m_FindReplaceDataContainer.DisabledButtons = FindReplaceDisabledButton.Replace;
            this.m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.SearchInCurrentObject, true, true);
            // Starts with an empty find text, which the button handler treats as nothing to search
            // for.
            this.m_FindReplaceDataContainer.FindText = "";
            this.m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.HideAndCloseWithEscKey, false, false);
            this.m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.HideAfterPropertyChange, false, false);
            this.m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.HideAfterSelectAllClick, false, false);
            this.m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.HideAfterSelectionChange, false, false);
            this.m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.HideAfterTabChange, true, true);
            this.m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.HideOnButtonClick, true, true);
            this.m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.RemainingCaption, false, false);
            this.m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.ShowReplaceOneButton, false, false);
            this.m_FindReplaceDataContainer.SetSearchOptions(FindReplaceOption.ShowReplaceAllButton, false, false);
            this.m_FindReplaceDataContainer.WholeWordsOnly = true;
            this.m_FindReplaceDataContainer.UseWildcards = false;
            this.m_FindReplaceDataContainer.MatchCase = false;
        }

        /// <summary>
        /// Loads the find/replace service by name on each call; if it does not come back as an
        /// IFindReplaceMessageBoxHelper, the miss is not reported.
        /// </summary>
        private void ShowFindMessageBox()
        {
            IFindReplaceMessageBoxHelper findReplaceMessageBoxHelper = this.m_WorkingContext.DlcManager.Load("Siemens.Automation.FrameApplication.FindReplace.FindReplaceService") as IFindReplaceMessageBoxHelper;
            if (findReplaceMessageBoxHelper != null)
            {
                findReplaceMessageBoxHelper.ShowSearchingFinishedNoItemsFound(Actions.Find);
            }
        }

        /// <summary>
        /// Turns a match into a grid column and scrolls to it. Only IQ and Memory rows are handled;
        /// for Timer and Counter types no command is sent. The column comes from the position of
        /// the structure member whose name equals the find text, compared case-insensitively in the
        /// invariant culture.
        /// </summary>
        private void SetGridSelection(AssignmentConstants.GridType gridType, IDomainGridObject dgo, string findText)
        {
            string findTextToLower = findText.ToLower(CultureInfo.InvariantCulture);
            if (gridType == AssignmentConstants.GridType.IQ || gridType == AssignmentConstants.GridType.Memory)
            {
                IQMObject iqmObject = dgo as IQMObject;
                // Position of the matching member in CoreObjectRef, counted from 0; null members
                // still take up a position.
                int bitNo = -1;
                // find the bit number
                bool bFound = false;
                if (iqmObject != null)
                {
                    foreach (ICoreObject member in iqmObject.IQMStructure.CoreObjectRef)
                    {
                        if (member != null)
                        {
                            ICoreAttributes attributes = member.GetAttributeSet<ICoreAttributes>();
                            if (attributes != null)
                            {
                                if (attributes.Name.ToLower(CultureInfo.InvariantCulture).Equals(findTextToLower))
                                {
                                    bFound = true;
                                }
                            }
                        }
                        // Incremented before the break, so a match on the first member yields 0.
                        // Example: a match on the third member leaves bitNo at 2 and selects
                        // column Bit2.
                        bitNo += 1;
                        if (bFound == true)
                        {
                            break;
                        }
                    }
                }
                // Without a match the loop has counted every member, so the position is reset to
                // -1.
                if (!bFound)
                {
                    bitNo = -1;
                }
                string columnId = string.Empty;
                // Positions 0 to 7 name the single bit columns, and 8 to 14 name the byte, word
                // and double-word access columns in the switch below. Example: position 9 gives
                // WordAccess1. Any position outside 0 to 14 leaves columnId empty, and the command
                // is still sent with the empty column.
                if (bitNo > -1 && bitNo < 8)
                {
                    columnId = "Bit" + bitNo.ToString();
                }
                switch (bitNo)
                {
                    case 8:
                        columnId = "ByteAccess";
                        break;
                    case 9:
                        columnId = "WordAccess1";
                        break;
                    case 10:
                        columnId = "WordAccess2";
                        break;
                    case 11:
                        columnId = "DoubleAccess1";
                        break;
                    case 12:
                        columnId = "DoubleAccess2";
                        break;
                    case 13:
                        columnId = "DoubleAccess3";
                        break;
                    case 14:
                        columnId = "DoubleAccess4";
                        break;
                }
                this.FireScrollToGridItemCommand(gridType, dgo, columnId);
            }
        }

        /// <summary>
        /// Targets the grid of the given type with a DomainGrid.ScrollToGridItem command and
        /// focuses that grid's base control first. The row is passed both as the GridItem argument
        /// and as the only command object, with SetSelection given as the string "true". The grid
        /// for the given type has to exist on the control, because its GetBaseControl is called
        /// directly.
        /// </summary>
        private void FireScrollToGridItemCommand(AssignmentConstants.GridType gridType, IDomainGridObject gridRow, string columnId)
        {
            ICommand command = this.CommandProcessor.CreateCommand("DomainGrid.ScrollToGridItem");
            Siemens.Automation.UI.Controls.Grid.Grid grid = null;
            if (gridType == AssignmentConstants.GridType.IQ)
            {
                grid = this.m_XrefAssignmentControl.IQDomainGrid.GetBaseControl() as Siemens.Automation.UI.Controls.Grid.Grid;
                command.CommandTarget = this.m_XrefAssignmentControl.IQDomainGrid as ICommandTarget;
            }
            if (gridType == AssignmentConstants.GridType.Memory)
            {
                grid = this.m_XrefAssignmentControl.MemoryDomainGrid.GetBaseControl() as Siemens.Automation.UI.Controls.Grid.Grid;
                command.CommandTarget = this.m_XrefAssignmentControl.MemoryDomainGrid as ICommandTarget;
            }
            if (gridType == AssignmentConstants.GridType.Timer)
            {
                grid = this.m_XrefAssignmentControl.TimerDomainGrid.GetBaseControl() as Siemens.Automation.UI.Controls.Grid.Grid;
                command.CommandTarget = this.m_XrefAssignmentControl.TimerDomainGrid as ICommandTarget;
            }
            if (gridType == AssignmentConstants.GridType.Counter)
            {
                grid = this.m_XrefAssignmentControl.CounterDomainGrid.GetBaseControl() as Siemens.Automation.UI.Controls.Grid.Grid;
                command.CommandTarget = this.m_XrefAssignmentControl.CounterDomainGrid as ICommandTarget;
            }

            // Focus is skipped when the base control is not a Grid; the command runs either way.
            if (grid != null)
            {
                grid.Focus();
            }

            command.Arguments["GridItem"] = gridRow;
            command.Arguments["GridColumn"] = columnId;
            command.Arguments["SetSelection"] = "true";
            command.CommandObjects = new ArrayList();
            command.CommandObjects.Add(gridRow);
            this.CommandProcessor.Execute(command);
        }

        /// <summary>
        /// Loads the factory or service for one grid type by name and asks it to look up a match
        /// for the container. The dictionary is reset to container→null before the lookup; on a hit
        /// the row is selected through SetGridSelection, the grid type is recorded and the entry
        /// becomes container→match. Returns null on a miss, when the service cannot be loaded or
        /// cast, or for any other grid type.
        /// </summary>
        private IDomainGridObject FindDomainGridObject(AssignmentConstants.GridType gridType, FindReplaceDataContainerDefault findReplaceDataContainerDefault)
        {
            IDomainGridObject result = null;
            this.m_LastFoundObject.Clear();
            this.m_LastFoundObject.Add(findReplaceDataContainerDefault, null);

            switch (gridType)
            {
                case AssignmentConstants.GridType.IQ:
                    // IQ and Memory use their concrete factory types, while Timer and Counter are
                    // loaded as IDomainGridObjectFactory; all four are called with the same
                    // dictionary and a null second argument.
                    IQFactory iqFactory = this.WorkingContext.DlcManager.Load("Simatic.Lang.PLCrossRef.IQFactory") as IQFactory;
                    if (iqFactory != null)
                    {
                        result = iqFactory.Lookup(this.m_LastFoundObject, null);
                        if (result != null)
                        {
                            // The placeholder entry is removed before selecting, and the match is
                            // stored only after SetGridSelection has run.
                            this.m_LastFoundObject.Clear();
                            this.SetGridSelection(AssignmentConstants.GridType.IQ, result, findReplaceDataContainerDefault.FindText);
                            this.m_LastFindReplaceGrid = gridType;
                            this.m_LastFoundObject.Add(findReplaceDataContainerDefault, result);
                        }
                    }
                    break;
                case AssignmentConstants.GridType.Memory:
                    MemoryFactory memoryFactory = this.WorkingContext.DlcManager.Load("Simatic.Lang.PLCrossRef.MemoryFactory") as MemoryFactory;
                    if (memoryFactory != null)
                    {
                        result = memoryFactory.Lookup(this.m_LastFoundObject, null);
                        if (result != null)
                        {
                            this.m_LastFoundObject.Clear();
                            this.SetGridSelection(AssignmentConstants.GridType.Memory, result, findReplaceDataContainerDefault.FindText);
                            this.m_LastFindReplaceGrid = gridType;
                            this.m_LastFoundObject.Add(findReplaceDataContainerDefault, result);
                        }
                    }
                    break;
                case AssignmentConstants.GridType.Timer:
                    IDomainGridObjectFactory timerService = this.WorkingContext.DlcManager.Load("Simatic.Lang.PLCrossRef.TimerService") as IDomainGridObjectFactory;
                    if (timerService != null)
                    {
                        result = timerService.Lookup(this.m_LastFoundObject, null);
                        if (result != null)
                        {
                            this.m_LastFoundObject.Clear();
                            this.SetGridSelection(AssignmentConstants.GridType.Timer, result, findReplaceDataContainerDefault.FindText);
                            this.m_LastFindReplaceGrid = gridType;
                            this.m_LastFoundObject.Add(findReplaceDataContainerDefault, result);
                        }
                    }
                    break;
                case AssignmentConstants.GridType.Counter:
                    IDomainGridObjectFactory counterService = this.WorkingContext.DlcManager.Load("Simatic.Lang.PLCrossRef.CounterService") as IDomainGridObjectFactory;
                    if (counterService != null)
                    {
                        result = counterService.Lookup(this.m_LastFoundObject, null);
                        if (result != null)
                        {
                            this.m_LastFoundObject.Clear();
                            this.SetGridSelection(AssignmentConstants.GridType.Counter, result, findReplaceDataContainerDefault.FindText);
                            this.m_LastFindReplaceGrid = gridType;
                            this.m_LastFoundObject.Add(findReplaceDataContainerDefault, result);
                        }
                    }
                    break;
                default:
                    break;
            }

            return result;
        }
        #endregion Find and Replace

        #endregion Instance methods (private)

        /// <summary>
        /// Decides whether the selected object is read-only for the selection support. Objects
        /// without an access-control root, or whose root cannot be fetched, yield false. With a
        /// root, the View operation is checked: no access right throws
        /// ConfigurationErrorsException, exactly Read yields true, and any other right yields
        /// false.
        /// </summary>
        private bool IsReadOnly(object selectedObject)
        {
            IAcpRootObjectProvider rootProvider = DlcExtensions.GetService<IAcpRootObjectProvider>(selectedObject);
            if (rootProvider != null && rootProvider.TryGetAcpRootObject(out AcpRootObject rootObject))
            {
                IWorkingContextProvider workingContextProvider = DlcExtensions.GetService<IWorkingContextProvider>(selectedObject);
                // The access check service comes from the working context of the selected object,
                // not from m_WorkingContext.
                IAcpCheck accessControlService = workingContextProvider.WorkingContext.DlcResolver.Get<IAcpCheck>();
                AcpOperationInfo operationInfo = new AcpOperationInfo(rootObject, new AcpOperation("View", null));
                AcpCheckResult result = accessControlService.CheckOperation(operationInfo);
                if (result.AccessRight == AccessRight.None)
                {
                    throw new ConfigurationErrorsException(String.Format("There is no access permission to read the object {0} properties. Please check the Acp configuration.", selectedObject));
                }

                return result.AccessRight == AccessRight.Read;
            }

            return false;
        }
    }
}
