using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Adapter
{
    /// <summary>
    /// Property adapter representing the value of SharedIoAssignment attribute of the connector system units
    /// </summary>
    /// <seealso cref="Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.PropertyAdapterBase" />
    /// <seealso cref="Siemens.Automation.Basics.DataBinding.IPropertyValidateValue" />
    [EnableShared]
    internal sealed class CompatibleSharedAccessThinPropertyAdapter : PropertyAdapterBase, IPropertyValidateValue
    {
        /// <summary>
        /// Every display and state member is forwarded to this adapter. This class only translates
        /// between the numeric SharedIoAssignment value and the wrapped adapter's ObjectId-based
        /// value.
        /// </summary>
        private readonly IntegratedSharedAccessThinPropertyAdapter m_WrappedAdapter;

        /// <summary>
        /// This event is raised when property value is changed
        /// </summary>
        private EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        /// <inheritdoc />
        public override event EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { m_PropertyChanged += value; }
            remove { m_PropertyChanged -= value; }
        }

        /// <summary>
        /// Gets the extended name of the property adapter.
        /// </summary>
        /// <value>
        /// The extended name of the property.
        /// </value>
        public string PropertyExtendedName => m_WrappedAdapter.PropertyExtendedName;

        /// <summary>
        /// Calls the 'Refresh' method of the adapter. This updates the 'Enable' status and/or the 'L' of the adapter.
        /// </summary>
        /// <param name="reason">The reason for the refresh.</param>
        /// <param name="updateVisualProperties">If true, the representations of the source in the user interface are updated.</param>
        /// <param name="errorInfo">The 'ErrorInfo' object to return the error message to the view, which displays the helper on error.</param>
        public override void Refresh( Automation.Basics.DataBinding.PropertyChangedReason reason, bool updateVisualProperties, IErrorInfo errorInfo)
        {
            m_WrappedAdapter.Refresh(reason, updateVisualProperties, errorInfo);
        }

        /// <summary>
        /// Calls the 'Refresh' method of the adapter. This updates the 'Enable' status and/or the 'L' of the adapter.
        /// </summary>
        /// <param name="reason">The reason for the refresh.</param>
        /// <param name="updateVisualProperties">If true, the representations of the source in the user interface are updated.</param>
        public override void Refresh(Automation.Basics.DataBinding.PropertyChangedReason reason, bool updateVisualProperties)
        {
            m_WrappedAdapter.Refresh(reason, updateVisualProperties);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CompatibleSharedAccessThinPropertyAdapter" /> is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if read only; otherwise, <c>false</c>.
        /// </value>
        public override bool ReadOnly
        {
            get { return m_WrappedAdapter.ReadOnly; }
            set { m_WrappedAdapter.ReadOnly = value; }
        }

        /// <summary>
        /// Gets or sets the name of the property (variable).
        /// </summary>
        public override string PropertyName
        {
            get { return m_WrappedAdapter.PropertyName; }
            set { m_WrappedAdapter.PropertyName = value; }
        }

        /// <summary>
        /// Gets or sets the owner of the property.
        /// </summary>
        public override object PropertyOwner
        {
            get { return m_WrappedAdapter.PropertyOwner; }
            // The base constructor sets the owner before the wrapped adapter is stored; the
            // wrapped adapter already has it then.
            set { if (m_WrappedAdapter != null) m_WrappedAdapter.PropertyOwner = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the property is browsable in the 'PropertyGrid' control.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the property is browsable in the 'PropertyGrid' control; otherwise, <c>false</c>.
        /// </value>
        public override bool Browsable
        {
            get { return m_WrappedAdapter.Browsable; }
            set { m_WrappedAdapter.Browsable = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the property is enabled in the 'PropertyGrid' control.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the property is enabled in the 'PropertyGrid' control; otherwise, <c>false</c>.
        /// </value>
        public override bool Enable
        {
            get { return m_WrappedAdapter.Enable; }
            set { m_WrappedAdapter.Enable = value; }
        }

        /// <summary>
        /// Gets or sets the description provider to handle changes of named values of the type converter.
        /// </summary>
        /// <value>
        /// The description provider callback.
        /// </value>
        public override DescriptionProviderCallback DescriptionProvider
        {
            get { return m_WrappedAdapter.DescriptionProvider; }
            set { m_WrappedAdapter.DescriptionProvider = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompatibleSharedAccessThinPropertyAdapter"/> class.
        /// </summary>
        /// <param name="innerAdapter">The inner adapter.</param>
        /// <exception cref="System.ArgumentNullException">innerAdapter</exception>
        public CompatibleSharedAccessThinPropertyAdapter(IntegratedSharedAccessThinPropertyAdapter innerAdapter)
            : base(innerAdapter?.PropertyOwner, innerAdapter?.CoreObject)
        {
            // The base constructor has already run by this point, receiving null owner and core
            // object. The null-conditional accesses keep that call from throwing, so the
            // ArgumentNullException is raised here instead.
            if (innerAdapter == null)
            {
                throw new ArgumentNullException("innerAdapter");
            }

            m_WrappedAdapter = innerAdapter;
            m_WrappedAdapter.PropertyChanged += OnWrappedPropertyChanged;
            // This view exposes a uint, while the wrapped adapter exposes ObjectId. The named
            // values are rebuilt right away so the grid starts with entries of the matching type.
            PropertyType = typeof(uint);
            RefreshNamedValues();
        }

        /// <summary>
        /// Gets or sets the property value - see the 'PropertyInfo' documentation.
        /// </summary>
        /// <value>
        /// The property value.
        /// </value>
        /// <exception cref="System.ArgumentException">Assignment value must be of type SharedIoAssignment</exception>
        public override object PropertyValue
        {
            get
            {
                // The value is read from the core object's stored assignment, not through the
                // wrapped adapter's getter. That getter can return a placeholder NamedValue.
                return (uint)SharedDeviceUtility.GetAccessIntegrated(CoreObject).AssignmentValue;
            }
            set
            {
                uint newValue;
                // Only uint and int are accepted, and any other type throws. An int is cast
                // unchecked, so -1 becomes 4294967295. The enum cast on the next step does not
                // check the range.
                if (value is uint)
                {
                    var uintValue = (uint)value;
                    newValue = uintValue;
                }
                else if (value is int)
                {
                    var intValue = (int)value;
                    newValue = (uint)intValue;
                }
                else
                {
                    throw new ArgumentException("PropertyValueSet with incorrect type");
                }

                // The numeric assignment is turned into a SharedAccessResult and written through
                // the wrapped adapter's PropertyValue setter.
                var assignmentValue = GetAssignmentValue((SharedIoAssignment) newValue);
                m_WrappedAdapter.PropertyValue = assignmentValue;
            }
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns></returns>
        public override object GetService(Type serviceType)
        {
            // Validation requests are answered by this adapter, which always accepts. Every other
            // service is resolved by the wrapped adapter.
            if (serviceType == typeof(Automation.Basics.DataBinding.IPropertyValidateValue))
            {
                return this;
            }
            else
            {
                return m_WrappedAdapter.GetService(serviceType);
            }
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="eventArgs">The <see cref="Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
        protected override void OnPropertyChanged( Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs eventArgs)
        {
            EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> eventHandler = m_PropertyChanged;
            if (eventHandler != null)
                eventHandler(this, eventArgs);
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns>
        /// False, if validation fails. Otherwise, true.
        /// </returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Any earlier error shown for the property is cleared. The result is always true, so
            // values are rejected only by the type check in the PropertyValue setter.
            if (errorInfo != null)
            {
                errorInfo.ErrorDescription = "";
                errorInfo.ErrorState = ErrorState.Undefined;
            }

            return true;
        }

        /// <summary>
        /// Called when [wrapped property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
        private void OnWrappedPropertyChanged(object sender, Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs e)
        {
            // Named values are rebuilt before listeners are notified, so a handler that reads
            // NamedValues sees the list for the new state.
            RefreshNamedValues();
            OnPropertyChanged(e);
        }

        /// <summary>
        /// Refreshes the named values.
        /// </summary>
        private void RefreshNamedValues()
        {
            // The wrapped list uses ObjectId.Null for "assigned as module", a non-null ObjectId
            // for local IO and a null value for "not assigned". Only the first entry of each kind
            // is used, and it keeps its display name. If the wrapped list is null, all three
            // lookups are null and the new list is empty.
            var valueViewedAsModule = m_WrappedAdapter.NamedValues?.FirstOrDefault(a => a.Value is ObjectId value && value == ObjectId.Null);
            var valueViewedAsLocalIO = m_WrappedAdapter.NamedValues?.FirstOrDefault(a => a.Value is ObjectId value && value != ObjectId.Null);
            var valueNotAssigned = m_WrappedAdapter.NamedValues?.FirstOrDefault(a => a.Value == null);
            var newNamedValues = new List<NamedValue>();

            // Is assigned as module
            if (valueViewedAsModule != null)
            {
                newNamedValues.Add(new NamedValue(valueViewedAsModule.Name, (uint)SharedIoAssignment.MODULE_IO));
            }

            // Is assigned as local IO
            if (valueViewedAsLocalIO != null)
            {
                newNamedValues.Add(new NamedValue(valueViewedAsLocalIO.Name, (uint)SharedIoAssignment.LOCAL_IO));
            }

            // Not assigned
            if (valueNotAssigned != null)
            {
                newNamedValues.Add(new NamedValue(valueNotAssigned.Name, (uint)SharedIoAssignment.NotAssigned));
            }

            NamedValues = newNamedValues;
        }

        /// <summary>
        /// Gets the assignment value for the compatible adapter.
        /// </summary>
        private SharedAccessResult GetAssignmentValue(SharedIoAssignment assignment)
        {
            // A module assignment needs no connector, so it is paired with ObjectId.Null.
            if (assignment == SharedIoAssignment.MODULE_IO)
            {
                return new SharedAccessResult(assignment, ObjectId.Null);
            }

            // Any other assignment takes its target from the connectors already assigned to this
            // object. A target is used only when there is exactly one connector. With zero or
            // several connectors, the result carries ObjectId.Null.
            var assignedConnectors = ProjectIntegratedSharedDeviceService.GetAssignedConnectors(CoreObject.GetConfigObject());

            var assignedModule = ObjectId.Null;
            if (assignedConnectors.Count == 1)
            {
                assignedModule = assignedConnectors[0].Id;
            }

            return new SharedAccessResult(assignment, assignedModule);
        }
    }
}
