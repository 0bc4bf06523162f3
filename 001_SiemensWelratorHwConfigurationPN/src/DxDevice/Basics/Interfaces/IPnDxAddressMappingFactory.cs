using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping;
using ComboBox = System.Windows.Forms.ComboBox;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces
{
    /// <summary>
    /// Factory for the Creation of some stuff in the DxAddressMapping, which has to be tested.
    /// </summary>
    internal interface IPnDxAddressMappingFactory
    {
        /// <summary>
        /// Creates the address map controller.
        /// </summary>
        /// <param name="configBase">The current ConfigObject.</param>
        /// <param name="columns">The columns for the propertygrid.</param>
        /// <param name="fillViewDataCallback">The callback for filling the viewdata of the Controller.</param>
        /// <param name="addNewAddressMapItemCallback">The add new address map item callback.</param>
        /// <param name="removeAddressMapItemCallback">The remove address map item callback.</param>
        /// <param name="addressMapItemsChanged">The address map items changed.</param>
        /// <param name="getNextAvailableTransferAreaNameCallback">Gets the next available transfer area callback.</param>
        /// <param name="possibleTypeValues">The possible type values.</param>
        /// <param name="possibleModueOrRelationValues">The possible modue or relation values.</param>
        /// <returns>Returns new PNDxAddressMapController</returns>
        IPnDxAddressMapController CreateAddressMapController(
            IConfigBase configBase,
            IDictionary <PnDxAddressMapColumnSetup.ColumnId, PnDxAddressMapColumnSetup> columns,
            FillViewDataCallback fillViewDataCallback,
            AddNewAddressMapItemCallback addNewAddressMapItemCallback,
            RemoveAddressMapItemsCallback removeAddressMapItemCallback,
            System.EventHandler addressMapItemsChanged,
            GetNextAvailableTransferAreaNameCallback getNextAvailableTransferAreaNameCallback, 
            List< string > possibleTypeValues, 
            List < string > possibleModueOrRelationValues);

        /// <summary>
        /// Creates the address map string cell painter.
        /// </summary>
        /// <returns>CellPainter</returns>
        StringCellPainter CreateAddressMapStringCellPainter();

        /// <summary>
        /// Creates the address map string cell editor.
        /// </summary>
        /// <returns>StringCellEditor</returns>
        StringCellEditor CreateAddressMapStringCellEditor();

        /// <summary>
        /// Creates the address combo box cell editor.
        /// </summary>
        ComboBoxCellEditor CreateAddressComboBoxCellEditor();

        /// <summary>
        /// Creates the address map item utils.
        /// </summary>
        /// <returns>IPnDxAddressMapItemUtils</returns>
        IPnDxAddressMapItemUtils CreateAddressMapItemUtils(IConfigBase configObject);

        /// <summary>
        /// Creates the arrow property adapter.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyType">Type of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        IPropertyAdapter CreateArrowPropertyAdapter(string propertyName, System.Type propertyType, PnDxAddressMapColumnSetup.ArrowDirection propertyValue);

        /// <summary>
        /// Creates the address map icon cell painter.
        /// </summary>
        /// <returns>CellPainter</returns>
        CellPainter CreateAddressMapIconCellPainter();

        /// <summary>
        /// Creates the address map arrow cell painter.
        /// </summary>
        CellPainter CreateAddressMapArrowCellPainter();
    }
}
