using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters.OpnsTypeConverter;


namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{
    /// <summary>
    /// Exposes the modify intention of an entry as a boolean; it is always read-only and needs no
    /// engineering state.
    /// </summary>
    internal class WatchTable_IntentionPropertyAdapter : OpnsPropertyAdapterBase
    {
        /// <summary>
        /// The default value of the Intention attribute.
        /// </summary>
        private const bool c_DefaultValue = false;


        /// <summary>
        /// Initializes a new instance of the <see cref="WatchTable_IntentionPropertyAdapter"/> class, Append New Line.
        /// </summary>
        /// <param name="coreObject">
        /// WatchTable in Model which want to change using openness.<br />
        /// When the coreObect is <c>null</c> throws a <see cref="ArgumentNullException"/>.
        /// </param>
        /// <param name="propertyAdapter">
        /// Gets the Interface from BL, that changes the Attribut <c>Intention</c>. <br />
        /// When the PropertyAdapter is null throws a <see cref="ArgumentNullException"/>.
        /// </param>
        public WatchTable_IntentionPropertyAdapter(ICoreObject coreObject, IPropertyAdapter propertyAdapter)
            : base(coreObject, propertyAdapter)
        {
            if (coreObject == null)
            {
                throw new System.ArgumentNullException("coreObject");
            }

            if (propertyAdapter == null)
            {
                throw new System.ArgumentNullException("propertyAdapter");
            }

            m_PropFullName = "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableEntry.ModifyIntention";
            m_Name = "ModifyIntention";
        }

        /// <summary>
        /// Gets whether property value is default property value.
        /// </summary>
        /// <value>
        /// <c>True</c> if is default value, otherwise <c>false</c>.
        /// </value>
        public override bool IsDefaultValue
        {
            // The cast throws if the wrapped value is not a boolean, since no converter is set.
            get { return c_DefaultValue.Equals((bool)PropertyValue); }
        }

        /// <summary>
        /// Gets a value indicating whether this property is read only in the property view of TIA.
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        public override bool ReadOnly
        {
            get
            {
                // Read-only in every mode. The base setters check the wrapped adapter's flag, not
                // this one.
                return true;
            }
        }
    }
}
