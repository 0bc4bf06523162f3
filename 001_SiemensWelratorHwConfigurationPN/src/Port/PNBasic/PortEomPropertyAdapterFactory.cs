/*
 * Exposes one port's configuration as named, prioritized property adapters. The constructor stores
 * the port and marks the factory shared-device capable when the head module reports support.
 * GetAllPropertyAdapterNames works out from the port's current attributes which names apply, and
 * GetPropertyAdapter maps each name to a Create method that binds a get handler and usually a set
 * handler. Handlers read and write port attributes either directly or through a business-logic
 * service, and several setters copy the new value to the connected partner port. The names offered
 * depend on live state, so the list can differ after a setter runs, for example after the port is
 * deactivated.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
    /// <summary>
    /// The factory is bound to one port for its whole lifetime. Every handler works on
    /// m_CurrentObject and ignores the adapter argument it receives.
    /// </summary>
    internal class PortEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {
        #region Fields

        /// <summary>
        /// Public adapter names. GetPropertyAdapter matches these exact strings, and any other
        /// string makes it return null.
        /// </summary>
        public const string s_Label = "Label";

        /// <summary>
        /// Each name below is both listed by the two name methods and handled by one case of the
        /// GetPropertyAdapter switch, so adding a property means touching all three places.
        /// </summary>
        public const string s_ActivatePort = "PortActivation";
        public const string s_AlternativePartners = "AlternativePartnerPorts";
        public const string s_AttachmentType = "MediumAttachmentType";
        public const string s_AutoNegotiation = "TransmissionRateAutoNegotiation";
        public const string s_CableLength = "CableLength";
        public const string s_CableName = "CableName";
        public const string s_MonitorConnection = "PortMonitoring";
        public const string s_DcpBoundary = "EndOfDetectionOfAccessibleDevices";
        public const string s_SyncDomainBoundary = "EndOfSyncDomain";
        public const string s_PtpBoundary = "EndOfTopologyDiscovery";
        public const string s_RingPort = "RingPort";
        public const string s_SignalDelaySelection = "SignalDelaySelection";
        public const string s_SignalDelayTime = "SignalDelayTime";
        public const string s_TransmissionRateAndDuplex = "TransmissionRateAndDuplex";

        //Media
        private const byte s_MediumCopper = 1;
        /// <summary>
        /// GetHandlerCableMedium returns these two values, widened to int, to the attachment-type
        /// enumeration adapter.
        /// </summary>
        private const byte s_MediumFiberOptic = 2;

        //Priorities definition
        private const int s_PrioNumberLabel = 999;
        /// <summary>
        /// Sort priorities handed to the adapters. Label, port activation, attachment type and
        /// signal-delay selection share 999, most others share 3000, and only auto-negotiation uses
        /// 3100.
        /// </summary>
        private const int s_PrioNumberPortActivation = 999;
        private const int s_PrioNumberTransmissionRateAndDuplex = 3000;
        private const int s_PrioNumberPortMonitoring = 3000;
        private const int s_PrioNumberTransmissionRateAutoNegotiation = 3100;
        private const int s_PrioNumberEndOfDetectionOfAccessibleDevices = 3000;
        private const int s_PrioNumberEndOfTopologyDiscovery = 3000;
        private const int s_PrioNumberEndOfSyncDomain = 3000;
        private const int s_PrioNumberMediumAttachmentType = 999;
        private const int s_PrioNumberCableName = 3000;
        private const int s_PrioNumberAlternativePartnerPorts = 3000;
        private const int s_PrioNumberSignalDelaySelection = 999;
        private const int s_PrioNumberCableLength = 3000;
        private const int s_PrioNumberSignalDelayTime = 3000;
        private const int s_PrioNumberRingPort = 3000;

        /// <summary>
        /// The port object handled by this factory
        /// </summary>
        private IConfigBase m_CurrentObject;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor that requires the current port.
        /// </summary>
        /// <param name="currentObject">Port object.</param>
        public PortEomPropertyAdapterFactory(IConfigBase currentObject)
        {
            // The port must be stored before SharedDeviceSupported runs, because that check
            // navigates from m_CurrentObject to the head module.
            m_CurrentObject = currentObject;
            if (SharedDeviceSupported())
            {
                // Set only when the head module's flag reads true. Otherwise the property is left
                // as it was.
                SharedDeviceCapable = true;
            }
        }
        #endregion Constructors

        #region Adapter creation

        /// <summary>
        /// A property adapter with the sort priority the port's properties have; <paramref name="checkEditable"/>
        /// lets a shared device's restrictions decide whether the property can be edited.
        /// </summary>
        private IPropertyAdapter CreatePropertyAdapter(object owner, IConfigBase configObject, string propertyName, Type propertyType, GetPropertyCallback getHandler, SetPropertyCallback setHandler, bool readOnly, int priorityNumber, bool checkEditable = true)
        {
            // checkEditable is inverted into the base's ignoreSharedDeviceAssignment flag. Passing
            // false therefore asks the base to disregard the shared-device assignment when
            // building the adapter.
            return base.CreatePropertyAdapter(owner, configObject, propertyName, propertyType, getHandler, setHandler, readOnly, priorityNumber, ignoreSharedDeviceAssignment: !checkEditable);
        }

        /// <summary>As <see cref="CreatePropertyAdapter(object, IConfigBase, string, Type, GetPropertyCallback, SetPropertyCallback, bool, int, bool)"/>, for a property whose values are those of the named enumeration.</summary>
        private IPropertyAdapter CreateEnumPropertyAdapter(object owner, IConfigBase configObject, string propertyName, Type propertyType, string enumName, GetPropertyCallback getHandler, SetPropertyCallback setHandler, bool readOnly = false, int priorityNumber = 0, bool checkEditable = true)
        {
            // Applies the same inversion. When callers omit them, readOnly defaults to false and
            // the priority to 0.
            return base.CreateEnumPropertyAdapter(owner, configObject, propertyName, propertyType, enumName, getHandler, setHandler, readOnly, priorityNumber, ignoreSharedDeviceAssignment: !checkEditable);
        }

        #endregion

        #region public methods

        /// <summary>
        /// returns a list of adapter names that should be supported by this component.
        /// </summary>
        /// <returns></returns>
        public override IList<string> GetAllPropertyAdapterNames()
        {
            // The list is rebuilt on every call from current attribute values, so it follows the
            // port's present state rather than a cached one.
            List<string> adapterNames = new List<string>();

            //Label
            adapterNames.Add(s_Label);

            // Label is always offered. Every other name needs the port to be parametrizable, which
            // IsPdevPort denies when shared-device rules disallow parametrization.
            if (IsPdevPort())
            {
                // The attachment type is offered for every parametrizable port, whether or not it
                // is deactivated.
                adapterNames.Add(s_AttachmentType);

                // The activation switch appears only on ports that can be deactivated.
                if (PortUtility.GetPortDeactivationCapability(m_CurrentObject))
                {
                    adapterNames.Add(s_ActivatePort);
                }

                // A deactivated port offers only label, attachment type, the activation switch and
                // possibly the line properties. The connection settings inside this block stay
                // hidden until the port is activated again.
                if (!PortUtility.IsPortDeactivated(m_CurrentObject))
                {
                    adapterNames.Add(s_CableName);

                    // Each check below asks PortUtility whether the port has the capability, so a
                    // port lacking one simply omits that name.
                    if (PortUtility.IsAutonegotiationPossible(m_CurrentObject))
                    {
                        adapterNames.Add(s_AutoNegotiation);
                    }

                    if (PortUtility.IsLinkStateDiagnosisPossible(m_CurrentObject))
                    {
                        adapterNames.Add(s_MonitorConnection);
                    }

                    if (PortUtility.IsPnDCPBoundaryPossible(m_CurrentObject))
                    {
                        adapterNames.Add(s_DcpBoundary);
                    }

                    if (PortUtility.IsPnPTPBoundaryPossible(m_CurrentObject))
                    {
                        adapterNames.Add(s_PtpBoundary);
                    }

                    if (PortUtility.IsPnIrtPortSyncDomainBoundaryPossible(m_CurrentObject))
                    {
                        adapterNames.Add(s_SyncDomainBoundary);
                    }

                    // Transmission rate and duplex is offered only when the port supports
                    // medium-duplex value 8. That is the same value that
                    // SetHandlerTransmissionRateAndDuplexInternal and SetHandlerMonitorConnection
                    // treat specially.
                    if (PortUtility.IsMediumDuplexValueSupported(8, m_CurrentObject))
                    {
                        adapterNames.Add(s_TransmissionRateAndDuplex);
                    }

                    // See IsAlternativePartnersSupported for when the multiple-connection switch
                    // is offered.
                    if (IsAlternativePartnersSupported())
                    {
                        adapterNames.Add(s_AlternativePartners);
                    }

                    // A ring port needs both its own ring capability and a parent interface whose
                    // redundancy role is non-zero.
                    if (this.RingPortSupported(m_CurrentObject) && this.IsInterfaceInRing())
                    {
                        adapterNames.Add(s_RingPort);
                    }
                }

                // Line properties require exactly one partner, multiple connection disabled, and
                // line-length attributes on both ports. Either the delay time or the cable length
                // is then added, never both.
                if (ProvideLineProperties())
                {
                    adapterNames.Add(s_SignalDelaySelection);

                    // A manually set signal time selects the delay-time property, and otherwise
                    // the cable length is offered.
                    if (PortUtility.IsSignalTimeManuallySet(m_CurrentObject))
                    {
                        adapterNames.Add(s_SignalDelayTime);
                    }
                    else
                    {
                        adapterNames.Add(s_CableLength);
                    }
                }
            }

            return adapterNames;
        }

        /// <summary>
        /// returns an adapter names for prioritized list.
        /// </summary>
        /// <returns></returns>
        public override IList<string> GetAllPropertyAdapterNamesForPriority()
        {
            // Unlike GetAllPropertyAdapterNames, this list skips the deactivation and capability
            // checks. Once the port can be deactivated, every port name is appended. A
            // parametrizable port that cannot be deactivated lists only label and attachment type
            // here.
            IList<string> basePropertyAdapterNames = base.GetAllPropertyAdapterNamesForPriority();
            // The base list is extended in place, so the base names come first.
            basePropertyAdapterNames.Add(s_Label);
            if (IsPdevPort())
            {
                basePropertyAdapterNames.Add(s_AttachmentType);

                if (PortUtility.GetPortDeactivationCapability(m_CurrentObject))
                {
                    basePropertyAdapterNames.Add(s_ActivatePort);
                    basePropertyAdapterNames.Add(s_CableName);
                    basePropertyAdapterNames.Add(s_AutoNegotiation);
                    basePropertyAdapterNames.Add(s_MonitorConnection);
                    basePropertyAdapterNames.Add(s_DcpBoundary);
                    basePropertyAdapterNames.Add(s_PtpBoundary);
                    basePropertyAdapterNames.Add(s_SyncDomainBoundary);
                    basePropertyAdapterNames.Add(s_TransmissionRateAndDuplex);
                    basePropertyAdapterNames.Add(s_AlternativePartners);
                    basePropertyAdapterNames.Add(s_RingPort);
                    basePropertyAdapterNames.Add(s_SignalDelaySelection);
                    basePropertyAdapterNames.Add(s_SignalDelayTime);
                    basePropertyAdapterNames.Add(s_CableLength);
                }
            }
            return basePropertyAdapterNames;
        }

        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            // Unknown names fall through the switch and return null. The method does not check
            // whether the name is currently offered by GetAllPropertyAdapterNames, so callers can
            // get adapters for hidden properties.
            IPropertyAdapter propAdapter = null;
            switch (name)
            {
                case s_Label:
                    propAdapter = CreateLabelPropertyAdapter(name);
                    break;
                case s_AttachmentType:
                    propAdapter = CreateCableMediumPropertyAdapter(name);
                    break;
                case s_ActivatePort:
                    propAdapter = CreateActivatePortPropertyAdapter(name);
                    break;
                case s_AutoNegotiation:
                    propAdapter = CreateAutonegotiationPropertyAdapter(name);
                    break;
                case s_CableLength:
                    propAdapter = CreateCableLengthPropertyAdapter(name);
                    break;
                case s_CableName:
                    propAdapter = CreateCableNamePropertyAdapter(name);
                    break;
                case s_MonitorConnection:
                    propAdapter = CreateMonitorConnectionPropertyAdapter(name);
                    break;
                case s_DcpBoundary:
                    propAdapter = CreateDcpBoundaryPropertyAdapter(name);
                    break;
                case s_PtpBoundary:
                    propAdapter = CreatePtpBoundaryPropertyAdapter(name);
                    break;
                case s_SyncDomainBoundary:
                    propAdapter = CreateSyncDomainBoundaryPropertyAdapter(name);
                    break;
                case s_SignalDelaySelection:
                    propAdapter = CreateSignalDelaySelectionPropertyAdapter(name);
                    break;
                case s_SignalDelayTime:
                    propAdapter = CreateSignalDelayPropertyAdapter(name);
                    break;
                case s_TransmissionRateAndDuplex:
                    propAdapter = CreateTransmissionRateAndDuplexAdapter(name);
                    break;
                case s_RingPort:
                    propAdapter = CreateRingPortPropertyAdapter(name);
                    break;
                case s_AlternativePartners:
                    propAdapter = CreateAlternativePartnersPropertyAdapter(name);
                    break;
            }
            return propAdapter;
        }
        #endregion

        #region Label

        private IPropertyAdapter CreateLabelPropertyAdapter(string requestedAdapterName)
        {
            // Read-only with no set handler. checkEditable true keeps the shared-device assignment
            // in force.
            return this.CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdapterName,
                typeof(string),
                this.GetHandlerLabel,
                null,
                    true,
                    s_PrioNumberLabel,
                    true);
        }

        private object GetHandlerLabel(PropertyAdapterBase info)
        {
            string interfacelabel;
            AttributeAccessCode dummyCode = new AttributeAccessCode();
            // A missing name extension yields the empty default.
            interfacelabel = m_CurrentObject.AttributeAccess.GetAnyAttribute<string>(Constants.s_PnNameExtension, dummyCode, string.Empty);
            // The label is the tail of the name extension from its first "P", found with an
            // invariant comparison. For an extension such as "X1 P2" the result is "P2".
            int start = interfacelabel.IndexOf("P", System.StringComparison.InvariantCulture);
            // Length minus start keeps everything from the "P" to the end of the string.
            string portNumber = interfacelabel.Substring(start, interfacelabel.Length - start);
            return portNumber;
        }

        #endregion

        #region CableMedium

        private IPropertyAdapter CreateCableMediumPropertyAdapter(string requestedAdapterName)
        {
            // Read-only enumeration with int values. checkEditable false, so the shared-device
            // assignment does not affect it.
            return this.CreateEnumPropertyAdapter(
                    this,
                    this.m_CurrentObject,
                    requestedAdapterName,
                     typeof(int),
                     "Siemens.Engineering.HW.MediumAttachmentType",
                     this.GetHandlerCableMedium,
                     null,
                     readOnly: true,
                     priorityNumber: s_PrioNumberMediumAttachmentType,
                     checkEditable: false);
        }

        private object GetHandlerCableMedium(PropertyAdapterBase info)
        {
            AttributeAccessCode retValue = new AttributeAccessCode();
            // Only the access code is used and the returned value is discarded. If the fiber-optic
            // attribute can be read, the port is fiber optic, and otherwise it is copper.
            m_CurrentObject.AttributeAccess.GetAnyAttribute<UInt64>("PnFiberOptic", retValue, 0);
            if (retValue.IsOkay)
            {
                return (int)s_MediumFiberOptic;
            }
            else
            {
                return (int)s_MediumCopper;
            }
        }

        #endregion CableMedium

        #region CableName

        private IPropertyAdapter CreateCableNamePropertyAdapter(string requestedAdapterName)
        {
            // Values are long. Editability follows IsCableNameReadonly, so only ports with a
            // readable fiber-optic attribute can change the name.
            return this.CreateEnumPropertyAdapter(
                        this,
                        this.m_CurrentObject,
                        requestedAdapterName,
                        typeof(long),
                        "Siemens.Engineering.HW.CableName",
                        this.GetHandlerCableName,
                        this.SetHandlerCableName,
                        IsCableNameReadonly(),
                        s_PrioNumberCableName);
        }

        private object GetHandlerCableName(PropertyAdapterBase info)
        {
            AttributeAccessCode retValue = new AttributeAccessCode();
            // The fiber-optic attribute holds the cable-name index. When it cannot be read, 0 is
            // returned.
            UInt64 index = m_CurrentObject.AttributeAccess.GetAnyAttribute<UInt64>("PnFiberOptic", retValue, 0);
            if (retValue.IsOkay)
            {
                return (long)index;
            }
            else
            {
                return 0L;
            }
        }

        /// <summary>
        /// Repeats the presence test of GetHandlerCableMedium, so copper ports get a read-only
        /// cable name.
        /// </summary>
        private bool IsCableNameReadonly()
        {
            AttributeAccessCode retValue = new AttributeAccessCode();
            m_CurrentObject.AttributeAccess.GetAnyAttribute<UInt64>("PnFiberOptic", retValue, 0);
            if (retValue.IsOkay)
            {
                return false;
            }
            return true;
        }

        private void SetHandlerCableName(PropertyAdapterBase propertyAdapter, object value)
        {
            // Convert.ToInt64 accepts a boxed int, long or numeric string alike.
            long newIndex = Convert.ToInt64(value);

            bool found = false;
            AttributeAccessCode retValue = new AttributeAccessCode();
            // The allowed indices are the values of the enumerated fiber-optic attribute's
            // children. The new index is accepted only if some child's value converts to the same
            // long.
            ICompositeAttribute availableFiberOpticTypes = m_CurrentObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnFiberOptic/Enumerated", retValue, null);
            foreach (ICompositeAttribute pair in availableFiberOpticTypes.Children)
            {
                if (Convert.ToInt64(pair.Value) == newIndex)
                {
                    found = true;
                    break;
                }
            }

            // The exception is thrown before any write, so an unsupported index leaves the
            // attribute unchanged. The message carries the index as text.
            if (!found)
            {
                throw new ConfigOpennessUserException("PNFunctionsPortFeedback", "OPN_CABLENAME_NOT_SUPPORTED",
                                                      (MultilingualText)Convert.ToString(newIndex));
            }

            // Written only after the index has matched an enumerated value.
            m_CurrentObject.AttributeAccess.SetAnyAttribute<UInt64>(
                                                    Constants.s_PnFiberOptic,
                                                    (UInt64)newIndex);
        }

        #endregion CableName

        #region ActivatePort

        public IPropertyAdapter CreateActivatePortPropertyAdapter(string requestedAdapterName)
        {
            // Editable boolean whose value is the inverse of the stored deactivated flag.
            return this.CreatePropertyAdapter(
                 this,
                 this.m_CurrentObject,
                 requestedAdapterName,
                 typeof(bool),
                 this.GetHandlerActivatePort,
                 this.SetHandlerActivatePort,
                     false,
                     priorityNumber: s_PrioNumberPortActivation);
        }

        private object GetHandlerActivatePort(PropertyAdapterBase adapter)
        {
            // Read through the business-logic service and negated, so a deactivated flag of false
            // shows as activated true.
            return !GetPortBLPropertyValue<bool>(Constants.s_PnPortDeactivated);
        }

        private void SetHandlerActivatePort(PropertyAdapterBase adapter, object propertyValue)
        {
            // Writes the attribute directly rather than through the business-logic service, again
            // negated. Unboxing throws if the value is not a bool.
            m_CurrentObject.AttributeAccess.SetAnyAttribute<bool>(
                                                                    Constants.s_PnPortDeactivated,
                                                                    !(bool)propertyValue);
        }

        #endregion

        #region AutonegotiationProperty

        public IPropertyAdapter CreateAutonegotiationPropertyAdapter(string requestedAdapterName)
        {
            // Read-only when PortUtility says so, or when link-state diagnosis is off or
            // unreadable (which defaults to false). Auto-negotiation can therefore only be changed
            // while port monitoring is enabled.
            bool readOnly = PortUtility.IsAutonegotiationPropertyReadonly(m_CurrentObject) ||
                            !m_CurrentObject.AttributeAccess.GetAnyAttribute<bool>(Constants.s_PnLinkStateDiagnosis, new AttributeAccessCode(), false);

            // The last argument, false, means the shared-device assignment does not affect
            // editability.
            return this.CreatePropertyAdapter(
                 this,
                 this.m_CurrentObject,
                 requestedAdapterName,
                 typeof(bool),
                 this.GetHandlerAutonegotiation,
                 this.SetHandlerAutonegotiation,
                 readOnly,
                s_PrioNumberTransmissionRateAutoNegotiation,
                false);
        }

        private object GetHandlerAutonegotiation(PropertyAdapterBase adapter)
        {
            // Read through the business-logic service, while writes go straight to the attribute.
            return GetPortBLPropertyValue<bool>("PnPortAutoNegotiation");
        }

        private void SetHandlerAutonegotiation(PropertyAdapterBase adapter, object propertyValue)
        {
            // The current port is written first, without any existence check.
            SetAutoNegotiationInternal(m_CurrentObject, (bool)propertyValue);
            // Unlike most setters, which use the single partner from GetPartnerPort, this visits
            // every partner port. Each partner is written only under an IsOkay check on the access
            // code after reading its own auto-negotiation attribute.
            SyncronisationMethod(partnerPort =>
            {
                AttributeAccessCode retValue = new AttributeAccessCode();
                partnerPort.AttributeAccess.GetAnyAttribute<bool>(Constants.s_PnPortAutoNegotiation, retValue.GetNew(), false);
                if (retValue.IsOkay)
                {
                    partnerPort.AttributeAccess.SetAnyAttribute<bool>(Constants.s_PnPortAutoNegotiation, (bool)propertyValue);
                }
                // SyncronisationMethod ignores this return value.
                return true;
            });
        }
        #endregion

        #region MonitorConnection

        public IPropertyAdapter CreateMonitorConnectionPropertyAdapter(string requestedAdapterName)
        {
            // Editable boolean, always writable apart from the base's shared-device rules.
            return this.CreatePropertyAdapter(
                    this,
                    this.m_CurrentObject,
                    requestedAdapterName,
                    typeof(bool),
                    this.GetHandlerMonitorConnection,
                    this.SetHandlerMonitorConnection,
                    false,
                    s_PrioNumberPortMonitoring);
        }

        private object GetHandlerMonitorConnection(PropertyAdapterBase adapter)
        {
            AttributeAccessCode retValue = new AttributeAccessCode();
            // A missing attribute reads as false.
            return m_CurrentObject.AttributeAccess.GetAnyAttribute<bool>(Constants.s_PnLinkStateDiagnosis, retValue, false);
        }

        private void SetHandlerMonitorConnection(PropertyAdapterBase adapter, object propertyValue)
        {
            // Diagnosis is updated on this port and, when there is exactly one partner, on that
            // partner. SetLinkStateDiagnosisInternal skips any port lacking the attribute.
            bool enabled = Convert.ToBoolean(propertyValue);
            SetLinkStateDiagnosisInternal(m_CurrentObject, enabled);

            IConfigBase partnerPort = GetPartnerPort();
            if (partnerPort != null)
            {
                SetLinkStateDiagnosisInternal(partnerPort, enabled);
            }

            // Auto-negotiation is then reconciled with the new monitoring state and the port's
            // transmission-rate value.
            bool autoNegotiation = m_CurrentObject.AttributeAccess.GetAnyAttribute<bool>(Constants.s_PnPortAutoNegotiation, new AttributeAccessCode(), false);
            bool newAutoNegotiation = autoNegotiation;

            uint transmissionRateAndDulplex = GetPortBLPropertyValue<uint>(Constants.s_PnEthernetMediumDuplex);
            // With medium-duplex value 8, auto-negotiation is forced on regardless of monitoring.
            // With any other value, enabling monitoring turns it on and disabling turns it off.
            // Example: a non-8 value with monitoring switched off and auto-negotiation on gives
            // newAutoNegotiation false.
            if (transmissionRateAndDulplex == 8)
            {
                if (!autoNegotiation)
                {
                    // Activate autoNegotiation
                    newAutoNegotiation = true;
                }
            }
            else
            {
                if (enabled)
                {
                    if (!autoNegotiation)
                    {
                        // Activate autoNegotiation
                        newAutoNegotiation = true;
                    }
                }
                else
                {
                    // Backup Rule: TFun/Connection diagnosis should have precedence over autoNegogation
                    newAutoNegotiation = false;
                }
            }
            // Writes only on a change, to this port and to the single partner if any. Unlike the
            // diagnosis update, these writes do not check that the attribute exists.
            if (autoNegotiation != newAutoNegotiation)
            {
                SetAutoNegotiationInternal(m_CurrentObject, newAutoNegotiation);
                if (partnerPort != null)
                {
                    SetAutoNegotiationInternal(partnerPort, newAutoNegotiation);
                }
            }
        }
        #endregion

        #region DcpBoundary

        public IPropertyAdapter CreateDcpBoundaryPropertyAdapter(string requestedAdapterName)
        {
            // The three boundary checkboxes share one pattern. Loading and saving go through the
            // Utility checkbox helpers with the boundary's attribute name.
            return this.CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdapterName,
                typeof(bool),
                this.GetHandlerDcpBoundary,
                this.SetHandlerDcpBoundary,
                false,
                s_PrioNumberEndOfDetectionOfAccessibleDevices);
        }

        private object GetHandlerDcpBoundary(PropertyAdapterBase adapter)
        {
            // Utility.LoadCheckBoxValue decides how the DCP boundary attribute becomes a checkbox
            // value.
            return Utility.LoadCheckBoxValue(m_CurrentObject, Constants.s_PnDCPBoundary);
        }

        private void SetHandlerDcpBoundary(PropertyAdapterBase adapter, object propertyValue)
        {
            // Convert.ToBoolean accepts bool, numeric or "True"/"False" string input.
            Utility.SaveCheckBoxValue(m_CurrentObject, Constants.s_PnDCPBoundary, Convert.ToBoolean(propertyValue));
        }

        #endregion

        #region PtpBoundary

        public IPropertyAdapter CreatePtpBoundaryPropertyAdapter(string requestedAdapterName)
        {
            return this.CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdapterName,
                typeof(bool),
                this.GetHandlerPtpBoundary,
                this.SetHandlerPtpBoundary,
                false,
                s_PrioNumberEndOfTopologyDiscovery);
        }

        private object GetHandlerPtpBoundary(PropertyAdapterBase adapter)
        {
            // Same pattern as the DCP boundary, with the PTP boundary attribute.
            return Utility.LoadCheckBoxValue(m_CurrentObject, Constants.s_PnPTPBoundary);
        }

        private void SetHandlerPtpBoundary(PropertyAdapterBase adapter, object propertyValue)
        {
            // Saved through the shared checkbox helper, like the other boundaries.
            Utility.SaveCheckBoxValue(m_CurrentObject, Constants.s_PnPTPBoundary, Convert.ToBoolean(propertyValue));
        }

        #endregion

        #region SyncDomainBoundary

        public IPropertyAdapter CreateSyncDomainBoundaryPropertyAdapter(string requestedAdapterName)
        {
            return this.CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdapterName,
                typeof(bool),
                this.GetHandlerSyncDomainBoundary,
                this.SetHandlerSyncDomainBoundary,
                false,
                s_PrioNumberEndOfSyncDomain);
        }

        private object GetHandlerSyncDomainBoundary(PropertyAdapterBase adapter)
        {
            // Same pattern, with the IRT sync-domain boundary attribute.
            return Utility.LoadCheckBoxValue(m_CurrentObject, Constants.s_PnIrtPortSyncDomainBoundary);
        }

        private void SetHandlerSyncDomainBoundary(PropertyAdapterBase adapter, object propertyValue)
        {
            // Saved through the shared checkbox helper, like the other boundaries.
            Utility.SaveCheckBoxValue(m_CurrentObject, Constants.s_PnIrtPortSyncDomainBoundary, Convert.ToBoolean(propertyValue));
        }

        #endregion

        #region SignalDelaySelection

        public IPropertyAdapter CreateSignalDelaySelectionPropertyAdapter(string requestedAdapterName)
        {
            // Enumeration with int values. readOnly keeps its default of false.
            return this.CreateEnumPropertyAdapter(
                        this,
                        this.m_CurrentObject,
                        requestedAdapterName,
                        typeof(int),
                        "Siemens.Engineering.HW.SignalDelaySelection",
                        this.GetHandlerSignalDelaySelection,
                        this.SetHandlerSignalDelaySelection,
                        priorityNumber: s_PrioNumberSignalDelaySelection);
        }

        public object GetHandlerSignalDelaySelection(PropertyAdapterBase adapter)
        {
            AttributeAccessCode retValue = new AttributeAccessCode();

            // Defaults to 1 when the attribute is missing.
            uint value = m_CurrentObject.AttributeAccess.GetAnyAttribute<uint>(Constants.s_PnIrtLineDelaySelection, retValue, 1);
            byte newVal = 0;
            // Stored 0 maps to 1 and stored 1 maps to 2. Any other stored value yields 0. The
            // missing-attribute default therefore reads back as 2.
            switch (value)
            {
                case 0:
                    newVal = 1;
                    break;
                case 1:
                    newVal = 2;
                    break;
            }

            return (int)newVal;
        }

        private void SetHandlerSignalDelaySelection(PropertyAdapterBase adapter, object propertyValue)
        {
            // Inverse of the getter's mapping: 1 stores 0 and 2 stores 1. Anything else throws
            // before any write, so a rejected value leaves both ports unchanged.
            int newValue = Convert.ToInt32(propertyValue);
            uint internalValue = 0;
            switch (newValue)
            {
                case 1:
                    internalValue = 0;
                    break;
                case 2:
                    internalValue = 1;
                    break;
                default:
                    throw new ConfigOpennessUserException("PNFunctionsPortFeedback", "OPN_SIGNALDELAYSELECTION_INVALID_VALUE", (MultilingualText)Convert.ToString(newValue));
            }


            // The partner, when there is exactly one, gets the same stored value so both ends of
            // the link agree.
            IConfigBase partnerPort = GetPartnerPort();
            m_CurrentObject.AttributeAccess.SetAnyAttribute<uint>(Constants.s_PnIrtLineDelaySelection, internalValue);
            if (partnerPort != null)
            {
                partnerPort.AttributeAccess.SetAnyAttribute<uint>(Constants.s_PnIrtLineDelaySelection, internalValue);
            }
        }

        #endregion

        #region CableLength

        public IPropertyAdapter CreateCableLengthPropertyAdapter(string requestedAdapterName)
        {
            // Enumeration with int values. Offered only when the signal time is not set manually.
            return this.CreateEnumPropertyAdapter(
                        this,
                        this.m_CurrentObject,
                        requestedAdapterName,
                        typeof(int),
                        "Siemens.Engineering.HW.CableLength",
                        this.GetHandlerCableLength,
                        this.SetHandlerCableLength,
                        priorityNumber: s_PrioNumberCableLength);
        }

        /// <summary>
        /// Returns the partner's line length, not this port's. With no single partner the result is
        /// 0.
        /// </summary>
        public object GetHandlerCableLength(PropertyAdapterBase adapter)
        {
            AttributeAccessCode retValue = new AttributeAccessCode();

            uint partnerCableLength = 0;
            IConfigBase partnerPort = GetPartnerPort();
            if (partnerPort != null)
            {
                m_CurrentObject.AttributeAccess.GetAnyAttribute<uint>(Constants.s_PnIrtLineLength, retValue, 0);
                partnerCableLength = partnerPort.AttributeAccess.GetAnyAttribute<uint>(Constants.s_PnIrtLineLength, retValue, 0);
            }

            // Convert.ToInt32 throws OverflowException for a uint above int.MaxValue.
            return Convert.ToInt32(partnerCableLength);
        }

        private void SetHandlerCableLength(PropertyAdapterBase adapter, object propertyValue)
        {
            // IsCableLengthSupported checks the length against both ports before any write. An
            // unsupported length throws with the length as text.
            IConfigBase partnerPort = GetPartnerPort();
            uint cableLength = Convert.ToUInt32(propertyValue);

            if (IsCableLengthSupported(cableLength))
            {
                // The line length is written to this port directly. Cable data is then applied to
                // the partner and to this port.
                m_CurrentObject.AttributeAccess.SetAnyAttribute<uint>(Constants.s_PnIrtLineLength, cableLength);

                // The cable data is built in line-length mode, with cableLength passed for both of
                // its first two values.
                CableData cableData = new CableData(cableLength, cableLength, CableDataEditMode.LineLength);
                PortUtility.SetCableData(partnerPort, cableData);
                PortUtility.SetCableData(m_CurrentObject, cableData);
            }
            else
            {
                throw new ConfigOpennessUserException("PNFunctionsPortFeedback", "OPN_CABLELENGTH_NOT_SUPPORTED",
                                                        (MultilingualText)Convert.ToString(cableLength));
            }
        }

        #endregion

        #region SignalDelayTime

        public IPropertyAdapter CreateSignalDelayPropertyAdapter(string requestedAdapterName)
        {
            // Plain double property, shown only when the signal time is set manually.
            return this.CreatePropertyAdapter(
                        this,
                        this.m_CurrentObject,
                        requestedAdapterName,
                        typeof(double),
                        this.GetHandlerSignalDelay,
                        this.SetHandlerSignalDelay,
                        false,
                        s_PrioNumberSignalDelayTime);
        }

        private object GetHandlerSignalDelay(PropertyAdapterBase adapter)
        {
            AttributeAccessCode retValue = new AttributeAccessCode();

            // The stored integer is divided by 1000.0, so a stored 1500 reads as 1.5.
            uint value = m_CurrentObject.AttributeAccess.GetAnyAttribute<uint>(Constants.s_PnIrtSignalDelayTime, retValue, 0);
            return value / 1000.0;
        }

        private void SetHandlerSignalDelay(PropertyAdapterBase adapter, object propertyValue)
        {
            // Negative input throws, and the message passes "0.0" as the minimum.
            double newValue = Convert.ToDouble(propertyValue);
            if (newValue < 0)
            {
                throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "CC_Msg_SignalDelayTimeLessThanMinValue",
                    (MultilingualText)"0.0");
            }

            // Scaled by 1000, so 2.5 becomes 2500. Convert.ToUInt32 rounds fractions to the
            // nearest integer and throws OverflowException when the scaled value exceeds
            // uint.MaxValue.
            uint internalValue = Convert.ToUInt32(newValue * 1000);

            IConfigBase partnerPort = GetPartnerPort();
            // Without exactly one partner, nothing is written and no exception is raised.
            // Otherwise both ports get signal-delay-time cable data with 0 as the first value, and
            // the counter is increased through IncreaseSLCCounterByPort.
            if (partnerPort != null)
            {
                CableData cableData = new CableData(0, internalValue, CableDataEditMode.SignalDelayTime);
                PortUtility.SetCableData(m_CurrentObject, cableData);
                PortUtility.SetCableData(partnerPort, cableData);
                Utility.IncreaseSLCCounterByPort(m_CurrentObject);
            }
        }

        #endregion

        #region TransmissionRateAndDuplex

        public IPropertyAdapter CreateTransmissionRateAndDuplexAdapter(string requestedAdapterName)
        {
            // Enumeration with int values, offered only when value 8 is supported (see
            // GetAllPropertyAdapterNames).
            return this.CreateEnumPropertyAdapter(
                        this,
                        this.m_CurrentObject,
                        requestedAdapterName,
                        typeof(int),
                        "Siemens.Engineering.HW.TransmissionRateAndDuplex",
                        this.GetHandlerTransmissionRateAndDuplex,
                        this.SetHandlerTransmissionRateAndDuplex,
                        priorityNumber: s_PrioNumberTransmissionRateAndDuplex);
        }

        private object GetHandlerTransmissionRateAndDuplex(PropertyAdapterBase adapter)
        {
            // Read through the business-logic service and returned as int.
            return (int)this.GetPortBLPropertyValue<uint>(Constants.s_PnEthernetMediumDuplex);
        }

        private void SetHandlerTransmissionRateAndDuplex(PropertyAdapterBase adapter, object propertyValue)
        {
            // The value is checked against the current port's config object. An unsupported value
            // throws before any write.
            uint internalValue = Convert.ToUInt32(propertyValue);

            if (!PortUtility.IsMediumDuplexValueSupported(Convert.ToByte(internalValue), m_CurrentObject.ConfigObject))
            {
                throw new ConfigOpennessUserException("PNFunctionsPortFeedback", "OPN_TRANSMISSIONRATE_DUPLEX_NOT_SUPPORTED",
                                                        (MultilingualText)Convert.ToString(propertyValue));
            }

            // The current port always gets the value. The partner gets it only if it supports the
            // same value, and is skipped without error otherwise.
            this.SetHandlerTransmissionRateAndDuplexInternal(m_CurrentObject, internalValue);

            IConfigObject partnerPort = (IConfigObject)GetPartnerPort();
            if (partnerPort != null)
            {
                if (PortUtility.IsMediumDuplexValueSupported(Convert.ToByte(propertyValue), partnerPort))
                {
                    SetHandlerTransmissionRateAndDuplexInternal(partnerPort, internalValue);
                }
            }

            // The counter is increased after the writes, whether or not a partner exists.
            Utility.IncreaseSLCCounterByPort(m_CurrentObject);
        }

        private void SetHandlerTransmissionRateAndDuplexInternal(IConfigBase portConfigObject, uint internalValue)
        {
            // Value 8 also enables auto-negotiation. Any other value enables link-state diagnosis
            // where that attribute exists. Neither branch turns the other setting off.
            SetPnEthernetMediumDuplexInternal(portConfigObject, internalValue);
            if (internalValue == 8)
            {
                SetAutoNegotiationInternal(portConfigObject, true);
            }
            else
            {
                SetLinkStateDiagnosisInternal(portConfigObject, true);
            }
        }
        #endregion

        #region RingPort

        public IPropertyAdapter CreateRingPortPropertyAdapter(string requestedAdapterName)
        {
            // Read-only unless the port supports ring configuration. RingPortSupported also admits
            // default ring ports, so such a port without configuration support gets a read-only
            // adapter.
            return this.CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdapterName,
                typeof(bool),
                this.GetHandlerRingPort,
                this.SetHandlerRingPort,
                !RingPortConfigurationSupported(),
                s_PrioNumberRingPort);
        }

        private object GetHandlerRingPort(PropertyAdapterBase adapter)
        {
            // Membership is decided by comparing core object Ids with the interface's selected
            // ring ports. The typed interface object is disposed when the using block ends,
            // including on the early return.
            using (ITypedModelObjectPNInterface typedInterface = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(NavigationUtilities.GetInterfaceFromPort(m_CurrentObject).CoreObject, m_CurrentObject.HwcnBasicsFacade))
            {
                foreach (ITypedModelObjectPNPort ringPort in typedInterface.SelectedRingPorts)
                {
                    if (m_CurrentObject.CoreObject.Id == ringPort.CoreObject.Id)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void SetHandlerRingPort(PropertyAdapterBase adapter, object propertyValue)
        {
            bool isSelectedRingPort = Convert.ToBoolean(propertyValue);

            // Writes only the selection flag on this port. GetHandlerRingPort reads the result
            // back through the interface's selected ring ports.
            m_CurrentObject.AttributeAccess.SetAnyAttribute<bool>(Constants.s_PnMrpIsSelectedRingPort, isSelectedRingPort);
        }

        #endregion

        #region AlternativePartners

        public IPropertyAdapter CreateAlternativePartnersPropertyAdapter(string requestedAdapterName)
        {
            // With more than one linked partner port the switch is read-only, so multiple
            // connection cannot be turned off while several partners exist.
            bool readonlyAdapter = false;
            if (m_CurrentObject.LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts).Count > 1)
            {
                readonlyAdapter = true;
            }

            return this.CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdapterName,
                typeof(bool),
                this.GetHandlerAlternativePartners,
                this.SetHandlerAlternativePartners,
                readonlyAdapter,
                s_PrioNumberAlternativePartnerPorts);
        }

        private object GetHandlerAlternativePartners(PropertyAdapterBase adapter)
        {
            // Read through the business-logic service.
            return GetPortBLPropertyValue<bool>("PnIsMultipleConnectionEnabled");
        }

        private void SetHandlerAlternativePartners(PropertyAdapterBase adapter, object propertyValue)
        {
            bool newVal = Convert.ToBoolean(propertyValue);
            // Written directly to the attribute rather than through the business-logic service.
            m_CurrentObject.AttributeAccess.SetAnyAttribute<bool>(Constants.s_PnIsMultipleConnectionEnabled, newVal);
        }

        #endregion

        #region Synchroinisational method

        /// <summary>
        /// Synchronise the object to the same value of the partner port
        /// </summary>
        private void SyncronisationMethod(Func<IConfigBase, bool> operation)
        {
            // Applies the operation to every partner port from PortUtility.GetAllPartnerPorts, in
            // list order, and ignores the operation's bool result. An empty list returns early.
            List<IConfigBase> partnerPorts = PortUtility.GetAllPartnerPorts(m_CurrentObject);
            if (partnerPorts.Count == 0)
            {
                return;
            }
            foreach (IConfigBase item in partnerPorts)
            {
                operation.Invoke(item);
            }
        }
        #endregion

        #region Inquiry-Methods

        /// <summary>
        /// Determines whether the port is capable of shared devices.
        /// </summary>
        /// <returns></returns>
        private bool SharedDeviceSupported()
        {
            // Reads the shared-device-supported flag from the head module as persistent expando
            // data. Without a head module the result is false.
            ICoreObject module = NavigationUtilities.GetHeadmodule(this.m_CurrentObject.CoreObject);

            bool numberOfDevices = false;
            if (module != null)
            {
                CoreAttributeAccess.GetAttributeFast(module, Constants.s_PnIoSharedDeviceSupported, typeof(IPersistentExpandoData), out numberOfDevices);
            }

            return numberOfDevices;
        }

        private IConfigBase GetPartnerPort()
        {
            // Only exactly one linked port counts as the partner. Zero or several give null, which
            // callers treat as having no single partner.
            IConfigObjectCollection partnerPorts = m_CurrentObject.LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts);

            if (partnerPorts.Count == 1)
            {
                return partnerPorts[0];
            }

            return null;
        }


        /// <summary>
        /// Provide Line properties
        ///  -> Port is connected
        /// </summary>
        /// <returns></returns>
        private bool ProvideLineProperties()
        {
            // Runs three checks in order: a single partner, multiple connection not enabled on
            // this port, and a readable line-length attribute on the partner and then on this
            // port.
            IConfigBase partnerPort = GetPartnerPort();
            if (partnerPort == null)
            {
                return false;
            }

            AttributeAccessCode retValue = new AttributeAccessCode();

            if (m_CurrentObject.AttributeAccess.GetAnyAttribute<bool>(Constants.s_PnIsMultipleConnectionEnabled, retValue, false))
            {
                return false;
            }

            // Line delay / cable length is supported, if one of the attributes is available
            bool bufNewSignalDelayAttribute = false;
            // The code is reset before each read so the earlier result does not carry into IsOkay.
            retValue.Reset();
            partnerPort.AttributeAccess.GetAnyAttribute<uint>(Constants.s_PnIrtLineLength, retValue, 0);

            if (retValue.IsOkay)
            {
                retValue.Reset();

                m_CurrentObject.AttributeAccess.GetAnyAttribute<uint>(Constants.s_PnIrtLineLength, retValue, 0);
                bufNewSignalDelayAttribute = retValue.IsOkay;
            }

            return bufNewSignalDelayAttribute;
        }

        /// <summary>
        /// Determines whether the specific cable length is supported regarding PortUtility.CableLengthList
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        private bool IsCableLengthSupported(uint length)
        {
            // The length must be valid for both this port and its single partner.
            IConfigBase partnerPort = GetPartnerPort();
            return PortUtility.IsCableDataValid(m_CurrentObject, length) && PortUtility.IsCableDataValid(partnerPort, length);
        }

        /// <summary>
        /// Conditions for single port topology configuration
        /// - MTP port must be single port allow port to mutual partner connection
        /// </summary>
        /// <returns></returns>
        private bool IsAlternativePartnersSupported()
        {
            // Starts from the multiple-connectable flag. While multiple connection is still
            // disabled, the flag is withdrawn if programmable peer is enabled, or if exactly one
            // port is connected and the partner belongs to a controller interface submodule. Once
            // multiple connection is enabled the flag is returned unchanged, so the switch stays
            // offered.
            bool isMc = m_CurrentObject.AttributeAccess.GetAnyAttribute<bool>(Constants.s_PnIsMultipleConnectable, new AttributeAccessCode(), false);

            if (isMc && !GetPortBLPropertyValue<bool>(Constants.s_PnIsMultipleConnectionEnabled))
            {
                if (Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor.MachineTailorUtility.IsProgrammablePeerEnabled(m_CurrentObject))
                {
                    isMc = false;
                }

                IConfigBase partnerPort = GetPartnerPort();
                if (ToolChangerUtility.NumberOfConnectedPorts(m_CurrentObject) == 1 &&
                    (partnerPort != null) &&
                    Utility.IsProfinetControllerInterfaceSubmodule(NavigationUtilities.GetInterfaceOfPort(partnerPort)))
                {
                    isMc = false;
                }
            }

            return isMc;
        }

        /// <summary>
        /// Check if a port supports ring port configuration, since some ports does not support that feature
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private bool RingPortSupported(IConfigBase port)
        {
            // Returns true if either the ring-config support flag or the default-ring-port flag is
            // set. Missing attributes read false, and each read gets a fresh code through GetNew.
            AttributeAccessCode code = new AttributeAccessCode();

            bool mrcSupported = port.AttributeAccess.GetAnyAttribute<bool>(Constants.s_PnMrpSupportsRingConfig, code.GetNew(), false);
            bool mrcDefaultRingPort = port.AttributeAccess.GetAnyAttribute<bool>(Constants.s_PnMrpIsDefaultRingPort, code.GetNew(), false);

            if (!mrcSupported && !mrcDefaultRingPort)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check if the PNNS supports ringports configuration with feature flag
        /// </summary>
        /// <returns></returns>
        private bool RingPortConfigurationSupported()
        {
            // Tests only the support flag, unlike RingPortSupported, which also accepts default
            // ring ports.
            return m_CurrentObject.AttributeAccess.GetAnyAttribute<bool>(Constants.s_PnMrpSupportsRingConfig, new AttributeAccessCode(), false);
        }

        /// <summary>
        /// Check if the port's parent interface submodule has role configured for medium redundancy
        /// </summary>
        /// <returns></returns>
        private bool IsInterfaceInRing()
        {
            // Any non-zero redundancy role counts. A missing interface or role attribute gives
            // false.
            IConfigBase iSM = NavigationUtilities.GetInterfaceFromPort(m_CurrentObject);

            if (iSM == null)
            {
                return false;
            }
            AttributeAccessCode retValue = new AttributeAccessCode();

            uint role = iSM.AttributeAccess.GetAnyAttribute<uint>(Constants.s_PnMrpRole, retValue, 0);

            if (role == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether communication module can be parameterized
        /// </summary>
        /// <returns></returns>
        private bool IsPdevPort()
        {
            // The port is parametrizable unless the shared-device rules disallow parametrization
            // for its core object.
            return !SharedDeviceUtility.IsParametrizationDisallowed(
                m_CurrentObject.CoreObject,
                m_CurrentObject.HwcnBasicsFacade);
        }

        #endregion

        #region internal methods
        /// <summary>
        /// sets autoNegoation to the specified port
        /// </summary>
        /// <param name="port"></param>
        /// <param name="value"></param>
        private void SetAutoNegotiationInternal(IConfigBase port, bool value)
        {
            // Writes unconditionally, without checking that the attribute exists.
            port.AttributeAccess.SetAnyAttribute<bool>(Constants.s_PnPortAutoNegotiation, value);
        }

        /// <summary>
        /// Setting the Ethernet medium duplex value on specified port
        /// </summary>
        /// <param name="port"></param>
        /// <param name="value"></param>
        private void SetPnEthernetMediumDuplexInternal(IConfigBase port, uint value)
        {
            // Writes unconditionally; callers validate the value beforehand.
            port.AttributeAccess.SetAnyAttribute<uint>(Constants.s_PnEthernetMediumDuplex, value);
        }

        /// <summary>
        /// Setting LinkStateDiagnois  on specified port
        /// </summary>
        /// <param name="port"></param>
        /// <param name="value"></param>
        private void SetLinkStateDiagnosisInternal(IConfigBase port, bool value)
        {
            // Writes only when the attribute can be read, so ports without link-state diagnosis
            // are left alone.
            AttributeAccessCode retVal = new AttributeAccessCode();
            port.AttributeAccess.GetAnyAttribute<bool>(Constants.s_PnLinkStateDiagnosis, retVal, false);
            if (retVal.IsOkay)
            {
                port.AttributeAccess.SetAnyAttribute<bool>(Constants.s_PnLinkStateDiagnosis, value);
            }
        }

        /// <summary>
        /// Get properties from business logic
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private T GetPortBLPropertyValue<T>(string propertyName)
        {
            T returnValue;
            // Each call loads the service factory through the DlcManager and gets a port
            // business-logic service. The value is copied out before the service is disposed at
            // the end of the using block.
            using (IBLService blService = (m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory).GetBLService<IBaseBehavior>(m_CurrentObject, "ITypedModelObjectPNPort"))
            {
                returnValue = blService.GetBLProperty<T>(propertyName).PropertyValue; ;
            }
            return returnValue;
        }

        /// <summary>
        /// Set properties in business logic
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        private void SetPortBLPropertyValue<T>(string propertyName, T value)
        {
            // Mirrors GetPortBLPropertyValue but assigns PropertyValue inside the same using
            // scope, so the write happens before the service is disposed.
            using (IBLService blService = (m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory).GetBLService<IBaseBehavior>(m_CurrentObject, "ITypedModelObjectPNPort"))
            {
                blService.GetBLProperty<T>(propertyName).PropertyValue = value;
            }
        }

        #endregion
    }
}
