using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces
{
    /// <summary>
    /// Callback for adding a new address map item.
    /// </summary>
    public delegate bool AddNewAddressMapItemCallback(string typeString, string relationName, string dxModuleOrRelationName, int positionNumber);

    /// <summary>
    /// Callback for filling the view data of the address map controller.
    /// </summary>
    internal delegate void FillViewDataCallback(ref IPnDxAddressMapViewData viewData);

    /// <summary>
    /// Callback for getting the next available transfer area name.
    /// </summary>
    public delegate void GetNextAvailableTransferAreaNameCallback(ref string name);

    /// <summary>
    /// Callback for removing the selected address map items.
    /// </summary>
    internal delegate void RemoveAddressMapItemsCallback(IList<IPnDxAddressMapItem> selectedItems);
}
