/*
 * Exposes four EOM property adapters for isochronous mode on one configuration object: the mode
 * switch, the Ti and To times, and the Ti/To calculation mode. GetPropertyAdapter sends each name
 * to a create method, which wires get and set delegates and a priority into the base factory's
 * adapter builders. Each delegate reads or writes a business-logic property through a BL service
 * that is loaded and disposed again on every call, using the service name held in m_BLServiceName.
 * Every write then flips the RefreshPVC attribute. The object passed to the constructor is the
 * shared state behind all of these calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron
{
    /// <summary>
    /// Implements the standard PropertyAdapters of EOM for isochronouse mode without featurelevel specific extension
    /// <seealso cref="Siemens.Welrator.HwConfiguration.PNFunctions.Openness.BaseEomPropertyAdapterFactory"/>
    /// </summary>
    internal class IsochronEomPropertyAdapterFactoryBase : BaseEomPropertyAdapterFactory
    {
 
        #region PropertyAdapterName
        /// <summary>
        /// Configuration object that every BL service, attribute read and attribute write in this
        /// class works on; it is assigned only in the constructor.
        /// </summary>
        protected IConfigBase m_CurrentObject;
        /// <summary>
        /// BL Service Name
        /// </summary>
        protected string m_BLServiceName = string.Empty;

        /// <summary>
        /// Holds the PnIsochron value read by the most recent GetAllPropertyAdapterNames call.
        /// </summary>
        protected bool m_IsochronousMode;

        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "only used in this class.")]
        protected enum TiToCalcMode
        {
            FromOB = 1,
            AutomaticMinimum = 3,
            Manual = 4
        }
        #endregion

        #region PropertyAdapterPriority
        /// <summary>
        /// Passed to the base builders as adapter priorities; Ti and To share the same value.
        /// </summary>
        private const int PrioNumberIsochronousMode = 999;
        private const int PrioNumberIsochronousTiToCalculationMode = 3000;
        private const int PrioNumberIsochronousTi = 3100;
        private const int PrioNumberIsochronousTo = 3100;
        #endregion

        public IsochronEomPropertyAdapterFactoryBase(IConfigBase currentObject) : base()
        {
            m_CurrentObject = currentObject;
        }

        /// <summary>
        /// Reads the PnPdevParametrizationDecentral attribute on each access; the mode adapter uses
        /// it only when the feature flag is enabled.
        /// </summary>
        private bool IsParametrizationDecentral
        {
            get
            {
                bool decentral = m_CurrentObject.AttributeAccess.GetAnyAttribute<bool>("PnPdevParametrizationDecentral", new AttributeAccessCode(), true);
                return decentral;
            }
        }

        /// <summary>
        /// Gets all names of the PropertyAdapters that this Factory can create.
        /// <seealso cref="Siemens.Welrator.HwConfiguration.PNFunctions.Openness.BaseEomPropertyAdapterFactory.GetAllPropertyAdapterNames"/>
        /// </summary>
        /// <returns>List of names of PropertyAdapters that are available to create from this Factory.</returns>
        public override IList<string> GetAllPropertyAdapterNames()
        {
            // "IsochronousMode" is always offered. The three timing adapters are offered only
            // while PnIsochron reads true, so this list grows or shrinks as the mode is switched.
            var names = new List<string>();
            names.Add("IsochronousMode");

            // Side effect: caches the mode in m_IsochronousMode on every call.
            m_IsochronousMode = GetBLPropertyValue<bool>("PnIsochron");
            if (m_IsochronousMode)
            {
                names.Add("IsochronousTi");
                names.Add("IsochronousTo");
                names.Add("IsochronousTiToCalculationMode");
            }

            return names;
        }

        /// <summary>
        /// Gets all names of the PropertyAdapters that this Factory can create with priority.
        /// </summary>
        /// <returns>List of names of PropertyAdapters that are available to create from this Factory.</returns>
        public override IList<string> GetAllPropertyAdapterNamesForPriority()
        {
            // Unlike GetAllPropertyAdapterNames, this list holds all four names regardless of the
            // current mode.
            var names = new List<string>
            {
                "IsochronousMode",
                "IsochronousTi",
                "IsochronousTo",
                "IsochronousTiToCalculationMode"
            };
            return names;
        }

        /// <summary>
        /// Creates the PropertyAdapter depending on the specified PropertyAdapterName.
        /// </summary>
        /// <param name="name">Name of the PropertyAdapter to create as specified by PropertyAdapterName.</param>
        /// <returns>A PropertyAdapter to support the requested name. Null if the Factory does not support the specified name.</returns>
        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            IPropertyAdapter result = null;
            // Exact, case-sensitive match; any other name reaches the default branch and null is
            // returned.
            switch (name)
            {
                case "IsochronousMode":
                    result = CreateIsochronePropertyAdapter(name);
                    break;
                case "IsochronousTi":
                    result = CreateTimeTiPropertyAdapter(name);
                    break;
                case "IsochronousTo":
                    result = CreateTimeToPropertyAdapter(name);
                    break;
                case "IsochronousTiToCalculationMode":
                    result = CreateTiToCalcModePropertyAdapter(name);
                    break;
                default:
                    break;
            }
            return result;
        }
        #region CreatingPropertyAdapters

        private IPropertyAdapter CreateIsochronePropertyAdapter(string requestedAdapterName)
        {
            // With the feature flag on, the last builder argument follows
            // IsParametrizationDecentral; with it off, true is always passed.
            bool isochronDeviceSupport =  FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-IsochronIdevice-For-Tigerlake-Controllers");
            return CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(bool),
                GetHandlerIsochrone, SetHandlerIsochrone, false, PrioNumberIsochronousMode, false,
                null, null, isochronDeviceSupport ? IsParametrizationDecentral : true);
        }

        private void SetHandlerIsochrone(PropertyAdapterBase adapter, Object propertyValue)
        {
            // Unboxing throws if propertyValue is null or is not a bool. The write also triggers
            // the refresh toggle.
            SetBLPropertyValue<bool>("PnIsochron", (bool)propertyValue);
        }

        private Object GetHandlerIsochrone(PropertyAdapterBase adapter)
        {
            return GetBLPropertyValue<bool>("PnIsochron");
        }

        protected IPropertyAdapter CreateTimeTiPropertyAdapter(string requestedAdapterName)
        {
            // The adapter is writable only when PnIsoTiToCalcMode equals 2 and
            // PnIsoTiMinCalculated is not zero. For example, mode 2 with minimum 0.5 is writable,
            // mode 2 with minimum 0 is read-only, and mode 3 is read-only whatever the minimum.
            bool readOnly = (GetBLPropertyValue<uint>("PnIsoTiToCalcMode") != 2u);
            if (!readOnly && GetBLPropertyValue<decimal>("PnIsoTiMinCalculated") == 0)
            {
                readOnly = true;
            }
            return CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(double),
                GetHandlerTimeTi, SetHandlerTimeTi, readOnly, PrioNumberIsochronousTi, false,
                null, null, true);
        }

        protected void SetHandlerTimeTi(PropertyAdapterBase adapter, Object propertyValue)
        {
            // Validation runs first, against the service named by m_BLServiceName. The decentral
            // service opened below only supplies the minimum and the ranges for the error text.
            PnIsochronBaseBLC.TiBLPCheck validationResult = ValidateTi((double)propertyValue);
            var factory = m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;
            if (factory != null)
            {
                using (IBLService blService = factory.GetBLService<IBaseBehavior>(m_CurrentObject, "PnIsochronIFDecentralBL"))
                {
                    IBLProperty<decimal> Ti = blService.GetBLProperty<decimal>("PnIsoTiMinCalculated");
                    IBLProperty<decimal> Ranges = blService.GetBLProperty<decimal>("PnIsoTiRanges");
                    // Only these two results reject the value; any other validation result falls
                    // through and the value is written.
                    if (validationResult == PnIsochronBaseBLC.TiBLPCheck.TiMinCalulcatedNotSet || validationResult == PnIsochronBaseBLC.TiBLPCheck.TiBelowRangeMin)
                    {
                        // Both numbers are formatted with the invariant culture, so the message
                        // text does not depend on the user's locale.
                        throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidTiValue",
                                                              Convert.ToString(Ti.PropertyValue, CultureInfo.InvariantCulture),
                                                              Convert.ToString(Ranges.PropertyValue, CultureInfo.InvariantCulture));
                    }

                    // Convert.ToDecimal throws OverflowException for NaN, infinity or values
                    // outside the decimal range. If the service factory cannot be loaded, nothing
                    // is written and no exception is raised.
                    this.SetBLPropertyValue<decimal>("PnIsoTi", Convert.ToDecimal((double)propertyValue));
                }
            }
        }

        protected Object GetHandlerTimeTi(PropertyAdapterBase adapter)
        {
            // The stored decimal is returned as a double to match the typeof(double) adapter type.
            return (double)GetBLPropertyValue<decimal>("PnIsoTi");
        }

        protected IPropertyAdapter CreateTimeToPropertyAdapter(string requestedAdapterName)
        {
            // Same rule as Ti but keyed on PnIsoToMinCalculated: the adapter is writable only in
            // mode 2 with a non-zero calculated minimum.
            bool readOnly = (GetBLPropertyValue<uint>("PnIsoTiToCalcMode") != 2u);
            if (!readOnly && GetBLPropertyValue<decimal>("PnIsoToMinCalculated") == 0)
            {
                readOnly = true;
            }
            return CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(double),
                GetHandlerTimeTo, SetHandlerTimeTo, readOnly, PrioNumberIsochronousTo, false,
                null, null, true);
        }

        protected void SetHandlerTimeTo(PropertyAdapterBase adapter, Object propertyValue)
        {
            // Mirrors SetHandlerTimeTi: validate against m_BLServiceName, then read
            // PnIsoToMinCalculated and PnIsoToRanges from the decentral service for the error
            // message.
            PnIsochronBaseBLC.ToBLPCheck validationResult = ValidateTo((double)propertyValue);
            var factory = m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;
            if (factory != null)
            {
                using (IBLService blService = factory.GetBLService<IBaseBehavior>(m_CurrentObject, "PnIsochronIFDecentralBL"))
                {
                    IBLProperty<decimal> To = blService.GetBLProperty<decimal>("PnIsoToMinCalculated");
                    IBLProperty<decimal> Ranges = blService.GetBLProperty<decimal>("PnIsoToRanges");
                    if (validationResult == PnIsochronBaseBLC.ToBLPCheck.ToMinCalulcatedNotSet || validationResult == PnIsochronBaseBLC.ToBLPCheck.ToBelowRangeMin)
                    {
                        throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidToValue",
                                                              Convert.ToString(To.PropertyValue, CultureInfo.InvariantCulture),
                                                              Convert.ToString(Ranges.PropertyValue, CultureInfo.InvariantCulture));
                    }

                    // The write opens a second service through SetBLPropertyValue while the
                    // decentral service is still held by the using block.
                    this.SetBLPropertyValue<decimal>("PnIsoTo", Convert.ToDecimal((double)propertyValue));
                }
            }
        }

        protected Object GetHandlerTimeTo(PropertyAdapterBase adapter)
        {
            return (double)GetBLPropertyValue<decimal>("PnIsoTo");
        }

        protected IPropertyAdapter CreateTiToCalcModePropertyAdapter(string requestedAdapterName)
        {
            // The current PnIsoTiToCalcMode is read once, when the adapter is created, and handed
            // to the get-handler object; later mode changes do not reach an adapter that was
            // already built.
            return CreateEnumPropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(int), "Siemens.Engineering.HW.IsochronousTiToCalculationMode",
                new IsochronousCalculationModeGetHandler(GetBLPropertyValue<uint>("PnIsoTiToCalcMode")).GetHandlerTiToModeComboBox,
                SetHandlerTiToModeComboBox, false, PrioNumberIsochronousTiToCalculationMode, false, TypeDescriptor.GetConverter(typeof(int)));
        }

        /// <summary>
        /// Receives writes to the calculation-mode adapter. Here the value is ignored, so a write
        /// has effect only in a derived class that overrides this method.
        /// </summary>
        protected virtual void SetHandlerTiToModeComboBox(PropertyAdapterBase info, Object value)
        {
        }
        #endregion

        #region PropertyHelper
        /// <summary>
        /// Validation of Ti
        /// </summary>
        /// <param name="inputValue">double inputValue</param>
        /// <returns>Enum of validation status</returns>
        protected PnIsochronBaseBLC.TiBLPCheck ValidateTi(double inputValue)
        {
            // Stays Ok when the service factory cannot be loaded, so the set handlers then skip
            // their rejection check.
            PnIsochronBaseBLC.TiBLPCheck result = PnIsochronBaseBLC.TiBLPCheck.Ok;

            // Get BLService
            var factory = m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;
            if (factory != null)
            {
                using (IBLService blService = factory.GetBLService<IBaseBehavior>(m_CurrentObject, m_BLServiceName))
                {
                    // The input is converted to decimal and checked by the PnIsoTi property's own
                    // validator, which returns a TiBLPCheck status.
                    result = blService.GetBLProperty<decimal, PnIsochronBaseBLC.TiBLPCheck>("PnIsoTi").Validate(Convert.ToDecimal(inputValue));
                }
            }

            return result;
        }

        /// <summary>
        /// Validation of To
        /// </summary>
        /// <param name="inputValue">double inputValue</param>
        /// <returns>Enum of validation status</returns>
        protected PnIsochronBaseBLC.ToBLPCheck ValidateTo(double inputValue)
        {
            PnIsochronBaseBLC.ToBLPCheck result = PnIsochronBaseBLC.ToBLPCheck.Ok;

            // Get BLService
            var factory = m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;
            if (factory != null)
            {
                using (IBLService blService = factory.GetBLService<IBaseBehavior>(m_CurrentObject, m_BLServiceName))
                {
                    // Same pattern as ValidateTi, using the PnIsoTo property and a ToBLPCheck
                    // status.
                    result = blService.GetBLProperty<decimal, PnIsochronBaseBLC.ToBLPCheck>("PnIsoTo").Validate(Convert.ToDecimal(inputValue));
                }
            }

            return result;
        }
    
        /// <summary>
        /// Gets the property values of Isochron BL or Attribute
        /// </summary>
        /// <typeparam name="T">Data type</typeparam>
        /// <param name="propertyName">string of property name </param>
        /// <returns>Property Value form BL</returns>
        protected T GetBLPropertyValue<T>(string propertyName)
        {
            // Returned unchanged when the factory is missing: false for bool and 0 for uint or
            // decimal, so callers then see the mode off and zero times.
            T result = default(T);

            // Get BLService
            var factory = m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;
            if (factory != null)
            {
                // Reads use the IStatefulBehavior service, while writes and validation use
                // IBaseBehavior.
                using (IBLService blService = factory.GetBLService<IStatefulBehavior>(m_CurrentObject, m_BLServiceName))
                {
                    result = blService.GetBLProperty<T>(propertyName).PropertyValue;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the property values of Isochron BL or Attribute
        /// </summary>
        /// <typeparam name="T">Data type</typeparam>
        /// <param name="propertyName">String of property name </param>
        /// <param name="value">Value to set for property</param>
        protected void SetBLPropertyValue<T>(string propertyName, T value)
        {
            // Get BLService
            var factory = m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;
            if (factory != null)
            {
                using (IBLService blService = factory.GetBLService<IBaseBehavior>(m_CurrentObject, m_BLServiceName))
                {
                    // The refresh toggle runs after the value is assigned and while the service is
                    // still open.
                    blService.GetBLProperty<T>(propertyName).PropertyValue = value;
                    RefresPvc();
                }
            }
        }
        /// <summary>
        /// Sets the property values of Attribute
        /// </summary>
        /// <typeparam name="T">Data type</typeparam>
        /// <param name="propertyName">String of property name </param>
        /// <param name="value">Value to set for property</param>
        protected void SetAttrPropertyValue<T>(string propertyName, T value)
        {
            // Writes the attribute directly, with no BL validation, but still triggers the refresh
            // toggle.
            m_CurrentObject.AttributeAccess.SetAnyAttribute<T>(propertyName, value);
            RefresPvc();
        }

        /// <summary>
        /// Toggles the refresh attribute to trigger a refresh
        /// </summary>
        private void RefresPvc()
        {
            // False is passed when reading the current value. Each call inverts the attribute, for
            // example false becomes true and the next call sets it back to false, so the change
            // itself is the refresh signal and not any particular value.
            bool value = m_CurrentObject.AttributeAccess.GetAnyAttribute<bool>("RefreshPVC", new AttributeAccessCode(), false);
            m_CurrentObject.AttributeAccess.SetAnyAttribute<bool>("RefreshPVC", !value);
        }
        #endregion
    }
}
