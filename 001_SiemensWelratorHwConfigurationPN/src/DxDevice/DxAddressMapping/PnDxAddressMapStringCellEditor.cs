using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
using System.Windows.Forms;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping
{
    /// <summary>
    /// Edits the transfer area name of the DX address mapping grid. On the new row the next free name is proposed when the
    /// edit starts, and once a name is entered the new transfer area (a DX relation) is asked for.
    /// </summary>
    class PnDxAddressMapStringCellEditor : StringCellEditor
    {
        AddNewAddressMapItemCallback m_AddNewAddressMapItemCallback;
        GetNextAvailableTransferAreaNameCallback m_GetNextAvailableTransferAreaNameCallback;

        /// <summary>A null callback is ignored, so the editor keeps the one it had.</summary>
        public void SetAddNewAddressMapItemCallback(AddNewAddressMapItemCallback value)
        {
            if (value != null)
                m_AddNewAddressMapItemCallback = value;
        }

        public void SetGetNextAvailableTransferAreaNameCallback(GetNextAvailableTransferAreaNameCallback value)
        {
            if (value != null)
                m_GetNextAvailableTransferAreaNameCallback = value;
        }

        protected override Control CreateEditorControl()
        {
            // A cell without an adapter, or a read-only or disabled one, is not edited.
            if (ObjectAttribute?.PropertyAdapter == null || ObjectAttribute.PropertyAdapter.ReadOnly || !ObjectAttribute.PropertyAdapter.Enable)
                return null;
            Control control = base.CreateEditorControl();
            if (CurrentItem is PnDxAddressMapItemDummy && string.IsNullOrEmpty(control.Text) && m_GetNextAvailableTransferAreaNameCallback != null)
            {
                string name = string.Empty;
                m_GetNextAvailableTransferAreaNameCallback(ref name);
                control.Text = name;
            }
            return control;
        }

        public override void OnEditTerminated()
        {
            base.OnEditTerminated();

            // A name entered on the new row makes the transfer area (a DX relation of that name).
            if (CurrentItem is PnDxAddressMapItemDummy item && !string.IsNullOrEmpty(item.RelationName) && m_AddNewAddressMapItemCallback != null)
            {
                m_AddNewAddressMapItemCallback(PnDxAddressMapColumnSetup.GetRelationTypeString(PnDxAddressMapColumnSetup.RelationType.DX), item.RelationName, string.Empty, -1);
            }
        }

        private IPnDxAddressMapItem CurrentItem => AssociatedCell?.AssociatedRow?.Identifier as IPnDxAddressMapItem;
    }
}
