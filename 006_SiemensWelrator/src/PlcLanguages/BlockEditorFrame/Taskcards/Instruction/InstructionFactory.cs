/*
 * Connects a grid of instruction browser lines to the browser control. It supplies the grid's root
 * rows from the InstructionBrowser passed as context and claims only BrowserLine items. It turns
 * cell changes, double clicks and command-display queries into calls on each line's Control. The
 * current row is kept in m_LastSelectedLine, and its GuiNode's VersionChanged event stays
 * subscribed only while it is selected, so a version change re-sends the selection notice. Detach
 * drops that subscription and the working context stored by Attach.
 */
using System;
using System.Runtime.CompilerServices;


using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
	internal class InstructionFactory : IDlc, IDomainGridObjectFactory
	{
		/// <summary>
		/// Re-sends the selection notice for the line that is still selected, so the control
		/// receives the updated GuiNode after its version changes.
		/// </summary>
		private void SelectedLine_VersionChanged(object sender, EventArgs args)
		{
            if (m_LastSelectedLine != null)
            {
                m_LastSelectedLine.Control.OnSelectedInstructionChanged(new InstructionEventArgs(m_LastSelectedLine.GuiNode));
            }
		}

        #region IDomainGridObjectFactory Members

		void IDomainGridObjectFactory.Initialize(string policy)
		{			
		}
		
		
		/// <summary>
		/// The context must be an InstructionBrowser; any other type makes the cast throw
		/// InvalidCastException.
		/// </summary>
		IDomainGridObjectCollection IDomainGridObjectFactory.GetRootItems(object context, string policy, IDomainGridObjectCollectionContext domainGridContext)
		{
            InstructionBrowser browser = (InstructionBrowser)context;
			return browser.BrowserLines;
		}
		
		
		IDomainGridObject IDomainGridObjectFactory.Lookup(object context, object id)
		{
			return null;
		}
		
		
		/// <summary>
		/// Only BrowserLine rows, including derived types, are claimed by this factory.
		/// </summary>
		bool IDomainGridObjectFactory.IsResponsibleForItem(IDomainGridObject item)
		{
			if (item is BrowserLine)
			{
				return true;
			}			
			return false;
		}
		
		
		object IDomainGridObjectFactory.CreateSortCondition(Siemens.Automation.Basics.Browsing.SortOrder[] sortOrders, object context, string policy)
		{
			return null;
		}
		
		
		/// <summary>
		/// Moves the VersionChanged subscription from the previous row to the new one before
		/// storing it, so at most one line reports version changes. A row that is not a BrowserLine
		/// clears the selection without sending any notice.
		/// </summary>
		public void CurrentCellChanged(string focusedColId, object curRowDomainGridObject)
		{
            BrowserLine browserLine = curRowDomainGridObject as BrowserLine;
            if (m_LastSelectedLine != null && m_LastSelectedLine.GuiNode != null)
            {
                m_LastSelectedLine.GuiNode.VersionChanged -= SelectedLine_VersionChanged;
            }
            m_LastSelectedLine = browserLine;
            if (browserLine != null)
            {
                if (browserLine.GuiNode != null)
                {
                    browserLine.GuiNode.VersionChanged += SelectedLine_VersionChanged;
                }
                browserLine.Control.OnSelectedInstructionChanged(new InstructionEventArgs(browserLine.GuiNode));
            }
		}

		public void GridDoubleClick(string focusedColId, object curRowDomainGridObject)
		{
            // Double clicks in the Version column are ignored entirely: no folder is toggled and
            // no double-click notice is sent.
            if (focusedColId == "Version")
            {
                return;
            }
			BrowserLineStructure folder = curRowDomainGridObject as BrowserLineStructure;
			if (folder != null && !folder.IsCategory)
			{
				folder.ToggleExpanded();
			}
			
			BrowserLine browserLine = curRowDomainGridObject as BrowserLine;
			if (browserLine != null)
			{
                browserLine.Control.OnInstructionDoubleClicked(new InstructionEventArgs(browserLine.GuiNode));
			}
		}

        /// <summary>
        /// The control's OnCanDisplayCommand handler decides by setting update.Enabled, and that
        /// value is then returned boxed. Rows with no element return false without asking the
        /// control.
        /// </summary>
        public object CanDisplayCommand(string commandId, ICommandUIUpdate update, IDomainGridObject gridObject)
        {
            BrowserLineElement browserLineElement = gridObject as BrowserLineElement;
            if (browserLineElement == null)
            {
                return false;
            }

            if (browserLineElement.Element == null)
            {
                return false;
            }           

            CanDisplayCommandArgs args = new CanDisplayCommandArgs(commandId, update, browserLineElement.Element);

            browserLineElement.Control.OnCanDisplayCommand(args);

            return update.Enabled;
        }

        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        /// <summary>
        /// Removes the selected line's event subscription, so the node no longer holds a reference
        /// to this factory through its handler.
        /// </summary>
        public void Detach()
        {
            if (m_LastSelectedLine != null)
            {
                if (m_LastSelectedLine.GuiNode != null)
                {
                    m_LastSelectedLine.GuiNode.VersionChanged -= SelectedLine_VersionChanged;
                }
                m_LastSelectedLine = null;
            }
            m_WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.canUnload; }
        }

        public string ClassName
        {
            get
            {
                return GetType().FullName;
            }
        }

        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        #endregion

        #region Private Members	
        private BrowserLine m_LastSelectedLine;
        private IWorkingContext m_WorkingContext;
        #endregion
	}
}
