/*
 * Combo-box cell editor for address-map rows: it creates no editor control when the cell's
 * property adapter is absent, read-only or disabled. When an edit ends it rebuilds the editor
 * control, and if the row's identifier is a PnDxAddressMapItemDummy it sets the item's type to the
 * DX relation. If the edited column is Type and the item reports its type as set, it passes the
 * relation string and relation name to the callback registered through
 * SetAddNewAddressMapItemCallbackProperty. That callback must be registered before such an edit
 * ends, because it is invoked directly.
 */
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping
{
    class PnDxAddressComboBoxCellEditor : ComboBoxCellEditor
    {
        AddNewAddressMapItemCallback m_AddNewAddressMapItemCallback;

        /// <summary>
        /// A null argument is ignored, so a callback that is already registered stays in place.
        /// </summary>
        public void SetAddNewAddressMapItemCallbackProperty(AddNewAddressMapItemCallback value)
        {
            if (value == null)
                return;
            m_AddNewAddressMapItemCallback = value;
        }
        public override void OnEditTerminated()
        {
            base.OnEditTerminated();

            // Refetch combo box values
            base.CreateEditorControl();

            PnDxAddressMapItemDummy currentItem = CurrentItem as PnDxAddressMapItemDummy;
            if (currentItem != null)
            {
                IPnDxAddressMapItem item = currentItem as IPnDxAddressMapItem;

                // GetColumnType returns RelationType.DX in every case, so each dummy item is given
                // DX here.
                item.TypeString = GetColumnType();

                if (CurrentColumnId == PnDxAddressMapColumnSetup.ColumnId.Type && item.IsTypeStringSet)
                {
                    // The callback receives the display string of the type ("DX" for DX), the
                    // relation name, an empty string and -1.
                    m_AddNewAddressMapItemCallback(PnDxAddressMapColumnSetup.GetRelationTypeString(item.TypeString), item.RelationName, string.Empty, -1);
                }
            }
        }

        protected override Control CreateEditorControl()
        {
            // Returning null here means no editor control is created for this cell.
            if (ObjectAttribute.PropertyAdapter == null)
                return null;
            if (ObjectAttribute.PropertyAdapter.ReadOnly || !ObjectAttribute.PropertyAdapter.Enable)
                return null;
            return base.CreateEditorControl();
        }

        private IPnDxAddressMapItem CurrentItem
        {
            get {
                // The row identifier is cast directly, so an identifier that is not an
                // IPnDxAddressMapItem throws InvalidCastException.
                return (IPnDxAddressMapItem)AssociatedCell.AssociatedRow.Identifier;
            }
        }

        private PnDxAddressMapColumnSetup.ColumnId CurrentColumnId
        {
            get
            {
                // Maps the member name the cell is bound to onto a ColumnId; an unknown name gives
                // ColumnId.Empty.
                return PnDxAddressMapColumnSetup.GetColumnIdFromString(AssociatedCell.CellData.Content.MemberName);
            }
        }

        private PnDxAddressMapColumnSetup.RelationType GetColumnType()
        {
            return PnDxAddressMapColumnSetup.RelationType.DX;
        }
    }
}
