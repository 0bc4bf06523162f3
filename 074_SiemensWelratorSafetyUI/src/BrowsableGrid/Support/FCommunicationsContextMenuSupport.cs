/*
 * Opens the FCommunication grid's context menu over the body and row header through the menu
 * service. It passes the selected components and the view's FCpu under the fixed menu id
 * FCommunicationsMenuId.
 */
using System;
using System.Collections;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Support
{
    /// <summary>
    /// Implements IContextMenuSupport for the context menu of FCommunications.
    /// </summary>
    internal class FCommunicationsContextMenuSupport : StandardContextMenuSupport
    {
        #region Members

        private readonly ISafetyView m_SafetyView;
        private readonly ILocalSelectionProvider m_SelectionProvider;
        private const string FCommunicationsMenuId = "Siemens.Simatic.Safety.UI.SafetyView.FailsafeCommunicationsLeaf.Body";

        #endregion

        #region Implementation of IContextMenuSupport
        /// <summary>
        /// Initializes a new instance of the <see cref="FCommunicationsContextMenuSupport"/> class.
        /// </summary>
        /// <param name="safetyView">The safety view.</param>
        /// <param name="selectionProvider">The tab's local selection provider.</param>
        public FCommunicationsContextMenuSupport(ISafetyView safetyView, ILocalSelectionProvider selectionProvider)
            : base(((IView)safetyView).ViewFrame.ViewId)
        {
            // The base constructor receives the view id of the view frame, reached by casting
            // safetyView to IView. A safetyView that is not an IView throws InvalidCastException,
            // and a null one throws on ViewFrame, both before these fields are set.
            // selectionProvider is not null-checked.
            m_SafetyView = safetyView;
            m_SelectionProvider = selectionProvider;
        }

        protected override GridParts OnSensitiveGridParts { get { return GridParts.Body | GridParts.RowHeader; } }

        protected override IContextMenu OnCreateBodyContextMenu(IGrid body, ContextMenuEventArgs e, IMenuService menuService)
        {
            if (menuService == null)
            {
                throw new ArgumentNullException("menuService");
            }

            // The selection is read each time the menu opens, then copied into a new ArrayList for
            // the menu service.
            var currentSelectedComponents = m_SelectionProvider.GetSelectedComponents();
            // An absent FCpu is passed as a null value under the "FCpu" key rather than leaving
            // the key out.
            var selectionParameters = new NameObjectCollection
            {
                { "FCpu", m_SafetyView.FCpu.ValueOrDefault(null) }
            };

            return menuService.CreateContextMenu(FCommunicationsMenuId,
                new ArrayList(currentSelectedComponents),
                selectionParameters);
        }
        #endregion
    }
}
