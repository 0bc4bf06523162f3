using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces
{
    /// <summary>
    /// Interface for AddressMapItem to increase the testability.
    /// </summary>
    internal interface IPnDxAddressMapItem
    {
        /// <summary>
        /// Gets the unique slot number to differentiate entries with the same name.
        /// </summary>
        /// <value>
        /// The unique slot number.
        /// </value>
        int UniqueSlotNumber { get; }

        /// <summary>
        /// Gets the column related slot number (usefull for grouping).
        /// </summary>
        /// <value>
        /// The column related slot number.
        /// </value>
        string ColumnSlotNumber { get; }

        /// <summary>
        /// Gets or sets the reverse address.
        /// </summary>
        /// <value>
        /// The reverse address.
        /// </value>
        IPnDxAddressMapItem ReverseAddress { get; set; }

        /// <summary>
        /// Gets the type of the address.
        /// </summary>
        /// <value>
        /// The type of the address.
        /// </value>
        PnDxAddressMapColumnSetup.RelationType TypeString { get; set; }

        /// <summary>
        /// Gets if the type string is set (not "param")
        /// </summary>
        /// <value><c>true</c> if this instance is type string set; otherwise, <c>false</c>.</value>
        bool IsTypeStringSet { get; }

        /// <summary>
        /// Gets a value indicating whether this item represents a failsafe traffic.
        /// </summary>
        /// <value><c>true</c> if this instance is failsafe; otherwise, <c>false</c>.</value>
        bool IsFailSafe { get; }

        /// <summary>
        /// Gets the module or relatio name.
        /// </summary>
        /// <value>
        /// The module or relatio name.
        /// </value>
        string RelationName { get; }

        /// <summary>
        /// Gets a value indicating whether this item is changeable.
        /// </summary>
        /// <value><c>true</c> if this instance is changeable; otherwise, <c>false</c>.</value>
        bool SupportsCommunicationDirectionChange { get; }

        /// <summary>
        /// Gets the property adapter correspondending to columnId (equals the Property).
        /// </summary>
        /// <returns>Property adapter.</returns>
        IPropertyAdapter GetPropertyAdapter(PnDxAddressMapColumnSetup.ColumnId columnId);

        /// <summary>
        /// Changes the communication direction of the entry.
        /// </summary>
        void ChangeCommunicationDirection();
    }
}
