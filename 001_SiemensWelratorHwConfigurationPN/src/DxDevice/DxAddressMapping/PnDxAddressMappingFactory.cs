/*
 * Builds the pieces of the DX address mapping grid for callers that hold only the factory
 * interface: the controller, string, icon and arrow cell painters, the combo box and string cell
 * editors, the item utilities and read-only arrow adapters. It keeps no state of its own, so Clone
 * hands each working context a fresh instance.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping
{
    using System.Collections.Generic;
    using System.Drawing;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.UI.Controls.Grid;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;

    /// <summary>
    /// Makes the parts of the DX address mapping grid: its controller, its cell painters and editors, its item
    /// utilities and the adapter of an arrow cell. A DLC of the working context.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping.PnDxAddressMappingFactory")]
    internal class PnDxAddressMappingFactory : DlcBase, IPnDxAddressMappingFactory
    {
        /// <summary>
        /// The controller receives the config object, columns and callbacks along with this
        /// factory, so it can ask for the other grid pieces itself.
        /// </summary>
        public IPnDxAddressMapController CreateAddressMapController(
            IConfigBase configBase,
            IDictionary<PnDxAddressMapColumnSetup.ColumnId, PnDxAddressMapColumnSetup> columns,
            FillViewDataCallback fillViewDataCallback,
            AddNewAddressMapItemCallback addNewAddressMapItemCallback,
            RemoveAddressMapItemsCallback removeAddressMapItemCallback,
            System.EventHandler addressMapItemsChanged,
            GetNextAvailableTransferAreaNameCallback getNextAvailableTransferAreaNameCallback,
            List<string> possibleTypeValues,
            List<string> possibleModueOrRelationValues)
        {
            // Only the listed arguments are passed on; the controller gets no other arguments from
            // this call.
            return new PnDxAddressMapController(configBase, columns, fillViewDataCallback, addNewAddressMapItemCallback,
                removeAddressMapItemCallback, getNextAvailableTransferAreaNameCallback, this);
        }

        /// <summary>
        /// The cell painters and editors are new instances on every call and are not shared between
        /// grids.
        /// </summary>
        public StringCellPainter CreateAddressMapStringCellPainter() => new StringCellPainter();

        public StringCellEditor CreateAddressMapStringCellEditor() => new StringCellEditor();

        public ComboBoxCellEditor CreateAddressComboBoxCellEditor() => new PnDxAddressComboBoxCellEditor();

        public IPnDxAddressMapItemUtils CreateAddressMapItemUtils(IConfigBase configObject) => new PnDxAddressMapItemUtils(configObject);

        /// <summary>An adapter of an arrow cell: it holds the direction the cell shows.</summary>
        public IPropertyAdapter CreateArrowPropertyAdapter(string propertyName, System.Type propertyType, PnDxAddressMapColumnSetup.ArrowDirection propertyValue)
        {
            // The adapter is read-only, so the grid cannot edit the arrow. Its value is therefore
            // set through the property after construction.
            var adapter = new SimplePropertyAdapter(propertyName, propertyType) { ReadOnly = true };
            // The stored value is the direction itself, for example an ArrowDirection member, and
            // not a text.
            adapter.PropertyValue = propertyValue;
            return adapter;
        }

        /// <summary>
        /// Icon cells are centered string painters set up the same way as the arrow painter below.
        /// </summary>
        public CellPainter CreateAddressMapIconCellPainter() => new StringCellPainter { TextAlignment = Alignment.MiddleCenter };

        public CellPainter CreateAddressMapArrowCellPainter() => new StringCellPainter { TextAlignment = Alignment.MiddleCenter };

        /// <summary>
        /// The working context passed in is not used, because a new factory needs nothing from it.
        /// </summary>
        public override IDlc Clone(IWorkingContext workingContext) => new PnDxAddressMappingFactory();
    }
}
