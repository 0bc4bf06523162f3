/*
 * Shared base for failsafe leaf controls that show blocks in a domain grid. The constructor
 * creates the grid, a grid context bound to the view's CPU, editor state and browser, and a grid
 * object factory loaded through the DLC manager; derived classes supply Filter. Find/replace
 * requests become search options, the factory looks them up, and a grid command scrolls to the hit
 * and selects it. While the view is in any read-only condition, commands are routed to a disabled
 * target instead of the base one.
 */
#region Using Directives
using System.Collections;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.DomainGrid;
using FailsafeLeafControlBase = global::Siemens.Welrator.Safety.UI.Controls.FailsafeLeafControlBase;
#endregion

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Base class for domain grid based leafs.
    /// </summary>
    internal abstract class DomainGridLeafBase : FailsafeLeafControlBase, IFailsafeBlocksLeaf
    {
        private ControlCommandMediator m_ControlCommandMediator;

        protected DomainGridLeafBase(ISafetyView safetyView, IFailsafeBlockTableFilter defaultFilter,
            ControlCommandMediator controlCommandMediator) : base(safetyView, controlCommandMediator)
        {
            BlockTableContext = new DomainGridContextBase(
                SafetyView.Cpu,
                null,
                SafetyView.EditorState,
                SafetyView.GenericBrowser);

            // The default filter both starts as the context's active filter and is kept separately
            // as DefaultFilter.
            BlockTableContext.Filter = defaultFilter;
            DefaultFilter = defaultFilter;
            DomainGrid = new Siemens.Automation.DomainServices.DomainGrid.DomainGrid();
            DomainGridObjectFactory =
                (IDomainGridObjectFactory) SafetyView.ViewFrame.WorkingContext.DlcManager.Load(
                    Dlcs.BlockTableObjectFactory, true);
        }

        public abstract IFailsafeBlockTableFilter Filter { get; set; }

        public override ICommandTarget ResponsibleCommandTarget
        {
            get
            {
                // If any of the four conditions holds, commands go to a mediator wrapping the
                // disabled common command target. The mediator is created on first need and reused
                // later; once no condition holds, the base target is returned again.
                if (SafetyView.EditorMode == FailsafeEditorMode.Monitoring ||
                    SafetyView.EditorState == EditorState.ReadOnly ||
                    SafetyView.SafetyUmacUI.IsUmacReadOnlyActive ||
                    SafetyView.IsFastCommissioningActive)
                {
                    return m_ControlCommandMediator ?? (m_ControlCommandMediator =
                               new ControlCommandMediator(this,
                                   SafetyView.WorkingContext,
                                   (ICommandTarget) SafetyView.WorkingContext.DlcManager.Load(Dlcs.DisabledCommonCommandTargetUI)));
                }

                return base.ResponsibleCommandTarget;
            }
        }

        public override bool IsInitialized { get; set; }

        public override bool SupportFindReplaceContainer => true;

        protected Siemens.Automation.DomainServices.DomainGrid.DomainGrid DomainGrid { get; }
        protected IFailsafeBlockTableFilter DefaultFilter { get; }
        protected IDomainGridContext BlockTableContext { get; }
        protected IDomainGridObjectFactory DomainGridObjectFactory { get; }

        /// <summary>
        /// Loaded through the DLC manager on every access, not cached.
        /// </summary>
        protected IFailsafeBlockTableFactory FailsafeBlockTableFactory =>
            (IFailsafeBlockTableFactory) SafetyView.WorkingContext.DlcManager.Load(
                Dlcs.FailsafeBlockTableFactory);

        /// <summary>
        /// Builds a ScrollToGridItem command aimed at the given grid, which selects the item in its
        /// Description column. The grid gets focus before the command runs.
        /// </summary>
        private void SelectDomainGridObject(IDomainGridObject domainGridObject, Siemens.Automation.DomainServices.DomainGrid.DomainGrid domainGrid)
        {
            var command = SafetyView.CommandProcessor.CreateCommand("DomainGrid.ScrollToGridItem");
            command.CommandObjects = new ArrayList();
            command.Arguments = new Siemens.Automation.Basics.NameObjectCollection
            {
                {"GridItem", domainGridObject},
                {"GridColumn", "Description"},
                {"SetSelection", "True"}
            };
            command.CommandTarget = domainGrid;
            domainGrid.GetBaseControl().Focus();
            SafetyView.CommandProcessor.Execute(command);
        }

        public override void OnFindReplaceClicked(FindReplaceDataContainerDefault findReplaceContainer)
        {
            // A direction of Ahead sets the forward flag; any other direction clears it. The
            // boolean result is not used here, because a failed search already shows its own
            // message.
            var searchOptions = new SafetyViewSearchOptions(findReplaceContainer.FindText,
                findReplaceContainer.SearchDirection == SearchDirection.Ahead,
                findReplaceContainer.MatchCase, findReplaceContainer.UseWildcards,
                findReplaceContainer.WholeWordsOnly);
            SelectBlockByName(searchOptions);
        }

        /// <summary>
        /// The options receive this leaf's grid context before the lookup. If the lookup returns
        /// null, the no-items message is shown and false is returned; otherwise the hit is selected
        /// and true is returned.
        /// </summary>
        public bool SelectBlockByName(SafetyViewSearchOptions searchOptions)
        {
            DomainGrid.InvokeAction("SetCurrentCell");
            searchOptions.BlockTableContext = BlockTableContext;
            var result = DomainGridObjectFactory.Lookup(searchOptions, searchOptions.SearchToken);

            if (result == null)
            {
                ShowSearchingFinishedNoItemsFound();
                return false;
            }

            SelectDomainGridObject(result, DomainGrid);

            return true;
        }
    }
}
