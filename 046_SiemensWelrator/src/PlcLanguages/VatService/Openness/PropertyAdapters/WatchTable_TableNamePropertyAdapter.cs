/*
 * Exposes a watch table's name to Openness by wrapping the business-logic name adapter from the
 * base class. Reads pass through unchanged. Writes are first checked as single-line text and then
 * go straight to the wrapped adapter. Because the base IsDefaultValue is not overridden, this
 * property never reports a default value.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{
    internal sealed class WatchTable_TableNamePropertyAdapter : OpnsPropertyAdapterBase
    {
        /// <summary>
        /// The default value of the WatchTable name attribute.
        /// </summary>
        private const string c_DefaultValue = "Watch table";

        public WatchTable_TableNamePropertyAdapter(Automation.ObjectFrame.ICoreObject coreObject, IPropertyAdapter namePropertyAdapter, IEngineeringStateOpns engineeringState)
            : base(coreObject, namePropertyAdapter, engineeringState)
        {
            if (coreObject == null)
            {
                throw new System.ArgumentNullException("coreObject");
            }

            if (namePropertyAdapter == null)
            {
                throw new System.ArgumentNullException("namePropertyAdapter");
            }

            if (engineeringState == null)
            {
                throw new System.ArgumentNullException("engineeringState");
            }

            // PropertyName returns this full name, and it also labels any failure reported by
            // ValidateValueForOpns.
            m_PropFullName = "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableName";
            m_Name = "TableName";
        }

        /// <summary>
        /// Gets or sets the value, which was passed by the client. This Value save in the Block.
        /// </summary>
        /// <value>The value of the property.</value>
        public override object PropertyValue
        {
            get
            {
                // No Openness type converter is set here, so the business-logic value is returned
                // as-is.
                return m_BlPropertyAdapter.PropertyValue;
            }
            set
            {
                // The check runs first, so an exception from it stops the write before the wrapped
                // adapter is touched.
                this.ValidateValueForOpns(value);
                m_BlPropertyAdapter.PropertyValue = value;
            }
        }

        /// <summary>
        /// <see cref="OpnsPropertyAdapterBase.ValidateValueForOpns(object)"/>
        /// </summary>
        /// <param name="value"><see cref="OpnsPropertyAdapterBase.ValidateValueForOpns(object)"/></param>
        protected override void ValidateValueForOpns(object value)
        {
            // A value that is not a string reaches the check as null.
            this.StringValidator.CheckSingleLineText(value as string, m_PropFullName);
        }

    }
}
