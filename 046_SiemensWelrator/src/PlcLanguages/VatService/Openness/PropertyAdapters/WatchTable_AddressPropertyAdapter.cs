using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters.OpnsTypeConverter;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{
    /// <summary>
    /// Exposes the address of a watch table entry; its read-only state also depends on the entry's
    /// name column.
    /// </summary>
    internal class WatchTable_AddressPropertyAdapter : OpnsPropertyAdapterBase
    {
        /// <summary>
        /// The default value of the Address attribute.
        /// </summary>
        private const string c_DefaultValue = "";


        /// <summary>
        /// The propertyAdapter in the Name field.
        /// It is checked for the readOnly property.
        /// </summary>
        protected IPropertyAdapter m_BLNamePropertyAdapter;

        /// <summary>
        /// Initializes a new instance of the <see cref="WatchTable_AddressPropertyAdapter"/> class, Append New Line.
        /// </summary>
        /// <param name="coreObject">
        /// WatchTable in Model which want to change using openness.<br />
        /// When the coreObect is <c>null</c> throws a <see cref="ArgumentNullException"/>.
        /// </param>
        /// <param name="addressPropertyAdapter">
        /// Gets the Interface from BL, that changes the Attribut Address. <br />
        /// When the PropertyAdapter is null throws a <see cref="ArgumentNullException"/>.
        /// </param>
        /// <param name="namePropertyAdapter">
        /// Gets the Interface from BL, that changes the Attribut Name. <br />
        /// When the No PropertyAdapter is null throws a <see cref="ArgumentNullException"/>.
        /// </param>
        /// <param name="engineeringState">
        /// Gets the Interface that gives information about ImportMode and ExportMode and
        /// The Interface use in ReadOnly.<br />
        /// When the engineeringState is <c>null</c> throws a <see cref="ArgumentNullException"/>
        /// </param>
        public WatchTable_AddressPropertyAdapter(ICoreObject coreObject, IPropertyAdapter addressPropertyAdapter, IPropertyAdapter namePropertyAdapter, IEngineeringStateOpns engineeringState)
            : base(coreObject, addressPropertyAdapter, engineeringState)
        {
            // These repeat checks already made by the base constructors, except the check on the
            // name adapter.
            if (coreObject == null)
            {
                throw new System.ArgumentNullException("coreObject");
            }

            if (addressPropertyAdapter == null)
            {
                throw new System.ArgumentNullException("addressPropertyAdapter");
            }

            if (namePropertyAdapter == null)
            {
                throw new System.ArgumentNullException("namePropertyAdapter");
            }

            if (engineeringState == null)
            {
                throw new System.ArgumentNullException("engineeringState");
            }
            m_PropFullName = "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableEntry.Address";
            m_Name = "Address";
            m_BLNamePropertyAdapter = namePropertyAdapter;
        }

        /// <summary>
        /// Gets a value indicating whether this property is read only in the property view of TIA.<br/>
        /// In Opns, this value will be calculated dynamically by checking the Block and the Name property of this line. 
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        public override bool ReadOnly
        {
            get
            {
                bool readOnly = m_BlPropertyAdapter.ReadOnly;
                // During export the flag is derived only from whether address and name are empty.
                // Examples: empty address with a name gives read-only; an address with no name
                // gives writable.
                if (m_EngineeringState.GetEngineeringState(WorkingContext).ExportMode)
                {
                    if (null == m_BLNamePropertyAdapter)
                    {
                        throw new InvalidOperationException("m_BLNamePropertyAdapter is null!");
                    }
                    // Throws NullReferenceException if either wrapped value is null, since
                    // ToString is called before the emptiness test.
                    bool isLineEmpty = string.IsNullOrEmpty(m_BLNamePropertyAdapter.PropertyValue.ToString());
                    bool isAddressEmpty = string.IsNullOrEmpty(m_BlPropertyAdapter.PropertyValue.ToString());
                    // Together the four branches reduce to: read-only exactly when the name is not
                    // empty.
                    if (isAddressEmpty && (!(isLineEmpty)))//All others should be false. There is no specific situation for this 4 situation. 
                    {
                        readOnly = true;
                    }
                    else if (isAddressEmpty && isLineEmpty)
                    {
                        readOnly = false;
                    }
                    else if ((!isAddressEmpty) && isLineEmpty)
                    {
                        readOnly = false;
                    }
                    else if ((!isAddressEmpty) && (!isLineEmpty))
                    {
                        readOnly = true;
                    }
                }
                else if (m_EngineeringState.GetEngineeringState(WorkingContext).ImportMode)
                {
                    readOnly = false;
                }
                return readOnly;
            }
        }

        /// <summary>
        /// Gets whether property value is default property value.
        /// </summary>
        /// <value>
        /// <c>True</c> if is default value, otherwise <c>false</c>.
        /// </value>
        public override bool IsDefaultValue
        {
            // Compared case-insensitively against the empty string; the cast throws if the wrapped
            // value is not a string.
            get { return c_DefaultValue.Equals((string)this.PropertyValue, StringComparison.InvariantCultureIgnoreCase); }
        }

        /// <summary>
        /// <see cref="OpnsPropertyAdapterBase.ValidateValueForOpns(object)"/>
        /// </summary>
        /// <param name="value"><see cref="OpnsPropertyAdapterBase.ValidateValueForOpns(object)"/></param>
        protected override void ValidateValueForOpns(object value)
        {
            // A value that is not a string is passed on as null.
            this.StringValidator.CheckSingleLineText(value as string, m_PropFullName);
        }
    }
}
