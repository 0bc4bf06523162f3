/*
 * Exposes an interface submodule's redundancy mode as an editable uint property whose combo-box
 * choices depend on the detected redundancy level. Init subscribes to attribute changes and to
 * link changes on the IO connectors. It also watches the parent head module when that module
 * supports redundant IMs. Every relevant event ends in Refresh, which recomputes m_IsAdjustable,
 * m_InterfaceSupportsS2 and NamedValues through RefreshAdapterValues. Each read of PropertyValue
 * detects the level again. Each write goes through SetValueWithoutCommand, which first stores the
 * choice in the PnIoForcedRedundancyLevel attribute and forwards to the base only if that store
 * succeeds.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters
{
    internal class PnIoForcedRedundancyLevelPropertyAdapter : PropertyAdapterBase
    {
        private const string s_PropertyName = "Mode";
        /// <summary>
        /// Copied from the detection role on each refresh and false until the first one; while
        /// false, UpdatePnIOForcedRedundancyLevelAttribute rejects every write.
        /// </summary>
        private bool m_InterfaceSupportsS2 = false;
        /// <summary>
        /// Decides whether the user may switch between S1 and S2; it drives both ReadOnly and
        /// whether NamedValues offers a second entry.
        /// </summary>
        private bool m_IsAdjustable;

        /// <summary>
        /// The null-conditional chain in the base call keeps the argument expression itself from
        /// throwing on null, so the explicit check below can raise ArgumentNullException naming the
        /// parameter.
        /// </summary>
        public PnIoForcedRedundancyLevelPropertyAdapter(IInterfaceSubmodule interfaceSubmodule)
            : base(null, interfaceSubmodule?.PropertyAdapterRole?.CoreObject)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            PropertyType = typeof(uint);
            PropertyName = s_PropertyName;
            ReadOnly = false;
            // Init runs after type, name and ReadOnly are set, so the adjustable state it computes
            // is combined with a base ReadOnly of false.
            Init(interfaceSubmodule);
        }

        public override object PropertyValue
        {
            get
            {
                // A new detection role is built on every read, so the value follows the current
                // model, while NamedValues and ReadOnly change only on Refresh.
                var redundancyLevelDetectionRole = new RedundancyLevelDetectionRole(CoreObject, new NavigationHelper());
                return CalculatePropertyValue(redundancyLevelDetectionRole);
            }

            set
            {
                // Values that are not a boxed uint, such as an int, are silently ignored rather
                // than converted.
                if (value is uint)
                {
                    base.PropertyValue = value;
                }
            }
        }

        public override bool ReadOnly
        {
            // Editable only when the base allows it and the last refresh found the mode
            // adjustable; setting ReadOnly to false cannot override m_IsAdjustable.
            get => base.ReadOnly || !m_IsAdjustable;
            set => base.ReadOnly = value;
        }

        public override void SetValueWithoutCommand(object value)
        {
            // The cast throws InvalidCastException for anything but a boxed uint. The base update
            // runs only when the attribute write succeeds, so a non-S2-capable interface or a
            // value other than S1 or S2 leaves the model untouched.
            if (UpdatePnIOForcedRedundancyLevelAttribute((uint)value, m_InterfaceSupportsS2, CoreObject))
            {
                base.SetValueWithoutCommand(value);
            }
        }

        public override void Refresh(PropertyChangedReason reason, bool updateVisualProperties)
        {
            // Builds a fresh detection role instead of reusing the one from Init; the incoming
            // reason and flag are not passed on, and the base always gets Model and true.
            RefreshAdapterValues(new RedundancyLevelDetectionRole(CoreObject, new NavigationHelper()));
            base.Refresh(PropertyChangedReason.Model, true);
        }

        private void StartObservingAttributeChanges()
        {
            // Removing before adding keeps a repeated call from registering the handler twice,
            // which would refresh twice per event.
            ObjectChanged -= OnObjectChangedEventHandler;
            ObjectChanged += OnObjectChangedEventHandler;
        }

        private void StartObservingLinkChangesOnIoConnectors(IList<IConfigObject> ioConnectors)
        {
            foreach (var ioConnector in ioConnectors)
            {
                ioConnector.LinkAccess.Events.LinkCreated -= IODeviceEvents_OnLinkChanged;
                ioConnector.LinkAccess.Events.LinkDeleted -= IODeviceEvents_OnLinkChanged;

                ioConnector.LinkAccess.Events.LinkCreated += IODeviceEvents_OnLinkChanged;
                ioConnector.LinkAccess.Events.LinkDeleted += IODeviceEvents_OnLinkChanged;
            }
        }

        private void StartObservingLinkChangesOnHeadModule(IConfigObject headModule)
        {
            headModule.LinkAccess.Events.LinkCreated -= HeadModuleEvents_OnLinkChanged;
            headModule.LinkAccess.Events.LinkDeleted -= HeadModuleEvents_OnLinkChanged;
            headModule.LinkAccess.Events.LinkCreated += HeadModuleEvents_OnLinkChanged;
            headModule.LinkAccess.Events.LinkDeleted += HeadModuleEvents_OnLinkChanged;
        }

        private void OnObjectChangedEventHandler(object sender, ObjectChangedEventArgs args)
        {
            // Only these three attributes trigger a refresh; any other attribute change is
            // ignored.
            if (args.Attribute == "PnIoForcedRedundancyLevel" ||
                args.Attribute == "FwVersion" ||
                args.Attribute == "ConfigObjectTypeName")
            {
                Refresh(PropertyChangedReason.Model, true);
            }
        }

        private void IODeviceEvents_OnLinkChanged(object sender, ConfigObjectEventArgs e)
        {
            // Only creation or deletion of a head-module-to-master-system link refreshes; links of
            // other relations on the connectors are ignored.
            if (e is LinkCreatedEventArgs linkCreatedEventArgs && linkCreatedEventArgs.Relation.Id == DeviceItemData.HeadModuleToMastersystem)
            {
                Refresh(PropertyChangedReason.Model, true);
                return;
            }

            if (e is LinkDeletedEventArgs linkDeletedEventArgs && linkDeletedEventArgs.Relation.Id == DeviceItemData.HeadModuleToMastersystem)
            {
                Refresh(PropertyChangedReason.Model, true);
            }
        }

        private void HeadModuleEvents_OnLinkChanged(object sender, ConfigObjectEventArgs e)
        {
            // Creation or deletion of a redundant-partner or leading-redundant-partner link on the
            // head module refreshes; other relations are ignored.
            if (e is LinkCreatedEventArgs linkCreatedEventArgs &&
                (linkCreatedEventArgs.Relation.Id == DeviceItemBaseData.RedundantPartner
                || linkCreatedEventArgs.Relation.Id == DeviceItemBaseData.LeadingRedundantPartner))
            {
                Refresh(PropertyChangedReason.Model, true);
                return;
            }

            if (e is LinkDeletedEventArgs linkDeletedEventArgs &&
                (linkDeletedEventArgs.Relation.Id == DeviceItemBaseData.RedundantPartner
                || linkDeletedEventArgs.Relation.Id == DeviceItemBaseData.LeadingRedundantPartner))
            {
                Refresh(PropertyChangedReason.Model, true);
            }
        }

        private void Init(IInterfaceSubmodule interfaceSubmodule)
        {
            StartObservingAttributeChanges();
            // A missing role or connector list only skips connector observation.
            var ioConnectors = interfaceSubmodule.PropertyAdapterRole?.IOConnectors;
            if (ioConnectors != null)
            {
                StartObservingLinkChangesOnIoConnectors(ioConnectors);
            }

            // The head module is the parent of the submodule's core object; it is watched only
            // when PnIoRedundantIMSupported reads true, with false passed as the default.
            IConfigObject headModule = interfaceSubmodule.PropertyAdapterRole.CoreObject.GetParent()?.GetConfigObject();
            if (headModule != null && headModule.AttributeAccess.GetAnyAttribute<bool>("PnIoRedundantIMSupported", new AttributeAccessCode(), false))
            {
                StartObservingLinkChangesOnHeadModule(headModule);
            }

            // Initial values come from the submodule's own detection role; later refreshes build a
            // new one.
            RefreshAdapterValues(interfaceSubmodule.RedundancyLevelDetectionRole);
        }

        private void RefreshAdapterValues(IRedundancyLevelDetectionRole redundancyLevelDetectionRole)
        {
            // The uint from CalculatePropertyValue is read as an IOCommunicationMode, so its codes
            // must line up with that enum's values.
            var currentCommunicationMode = (IOCommunicationMode)CalculatePropertyValue(redundancyLevelDetectionRole);
            // The Lazy wrappers let IsComboBoxAdjustable skip the S2 check unless the manual
            // attribute exists and the mode is S1. m_IsAdjustable must be set before NamedValues
            // is built, because the list length depends on it.
            m_IsAdjustable = IsComboBoxAdjustable(currentCommunicationMode,
                new Lazy<bool>(() => IsPnIoForcedRedundancyLevelAttributeAdded(redundancyLevelDetectionRole)),
                new Lazy<bool>(() => IsS2SupportedInCurrentConfiguration(redundancyLevelDetectionRole)));
            m_InterfaceSupportsS2 = redundancyLevelDetectionRole.S2Capable;
            NamedValues = CreateNamedValuesList(m_IsAdjustable, currentCommunicationMode);
        }

        private uint CalculatePropertyValue(IRedundancyLevelDetectionRole redundancyLevelDetectionRole)
        {
            // With no controller, detection is skipped and code 0 is returned.
            if (redundancyLevelDetectionRole.Controllers.Count == 0)
            {
                return (uint)0;
            }

            var redundancyLevelDetector = new RedundancyLevelDetector(redundancyLevelDetectionRole);
            switch (redundancyLevelDetector.Detect())
            {
                case RedundancyLevel.ControllerRedundancyLevelS1:
                    return (uint)2;
                case RedundancyLevel.SingleController:
                    return (uint)3;
                case RedundancyLevel.DecentralStationFullRedundancy:
                    return (uint)4;
                // Every detected level not listed above maps to 1.
                default:
                    return (uint)1;
            }
        }

        private bool UpdatePnIOForcedRedundancyLevelAttribute(uint newValue, bool interfaceSupportsS2, ICoreObject coreObject)
        {
            // A non-S2-capable interface refuses every write, so the caller skips the base update.
            if (!interfaceSupportsS2)
            {
                return false;
            }

            // Choosing S2 stores 0 and choosing S1 stores 1 in the forced-level attribute; the
            // result reflects whether that write reported success.
            if (newValue == (uint)IOCommunicationMode.IODeviceS2)
            {
                return coreObject.GetConfigObject().AttributeAccess.SetAnyAttribute("PnIoForcedRedundancyLevel", (uint)0).IsOkay;
            }

            if (newValue == (uint)IOCommunicationMode.IODeviceS1)
            {
                return coreObject.GetConfigObject().AttributeAccess.SetAnyAttribute("PnIoForcedRedundancyLevel", (uint)1).IsOkay;
            }

            // Any other value, such as IODevice or R1, is not writable here.
            return false;
        }

        private List<NamedValue> CreateNamedValuesList(bool isAdjustable, IOCommunicationMode currentCommunicationMode)
        {
            var namedValues = new List<NamedValue>();

            // The current mode is always listed first, and the opposite S level is offered only
            // when adjustable. Example: mode S2 with the attribute present gives two entries, S2
            // then S1.
            switch (currentCommunicationMode)
            {
                case IOCommunicationMode.IODeviceS1:
                    namedValues.Add(new NamedValue(PNFunctions.Heading_IODevice_S1, (uint)IOCommunicationMode.IODeviceS1));
                    if (isAdjustable)
                    {
                        namedValues.Add(new NamedValue(PNFunctions.Heading_IODevice_S2, (uint)IOCommunicationMode.IODeviceS2));
                    }

                    break;
                case IOCommunicationMode.IODeviceS2:
                    namedValues.Add(new NamedValue(PNFunctions.Heading_IODevice_S2, (uint)IOCommunicationMode.IODeviceS2));
                    if (isAdjustable)
                    {
                        namedValues.Add(new NamedValue(PNFunctions.Heading_IODevice_S1, (uint)IOCommunicationMode.IODeviceS1));
                    }

                    break;
                case IOCommunicationMode.IODevice:
                    namedValues.Add(new NamedValue(PNFunctions.Heading_IODevice, (uint)IOCommunicationMode.IODevice));
                    break;
                case IOCommunicationMode.IODeviceR1:
                    namedValues.Add(new NamedValue(PNFunctions.Heading_IODevice_R1, (uint)IOCommunicationMode.IODeviceR1));
                    break;
                default:
                    // Any unlisted mode yields a single entry with empty text and the Unspecified
                    // value.
                    namedValues.Add(new NamedValue(string.Empty, (uint)IOCommunicationMode.Unspecified));
                    break;
            }

            return namedValues;
        }

        private bool IsComboBoxAdjustable(
            IOCommunicationMode currentCommunicationMode,
            Lazy<bool> isAttributeAdded,
            Lazy<bool> isS2Supported)
        {
            // S2 is adjustable whenever the manual attribute exists; S1 also needs S2 to be
            // configurable. Example: mode S1, attribute present and IsS2Configurable false gives
            // false, so only S1 is listed and ReadOnly is true.
            return isAttributeAdded.Value && (currentCommunicationMode == IOCommunicationMode.IODeviceS2 ||
                                              (currentCommunicationMode == IOCommunicationMode.IODeviceS1 && isS2Supported.Value));
        }

        /// <summary>
        /// The attribute counts as added when the role reports any manual level other than
        /// Undefined.
        /// </summary>
        private bool IsPnIoForcedRedundancyLevelAttributeAdded(IRedundancyLevelDetectionRole redundancyLevelDetectionRole) => redundancyLevelDetectionRole.ManualRedundancyLevel != RedundancyLevel.Undefined;

        private bool IsS2SupportedInCurrentConfiguration(IRedundancyLevelDetectionRole redundancyLevelDetectRole) => redundancyLevelDetectRole.IsS2Configurable;
    }
}
