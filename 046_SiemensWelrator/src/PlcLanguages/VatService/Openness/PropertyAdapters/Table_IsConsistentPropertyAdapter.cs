using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{
    /// <summary>
    /// This PropertyAdapter can be used to get the consistence property of the table.
    /// </summary>
    internal sealed class Table_IsConsistentPropertyAdapter : IPropertyAdapter, IServiceProvider
    {
        #region Field
        /// <summary>
        /// The Engineering State interface is needed to determine, whether ExportMode or ImportMode is active.
        /// </summary>
        private IEngineeringStateOpns m_EngineeringState;

        /// <summary>
        /// The core object is also the property owner; the business logic attached to it is read
        /// for every value request.
        /// </summary>
        private readonly ICoreObject m_CoreObject;
        private string m_PropFullName;
        private object m_PropertyOwner;
        #endregion

        #region Constructor

        public Table_IsConsistentPropertyAdapter(ICoreObject coreObject, IEngineeringStateOpns engineeringState)
        {
            if (coreObject == null)
            {
                throw new System.ArgumentNullException("coreObject");
            }

            if (engineeringState == null)
            {
                throw new System.ArgumentNullException("engineeringState");
            }

            m_CoreObject = coreObject;
            m_PropertyOwner = coreObject;
            m_EngineeringState = engineeringState;
            // Fixed full name under which the consistency flag is exposed.
            m_PropFullName = "Siemens.Simatic.PlcLanguages.VatService.Openness.TableIsConsistent";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the <see cref="ICoreObject"/>.
        /// </summary>
        /// <value>The core object.</value>
        private ICoreObject CoreObject
        {
            get { return m_CoreObject; }
        }

        /// <summary>
        /// Gets the working context.
        /// </summary>
        /// <value>The working context.</value>
        private IWorkingContext WorkingContext
        {
            get { return m_CoreObject.GetWorkingContext(); }
        }

        /// <summary>
        /// Flag to control, whether this PropertyAdapter is readonly.
        /// </summary>
        /// <value><c>true</c> if this PropertyAdapter is read only.</value>
        public bool ReadOnly
        {
            get
            {
                // Always read-only; both setters throw.
                return true;
            }
        }

        /// <summary>
        /// The value of consistent.
        /// </summary>
        /// <value>The value of the <see cref="IVarTableInternal.IsConsistent"/></value>
        public object PropertyValue
        {
            get
            {
                // The business logic is looked up on every read, so the value always reflects the
                // table's current consistency.
                Businesslogic.IVarTableInternal varTable = ((IBusinessLogicConnector)m_CoreObject).GetBusinessLogic("PlcLanguages.VatService") as Businesslogic.IVarTableInternal;
                if (varTable == null)
                {
                    // Thrown when the core object does not carry table business logic under the
                    // service key.
                    throw new PlcLanguages.VatService.Exceptions.VatServiceException("Table is null! CoreObject must be PE.Siemens.Simatic.Lang.Model.Debugging.VarTableDataImplementation!");
                }
                else
                {
                    return varTable.IsConsistent;
                }
            }
            set
            {
                // Setting the consistency is rejected in every mode, import included.
                throw new PlcLanguages.VatService.Exceptions.VatServiceException("Consistency set is not supported!");
            }
        }

        /// <summary>
        /// This property will not show this property in TIA properyview.
        /// </summary>
        /// <value><c>false</c>.</value>
        public bool Browsable
        {
            // Hidden from the property view and disabled; the flag is only reachable through the
            // scripting interface.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this property is enabled.
        /// </summary>
        /// <value><c>false</c>.</value>
        public bool Enable
        {
            get { return false; }
        }

        /// <summary>
        /// The full name of attribute.
        /// </summary>
        /// <value>The Property name.</value>
        public string PropertyName
        {
            get { return m_PropFullName; }
        }

        /// <summary>
        /// Returns the owner of the attribute.
        /// </summary>
        /// <value>The owner of the attribute.</value>
        public object PropertyOwner
        {
            get { return m_PropertyOwner; }
        }

        /// <summary>
        /// Type of the Attribute - in this case a boolean.
        /// </summary>
        /// <value>The <c>Type</c> of this Property.</value>
        public Type PropertyType
        {
            // Derived from the current value, so reading the type throws when the table business
            // logic is missing.
            get { return this.PropertyValue.GetType(); }
        }

        /// <summary>
        /// The type converter, which should be used.
        /// </summary>
        /// <value>The <c>boolean</c> type converter.</value>
        public TypeConverter TypeConverter
        {
            // A boolean converter is returned regardless of the value actually read.
            get { return TypeDescriptor.GetConverter(typeof(bool)); }
        }

        /// <summary>
        /// The editor for the table.
        /// </summary>
        /// <value><c>null</c></value>
        public object TypeEditor
        {
            get { return null; }
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        public void FirePropertyChangedEvent()
        {
            if (PropertyChanged != null)
            {
                PropertyAdapterUpdateEventArgs eventArgs = new PropertyAdapterUpdateEventArgs();
                PropertyChanged(this, eventArgs);
            }
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            // Only IPropertyAdapter resolves to this instance; validation and default-value
            // services are not offered.
            return null;
        }

        public void SetValueWithoutCommand(object value)
        {
            // Rejected like the property setter, so no change event is ever raised.
            throw new PlcLanguages.VatService.Exceptions.VatServiceException("Consistency set is not supported!");
        }

        #endregion
    }
}
