/*
 * Adds a serializable visibility setting to the DevExpress dock panel and makes its protected
 * setup members public. DockManagerX needs those members to build panels.
 */
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars.Docking;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dock
{
    public class DockPanelX : DockPanel
    {
        #region Private Data

        /// <summary>
        /// Newly created panels start in this state until it is set or restored from a saved
        /// layout.
        /// </summary>
        private CustomVisibleStates customVisibleState = CustomVisibleStates.VisiableAndNoHideWhenDocumentManagerMin;

        #endregion Private Data

        #region Public Methods

        public DockPanelX() { }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The XtraSerializable attribute makes DevExpress save this value with the dock layout and
        /// restore it on load.
        /// </summary>
        [XtraSerializableProperty]
        public CustomVisibleStates CustomVisibleState
        {
            get { return customVisibleState; }
            set { customVisibleState = value; }
        }

        #endregion Public Properties

        //  To make some functions/properties in DockPanelX class are accessible.
        #region Business logic wrapper layer

        public void CreateControlContainerX()
        {
            CreateControlContainer();
        }

        public void SetDockLayoutX(DockingStyle dock)
        {
            // Builds the layout for the given docking style and stores it on the panel.
            DockLayout = CreateDockLayout(dock);
        }

        public void SetDockManagerX(DevExpress.XtraBars.Docking.DockManager value)
        {
            SetDockManager(value);
        }

        #endregion Business logic wrapper layer
    }
}
