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


namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{
    /// <summary>
    /// Exposes the modify value of an entry as free single-line text.
    /// </summary>
    internal class WatchTable_ModifyValuePropertyAdapter : OpnsPropertyAdapterBase
    {
        /// <summary>
        /// The default value of the ModifyValue attribute.
        /// </summary>
        private const string c_DefaultValue = "";


        /// <summary>
        /// Initializes a new instance of the <see cref="WatchTable_ModifyValuePropertyAdapter"/> class, Append New Line.
        /// </summary>
        /// <param name="coreObject">
        /// WatchTable in Model which want to change using openness.<br />
        /// When the coreObect is <c>null</c> throws a <see cref="ArgumentNullException"/>.
        /// </param>
        /// <param name="propertyAdapter">
        /// Gets the Interface from BL, that changes the Attribut <c>ModifyValue</c>. <br />
        /// When the PropertyAdapter is null throws a <see cref="ArgumentNullException"/>.
        /// </param>
        /// <param name="engineeringState">
        /// Gets the Interface that gives information about ImportMode and ExportMode and
        /// The Interface use in ReadOnly.<br />
        /// When the engineeringState is <c>null</c> throws a <see cref="ArgumentNullException"/>
        /// </param>
        public WatchTable_ModifyValuePropertyAdapter(ICoreObject coreObject, IPropertyAdapter propertyAdapter, IEngineeringStateOpns engineeringState)
            : base(coreObject, propertyAdapter, engineeringState)
        {
            if (coreObject == null)
            {
                throw new System.ArgumentNullException("coreObject");
            }

            if (propertyAdapter == null)
            {
                throw new System.ArgumentNullException("propertyAdapter");
            }

            if (engineeringState == null)
            {
                throw new System.ArgumentNullException("engineeringState");
            }

            m_PropFullName = "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableEntry.ModifyValue";
            m_Name = "ModifyValue";
        }


        /// <summary>
        /// Gets whether property value is default property value.
        /// </summary>
        /// <value>
        /// <c>True</c> if is default value, otherwise <c>false</c>.
        /// </value>
        public override bool IsDefaultValue
        {
            // Compared case-insensitively with the empty string; no converter is set, so the
            // wrapped value is returned as it is.
            get { return c_DefaultValue.Equals((string)this.PropertyValue, StringComparison.InvariantCultureIgnoreCase); }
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

                // Only import mode overrides the wrapped read-only flag.
                if (m_EngineeringState.GetEngineeringState(WorkingContext).ImportMode)
                {
                    readOnly = false;
                }

                return readOnly;
            }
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
