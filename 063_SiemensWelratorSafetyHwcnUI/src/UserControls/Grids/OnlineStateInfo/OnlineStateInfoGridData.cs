/*
 * Shows a list of online-state messages in a read-only grid, one row per message, each with a
 * status icon. Every Show method formats a message, wraps it in an OnlineStateInfoGridDataItem
 * that carries an IconId string, appends it to the shared container list, inserts it as a row and
 * refreshes. AddColumns binds the icon column to ReflectIcon through m_StateImages, which maps
 * icon id strings to images, and binds the message column to ReflectStatusText. AddRows builds
 * rows from whichever container was assigned last, either by the constructor or by
 * Refresh(ArrayList).
 */
using System;
using System.Collections;
using System.Linq;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.Safety.Hwcn.UI.Resources;
using Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.Common;
using UsedImplicitlyAttribute = global::Siemens.Welrator.Safety.Interface.InternalQuality.Annotations.UsedImplicitlyAttribute;


namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.OnlineStateInfo
{
    /// <summary>
    /// The main grid data of a OnlineStateInfoGrid.
    /// </summary>
    internal class OnlineStateInfoGridData : BaseGridData, IOnlineStateInfoGridData
    {
        /// <summary>
        /// Each image is a key and the decimal string of its IconId is the value; ReflectIcon
        /// values are looked up in this table to pick the image. Dispose disposes the keys.
        /// </summary>
        private readonly ItemHashtable m_StateImages;
        /// <summary>
        /// List shared with the caller; each Show method appends to it, AddRows reads it, and
        /// Refresh(ArrayList) can replace it.
        /// </summary>
        private ArrayList m_Container;
        /// <summary>
        /// These match the property names on OnlineStateInfoGridDataItem, and AddColumns passes
        /// them when it binds the two columns.
        /// </summary>
        private const string ReflectIcon = "ReflectIcon";
        private const string ReflectStatusText = "ReflectStatusText";

        /// <summary>
        /// Each name is used both when the column is registered on m_RelatedGrid and as the
        /// Body.Columns key, so both uses must read the same constant.
        /// </summary>
        private struct ColumnNames
        {
            /// <summary>
            /// The (technical) name of the icon column.
            /// </summary>
            internal const string Icon = "  ";

            /// <summary>
            /// The (technical) name of the message column.
            /// </summary>
            internal const string Message = "   ";
        }

        /// <summary>
        /// ToString("D") turns these into "0", "1" and "2". Both the image table and the items use
        /// that same form, so reordering the members keeps them consistent.
        /// </summary>
        private enum IconId
        {
            Success,
            Error,
            Warning
        }

        #region --> Interaction Logic

        public OnlineStateInfoGridData(Grid grid, ArrayList container) : base(grid)
        {
            m_Container = container;

            m_StateImages = new ItemHashtable
            {
                {Resources.Resources.ICO_PE_InfoSuccess, IconId.Success.ToString("D")},
                {Resources.Resources.ICO_PE_InfoError, IconId.Error.ToString("D")},
                {Resources.Resources.ICO_PE_InfoWarning, IconId.Warning.ToString("D")}
            };
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Runs the base disposal first, then disposes each image key that implements IDisposable
        /// and empties the table.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (m_StateImages == null)
            {
                return;
            }

            foreach (var element in m_StateImages.Keys)
            {
                IDisposable disposable = element as IDisposable;
                disposable?.Dispose();
            }

            m_StateImages.Clear();
        }

        #endregion

        #region --> Interface IOnlineStateInfoGridData

        /// <summary>
        /// Success uses the success text and icon; otherwise it uses the aborted text with the
        /// error icon. Both format strings get the module name as {0} and the parent module's name
        /// as {1}, so ParentModule must not be null.
        /// </summary>
        public void ShowOnlineStateInfoMsg(BusinessLogic.Devices.IFailsafeNoDilModule failsafeNoDilModule, bool success)
        {
            string message;
            OnlineStateInfoItem dataItem;

            if (success)
            {
                message = string.Format(Resources.Resources.AddressAssignmentSuccessInfoMessage,
                    failsafeNoDilModule.DeviceName, failsafeNoDilModule.ParentModule.DeviceName);
                dataItem = new OnlineStateInfoItem(IconId.Success.ToString("D"), message);
            }
            else
            {
                message = string.Format(Resources.Resources.AddressAssignmentAbortedInfoMessage,
                    failsafeNoDilModule.DeviceName, failsafeNoDilModule.ParentModule.DeviceName);
                dataItem = new OnlineStateInfoItem(IconId.Error.ToString("D"), message);
            }
            // The item goes into the container as well as into the grid, so a later AddRows pass
            // rebuilds it too.
            var gridDataItem = new OnlineStateInfoGridDataItem(dataItem);
            m_Container.Add(gridDataItem);
            object area = AreaDescription.TopRow;
            InsertRow(area, true, gridDataItem);
            Refresh();
        }

        /// <summary>
        /// messageType is a format string rather than a type name; WriteMessageInLog fills it the
        /// same way as the texts above.
        /// </summary>
        public void ShowOnlineStateOnlineOfflineDifferencesInfoMsg(BusinessLogic.Devices.IFailsafeNoDilModule failsafeNoDilModule, string messageType)
        {
            WriteMessageInLog(failsafeNoDilModule, messageType, IconId.Warning);
        }

        public void ShowErrorMessage(BusinessLogic.Devices.IFailsafeNoDilModule failsafeNoDilModule, string messageType)
        {
            WriteMessageInLog(failsafeNoDilModule, messageType, IconId.Error);
        }

        /// <summary>
        /// This message has no module, so the resource text is used unformatted with the warning
        /// icon.
        /// </summary>
        public void ShowOnlineStateNotConnectedInfoMsg()
        {
            string message = Resources.Resources.WarningOnlineConnectionFail;
            OnlineStateInfoGridDataItem gridDataItem =
                new OnlineStateInfoGridDataItem(new OnlineStateInfoItem(IconId.Warning.ToString("D"), message));
            m_Container.Add(gridDataItem);
            object area = AreaDescription.TopRow;
            InsertRow(area, true, gridDataItem);
            Refresh();
        }

        /// <summary>
        /// Swaps in a new item list and redraws from it.
        /// </summary>
        [UsedImplicitly]
        public void Refresh(ArrayList container)
        {
            m_Container = container;
            Refresh();
        }

        #endregion

        #region --> Base

        /// <summary>
        /// The columns are registered on the grid first, because the Body.Columns lookups below
        /// need them to exist. Both columns get a fixed width (21 and 720) and cannot be resized or
        /// dragged.
        /// </summary>
        protected override void AddColumns()
        {
            m_RelatedGrid.AddColumn(ColumnNames.Icon, null);
            m_RelatedGrid.AddColumn(ColumnNames.Message, null);

            // The row header column is bound to RowCaption; CustomizeGrid hides the row header
            // afterwards.
            AddColumn("_rowheadercolumn_", "RowCaption", null, 1);

            // Setting the painter here instead of the layout might be a little bit ambigous but necessary since the 
            // padding is handled directly in the cell painters like ImageCellPainter and StringCellPainter.
            ImageCellPainter cellPainter = new ImageCellPainter()
            {
                IndentationIconAlignment = VerticalAlignment.Center,
                TextVerticalAlignment = VerticalAlignment.Center,
                IconAlignment = Alignment.Right,
                ShowLeftArea = true
            };

            m_RelatedGrid.Body.Columns[ColumnNames.Icon].Painter = cellPainter;
            m_RelatedGrid.Body.Columns[ColumnNames.Icon].IconicColumn = true;
            m_RelatedGrid.Body.Columns[ColumnNames.Icon].Width = 21;
            m_RelatedGrid.Body.Columns[ColumnNames.Icon].AllowResize = false;
            m_RelatedGrid.Body.Columns[ColumnNames.Icon].AllowImmediateDragDrop = false;

            m_RelatedGrid.Body.Columns[ColumnNames.Message].Painter = new StringCellPainter();
            m_RelatedGrid.Body.Columns[ColumnNames.Message].Width = 720;
            m_RelatedGrid.Body.Columns[ColumnNames.Message].AllowResize = false;
            m_RelatedGrid.Body.Columns[ColumnNames.Message].AllowImmediateDragDrop = false;

            // Passing m_StateImages makes the icon column show an image for each id string instead
            // of the text.
            AddColumn(ColumnNames.Icon, ReflectIcon, m_StateImages, 0);
            AddColumn(ColumnNames.Message, ReflectStatusText, null, 0);
        }

        /// <summary>
        /// Returns without rows while RowIdentOrder is null. Objects in the container that are not
        /// IOnlineStateInfoGridDataItem are skipped.
        /// </summary>
        protected override void AddRows()
        {
            if (RowIdentOrder == null)
            {
                return;
            }

            object area = AreaDescription.TopRow;
            foreach (var onlineStateInfoGridDataItem in m_Container.OfType<IOnlineStateInfoGridDataItem>())
            {
                 // Each insert returns the area used for the next one, so rows follow the
                 // container order.
                 area = InsertRow(onlineStateInfoGridDataItem, area, true);
            }
            
            m_RelatedGrid.Body.SelectionManager.ClearSelection();
        }

        /// <summary>
        /// Turns the grid into a plain display with no context menu, no headers and no selection.
        /// </summary>
        protected override void CustomizeGrid()
        {
            base.CustomizeGrid();

            m_RelatedGrid.Body.DisplayContextMenu = false;
            m_RelatedGrid.RowHeader.RowHeaderVisible = false;
            m_RelatedGrid.ColumnHeader.ColumnHeaderVisible = false;
            m_RelatedGrid.Body.SelectionManager.SelectionMode = SelectionMode.None;
            m_RelatedGrid.GridViewMode = ViewMode.SectionEndItem;
        }

        #endregion

        /// <summary>
        /// Shared path for the warning and error messages. The icon's decimal id becomes the item's
        /// key in the image table.
        /// </summary>
        private void WriteMessageInLog(BusinessLogic.Devices.IFailsafeNoDilModule failsafeNoDilModule,
            string messageType, IconId icon)
        {
            string message = string.Format(messageType, failsafeNoDilModule.DeviceName,
                failsafeNoDilModule.ParentModule.DeviceName);
            OnlineStateInfoGridDataItem gridDataItem = new OnlineStateInfoGridDataItem(new OnlineStateInfoItem(icon.ToString("D"), message));
            m_Container.Add(gridDataItem);
            object area = AreaDescription.TopRow;
            InsertRow(area, true, gridDataItem);
            Refresh();
        }
    }

    /// <summary>
    /// The grid data item of the OnlineStateInfoGrid.
    /// </summary>
    internal class OnlineStateInfoGridDataItem : BaseGridDataItem<OnlineStateInfoItem>, IOnlineStateInfoGridDataItem
    {
        #region --> Interface IOnlineStateInfoGridDataItem

        /// <summary>
        /// Read through the ReflectIcon column binding; it gives the IconId string the item was
        /// created with.
        /// </summary>
        [UsedImplicitly]
        public string ReflectIcon => m_DataItem.Icon;

        /// <summary>
        /// Read through the ReflectStatusText column binding; it gives the already formatted
        /// message.
        /// </summary>
        [UsedImplicitly]
        public string ReflectStatusText => m_DataItem.StatusText;

        #endregion

        #region --> Interaction Logic

        public OnlineStateInfoGridDataItem(OnlineStateInfoItem item) : base(item)
        {

        }

        #endregion
    }
}
