/*
 * Saves and restores a grid's layout for the window manager through the browsable grid state
 * handler found among the grid's services. Only the Transportation reason produces or applies a
 * layout; Persistence yields null, and restore ignores every reason except Transportation. Without
 * a handler both methods do nothing and GetSession returns null.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.StatesHandling;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.TechTrace.Editor.Common.BrowsableGridSupports
{
    public class GridViewSessionStateProvider : IViewSessionState
    {
        private Grid m_BrowsableGrid;

        public GridViewSessionStateProvider(Grid browsableGrid)
        {
            m_BrowsableGrid = browsableGrid;
        }

        /// <summary>
        /// The handler is looked up on each call, so a grid without the service simply yields no
        /// session.
        /// </summary>
        object IViewSessionState.GetSession(SessionReason sessionReason)
        {
            IBrowsableGridStateHandler handler = ServiceProviderHelper.AccessService<IBrowsableGridStateHandler>(m_BrowsableGrid);
            if (handler != null)
            {
                if (sessionReason == SessionReason.Persistence)
                {
                    // No layout is kept for persistence, so nothing is saved across sessions.
                    return null;
                }
                else if (sessionReason == SessionReason.Transportation)
                {
                    // The layout state object is returned to the window manager, which later
                    // passes it back to RestoreSession.
                    return handler.CreateLayoutState();
                }
            }
            return null;
        }

        void IViewSessionState.RestoreSession(object sessionState, SessionReason sessionReason)
        {
            IBrowsableGridStateHandler handler = ServiceProviderHelper.AccessService<IBrowsableGridStateHandler>(m_BrowsableGrid);
            if (handler != null)
            {
                if (sessionReason == SessionReason.Transportation)
                {
                    // The combined flags choose which parts of the layout are applied, including
                    // grouping, sorting, filters and column widths.
                    handler.ApplyLayoutState(sessionState, BrowsableGridStates.HeadersForAllClasses | BrowsableGridStates.ColumnAttributes | BrowsableGridStates.Grouping | BrowsableGridStates.Sorting | BrowsableGridStates.Filter |
                        BrowsableGridStates.HierarchyIndentions | BrowsableGridStates.AtomicViewFilter | BrowsableGridStates.ColumnExpansion | BrowsableGridStates.ColumnWidth);
                }
            }
        }
    }
}
