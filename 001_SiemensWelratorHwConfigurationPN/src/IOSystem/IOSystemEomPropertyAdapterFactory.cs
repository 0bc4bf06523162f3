using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Attributes;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceInfoExtraction;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants;
using static Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.TypedModelObjects.IOSystemBLC;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Attributes;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedAttribute;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceInfoExtraction;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.IsochroneCalculation.CommonHelpers;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.IsochroneCalculation.UserFriendly.MotionControl;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.IsochroneCalculation.UserFriendly.Validation;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants;
using static Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.TypedModelObjects.IOSystemBLC;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem
{
    class IOSystemEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {

        #region Private fields

        /// <summary>
        /// Name String property adapter
        /// </summary>
        public const string s_Name = "Name";

        /// <summary>
        /// Number property adapter
        /// </summary>
        public const string s_Number = "Number";

        /// <summary>
        /// MaxNumberIWlanLinksPerSegment property adapter
        /// </summary>
        public const string s_MaxNumberIWlanLinksPerSegment = "MaxNumberIWlanLinksPerSegment";

        /// <summary>
        /// MultipleUseIoSystem property adapter
        /// </summary>
        public const string s_MultipleUseIoSystem = "MultipleUseIoSystem";

        /// <summary>
        /// IO system name as device name extension property adapter
        /// </summary>
        public const string s_UseNameAsDeviceNameExtension = "UseIoSystemNameAsDeviceNameExtension";

        /// <summary>
        /// IsochronousTi property adapter
        /// </summary>
        public const string s_IsochronousTi = "IsochronousTi";

        /// <summary>
        /// IsochronousTo property adapter
        /// </summary>
        public const string s_IsochronousTo = "IsochronousTo";

        /// <summary>
        /// TiToAutocalculation property adapter
        /// </summary>
        public const string s_TiToAutoCalculation = "IsochronousTiToAutoCalculation";


        /// <summary>
        /// Priority for Name.
        /// </summary>
        private const int s_PriorityName = 0;

        /// <summary>
        /// Priority for Number.
        /// </summary>
        private const int s_PriorityNumber = 999;

        /// <summary>
        /// Priority for Max Number IWlan Links per segment .
        /// </summary>
        private const int s_PriorityMaxNumberIWlanLinksPerSegment = 999;

        /// <summary>
        /// Priority for Multiple use io system.
        /// </summary>
        private const int s_PriorityMultipleUseIoSystem = 999;

        /// <summary>
        /// Priority for IO system use Device Name.
        /// </summary>
        private const int s_PriorityUseNameAsDeviceNameExtension = 3000;

        /// <summary>
        /// Priority for Isochronous Ti.
        /// </summary>
        private const int s_PriorityIsochronousTi = 3000;

        /// <summary>
        /// Priority for Isochronous To.
        /// </summary>
        private const int s_PriorityIsochronousTo = 3000;

        /// <summary>
        /// Priority for Ti To Auto Calculation.
        /// </summary>
        private const int s_PriorityIsochronTiToAutoCalculation = 999;

        /// <summary>
        /// This is the factor between milliseconds and nanoseconds: the isochronous times are
        /// stored in ns and exposed in ms.
        /// </summary>
        protected const int s_MillisecondsToNanoSecondsFactor = 1000000;

        private IConfigBase m_CurrentObject;

        private bool m_WlanPropertiesNeccessary = false;

        #endregion

        #region GetSelector Object

        /// <summary>
        /// This is resolved anew from the current IO system on every access, not cached. Each use
        /// therefore navigates again, and the result may be null when no controller is found.
        /// </summary>
        private IConfigBase IoControllerInterface
        {
            get
            {
                return PnNavigationUtility.GetControllerOfIOSystem((IConfigObject)this.m_CurrentObject);
            }
        }

        #endregion

        #region Construction And Destructions

        /// <summary>
        /// Constructor of the IOSystemEomPropertyAdapterFactory.
        /// </summary>        
        public IOSystemEomPropertyAdapterFactory(IConfigBase currentObject)
        {
            this.m_CurrentObject = currentObject;
            // The iWLAN flag is evaluated once at construction. Adding or removing iWLAN devices
            // later does not change which adapters this instance offers.
            this.m_WlanPropertiesNeccessary = HasIWLANProperties(currentObject);
        }

        #endregion

        /// <summary>
        /// Get the PropertyAdapter Names supported by the factory.
        /// </summary>
        /// <returns>List of names.</returns>
		public override IList<string> GetAllPropertyAdapterNames()
        {
            List<string> names = new List<string>();
            names.Add(s_Name);
            names.Add(s_Number);
            names.Add(s_UseNameAsDeviceNameExtension);
            // The iWLAN link limit is listed only when the IO system reports iWLAN devices,
            // matching the guard in GetPropertyAdapter.
            if (this.m_WlanPropertiesNeccessary)
            {
                names.Add(s_MaxNumberIWlanLinksPerSegment);
            }
            // Multiple use is listed only when the controller interface supports address
            // tailoring. The same check guards its creation.
            if (Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor.AddressTailorUtility.IsAddressTailoringSupportedIoControllerInterfaceStartObject(IoControllerInterface))
            {
                names.Add(s_MultipleUseIoSystem);
            }
            
            // All three isochronous settings appear together or not at all, depending on whether
            // some device uses algorithm-based Ti/To calculation.
            if (IsochronePropertiesAvailable())
            {
                names.Add(s_TiToAutoCalculation);
                names.Add(s_IsochronousTi);
                names.Add(s_IsochronousTo);
            }
            
            return names;
        }

        /// <summary>
        /// Gets the priority of all PropertyAdapter made by this factory
        /// </summary>
        /// <remarks>
        /// If the property has no priority, it should not be a member of the dictionary.
        /// </remarks>
        public override IList<string> GetAllPropertyAdapterNamesForPriority()
        {
            IList<string> result = base.GetAllPropertyAdapterNamesForPriority();
            result.Add(s_Name);
            result.Add(s_Number);
            result.Add(s_UseNameAsDeviceNameExtension);
            result.Add(s_MaxNumberIWlanLinksPerSegment);
            result.Add(s_MultipleUseIoSystem);
            result.Add(s_TiToAutoCalculation);
            result.Add(s_IsochronousTi);
            result.Add(s_IsochronousTo);
            
            return result;
        }

        /// <summary>
        /// The connecting of a corresponding IPropertyAdapter.
        /// </summary>
        /// <param name="name">Name of the PropertyAdapter.</param>
        /// <returns>IPropertyAdapter.</returns>
        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            IPropertyAdapter propertyAdapter = null;
            // An unknown name, or a conditional property that does not currently apply, yields
            // null.
            switch (name)
            {
                case s_Name:
                    propertyAdapter = this.CreateNamePropertyAdapter(name, s_PriorityName);
                    break;

                case s_Number:
                    propertyAdapter = this.CreateNumberPropertyAdapter(name, s_PriorityNumber);
                    break;

                case s_MaxNumberIWlanLinksPerSegment:
                    if (m_WlanPropertiesNeccessary)
                    {
                        propertyAdapter = this.CreateWlanLinkPropertyAdapter(name, s_PriorityMaxNumberIWlanLinksPerSegment);
                    }
                    break;

                case s_MultipleUseIoSystem:
                    if (Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor.AddressTailorUtility.IsAddressTailoringSupportedIoControllerInterfaceStartObject(IoControllerInterface))
                    {
                        propertyAdapter = this.CreateMultipleUseIoSystemPropertyAdpter(name, s_PriorityMultipleUseIoSystem);
                    }
                    break;

                case s_UseNameAsDeviceNameExtension:
                    // When address tailoring is enabled on the controller, the device-name
                    // extension is exposed read-only, without a setter.
                    bool readOnly = Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor.AddressTailorUtility.IsAddressTailoringEnabledIoControllerInterfaceStartObject(IoControllerInterface);
                    propertyAdapter = this.CreateUseNamesAsDeviceExtensionPropertyAdapter(name, readOnly, s_PriorityUseNameAsDeviceNameExtension);
                    break;

                case s_TiToAutoCalculation:
                    propertyAdapter = this.CreateTiToAutoPropertyAdpter(name, s_PriorityIsochronTiToAutoCalculation);
                    break;

                case s_IsochronousTi:
                    propertyAdapter = this.CreateTimeTiPropertyAdpter(name, s_PriorityIsochronousTi);
                    break;

                case s_IsochronousTo:
                    propertyAdapter = this.CreateTimeToPropertyAdpter(name, s_PriorityIsochronousTo);
                    break;
            }

            return propertyAdapter;
        }

        /// <summary>
        /// Creates a new PropertyAdapter for the name of the current object.
        /// </summary>
        /// <param name="requestedAdapterName">Name of the PropertyAdapter.</param>
        /// <param name="priority">The control priority of the property.</param>
        /// <returns>New PropertyAdapter.</returns>
        public IPropertyAdapter CreateNamePropertyAdapter(string requestedAdapterName, int priority)
        {
            return CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdapterName,
                typeof(string),
                GetHandlerName,
                SetHandlerName,
                false,
                priority
                );
        }

        /// <summary>
        /// Creates a new PropertyAdapter for the number of the current object.
        /// </summary>
        /// <param name="requestedAdapterName">Name of the PropertyAdapter.</param>
        /// <param name="priority">The control priority of the property.</param>
        /// <returns>New PropertyAdapter.</returns>
        public IPropertyAdapter CreateNumberPropertyAdapter(string requestedAdapterName, int priority)
        {
            return CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdapterName,
                typeof(int),
                GetHandlerPositionNumber,
                SetHandlerPositionNumber,
                false,
                priority,
                false,
                null,
                ValidatePositionNumberCallback);
        }

        /// <summary>
        /// Creates a new PropertyAdapter for the Use IO Controller Name as Device Name Extension.
        /// </summary>
        /// <param name="requestedAdapterName">Name of the PropertyAdapter.</param>
        /// <param name="priority">The control priority of the property.</param>
        /// <returns>New PropertyAdapter.</returns>
        public IPropertyAdapter CreateUseNamesAsDeviceExtensionPropertyAdapter(string requestedAdapterName, Boolean readOnly, int priority)
        {
            IPropertyAdapter propertyAdapter = null;
            if (readOnly)
            {
                // This read-only variant passes no setter.
                propertyAdapter = base.CreatePropertyAdapter(
                        this,
                        this.m_CurrentObject,
                        requestedAdapterName,
                        typeof(Boolean),
                        GetHandlerUseNameInDeviceController,
                        null,
                        true,
                        priority
                );
            }
            else
            {
                 propertyAdapter = CreatePropertyAdapter(
                         this,
                         this.m_CurrentObject,
                           requestedAdapterName,
                           typeof(Boolean),
                           GetHandlerUseNameInDeviceController,
                           SetHandlerUseNameInDeviceController,
                           false,
                           priority);
            }

            return propertyAdapter;
        }

        /// <summary>
        /// Creates a new PropertyAdapter for the Max number of IWLan links per segment.
        /// </summary>
        /// <param name="requestedAdapterName">Name of the PropertyAdapter.</param>
        /// <param name="priority">The control priority of the property.</param>
        /// <returns>New PropertyAdapter.</returns>
        public IPropertyAdapter CreateWlanLinkPropertyAdapter(string requestedAdapterName, int priority)
        {
            return CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdapterName,
                typeof(int),
                GetHandlerMaxNumberIWlanLinksPerSegment,
                SethandlerMaxNumberIWlanLinksPerSegment,
                false,
                priority);
        }

        /// <summary>
        /// Creates a new PropertyAdapter for the multiple use IO system.
        /// </summary>
        /// <param name="requestedAdaptername">Name of the PropertyAdapter.</param>
        /// <param name="priority">The control priority of the property.</param>
        /// <returns>New PropertyAdapter.</returns>
        public IPropertyAdapter CreateMultipleUseIoSystemPropertyAdpter(string requestedAdaptername, int priority)
        {
            return CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdaptername,
                typeof(System.Boolean),
                GetHandlerAddressTailoringEnabled,
                SetHandlerAddressTailoringEnabled,
                false,
                priority);
        }

        /// <summary>
        /// Creates a new PropertyAdapter for the TiToAutoCalculation.
        /// </summary>
        /// <param name="requestedAdaptername">Name of the PropertyAdapter.</param>
        /// <param name="priority">The control priority of the property.</param>
        /// <returns>New PropertyAdapter.</returns>
        public IPropertyAdapter CreateTiToAutoPropertyAdpter(string requestedAdaptername, int priority)
        {
            return CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdaptername,
                typeof(bool),
                GetHandlerTiToAuto,
                SetHandlerTiToAuto,
                false,
                priority);
        }

        /// <summary>
        /// Creates a new PropertyAdapter for TimeTi.
        /// </summary>
        /// <param name="requestedAdaptername">Name of the PropertyAdapter.</param>
        /// <param name="priority">The control priority of the property.</param>
        /// <returns>New PropertyAdapter.</returns>
        public IPropertyAdapter CreateTimeTiPropertyAdpter(string requestedAdaptername, int priority)
        {
            // Ti is read-only while automatic calculation is on. That state is captured when the
            // adapter is created, so toggling auto calculation afterwards does not change an
            // existing adapter.
            return CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdaptername,
                typeof(double),
                GetHandlerTimeTi,
                SetHandlerTimeTi,
                GetTiToAutoCalculation(),
                priority);
        }

        /// <summary>
        /// Creates a new PropertyAdapter for TimeTo.
        /// </summary>
        /// <param name="requestedAdaptername">Name of the PropertyAdapter.</param>
        /// <param name="priority">The control priority of the property.</param>
        /// <returns>New PropertyAdapter.</returns>
        public IPropertyAdapter CreateTimeToPropertyAdpter(string requestedAdaptername, int priority)
        {
            // Like Ti, To is read-only while automatic calculation is on, evaluated once when the
            // adapter is created.
            return CreatePropertyAdapter(
                this,
                this.m_CurrentObject,
                requestedAdaptername,
                typeof(double),
                GetHandlerTimeTo,
                SetHandlerTimeTo,
                GetTiToAutoCalculation(),
                priority);
        }


        #region private methods

        /// <summary>
        /// Changing the name of IO system.
        /// </summary>
        /// <param name="adapter"> The corresponding PropertyAdapter.</param>
        /// <param name="propertyValue">new value</param>
        private void SetHandlerName(PropertyAdapterBase adapter, Object propertyValue)
        {
            SetIoSystemBLPropertyValue(s_Name, (string)propertyValue);
        }

        /// <summary>
        /// Get current name of IO system.
        /// </summary>
        /// <param name="adapter">PropertyAdapter to the property.</param>
        /// <returns>Current property name of the IO system</returns>
        private string GetHandlerName(PropertyAdapterBase adapter)
        {
            return GetIoSystemBLPropertyValue<string>(s_Name);
        }

        /// <summary>
        /// Changing the number of IO system.
        /// </summary>
        /// <param name="adapter"> The corresponding PropertyAdapter.</param>
        /// <param name="propertyValue">new value</param>
        private void SetHandlerPositionNumber(PropertyAdapterBase adapter, Object propertyValue)
        {
            // The public name "Number" maps to the business-logic property "PositionNumber".
            SetIoSystemBLPropertyValue("PositionNumber", (int)propertyValue);        
        }

        /// <summary>
        /// Get current number of IO system.
        /// </summary>
        /// <param name="adapter">PropertyAdapter to the property.</param>
        /// <returns>Current property name</returns>
        private Object GetHandlerPositionNumber(PropertyAdapterBase adapter)
        {
            return GetIoSystemBLPropertyValue<int>("PositionNumber");
        }

        /// <summary>
        /// Get current property of max wlan link number ber segment
        /// </summary>
        /// <param name="info">PropertyAdapter</param>
        /// <returns>Max wlan link number of the segment</returns>
        private Object GetHandlerMaxNumberIWlanLinksPerSegment(PropertyAdapterBase info)
        {
            return GetIoSystemBLPropertyValue<int>("PnMaxNumberWlanlinksPerSegment");
        }

        /// <summary>
        /// Changing max number wlan link of IO system.
        /// </summary>
        /// <param name="info">PropertyAdapter to the property.</param>
        /// <param name="propertyValue">Current number value</param>
        private void SethandlerMaxNumberIWlanLinksPerSegment(PropertyAdapterBase info, Object propertyValue)
        {
            SetIoSystemBLPropertyValue("PnMaxNumberWlanlinksPerSegment", (int)propertyValue);
        }

        /// <summary>
        /// Get current property of use io controller name as device name.
        /// </summary>
        /// <param name="adapter">PropertyAdapter</param>
        /// <returns>Use io controller name as device extension</returns>
        private object GetHandlerUseNameInDeviceController(PropertyAdapterBase adapter)
        {
            return GetIoSystemBLPropertyValue<Boolean>("UseNameInDeviceController");
        }

        /// <summary>
        /// Changing Use IO Controller Name As Device Name Extension of IO system.
        /// </summary>
        /// <param name="adapter"> The corresponding PropertyAdapter.</param>
        /// <param name="propertyValue">new value</param>
        private void SetHandlerUseNameInDeviceController(PropertyAdapterBase adapter, Object propertyValue)
        {

            // Convert.ToBoolean accepts bool, numbers (non-zero means true) and the strings
            // "True"/"False". A null value gives false.
            bool b = Convert.ToBoolean(propertyValue);

            SetIoSystemBLPropertyValue("UseNameInDeviceController", b);
        }

        /// <summary>
        /// Get current property of multiple use io system.
        /// </summary>
        /// <param name="adapter">PropertyAdapter</param>
        /// <returns>Mutlitple use IO system</returns>
        private object GetHandlerAddressTailoringEnabled(PropertyAdapterBase adapter)
        {
           return GetAddresstailoringBLPropertyValue<Boolean>("PnIoAddressTailoringEnabled");
        }

        /// <summary>
        /// Changing multiple use io system
        /// </summary>
        /// <param name="adapter"> The corresponding PropertyAdapter.</param>
        /// <param name="propertyValue">new value</param>
        private void SetHandlerAddressTailoringEnabled(PropertyAdapterBase adapter, Object propertyValue)
        {
            bool b = Convert.ToBoolean(propertyValue);
            SetAddresstailoringBLPropertyValue("PnIoAddressTailoringEnabled", b);
        }

        /// <summary>
        /// Get current property of TimeTi
        /// </summary>
        /// <param name="adapter">PropertyAdapter</param>
        /// <returns>Current value</returns>
        private object GetHandlerTimeTi(PropertyAdapterBase adapter)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();                                                                                            // (In)Out (InOut) Parameter for navigation methods
            // The controller stores Ti in nanoseconds and this divides by 1e6 to report
            // milliseconds. For example, 2500000 ns reads as 2.5 ms.
            return (Convert.ToDouble(this.IoControllerInterface.AttributeAccess.GetAnyAttribute<long>("PnIsoGlobalTi", accessCode, 0)) / (double)s_MillisecondsToNanoSecondsFactor);                                  // Get current iso ti in ms
        }

        /// <summary>
        /// Changing TimeTi
        /// </summary>
        /// <param name="adapter"> The corresponding PropertyAdapter</param>
        /// <param name="propertyValue">new value</param>
        private void SetHandlerTimeTi(PropertyAdapterBase adapter, Object propertyValue)
        {
            double inputValue = Convert.ToDouble(propertyValue);
            long targetValueNs = 0;
            // Convert to ns 
            targetValueNs = Convert.ToInt64(inputValue * s_MillisecondsToNanoSecondsFactor);
            // The write happens only when validation returns true. A value outside the calculated
            // limits throws before this point, so nothing is written.
            if (ValidateTi(inputValue))
            {
                this.IoControllerInterface.AttributeAccess.SetAnyAttribute<long>("PnIsoGlobalTi", targetValueNs);
            }
        }

        /// <summary>
        /// Validates the selected timeTi against the calculated limits
        /// </summary>
        /// <param name="inputValue"> The new value in ms.</param>
        /// <returns>true, if the value is within the possible range; an exception is thrown if it is outside the calculated limits</returns>
       private bool ValidateTi(double inputValue)
       {
           AttributeAccessCode accessCode = new AttributeAccessCode();
           long targetValueNs = Convert.ToInt64(inputValue * s_MillisecondsToNanoSecondsFactor);
           // When the attribute cannot be read, the default of 0 is returned. A missing max limit
           // of 0 then rejects every value above 0 ns.
           long minCalcValue = this.IoControllerInterface.AttributeAccess.GetAnyAttribute<long>("PnIsoGlobalTiMinCalculated", accessCode, 0);
           long maxCalcValue = this.IoControllerInterface.AttributeAccess.GetAnyAttribute<long>("PnIsoGlobalTiMaxCalculated", accessCode.GetNew(), 0);
           // The limits are formatted with the invariant culture, so the message always uses a dot
           // as the decimal separator. For example, 1500000 ns is shown as "1.5" whatever the
           // local culture.
           string minCalcStrInMs = (minCalcValue / (double)s_MillisecondsToNanoSecondsFactor).ToString(System.Globalization.CultureInfo.InvariantCulture);
           string maxCalcStrInMs = (maxCalcValue / (double)s_MillisecondsToNanoSecondsFactor).ToString(System.Globalization.CultureInfo.InvariantCulture);

           // Does the value fulfil the constraints? 0ms<=Ti<=32ms 
           const long cMinNsPossible = 0;
           const long cMaxNsPossible = 32 * 1000000;

           // Ti is accepted only when minCalcValue <= targetValueNs <= maxCalcValue, both ends
           // inclusive, and both bounds are in nanoseconds. Example: with limits 1000000 and
           // 4000000, an input of 4.0 ms gives 4000000 and passes, while 4.0000001 ms rounds to
           // 4000000 and also passes.
           bool validTiValue = targetValueNs >= minCalcValue?!(targetValueNs > maxCalcValue):false;
           // This is the fixed 0 to 32 ms window, checked separately from the calculated limits. A
           // value inside the calculated limits but outside this window does not throw; it returns
           // false, so the caller skips the write without reporting anything.
           bool AnyValue = targetValueNs >= cMinNsPossible?!(targetValueNs > cMaxNsPossible):false;

           // The calculated-range check comes first, so an out-of-range value raises a user
           // exception naming both limits in ms, even when it also lies outside the 0 to 32 ms
           // window.
           if (!validTiValue)
           {
               throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidTiValue", new MultilingualText[] { (MultilingualText)minCalcStrInMs, (MultilingualText)maxCalcStrInMs });
           }
          
           return AnyValue;
       }


        /// <summary>
        /// Get current property of TimeTo
        /// </summary>
        /// <param name="adapter">PropertyAdapter</param>
        /// <returns>Current value</returns>
        private object GetHandlerTimeTo(PropertyAdapterBase adapter)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();                                                                                         // In/(Out) (InOut) Parameter for navigation methods
            return (Convert.ToDouble(this.IoControllerInterface.AttributeAccess.GetAnyAttribute<long>("PnIsoGlobalTo", accessCode, 0)) / (double)s_MillisecondsToNanoSecondsFactor);

        }

        /// <summary>
        /// Changing TimeTo
        /// </summary>
        /// <param name="adapter"> The corresponding PropertyAdapter.</param>
        /// <param name="propertyValue">new value</param>
        private void SetHandlerTimeTo(PropertyAdapterBase adapter, Object propertyValue)
        {
            double inputValue = Convert.ToDouble(propertyValue);
            long targetValueNs = 0;
            // Convert to ns 
            targetValueNs = Convert.ToInt64(inputValue * s_MillisecondsToNanoSecondsFactor);
            if (ValidateTo(inputValue))
            {
                this.IoControllerInterface.AttributeAccess.SetAnyAttribute<long>("PnIsoGlobalTo", targetValueNs);
            }
        }

        /// <summary>
        /// Validates the selected timeTo against the calculated limits
        /// </summary>
        /// <param name="inputValue"> The new value in ms</param>
        /// <returns>true, if the value is within the possible range; an exception is thrown if it is outside the calculated limits</returns>
        private bool ValidateTo(double inputValue)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            long targetValueNs = Convert.ToInt64(inputValue * s_MillisecondsToNanoSecondsFactor);
            long minCalcValue = this.IoControllerInterface.AttributeAccess.GetAnyAttribute<long>("PnIsoGlobalToMinCalculated", accessCode, 0);
            long maxCalcValue = this.IoControllerInterface.AttributeAccess.GetAnyAttribute<long>("PnIsoGlobalToMaxCalculated", accessCode.GetNew(), 0);
            string minCalcStrInMs = (minCalcValue / (double)s_MillisecondsToNanoSecondsFactor).ToString(System.Globalization.CultureInfo.InvariantCulture);
            string maxCalcStrInMs = (maxCalcValue / (double)s_MillisecondsToNanoSecondsFactor).ToString(System.Globalization.CultureInfo.InvariantCulture);

            // Does the value fulfil the constraints? 0ms<=To<=32ms
            const long cMinNsPossible = 0;
            const long cMaxNsPossible = 32 * 1000000;

            // This mirrors the Ti check: it is inclusive on both calculated bounds, which are in
            // nanoseconds.
            bool validToValue = targetValueNs >= minCalcValue?!(targetValueNs > maxCalcValue):false;
            // A value inside the calculated limits but outside 0 to 32 ms returns false. The
            // caller then drops the write silently instead of throwing.
            bool AnyValue = targetValueNs >= cMinNsPossible?!(targetValueNs > cMaxNsPossible):false;
          
            if (!validToValue)
            {
                throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidToValue", new MultilingualText[] { (MultilingualText)minCalcStrInMs, (MultilingualText)maxCalcStrInMs });
            }

            return AnyValue;
        }



        /// <summary>
        /// Get current property of TiToAutoCalculation
        /// </summary>
        /// <param name="adapter">PropertyAdapter.</param>
        /// <returns>Current value</returns>
        private object GetHandlerTiToAuto(PropertyAdapterBase adapter)
        {
            return GetTiToAutoCalculation();
        }

        /// <summary>
        /// Changing TiToAutoCalculation
        /// </summary>
        /// <param name="adapter"> The corresponding PropertyAdapter.</param>
        /// <param name="propertyValue">New value</param>
        private void SetHandlerTiToAuto(PropertyAdapterBase adapter, Object propertyValue)
        {
            bool bValue = Convert.ToBoolean(propertyValue);
            this.IoControllerInterface.AttributeAccess.SetAnyAttribute<bool>("PnIsoGlobalTiToAutoCalc", bValue);
        }

        private T GetIoSystemBLPropertyValue<T>(String propertyName)
        {
            T result;
            // The service is disposed after each single read, so every get loads the factory and
            // opens a new service.
            IBLServiceFactory factory = m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory")
               as IBLServiceFactory;
            using (IBLService serviceIOSystem = factory.GetBLService<IBaseBehavior>(m_CurrentObject,
                       "ITypedModelObjectIOSystem"))
            {
                result = serviceIOSystem.GetBLProperty<T>(propertyName).PropertyValue;
            }
            return result;
        }

        private void SetIoSystemBLPropertyValue<T>(String propertyName, T value)
        {
           IBLServiceFactory factory = m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory")
               as IBLServiceFactory;
           using (IBLService serviceIOSystem = factory.GetBLService<IBaseBehavior>(m_CurrentObject,
                       "ITypedModelObjectIOSystem"))
            {
                serviceIOSystem.GetBLProperty<T>(propertyName).PropertyValue = value;
            }
        }

        private T GetAddresstailoringBLPropertyValue<T>(String propertyName)
        {
            T result;
           IBLServiceFactory factory = m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory")
               as IBLServiceFactory;
            using (IBLService serviceSubnet = factory.GetBLService<IBaseBehavior>(m_CurrentObject,
                       "ITypedModelObjectIOSystem"))
            {
                // Multiple use lives on the linked AddressTailorBL service, not on the IO system
                // itself. If no such link exists, FirstOrDefault returns null and the next line
                // throws.
                IBLService addressTailorBLService = serviceSubnet.GetLinkedBLServiceList<IBLService>("AddressTailorBL", null, false).FirstOrDefault();

                result = addressTailorBLService.GetBLProperty<T>(propertyName).PropertyValue;
            }
            return result;
        }

        private void SetAddresstailoringBLPropertyValue<T>(String propertyName, T value)
        {
            IBLServiceFactory factory = m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory")
              as IBLServiceFactory;
            using (IBLService serviceIOSystem = factory.GetBLService<IBaseBehavior>(m_CurrentObject,
                       "ITypedModelObjectIOSystem"))
            {
                // This uses the same linked AddressTailorBL lookup as the getter, so a missing
                // link throws a NullReferenceException on the assignment.
                IBLService addressTailorBLService = serviceIOSystem.GetLinkedBLServiceList<IBLService>("AddressTailorBL", null, false).FirstOrDefault();
                
                addressTailorBLService.GetBLProperty<T>(propertyName).PropertyValue = value;
            }
        }



        private bool ValidatePositionNumberCallback(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext,
                                            System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            IConfigObject myObject = ((IConfigObject)m_CurrentObject).ConfigObject;
            IBLServiceFactory serviceFactory = myObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;
            if(serviceFactory == null)
            {
                throw new InvalidOperationException("Couldn't retrieve HwcnBLServiceFactory");
            }

            // This service is disposed when validation ends, like those in the getter and setter helpers.
            using (IBLService ioService = serviceFactory.GetBLService<IBaseBehavior>(myObject, "ITypedModelObjectIOSystem"))
            {
            if (ioService == null)
            {
                throw new InvalidOperationException("Couldn't retrieve IOSystemBLService");
            }

            int positionNumber;
            // Input that does not parse as an int is rejected as invalid rather than throwing.
            if (!Int32.TryParse(inputValue.ToString(), out positionNumber))
            {
                return false;
            }
            
            IBLProperty<int, PositionNumberCheck> numberDuplicateCheck = ioService.GetBLProperty<int, PositionNumberCheck>("DuplicatedPositionNumber");
            if (numberDuplicateCheck == null)
            {
                throw new InvalidOperationException("Couldn't validate position numbers");
            }

            // Only PositionNumberFree is accepted, so a number already used by another IO system
            // fails validation.
            PositionNumberCheck numberAlreadyExists = numberDuplicateCheck.Validate(positionNumber);
            return numberAlreadyExists == PositionNumberCheck.PositionNumberFree;
            }
        }

        /// <summary>
        /// Checks whether IO System has iWlan attribute with true or false
        /// </summary>
        /// <param name="ioSystem">IO system</param>
        /// <returns>True or False</returns>
        private bool HasIWLANProperties(IConfigBase ioSystem)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();                                                                                            // (In)Out (InOut) Parameter for navigation methods
            return ioSystem.AttributeAccess.GetAnyAttribute<bool>("PnIOSystemHasIWLANDevices", accessCode, false);
        }

        /// <summary>
        /// Determines if at least one device attached to this IO System is a motion control device 
        /// with iso time calculation attribute set to "automatic"
        /// </summary>
        /// <returns>True or False</returns>
        private bool IsochronePropertiesAvailable()
        {
            bool respond = false;
            IConfigBase subnet = PnNavigationUtility.GetSubnetFromIOSystem((IConfigObject)m_CurrentObject);
            // Without a subnet there is no isochronous context, so the isochronous properties are
            // hidden.
            if (subnet == null) { return false; }
            // Without a controller the isochronous times cannot be accessed, so they are hidden too.
            if (IoControllerInterface == null) { return false; }

            if (IoControllerInterface != null)
            {
                IConfigObject controller = NavigationUtilities.GetModule(IoControllerInterface);
                IMethodData method = subnet.HwcnBasicsFacade.CreateMethodData();
                method.Name = "OpennessGetOBs";
                method.Arguments.Add("Controller", controller);
                method.Arguments.Add("Subnet", subnet);
                subnet.BaseActions.CallMethod(method);
                System.Collections.Generic.IList<NamedValue> installedObs = (System.Collections.Generic.IList<NamedValue>)method.ReturnValue;
                // A null return is treated as unknown and checking continues. Only an explicit
                // empty list of organization blocks hides the properties.
                if (installedObs != null && installedObs.Count == 0)
                {
                    return false;
                }
            }
      
          using (ITypedModelObjectIOSystem typedModelObjectIOSystem = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectIOSystem>(m_CurrentObject.CoreObject, m_CurrentObject.HwcnBasicsFacade))            {

              IBLServiceFactory factory = m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory")
                  as IBLServiceFactory;
               if(factory != null)
                {
                    // The device list is copied before iterating. One device in algorithm-selected
                    // mode is enough, but the loop still visits every device.
                    foreach (var ioDevice in new List<ITypedModelObjectIOConnector>(typedModelObjectIOSystem.PNIODevices))
                    {
                        using (IBLService service = factory.GetBLService<IBaseBehavior>(ioDevice.PNInterface.ConfigObject, "PnIsochronIFDecentralBL"))
                        {
                        // This assumes every device has a PnIsochronIFDecentralBL service and
                        // interface. A null service would throw here.
                        IBLProperty<uint> blProperty = service.GetBLProperty<uint>("PnIsoTiToCalcMode");
                        //check if device is motion control
                        if (blProperty.PropertyValue == (uint)ReadOnlyCalcModeForIso.AlgorithmSelected)
                        {
                            respond = true;
                        }
                        }
                    }
                }
            }
          
          return respond;
        }

        /// <summary>
        /// Get current property of TiToAutoCalculation
        /// </summary>
        /// <returns>Current value of Auto Calculation property</returns>
        private bool GetTiToAutoCalculation()
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();                                                                                         // In/(Out) (InOut) Parameter for navigation methods
            // This defaults to false when the attribute is absent, which leaves Ti and To
            // writable.
            return this.IoControllerInterface.AttributeAccess.GetAnyAttribute<bool>("PnIsoGlobalTiToAutoCalc", accessCode, false);
        
        }
        #endregion



    }
}
