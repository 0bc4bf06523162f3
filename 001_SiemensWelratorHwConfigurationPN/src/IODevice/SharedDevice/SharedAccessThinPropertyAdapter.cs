using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    /// <summary>
    /// Property adapter of the SharedIoAssignment of an item of a classic (not project integrated)
    /// shared device: the item is either accessed by the IO controller the device is assigned to
    /// (shown with the controller's CPU name, value NotSharedAccess) or by a controller outside the
    /// project (shown as "---", value SharedAccess). The value is a uint of
    /// <see cref="SharedIoAssignment"/>, as in <see cref="PISD.Adapter.CompatibleSharedAccessThinPropertyAdapter"/>.
    /// </summary>
    internal sealed class SharedAccessThinPropertyAdapter : PropertyAdapterBase
    {
        /// <summary>Display name of the access by a controller outside the project.</summary>
        internal const string AccessOutside = "---";

        private readonly IConfigBase m_IoDevice;
        private readonly IConfigBase m_HeadModule;
        private readonly IConfigBase m_Controller;
        private readonly bool m_SharedCapable;

        /// <summary>
        /// Creates the adapter.
        /// </summary>
        /// <param name="owner">Owner of the property (view controller, ACF ...).</param>
        /// <param name="sharedObject">The item whose SharedIoAssignment is shown.</param>
        /// <param name="ioDevice">The IO device (connector) of the shared device; null when none is assigned.</param>
        /// <param name="headModule">Head module of the shared device.</param>
        /// <param name="controller">The IO controller the device is assigned to; null when none.</param>
        /// <param name="controllerCpuName">Name of the controller's CPU; empty when there is no controller.</param>
        /// <param name="sharedCapable">Whether the controller supports shared devices; without it the value cannot be changed.</param>
        /// <param name="isSmartObject">The item is a transfer area (smart object) of an I-device interface.</param>
        public SharedAccessThinPropertyAdapter(object owner, ICoreObject sharedObject, IConfigBase ioDevice, IConfigBase headModule,
            IConfigBase controller, string controllerCpuName, bool sharedCapable = true, bool isSmartObject = false)
            : base(owner, sharedObject, typeof(uint), true)
        {
            if (sharedObject == null)
            {
                throw new ArgumentNullException(nameof(sharedObject));
            }

            m_IoDevice = ioDevice;
            m_HeadModule = headModule;
            m_Controller = controller;
            m_SharedCapable = sharedCapable;
            IsSmartObject = isSmartObject;
            ControllerCpuName = controllerCpuName ?? string.Empty;

            PropertyName = "SharedIoAssignmentAdapter";
            // The object id makes the extended name unique per item, as for the integrated adapter.
            PropertyExtendedName = $"{sharedObject.Id}SharedIoAssignmentAdapter";
            NamedValues = CreateNamedValues();
        }

        /// <summary>Extended name of the property adapter (unique per item).</summary>
        public string PropertyExtendedName { get; private set; }

        /// <summary>Name of the CPU of the assigned controller; empty without controller.</summary>
        public string ControllerCpuName { get; }

        /// <summary>The item is a transfer area (smart object) of an I-device interface.</summary>
        public bool IsSmartObject { get; }

        /// <summary>The IO device of the shared device.</summary>
        public IConfigBase IoDevice => m_IoDevice;

        /// <summary>The head module of the shared device.</summary>
        public IConfigBase HeadModule => m_HeadModule;

        /// <summary>
        /// Read only without an assigned controller or when the controller cannot handle shared devices.
        /// </summary>
        public override bool ReadOnly
        {
            get { return base.ReadOnly || m_Controller == null || !m_SharedCapable; }
            set { base.ReadOnly = value; }
        }

        /// <summary>The stored assignment of the item as uint of <see cref="SharedIoAssignment"/>.</summary>
        public override object PropertyValue
        {
            get { return (uint)SharedDeviceUtility.GetSharedAccess(CoreObject); }
            set { SetValueWithoutCommand(value); }
        }

        /// <summary>Writes the assignment (uint, int or <see cref="SharedIoAssignment"/>); other types are ignored.</summary>
        public override void SetValueWithoutCommand(object value)
        {
            SharedIoAssignment assignment;
            if (value is SharedIoAssignment)
            {
                assignment = (SharedIoAssignment)value;
            }
            else if (value is uint)
            {
                assignment = (SharedIoAssignment)(uint)value;
            }
            else if (value is int)
            {
                assignment = (SharedIoAssignment)(int)value;
            }
            else
            {
                return;
            }

            if (assignment == SharedDeviceUtility.GetSharedAccess(CoreObject))
            {
                return;
            }

            SharedDeviceUtility.SetAccess(CoreObject, assignment, false, true, CoreObject.LoadHwcnBasicsFacadeDlc());
            OnPropertyChanged(new PropertyAdapterUpdateEventArgs(PropertyChangedReason.General, true, false));
        }

        private List<NamedValue> CreateNamedValues()
        {
            string localName = string.IsNullOrEmpty(ControllerCpuName) ? AccessOutside : ControllerCpuName;
            return new List<NamedValue>
            {
                new NamedValue(localName, (uint)SharedIoAssignment.NotSharedAccess),
                new NamedValue(AccessOutside, (uint)SharedIoAssignment.SharedAccess)
            };
        }
    }
}
