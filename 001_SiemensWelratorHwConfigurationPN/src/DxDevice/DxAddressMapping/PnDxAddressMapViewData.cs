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
