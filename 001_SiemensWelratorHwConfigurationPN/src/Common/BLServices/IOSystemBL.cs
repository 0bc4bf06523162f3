using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.FrameApplication;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.TypedModelObjects;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
using Siemens.Welrator.HwConfiguration.Isochron.ParameterChangedNotifications;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.InputParameters;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.Filter;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Subnet;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods.GenerateNumber;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    class IOSystemBL : TypedModelObjectBaseBL,
        ITypedModelObjectIOSystem
    {
        private Type m_BaseBehaviorInterfaceType = typeof(IBaseBehavior);

        #region [ constructors ]

        /// <summary>
        /// Erzeugt das jeweilige BL-Objekt
        /// </summary>
        /// <param name="blServiceName">BLService Name</param>
        /// <param name="configObject">Configurations-Objekt</param>
        protected IOSystemBL(string blServiceName, IConfigBase configObject)
            : base(blServiceName, configObject)
        {
        }

        /// <summary>
        /// Erzeugt das jeweilige BL-Objekt
        /// </summary>
        /// <param name="blServiceName">BLService Name</param>
        /// <param name="coreObject">CoreObject</param>
        protected IOSystemBL(string blServiceName, Siemens.Automation.ObjectFrame.ICoreObject coreObject)
            : base(blServiceName, coreObject)
        {

        }

        #endregion [ constructors ]

        #region Protected Methods

        /// <summary>
        /// Handles BL service linking requests
        /// </summary>
        /// <param name="linkedBLServiceKey">Key of the linked BL Service</param>
        /// <param name="linkedBLServiceName">Name of the linked BL Service</param>
        protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
        {
            switch (linkedBLServiceKey)
            {
                case "ITypedModelObjectIODevice":

                    // Every linked head module is registered, so PNIODevices holds one entry per
                    // device; the collection is disposed once registration is done.
                    using (Siemens.Automation.ObjectFrame.ICoreObjectCollection ioDeviceList = CoreObject.GetLinkedObjects(MastersystemData.HeadModules, Siemens.Automation.ObjectFrame.GetLinkedObjectsFlags.All))
                    {
                        foreach (Siemens.Automation.ObjectFrame.ICoreObject ioDeviceCO in ioDeviceList)
                        {
                            RegisterLinkedBLService(ioDeviceCO, linkedBLServiceKey, linkedBLServiceName);
                        }
                    }
                    break;

                case "ITypedModelObjectSubnetIE":

                    Siemens.Automation.ObjectFrame.ICoreObject subnetIECO = CoreObject.GetLinkedObject(MastersystemData.Subnet);
                    // Without a linked subnet nothing is registered and SubnetIE returns null.
                    if (subnetIECO != null)
                    {
                        RegisterLinkedBLService(subnetIECO, linkedBLServiceKey, linkedBLServiceName);
                        break;
                    }
                    break;

                case "ITypedModelObjectIOController":

                    Siemens.Automation.ObjectFrame.ICoreObject ioControllerCO = CoreObject.GetLinkedObject(MastersystemData.Master);
                    // Without a linked master nothing is registered and PNIOController returns
                    // null.
                    if (ioControllerCO != null)
                    {
                        RegisterLinkedBLService(ioControllerCO, linkedBLServiceKey, linkedBLServiceName);
                        break;
                    }
                    break;

                // The linked service is registered on the controller's PN interface, so
                // PNIOController must already resolve here; a null controller would throw.
                case "AddressTailorBL":

                    // register pniocontroller Interface (for AT blp)
                    IBLService atBLS = RegisterLinkedBLService(((IBLService)PNIOController.PNInterface).CoreObject, linkedBLServiceKey, linkedBLServiceName);

                    // register blpDependency for UseNameInDeviceController
                    RegisterBLPropertyDependency(GetBLProperty<bool>("UseNameInDeviceController"), atBLS.GetBLProperty<bool>("PnIoAddressTailoringEnabled"));
                    // This subscription must be removed in UnregisterEventHandlers, which uses the
                    // same key to find the service again.
                    atBLS.GetBLProperty<bool>("PnIoAddressTailoringEnabled").PropertyChanged += new BLPropertyChangedEventHandler<bool>(OnAddressTailorBLP_PropertyChanged);

                    break;

                default:
                    base.OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
                    break;
            }
        }

        /// <summary>
        /// Collects the names of all generic behavioral properties.
        /// </summary>
        /// <param name="behavioralPropertyNames">List of properties to add to.</param>
        protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
            // A null list is ignored rather than passed to the base class.
            if (behavioralPropertyNames == null)
            {
                return;
            }

            base.CollectGenericBehavioralPropertyNames(behavioralPropertyNames);

            behavioralPropertyNames.Add("PnIsoCacf");

            // Add the additional typeobject BL properties
            behavioralPropertyNames.Add("UseNameInDeviceController");
        }


        /// <summary>
        /// Handles the BL property requests
        /// </summary>
        /// <param name="blPropertyName">Name of the BL property to register</param>
        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            switch (blPropertyName)
            {
                case "UseNameInDeviceController":
                    // Registered with both a getter and a setter, so the address tailoring handler
                    // can write false into it.
                    BehaviorManager.RegisterBLProperty("UseNameInDeviceController", GetUseNameInDeviceControllerBLP, SetUseNameInDeviceControllerBLP,
                        true, false, null);
                    break;

                case "PnIsoCacf":
                    // Read only property; no setter is registered.
                    BehaviorManager.RegisterBLProperty("PnIsoCacf", GetPnIsoCacfBLP, null, true, true, null);
                    break;

                case "Name":
                    BehaviorManager.RegisterBLProperty<string, IOSystemBLC.NameBLPCheck>("Name", ValidateNameBLP, GetNameBLP, SetNameBLP,
                        false, false, m_BaseBehaviorInterfaceType);
                    break;

                case "PositionNumber":
                    BehaviorManager.RegisterBLProperty("PositionNumber", GetPositionNumberBLP, SetPositionNumberBLP, false, false, m_BaseBehaviorInterfaceType);
                    break;

                case "AvailabePositionNumbers":
                    BehaviorManager.RegisterBLProperty("AvailabePositionNumbers", GetAvailablePositionNumbersBLP, null, false, false, m_BaseBehaviorInterfaceType);
                    break;

                case "MinMastersystemNumber":
                    BehaviorManager.RegisterBLProperty("MinMastersystemNumber", GetMinMastersystemNumberBLP, null, false, false, m_BaseBehaviorInterfaceType);
                    break;

                case "MaxMastersystemNumber":
                    BehaviorManager.RegisterBLProperty("MaxMastersystemNumber", GetMaxMastersystemNumberBLP, null, false, false, m_BaseBehaviorInterfaceType);
                    break;

                case "HardwareIdentifier":
                    BehaviorManager.RegisterBLProperty("HardwareIdentifier", GetHardwareIdentifierBLP, null, false, false, m_BaseBehaviorInterfaceType);
                    break;

                case "PnMaxNumberWlanlinksPerSegment":
                    BehaviorManager.RegisterBLProperty<int, IOSystemBLC.WlanBLPCheck>("PnMaxNumberWlanlinksPerSegment", ValidateWlanParamBLP, 
                                GetWlanParamBLP, SetWlanParamBLP, false, false, m_BaseBehaviorInterfaceType);
                    break;

                case "DuplicatedPositionNumber":
                    BehaviorManager.RegisterBLProperty<int, IOSystemBLC.PositionNumberCheck>("DuplicatedPositionNumber",
                        ValidatePositionNumber, null, null, false, false, m_BaseBehaviorInterfaceType);
                    break;

                default:
                    base.OnBLPropertyRegistrationRequest(blPropertyName);
                    break;
            }
        }
        #endregion Protected Methods

        #region Public Properties
        /// <summary>
        /// Liefert die Eigenschaft: Diese Routinen sollen bevorzugt auf den Name der inneren Konfiguration angewandt werden
        /// </summary>
        public bool UseNameInDeviceController
        {
            get
            {
                return GetBLProperty<bool>("UseNameInDeviceController").PropertyValue;
            }
        }


        /// <summary>
        /// Liefert PnIsoClock Attribut dieses Kommunikations-Systems von der BL gepuffert
        /// </summary>
        /// <returns>true wenn Attribut vorhanden ist, sonst false</returns>
        public bool IsPnIsoCacf
        {
            get
            {
                AttributeAccessCode ac = new AttributeAccessCode();
                // The value itself is discarded; only whether the attribute could be read is
                // reported.
                GetBLProperty<int>("PnIsoCacf").GetProperty(ac);

                return ac.IsOkay;
            }
        }

        /// <summary>
        /// Liefert PnIsoClock Attribut dieses Kommunikations-Systems von der BL gepuffert
        /// </summary>
        public int PnIsoCacf
        {
            get
            {
                return GetBLProperty<int>("PnIsoCacf").PropertyValue;
            }
        }

        /// <summary>
        /// Liefert das gepulferte Subnetz der IOSystem-Verdrahtung
        /// </summary>
        public ITypedModelObjectSubnetIE SubnetIE
        {
            get
            {
                // Only the first linked subnet is used; null when none was registered.
                return GetLinkedBLServiceList<ITypedModelObjectSubnetIE>("ITypedModelObjectSubnetIE").FirstOrDefault();
            }
        }

        /// <summary>
        /// Liefert die Liste der PN IO Devices dieses IOSystems
        /// </summary>
        public IEnumerable<ITypedModelObjectIODevice> PNIODevices
        {
            get
            {
                return GetLinkedBLServiceList<ITypedModelObjectIODevice>("ITypedModelObjectIODevice");
            }
        }

        /// <summary>
        /// Liefert den IOController des IOSystems.
        /// </summary>
        public ITypedModelObjectIOController PNIOController
        {
            get
            {
                // Only the first linked controller is used; null when none was registered.
                return GetLinkedBLServiceList<ITypedModelObjectIOController>("ITypedModelObjectIOController").FirstOrDefault();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Validiert einen Namen für das Typ Objekt. 
        /// Der Namen darf aufgrund der Verwendung in Datenbausteinen nicht länger sein als ein vom HWCN zu verwendender Datentyp.
        /// </summary>
        /// <param name="value">Der zu testende Objektname.</param>
        private IOSystemBLC.NameBLPCheck ValidateNameBLP(string value)
        {
            // A null or empty name always passes validation.
            if (!string.IsNullOrEmpty(value))
            {
                // With the name used in the device controller, the limit comes from the encoded
                // station name built from the controller's container name and this value, not from
                // the plain 128 character limit.
                if (UseNameInDeviceController)
                {
                    string convertedName;
                    // If the interface container is null, no length check applies and the name is
                    // accepted.
                    if (PNIOController.PNInterface.InterfaceContainer != null &&
                        PnNameOfStationConverter.EncodePnNameOfStation(
                            ((ITypedModelObjectBase)PNIOController.PNInterface.InterfaceContainer).Name, null, value, out convertedName, false) ==
                        PnNameOfStationConverter.DnsNameConvertStatus.RelativeNamesMaximumLengthExceeded)
                    {
                        return IOSystemBLC.NameBLPCheck.RelativeNameWeb;
                    }
                }
                else if (value.Length > 128)
                {
                    return IOSystemBLC.NameBLPCheck.TooLong;
                }
            }

            return IOSystemBLC.NameBLPCheck.OK;
        }

        /// <summary>
        /// Validiert die maximale Anzahl der WLAN-Links pro Segment.
        /// </summary>
        /// <param name="value">Zu überprüfender Wert.</param>
        private IOSystemBLC.WlanBLPCheck ValidateWlanParamBLP(int value)
        {
            // The accepted range is 1 to 256 inclusive; the getter default of 0 lies outside it.
            if (value < 1 || value > 256)
            {
                return IOSystemBLC.WlanBLPCheck.InvalidValue;
            }

            return IOSystemBLC.WlanBLPCheck.OK;
        }

        /// <summary>
        /// Überprüft den eingegbaten Positionsnummerwert
        /// </summary>
        /// <param name="value">Zu überprüfender Wert</param>
        /// <returns>Der Wert 'OK', wenn die Positionsnummer im gültigen Wertebreich liegt. Ansonsten wird ein Fehler zurück gegeben.</returns>
        private IOSystemBLC.PositionNumberCheck ValidatePositionNumber(int value)
        {
            // Occupied numbers are checked before range membership, so a number that is both taken
            // and in range reports DuplicateValue rather than InvalidValue.
            List<int> occupied = UsedPositionNumbers();

            // Available numbers already exclude occupied ones, so an occupied value is never
            // marked valid here; the separate occupied check exists to return the more specific
            // DuplicateValue result.
            List<NamedValue> availablePositionNumbers = GetAvailablePositionNumbersBLP(null);

            bool validPositionNumber = false;

            foreach (NamedValue value1 in availablePositionNumbers)
            {
                // Each entry is parsed from its text form; an entry whose text does not parse as
                // an integer is ignored and cannot make the value valid.
                if (int.TryParse(value1.ToString(), out var number))
                {
                    if (number == value)
                    {
                        validPositionNumber = true;
                    }
                }
            }

            if (occupied.Contains(value))
            {
                return IOSystemBLC.PositionNumberCheck.DuplicateValue;
            }

            if (!validPositionNumber)
            {
                return IOSystemBLC.PositionNumberCheck.InvalidValue;
            }

            return IOSystemBLC.PositionNumberCheck.OK;
        }

        /// <summary>
        /// BLP "UseNameInDeviceController" getter delegate
        /// </summary>
        /// <param name="ac">Property operation result with AccessCode enumeration and Message string</param>
        /// <remarks>
        /// AttributeAccess code is set to  AccessCode.Okay
        ///  if the attribute value has been successfully read and if the attribute value has been successfully converted to the return type.
        /// </remarks>
        private bool GetUseNameInDeviceControllerBLP(AttributeAccessCode ac)
        {
            // False is returned when the attribute cannot be read.
            return ConfigObject.AttributeAccess.GetAnyAttribute("UseNameInDeviceController", ac, false);
        }

        /// <summary>
        /// BLP "UseNameInDeviceController" setter delegate
        /// </summary>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        private AttributeAccessCode SetUseNameInDeviceControllerBLP(bool propertyValue)
        {
            return ConfigObject.AttributeAccess.SetAnyAttribute("UseNameInDeviceController", Convert.ToBoolean(propertyValue));
        }

        /// <summary>
        /// BLP "Name" getter delegate
        /// </summary>
        /// <param name="ac">Property operation result with AccessCode enumeration and Message string</param>
        /// <remarks>
        /// AttributeAccess code is set to  AccessCode.Okay
        ///  if the attribute value has been successfully read and if the attribute value has been successfully converted to the return type.
        /// </remarks>
        private string GetNameBLP(AttributeAccessCode ac)
        {
            // An empty string is returned when the attribute cannot be read.
            return ConfigObject.AttributeAccess.GetAnyAttribute("Name", ac, string.Empty);
        }
        /// <summary>
        /// BLP "Name" setter delegate
        /// </summary>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        private AttributeAccessCode SetNameBLP(object propertyValue)
        {
            string name = Convert.ToString(propertyValue);
            return ConfigObject.AttributeAccess.SetAnyAttribute("Name", name);
        }


        /// <summary>
        /// BLP "PositionNumber" getter delegate
        /// </summary>
        /// <param name="ac">Property operation result with AccessCode enumeration and Message string</param>
        /// <remarks>
        /// AttributeAccess code is set to  AccessCode.Okay
        ///  if the attribute value has been successfully read and if the attribute value has been successfully converted to the return type.
        /// </remarks>
        private int GetPositionNumberBLP(AttributeAccessCode ac)
        {
            // 0 is returned when the attribute cannot be read, and that 0 is then passed on as the
            // old number in the CPU notification.
            return ConfigObject.AttributeAccess.GetAnyAttribute("PositionNumber", ac, 0);
        }

        /// <summary>
        /// The used position numbers.
        /// </summary>
        /// <returns>The used position numbers.</returns>
        private List<int> UsedPositionNumbers()
        {
            List<int> usedPositionNumbers = new List<int>();

            IMethodData method = ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "GetUsedPositionNumbers";
            method.Arguments["Object"] = ConfigObject;
            method.Arguments["TypeOfObject"] = BusinessLogic.Constants.Methods.GenerateNumber.Types.MasterSystemMasterMode;

            // If the method call fails or reports false, an empty list is returned, which makes
            // every number in the min to max range look free.
            if (!ConfigObject.BaseActions.CallMethod(method))
            {
                return usedPositionNumbers;
            }

            if (!(bool)method.ReturnValue)
            {
                return usedPositionNumbers;
            }

            // The used positions are read from an output argument that the called method fills in,
            // not from the return value, which only signals success.
            foreach (int usedPositionNumber in (int[])method.Arguments["UsedPositions"])
            {
                usedPositionNumbers.Add(usedPositionNumber);
            }

            return usedPositionNumbers;
        }

        /// <summary>
        /// BLP "AvailabePositionNumbers" getter delegate
        /// </summary>
        /// <param name="ac">Property operation result with AccessCode enumeration and Message string</param>
        /// <remarks>
        /// AttributeAccess code is set to  AccessCode.Okay
        ///  if the attribute value has been successfully read and if the attribute value has been successfully converted to the return type.
        /// </remarks>
        private List<NamedValue> GetAvailablePositionNumbersBLP(AttributeAccessCode ac)
        {
            List<NamedValue> availablePositionList = new List<NamedValue>();

            List<int> usedPositions = UsedPositionNumbers();

            int minPositionNumber = GetBLProperty<int>("MinMastersystemNumber").PropertyValue;
            int maxPositionNumber = GetBLProperty<int>("MaxMastersystemNumber").PropertyValue;

            // Both bounds are inclusive; with the defaults of 100 and 115 this yields up to 16
            // numbers, minus those already in use. If min exceeds max the list is empty and every
            // value fails validation.
            for (int positionNumber = minPositionNumber; positionNumber <= maxPositionNumber; positionNumber++)
            {
                if (!usedPositions.Contains(positionNumber))
                {
                    availablePositionList.Add(new NamedValue((MultiLanguageString)positionNumber.ToString(), positionNumber));
                }
            }

            return availablePositionList;
        }

        /// <summary>
        /// BLP "MinPositionNumber" getter delegate
        /// </summary>
        /// <param name="ac">Property operation result with AccessCode enumeration and Message string</param>
        /// <remarks>
        /// AttributeAccess code is set to  AccessCode.Okay
        ///  if the attribute value has been successfully read and if the attribute value has been successfully converted to the return type.
        /// </remarks>
        private int GetMinMastersystemNumberBLP(AttributeAccessCode ac)
        {
            // 100 is used when the attribute cannot be read and is the lower bound for the
            // available position numbers.
            return ConfigObject.AttributeAccess.GetAnyAttribute("MinMastersystemNumber", ac, 100);
        }

        /// <summary>
        /// BLP "MaxPositionNumber" getter delegate
        /// </summary>
        /// <param name="ac">Property operation result with AccessCode enumeration and Message string</param>
        /// <remarks>
        /// AttributeAccess code is set to  AccessCode.Okay
        ///  if the attribute value has been successfully read and if the attribute value has been successfully converted to the return type.
        /// </remarks>
        private int GetMaxMastersystemNumberBLP(AttributeAccessCode ac)
        {
            // 115 is used when the attribute cannot be read and is the upper bound, inclusive, for
            // the available position numbers.
            return ConfigObject.AttributeAccess.GetAnyAttribute("MaxMastersystemNumber", ac, 115);
        }

        /// <summary>
        /// BLP "PositionNumber" setter delegate
        /// </summary>
        /// <param name="newPositionNumber"></param>
        /// <returns>Success</returns>
        private AttributeAccessCode SetPositionNumberBLP(int newPositionNumber)
        {
            AttributeAccessCode ac = new AttributeAccessCode();

            // The old number must be read before the write below, because the CPU notification
            // needs both the old and the new value.
            int oldPositionNumber = GetPositionNumberBLP(ac);

            AttributeAccessCode setAc = ConfigObject.AttributeAccess.SetAnyAttribute("PositionNumber", newPositionNumber);

            if (!setAc.IsOkay)
            {
                return setAc;
            }

            if (!ac.IsOkay)
            {
                return ac;
            }

            IConfigBase master = ConfigObject.LinkAccess.GetLinkedObject((int)MastersystemData.Master);

            if (master == null)
            {
                return ac;
            }

            var subnetList = master.ConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(master.CoreObject, "LinkNavigator", "GetCpu");
            // Only the first object returned by the navigator is treated as the CPU; an empty or
            // null result ends the setter without notifying anyone.
            IConfigBase cpu = subnetList == null || subnetList.Count == 0 ? null : master.ConfigObject.HwcnBasicsFacade.GetConfigObject(subnetList[0]);

            if (cpu == null)
            {
                return ac;
            }

            IMethodData method = ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "MasterIOSystemPositionNumberChanged";
            method.Arguments.Add("OldPositionNumber", oldPositionNumber);
            method.Arguments.Add("NewPositionNumber", newPositionNumber);

            // The return value of this call is ignored, so the setter result does not reflect
            // whether the CPU handled the change.
            cpu.BaseActions.CallMethod(method);

            // Only ASOM based CPUs get the isochronous bus number update; a successful update
            // forces the access code to Okay.
            if (GeneralUtilities.IsAsomBased(cpu.CoreObject))
            {
                IConfigBase conn = cpu;

                BusNumberChangedInputParameters inputParameters = new BusNumberChangedInputParameters()
                {
                    CpuName = cpu.CoreObject.GetName(),
                    Filter = new MasterSystemNumberFilter(new Dictionary<string, object>()),
                    NewValue = newPositionNumber
                };

                // When this returns false the access code is left as it came from the read of the
                // old number.
                if (IsochronUtility.BusParameterChanged(conn, inputParameters, IsochronParameter.AsomBusNumber))
                {
                    // Nothing to do here since the nested method takes care of all setters
                    ac.Set(AttributeAccessCode.AccessCode.Okay);
                }
            }

            return ac;
        }

        /// <summary>
        /// Liefert für den Bus den Hardwarebezeichner (L-Adresse)
        /// </summary>
        /// <returns>Returns the hardware identifier as integer.</returns>
        private uint GetHardwareIdentifierBLP(AttributeAccessCode ac)
        {
            return Utility.GetLAddress(ConfigObject);
        }

        /// <summary>
        /// BLP "PnMaxNumberWlanlinksPerSegment" getter delegate
        /// </summary>
        /// <param name="ac">Property operation result with AccessCode enumeration and Message string</param>
        /// <remarks>
        /// AttributeAccess code is set to  AccessCode.Okay
        ///  if the attribute value has been successfully read and if the attribute value has been successfully converted to the return type.
        /// </remarks>
        private int GetWlanParamBLP(AttributeAccessCode ac)
        {
            // 0 is the fallback when the attribute is missing, which the validator rejects as out
            // of range.
            return ConfigObject.AttributeAccess.GetAnyAttribute("PnMaxNumberWlanlinksPerSegment", ac, 0);
        }


        /// <summary>
        /// BLP "PnMaxNumberWlanlinksPerSegment" setter delegate
        /// </summary>
        /// <param name="wlansPerSegment"></param>
        /// <returns>Success</returns>
        private AttributeAccessCode SetWlanParamBLP(int wlansPerSegment)
        {
            // This access code receives the result of the attribute write, which the setter
            // reports.
            AttributeAccessCode ac = new AttributeAccessCode();

            ac = ConfigObject.AttributeAccess.SetAnyAttribute("PnMaxNumberWlanlinksPerSegment", wlansPerSegment);

            // All domains are marked dirty after a WLAN link limit change, so dependent data is
            // recomputed. The cast gives null if the loaded object is not an IDomainDirtyFlag, and
            // the next call would then throw.
            IDomainDirtyFlag dirtyFlag = ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;

            dirtyFlag.SetAllDomainsDirty();

            return ac;
        }

        /// <summary>
        /// BLP "PnIsoCacf" getter delegate
        /// </summary>
        /// <param name="ac">Property operation result with AccessCode enumeration and Message string</param>
        /// <remarks>
        /// AttributeAccess code is set to  AccessCode.Okay
        ///  if the attribute value has been successfully read and if the attribute value has been successfully converted to the return type.
        /// </remarks>
        private int GetPnIsoCacfBLP(AttributeAccessCode ac)
        {
            // 1 is returned when the attribute cannot be read, but IsPnIsoCacf still reports false
            // in that case because it checks the access code, not the value.
            return ConfigObject.AttributeAccess.GetAnyAttribute("PnIsoCacf", ac, 1);
        }

        /// <summary>
        /// Will be called when there is a changed for the property "PnIoAddressTailoringEnabled" from the interface module(s) connected to this IOSystem
        /// </summary>
        /// <param name="ATEnabledBLP"></param>
        /// <param name="args"></param>
        private void OnAddressTailorBLP_PropertyChanged(IBLProperty<bool> ATEnabledBLP, BLPropertyChangedEventArgs<bool> args)
        {
            // check the current value for addresstailoring for the interface module
            if (ATEnabledBLP.PropertyValue)
            {
                // then set "UseNameInDeviceController" to false as this value is now forced for all subsequent IO devices
                IBLProperty<bool> UseNameBLP = GetBLProperty<bool>("UseNameInDeviceController");
                // The value is only written when it is still true, so a change that is already
                // false raises no further property change.
                if (UseNameBLP.PropertyValue)
                {
                    UseNameBLP.PropertyValue = false;
                }
            }
        }

        /// <summary>
        /// Override to unregister event handlers to avoid memory leaks
        /// </summary>
        protected override void UnregisterEventHandlers()
        {
            if (IsLinkedBlServiceKeyRegistered("AddressTailorBL"))
            {
                // The service is taken from the same key used for the subscription, so the removed
                // handler matches the one added.
                IBLService interfaceBL = GetLinkedBLServiceList("AddressTailorBL").FirstOrDefault();
                interfaceBL.GetBLProperty<bool>("PnIoAddressTailoringEnabled").PropertyChanged -= new BLPropertyChangedEventHandler<bool>(OnAddressTailorBLP_PropertyChanged);
            }
        }
        #endregion private Methods
    }
}
