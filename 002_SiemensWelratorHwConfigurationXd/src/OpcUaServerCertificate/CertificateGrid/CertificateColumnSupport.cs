using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using CellPainter = Siemens.Automation.UI.Controls.Grid.CellPainter;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid
{
    /// <summary>
    /// ColumnSupport for Certificate Grid.
    /// </summary>
    class CertificateColumnSupport : StandardColumnSupport
    {
        #region ctor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rootObjectsParent">The object which contains the objects inside the grid</param>
        /// <param name="genericBrowser">The generic grid browser for the left side of the grid</param>
        public CertificateColumnSupport(IBrowsable rootObjectsParent, IGenericBrowser genericBrowser)
            : base(rootObjectsParent, genericBrowser)
        {
        }

        #endregion ctor

        #region base class overrides

        override protected IList<BrowsableGridColumnInfo> OnCreateColumnInfos()
        {
            return base.OnCreateColumnInfos();
        }

        /// <summary>
        /// Picks a painter per column and, for the icon column, also clears the caption on the
        /// passed column info.
        /// </summary>
        override protected CellPainter OnCreatePainter(BrowsableGridColumnInfo columnInfo)
        {
            // The name match is exact and case-sensitive, so a renamed icon column falls through
            // to the text painter and shows its caption again.
            if (columnInfo.ColumnName == "CertificateIcon")
            {
                // suppress column title (no bitmap here)
                columnInfo.Caption = string.Empty;

                // let Icons be displayed in the center of the column
                var imagePainter = new ImageCellPainter();
                imagePainter.ShowCenterArea = true;
                imagePainter.IconAlignment = Alignment.Centered;
                return imagePainter;
            }
            // Every other column, whatever its name, is painted as plain text.
            return new StringCellPainter();
        }

        #endregion base class overrides
    }
}
