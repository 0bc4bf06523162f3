namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.UI.Controls.Grid;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;

    /// <summary>
    /// The rows of the DX address mapping grid: each address mapping item is a row of its own.
    /// </summary>
    internal class PnDxAddressMapViewData : ViewData, IPnDxAddressMapViewData
    {
        public int GetColumnCount() => ColumnCellAssoc.Count;

        /// <summary>The number of rows (items), the new-row item included.</summary>
        public int Count => RowIdentOrder.Count;

        /// <summary>The item of the row at the index, null outside the rows.</summary>
        public IPnDxAddressMapItem this[int index] => RowFromIndex(index) as IPnDxAddressMapItem;

        /// <summary>Has the view show the items: each was made a row when it was added, so the rows stand as they are; only
        /// rows whose item is gone (null) are dropped.</summary>
        public void UpdateView()
        {
            DeleteRows(RowIdentOrder.Cast<object>().Where(row => row == null).ToArray());
        }

        public void Add(IPnDxAddressMapItem item)
        {
            InsertRow(null, true, item, null);
        }

        public void Clear()
        {
            DeleteRows(RowIdentOrder.Cast<object>().ToArray());
        }

        public IEnumerator<IPnDxAddressMapItem> GetEnumerator() => RowIdentOrder.OfType<IPnDxAddressMapItem>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
