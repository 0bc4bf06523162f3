namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;

    /// <summary>
    /// The last row of the DX address mapping grid, where a new transfer area is entered: it stands for no relation yet.
    /// Its name and type are typed in (the type column picks the kind of relation); once the type is set, the grid's
    /// editor asks for the new transfer area to be created. It is never deleted and its direction never changes.
    /// </summary>
    internal class PnDxAddressMapItemDummy : IPnDxAddressMapItem
    {
        /// <summary>The utilities of the address mapping the row belongs to.</summary>
        private readonly IPnDxAddressMapItemUtils m_Utils;
        private readonly Dictionary<PnDxAddressMapColumnSetup.ColumnId, IPropertyAdapter> m_Adapters = new Dictionary<PnDxAddressMapColumnSetup.ColumnId, IPropertyAdapter>();
        private PnDxAddressMapColumnSetup.RelationType m_TypeString = PnDxAddressMapColumnSetup.RelationType.None;
        private string m_RelationName = string.Empty;

        public PnDxAddressMapItemDummy(IPnDxAddressMapItemUtils utils)
        {
            m_Utils = utils;
        }

        /// <summary>The new row holds no slot yet.</summary>
        public int UniqueSlotNumber => -1;

        public string ColumnSlotNumber => string.Empty;

        public IPnDxAddressMapItem ReverseAddress { get; set; }

        public PnDxAddressMapColumnSetup.RelationType TypeString
        {
            get { return m_TypeString; }
            set { m_TypeString = value; }
        }

        /// <summary>Whether a type was picked (the new transfer area can then be made).</summary>
        public bool IsTypeStringSet => m_TypeString != PnDxAddressMapColumnSetup.RelationType.None;

        public bool IsFailSafe => false;

        /// <summary>The name typed in for the new transfer area.</summary>
        public string RelationName => m_RelationName;

        public bool SupportsCommunicationDirectionChange => false;

        /// <summary>The name and type columns can be typed in; the other columns of the new row show nothing.</summary>
        public IPropertyAdapter GetPropertyAdapter(PnDxAddressMapColumnSetup.ColumnId columnId)
        {
            if (!m_Adapters.TryGetValue(columnId, out IPropertyAdapter adapter))
            {
                var thin = new ThinPropertyAdapter(this, null) { PropertyName = columnId.ToString() };
                switch (columnId)
                {
                    case PnDxAddressMapColumnSetup.ColumnId.TransferAreaName:
                        thin.PropertyType = typeof(string);
                        thin.GetHandler = info => m_RelationName;
                        thin.SetHandler = (info, value) => m_RelationName = value?.ToString() ?? string.Empty;
                        break;
                    case PnDxAddressMapColumnSetup.ColumnId.Type:
                        thin.PropertyType = typeof(PnDxAddressMapColumnSetup.RelationType);
                        thin.GetHandler = info => m_TypeString;
                        thin.SetHandler = (info, value) => m_TypeString = value is PnDxAddressMapColumnSetup.RelationType type ? type : PnDxAddressMapColumnSetup.RelationType.None;
                        break;
                    default:
                        thin.PropertyType = typeof(string);
                        thin.GetHandler = info => string.Empty;
                        break;
                }
                m_Adapters[columnId] = adapter = thin;
            }
            return adapter;
        }

        /// <summary>The new row has no direction to change: nothing happens.</summary>
        public void ChangeCommunicationDirection()
        {
        }
    }
}
