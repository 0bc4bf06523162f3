using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{
    /// <summary>
    /// Adapter for the Name property of a watch table entry. It passes reads to the business logic
    /// adapter, but in export mode its editability also depends on the entry's address.
    /// </summary>
    internal class WatchTable_TagNamePropertyAdapter : OpnsPropertyAdapterBase
    {
        /// <summary>
        /// The value that IsDefaultValue compares against. The comparison is case-insensitive, so
        /// only a null or empty name counts as default.
        /// </summary>
        private const string c_DefaultValue = "";

        /// <summary>m_BLAddressPropertyAdapter used for read only property</summary>
        protected IPropertyAdapter m_BLAddressPropertyAdapter;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="coreObject">core object</param>
        /// <param name="tagNamePropertyAdapter">BlPropertyAdapter for WatchTableEntry.Name</param>
        /// <param name="addressPropertyAdapter">BLAddress propertyAdapter for WatchTableEntry.Address</param>
        /// <param name="engineeringState">engineering state</param>
        public WatchTable_TagNamePropertyAdapter(ICoreObject coreObject, IPropertyAdapter tagNamePropertyAdapter, IPropertyAdapter addressPropertyAdapter, IEngineeringStateOpns engineeringState) :
            base(coreObject, tagNamePropertyAdapter, engineeringState)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            if (tagNamePropertyAdapter == null)
            {
                throw new ArgumentNullException("tagNamePropertyAdapter");
            }
            if (addressPropertyAdapter == null)
            {
                throw new ArgumentNullException("addressPropertyAdapter");
            }
            if (engineeringState == null)
            {
                throw new ArgumentNullException("engineeringState");
            }
            // The validator reports errors under this full name, so it must match the published
            // property name of the watch table entry.
            m_PropFullName = "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableEntry.Name";
            m_Name = "Name";
            m_BLAddressPropertyAdapter = addressPropertyAdapter;
        }

        /// <summary>
        /// In export mode the name is only read only if the address is set and the name is empty.
        /// In import mode the name is never read only.
        /// Otherwise the read only state of the business logic property is used.
        /// </summary>
        /// <value>boolean</value>
        public override bool ReadOnly
        {
            get
            {
                // This is the business logic read-only state. It stays as the result when the
                // project is in neither export nor import mode.
                bool readOnly = m_BlPropertyAdapter.ReadOnly;
                IEngineeringMode mode = m_EngineeringState.GetEngineeringState(WorkingContext);
                if (mode.ExportMode)
                {
                    if (m_BLAddressPropertyAdapter == null)
                    {
                        throw new InvalidOperationException("m_BLNamePropertyAdapter is null!");
                    }
                    // Here ToString is called on PropertyValue with no null check, so both
                    // adapters must return a non-null value in export mode.
                    bool isEmptyAddress = string.IsNullOrEmpty(m_BLAddressPropertyAdapter.PropertyValue.ToString());
                    bool isEmptyName = string.IsNullOrEmpty(m_BlPropertyAdapter.PropertyValue.ToString());

                    // Of the four cases, only an address with an empty name makes the property
                    // read-only. For example, Address "%M0.0" with Name "" gives true, and every
                    // other combination gives false.
                    if (isEmptyAddress && !isEmptyName)
                        readOnly = false;
                    else if (isEmptyAddress && isEmptyName)
                        readOnly = false;
                    else if (!isEmptyAddress && isEmptyName)
                        readOnly = true;
                    else if (!isEmptyAddress && !isEmptyName)
                        readOnly = false;
                    
                }
                else if (mode.ImportMode)
                {
                    // On import the name must always be writable, whatever the business logic
                    // adapter reports, so that an imported name can be set.
                    readOnly = false;

                }

                return readOnly;
            }
        }

        /// <summary>
        /// Specify whether property has default value
        /// </summary>
        public override bool IsDefaultValue
        {
            get
            {
                // This cast fails unless PropertyValue is a string or null. Because the comparison
                // ignores case, it uses culture-invariant rules.
                return c_DefaultValue.Equals((String)PropertyValue, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// The validator Propertname is allways "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableEntry.Name"
        /// </summary>
        /// <param name="value">value to validate</param>
        protected override void ValidateValueForOpns(object value)
        {
            //Openness default value is empty string
            StringValidator.CheckSingleLineText(value as string, m_PropFullName);
        }
    }
}
