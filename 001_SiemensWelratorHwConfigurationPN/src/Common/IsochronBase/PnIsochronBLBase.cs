/*
 * Exposes a configuration object's isochronous timing settings (Ti, To, calculation mode, app
 * cycle, send clock limits and DC limits) as business-logic properties.
 * OnBLPropertyRegistrationRequest binds each property name to getter, setter and validator methods
 * here, and hands unknown names to the BLPropertyRegistrationRequest hook. Most getters read raw
 * integer attributes from ConfigObject and divide them by 1,000,000, and the setters multiply back
 * before storing. Validators and getters read each other through GetBLProperty, so Ti and To
 * depend on the minimum, maximum, base and mode properties being registered too. Derived classes
 * supply the linked services, the controller data, the app cycle and the Ti/To base step.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
    using static Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.PnIsochronBaseBLC;

    /// <summary>
    /// Abstract class for isochronous common interface  business logic service.
    /// </summary>
    public abstract class PnIsochronBLBase : BLServiceBase
    {
        /// <summary>
        /// BLLinked services for isochronous settings
        /// </summary>
        protected Type BaseBehaviorInterfaceType { get; set; }

        /// <summary>
        /// Interface type passed only when ControllerObject is registered; every other property
        /// that passes a behavior type uses BaseBehaviorInterfaceType.
        /// </summary>
        private Type m_StatefulBehaviorInterfaceType = typeof(IStatefulBehavior);

        /// <summary>
        /// Both constructors set BaseBehaviorInterfaceType to IBaseBehavior, which most
        /// registrations below pass as their behavior type.
        /// </summary>
        protected PnIsochronBLBase(string blServiceName, ICoreObject coreObject) : base(blServiceName, coreObject)
        {
            this.BaseBehaviorInterfaceType = typeof(IBaseBehavior);
        }

        protected PnIsochronBLBase(string blServiceName, IConfigBase configBase) : base(blServiceName, configBase)
        {
            this.BaseBehaviorInterfaceType = typeof(IBaseBehavior);
        }

        /// <summary>
        /// Invoked from within the base class or derived class to generate an instance of linked BL service.
        /// </summary>
        /// <param name="subObject">ICoreObject that represents the object for which an instance of linked BL service is to be generated.</param>
        /// <returns></returns>
        protected abstract IBLService GenerateLinkedBLService(ICoreObject subObject);

        /// <summary>
        /// Implemented by derived classes to register a linked BL service.
        /// </summary>
        /// <param name="linkedBLServiceKey"></param>
        /// <param name="linkedBLServiceName"></param>
        protected abstract void LinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName);

        /// <summary>
        /// Registered as the validator of PnIsochron, paired with GetIsochronActivatedBLP and
        /// SetIsochronActivatedBLP.
        /// </summary>
        protected abstract IsochronActivatedBLPCheck ValidateIsochronActivatedBLP(bool value);

        protected abstract decimal GetSendclockBLP(AttributeAccessCode code);

        /// <summary>
        /// Serves as the getter of IsoAppcycleTextBox and is also called directly by ValidateTiBLP
        /// and ValidateToBLP with a new access code.
        /// </summary>
        protected abstract float GetAppCycleBLP(AttributeAccessCode code);

        /// <summary>
        /// Serves as the getter of both IsoTiRangesTextBox and IsoToRangesTextBox, so Ti and To
        /// share one base step; that step is the grid for the multiple checks and the
        /// increment/decrement steps, and a lower bound for the minimums.
        /// </summary>
        protected abstract decimal GetTiToBaseBLP(AttributeAccessCode code);

        protected abstract string GetControllerNameBLP(AttributeAccessCode code);

        /// <summary>
        /// Registered with the stateful behavior type; GetTiToModeListBLP reads it to decide
        /// whether mode value 0 is offered.
        /// </summary>
        protected abstract IConfigBase GetControllerObjectBLP(AttributeAccessCode code);

        protected abstract string GetMC_TiToModeTaskBLP(AttributeAccessCode code);

        /// <summary>
        /// Invoked from within the base class or derived class to register a linked BL service.
        /// </summary>
        /// <param name="linkedBLServiceKey"></param>
        /// <param name="linkedBLServiceName"></param>
        protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
        {
            // Forwards to the abstract hook so each derived class decides which linked services
            // exist.
            this.LinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
        }

        /// <summary>
        /// Every class derived from this class should override this function to acqiure ownership of common isochronous
        /// properties that would be raised in the behavoiral proeprty changed event.
        /// </summary>
        /// <param name="behavioralPropertyNames"></param>
        protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
            // A null list is ignored; otherwise the ten names are appended unconditionally, so
            // calling twice on one list adds duplicates.
            if (behavioralPropertyNames == null)
            {
                return;
            }

            behavioralPropertyNames.Add(PropertyConstants.PnIsoTi);
            behavioralPropertyNames.Add(PropertyConstants.PnIsoTiRanges);
            behavioralPropertyNames.Add(PropertyConstants.PnIsoTiMinCalculated);
            behavioralPropertyNames.Add(PropertyConstants.PnIsoTo);
            behavioralPropertyNames.Add(PropertyConstants.PnIsoToRanges);
            behavioralPropertyNames.Add(PropertyConstants.PnIsoToMinCalculated);
            behavioralPropertyNames.Add(PropertyConstants.IsoTiRangesTextBox);
            behavioralPropertyNames.Add(PropertyConstants.IsoToRangesTextBox);
            behavioralPropertyNames.Add(PropertyConstants.T_DC_MinBLP);
            behavioralPropertyNames.Add(PropertyConstants.T_DC_MaxBLP);
        }

        /// <summary>
        /// Every class derived from this class should override this function to register new behavioral properties.
        /// </summary>
        /// <param name="blPropertyName"></param>
        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            // Each case binds one property name to its callbacks; where three callbacks are passed
            // the order is validator, getter, setter, and a null means the property has no setter.
            switch (blPropertyName)
            {
                // Ti and To base text boxes both resolve through the same derived getter.
                case PropertyConstants.IsoTiRangesTextBox:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.IsoTiRangesTextBox, this.GetTiToBaseBLP);
                    break;
                case PropertyConstants.IsoToRangesTextBox:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.IsoToRangesTextBox, this.GetTiToBaseBLP);
                    break;
                case PropertyConstants.T_DC_MinBLP:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.T_DC_MinBLP, this.GetT_DC_MinBLP);
                    break;
                case PropertyConstants.T_DC_MaxBLP:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.T_DC_MaxBLP, this.GetT_DC_MaxBLP);
                    break;
                case PropertyConstants.PnIsoTiToCalcMode:
                    // Getter and setter with no validator; the getter falls back to mode 1 when
                    // the attribute is missing, which makes Ti and To follow their calculated
                    // minimums.
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.PnIsoTiToCalcMode, this.GetTiToModeBLP, this.SetTiToModeBLP, false, false, this.BaseBehaviorInterfaceType);
                    break;
                case PropertyConstants.IsoAppcycleTextBox:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.IsoAppcycleTextBox, this.ValidateAppCycleBLP, this.GetAppCycleBLP, null, false, false, this.BaseBehaviorInterfaceType);
                    break;
                // Property name is a literal attribute path rather than a constant; it must match
                // the path read in GetTiToModeListBLP.
                case "Xdd:PnIsoTiToCalcMode/Enumerated":
                    this.BehaviorManager.RegisterBLProperty("Xdd:PnIsoTiToCalcMode/Enumerated", this.GetTiToModeListBLP, null, false, false, this.BaseBehaviorInterfaceType);
                    break;
                case PropertyConstants.MC_TiToModeTask:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.MC_TiToModeTask, this.GetMC_TiToModeTaskBLP, null, false, false, this.BaseBehaviorInterfaceType);
                    break;
                case PropertyConstants.ControllerName:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.ControllerName, this.GetControllerNameBLP, null, false, false, this.BaseBehaviorInterfaceType);
                    break;
                case PropertyConstants.PnIsochron:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.PnIsochron, this.ValidateIsochronActivatedBLP, this.GetIsochronActivatedBLP, this.SetIsochronActivatedBLP, false, false, this.BaseBehaviorInterfaceType);
                    break;
                case PropertyConstants.IsochronIsReadonly:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.IsochronIsReadonly, this.GetIsochronIsReadOnlyBLP, null, false, false, this.BaseBehaviorInterfaceType);
                    break;
                case PropertyConstants.ControllerObject:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.ControllerObject, this.GetControllerObjectBLP, null, false, false, this.m_StatefulBehaviorInterfaceType);
                    break;
                case PropertyConstants.PnIsoTi:
                    // Ti and To are registered without a behavior interface type, unlike the
                    // neighbouring properties.
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.PnIsoTi, this.ValidateTiBLP, this.GetTiBLP, this.SetTiBLP);
                    break;
                case PropertyConstants.PnIsoTo:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.PnIsoTo, this.ValidateToBLP, this.GetToBLP, this.SetToBLP);
                    break;
                case PropertyConstants.PnIsoTiMinCalculated:
                    // The calculated minimum property is served by GetTiMinBLP, which already
                    // applies the base step as a lower bound.
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.PnIsoTiMinCalculated, this.GetTiMinBLP);
                    break;
                case PropertyConstants.PnIsoToMinCalculated:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.PnIsoToMinCalculated, this.GetToMinBLP);
                    break;
                case PropertyConstants.PnIsoTiRanges:
                    // The Ranges property carries the maximum, so validators read PnIsoTiRanges as
                    // tiMax.
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.PnIsoTiRanges, this.GetTiMaxBLP);
                    break;
                case PropertyConstants.PnIsoToRanges:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.PnIsoToRanges, this.GetToMaxBLP);
                    break;
                case PropertyConstants.TiIncrement:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.TiIncrement, this.GetTiIncrementBlp, null, false, false, this.BaseBehaviorInterfaceType);
                    break;
                case PropertyConstants.TiDecrement:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.TiDecrement, this.GetTiDecrementBlp, null, false, false, this.BaseBehaviorInterfaceType);
                    break;
                case PropertyConstants.ToIncrement:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.ToIncrement, this.GetToIncrementBlp, null, false, false, this.BaseBehaviorInterfaceType);
                    break;
                case PropertyConstants.ToDecrement:
                    this.BehaviorManager.RegisterBLProperty(PropertyConstants.ToDecrement, this.GetToDecrementBlp, null, false, false, this.BaseBehaviorInterfaceType);
                    break;
                default:
                    // Any name not handled above goes to the derived class hook; nothing is
                    // registered if the derived class ignores it.
                    this.BLPropertyRegistrationRequest(blPropertyName);
                    break;
            }
        }

        protected override void RegisterEventHandlers()
        {
            // Links calculation mode, Ti and To to the PnIsochron switch; the Ti and To validators
            // return NoError whenever isochron is off, so those properties depend on its current
            // value.
            this.RegisterBLPropertyDependency(this.GetBLProperty<bool>(PropertyConstants.PnIsochron), this.GetBLProperty<uint>(PropertyConstants.PnIsoTiToCalcMode));
            this.RegisterBLPropertyDependency(this.GetBLProperty<bool>(PropertyConstants.PnIsochron), this.GetBLProperty<decimal>(PropertyConstants.PnIsoTi));
            this.RegisterBLPropertyDependency(this.GetBLProperty<bool>(PropertyConstants.PnIsochron), this.GetBLProperty<decimal>(PropertyConstants.PnIsoTo));
        }

        protected override void UnregisterEventHandlers()
        {
            return;
        }

        /// <summary>
        /// Do not place any business login or invoke any code except base.OnBLPropertyRegistrationRequest(blPropertyName)
        /// </summary>
        /// <param name="blPropertyName"></param>
        protected virtual void BLPropertyRegistrationRequest(string blPropertyName)
        {
        }

        /// <summary>
        /// Function to fetch decrement value of To
        /// </summary>
        /// <param name="code">Attribute Access Code</param>
        /// <returns>The value of decrement</returns>
        protected decimal GetToDecrementBlp(AttributeAccessCode code)
        {
            // Each of the four step getters ignores its access code and works only from the
            // current Ti or To value and the matching base property.
            return this.GetIncrementDecrementValue(PropertyConstants.PnIsoTo, PropertyConstants.IsoToRangesTextBox, false);
        }

        /// <summary>
        /// Function to fetch increment value of To
        /// </summary>
        /// <param name="code">Attribute Access Code</param>
        /// <returns>The value of increment</returns>
        protected decimal GetToIncrementBlp(AttributeAccessCode code)
        {
            return this.GetIncrementDecrementValue(PropertyConstants.PnIsoTo, PropertyConstants.IsoToRangesTextBox, true);
        }

        /// <summary>
        /// Function to fetch decrement value of Ti
        /// </summary>
        /// <param name="code">Attribute Access Code</param>
        /// <returns>The value of decrement</returns>
        protected decimal GetTiDecrementBlp(AttributeAccessCode code)
        {
            return this.GetIncrementDecrementValue(PropertyConstants.PnIsoTi, PropertyConstants.IsoTiRangesTextBox, false);
        }

        /// <summary>
        /// Function to fetch increment value of Ti
        /// </summary>
        /// <param name="code">Attribute Access Code</param>
        /// <returns>The value of increment</returns>
        protected decimal GetTiIncrementBlp(AttributeAccessCode code)
        {
            return this.GetIncrementDecrementValue(PropertyConstants.PnIsoTi, PropertyConstants.IsoTiRangesTextBox, true);
        }

        /// <summary>
        /// Raw attribute, defaulting to 0, divided by 1,000,000; a stored 500000 gives a maximum of
        /// 0.5.
        /// </summary>
        protected decimal GetToMaxBLP(AttributeAccessCode code)
        {
            // convert to be considered to be in 10-9s base
            return Convert.ToDecimal(this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoToRanges, code, (long)0)) / 1000000;
        }

        protected decimal GetTiMaxBLP(AttributeAccessCode code)
        {
            // convert to be considered to be in 10-9s base
            return Convert.ToDecimal(this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoTiRanges, code, (long)0)) / 1000000;
        }

        /// <summary>
        /// Result is the larger of the scaled calculated minimum and the base step, so it never
        /// drops below one step; with a raw 62500 (0.0625) and base 0.125 it returns 0.125.
        /// </summary>
        protected decimal GetToMinBLP(AttributeAccessCode code)
        {
            // convert to be considered to be in 10-9s base
            return Math.Max(Convert.ToDecimal(this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoToMinCalculated, code, (long)0)) / 1000000, this.GetBLProperty<decimal>(PropertyConstants.IsoToRangesTextBox).GetProperty(code));
        }

        /// <summary>
        /// Same as GetToMinBLP for Ti: a raw 250000 with base 0.125 gives max(0.25, 0.125) = 0.25.
        /// </summary>
        protected decimal GetTiMinBLP(AttributeAccessCode code)
        {
            // convert to be considered to be in 10-9s base
            return Math.Max(Convert.ToDecimal(this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoTiMinCalculated, code, (long)0)) / 1000000, this.GetBLProperty<decimal>(PropertyConstants.IsoTiRangesTextBox).GetProperty(code));
        }

        /// <summary>
        /// Convert.ToInt64 rounds to the nearest integer with ties to even, so digits beyond the
        /// sixth decimal are rounded, not truncated, before storing.
        /// </summary>
        protected AttributeAccessCode SetToBLP(decimal value)
        {
            // convert to be considered to be in 10-9s base
            long a = Convert.ToInt64(value * 1000000);
            return this.ConfigObject.AttributeAccess.SetAnyAttribute(PropertyConstants.PnIsoTo, a);
        }

        /// <summary>
        /// When calculation mode is 1 the stored To attribute is ignored and the calculated minimum
        /// is returned; any other mode returns the stored value scaled down.
        /// </summary>
        protected decimal GetToBLP(AttributeAccessCode code)
        {
            decimal toVal = 0M;
            // Reads the mode through its BL property, whose getter defaults to 1 when the
            // attribute is absent.
            if (this.GetBLProperty<uint>(PropertyConstants.PnIsoTiToCalcMode).PropertyValue == 1u)
            {
                toVal = this.GetBLProperty<decimal>(PropertyConstants.PnIsoToMinCalculated).GetProperty(code);
            }
            else
            {
                // convert to be considered to be in 10-9s base
                toVal = Convert.ToDecimal(this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoTo, code, (long)0)) / 1000000;
            }

            return toVal;
        }

        protected AttributeAccessCode SetTiBLP(decimal value)
        {
            // convert to be considered to be in 10-9s base
            long a = Convert.ToInt64(value * 1000000);
            return this.ConfigObject.AttributeAccess.SetAnyAttribute(PropertyConstants.PnIsoTi, a);
        }

        /// <summary>
        /// Mirrors GetToBLP: in mode 1, Ti equals the calculated minimum (itself at least the base
        /// step), otherwise the stored attribute divided by 1,000,000.
        /// </summary>
        protected decimal GetTiBLP(AttributeAccessCode code)
        {
            decimal tiVal = 0M;
            if (this.GetBLProperty<uint>(PropertyConstants.PnIsoTiToCalcMode).PropertyValue == 1u)
            {
                tiVal = this.GetBLProperty<decimal>(PropertyConstants.PnIsoTiMinCalculated).GetProperty(code);
            }
            else
            {
                // convert to be considered to be in 10-9s base
                tiVal = Convert.ToDecimal(this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoTi, code, (long)0)) / 1000000;
            }

            return tiVal;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins: isochron off, inverted range,
        /// absolute 0 to 32 limit, min/max window (split by app cycle), then base-step multiple.
        /// </summary>
        protected TiBLPCheck ValidateTiBLP(decimal value)
        {
            if (!this.GetBLProperty<bool>(PropertyConstants.PnIsochron).PropertyValue)
            {
                return TiBLPCheck.NoError;
            }

            // Min and max come from the registered BL properties, so the minimum already includes
            // the base-step floor from GetTiMinBLP.
            decimal tiMin = this.GetBLProperty<decimal>(PropertyConstants.PnIsoTiMinCalculated).PropertyValue;
            decimal tiMax = this.GetBLProperty<decimal>(PropertyConstants.PnIsoTiRanges).PropertyValue;
            float appCycle = this.GetAppCycleBLP(new AttributeAccessCode());

            // An inverted window is reported before the value itself is examined, so every value
            // fails in that state.
            if (tiMax < tiMin)
            {
                return TiBLPCheck.RangeInvalid;
            }

            if (value < 0 || value > 32)
            {
                return TiBLPCheck.OutOfRange;
            }

            // For a value outside the window, an app cycle below the value selects the app-cycle
            // result; otherwise the plain out-of-range result is returned.
            if (value < tiMin || value > tiMax)
            {
                if ((decimal)appCycle < value)
                {
                    return TiBLPCheck.AppCyleLessThanTImin;
                }
                return TiBLPCheck.OutOfTiRange;
            }

            // The multiple check compares whole millionths: value 0.375 with base 0.125 gives
            // 375000 % 125000 = 0 and passes, while 0.4 gives 400000 % 125000 = 25000 and returns
            // NonMultiple.
            decimal tiBase = this.GetBLProperty<decimal>(PropertyConstants.IsoTiRangesTextBox).PropertyValue;
            // These casts truncate digits beyond the sixth decimal instead of rounding them.
            long a = (long)(value * 1000000);
            long b = (long)(tiBase * 1000000);
            if ((a % b) != 0)
            {
                return TiBLPCheck.NonMultiple;
            }

            return TiBLPCheck.NoError;
        }

        /// <summary>
        /// Setter and getter pass the flag straight through; the getter returns false when the
        /// attribute is missing.
        /// </summary>
        protected AttributeAccessCode SetIsochronActivatedBLP(bool value)
        {
            return this.ConfigObject.AttributeAccess.SetAnyAttribute(PropertyConstants.PnIsochron, value);
        }

        protected bool GetIsochronActivatedBLP(AttributeAccessCode code)
        {
            return this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsochron, code, false);
        }

        /// <summary>
        /// True only when the HANDLING attribute exists and its value contains the text READ_ONLY;
        /// a missing attribute means writable.
        /// </summary>
        protected bool GetIsochronIsReadOnlyBLP(AttributeAccessCode code)
        {
            ICompositeAttribute isochronReadOnlyAttribute = this.ConfigObject.AttributeAccess.GetAnyAttribute("Xdd:PnIsochron/HANDLING", code, (ICompositeAttribute)null);
            return isochronReadOnlyAttribute != null && isochronReadOnlyAttribute.Value.Contains("READ_ONLY");
        }

        /// <summary>
        /// Builds the selectable calculation modes from the children of the enumerated attribute,
        /// each child carrying VALUE and DESCRIPTION sub-attributes.
        /// </summary>
        protected List<NamedValue> GetTiToModeListBLP(AttributeAccessCode code)
        {
            ICompositeAttribute tiToListAttribute = this.ConfigObject.AttributeAccess.GetAnyAttribute("Xdd:PnIsoTiToCalcMode/Enumerated", code, (ICompositeAttribute)null);
            // Read before the null check so it is available for the per-entry filter below.
            IConfigBase controllerObj = this.GetBLProperty<IConfigBase>(PropertyConstants.ControllerObject).PropertyValue;
            List<NamedValue> tiToModes = new List<NamedValue>();
            // Missing enumeration attribute yields an empty list rather than null.
            if (tiToListAttribute == null)
            {
                return tiToModes;
            }

            foreach (ICompositeAttribute item in tiToListAttribute.Children)
            {
                // Each entry starts with an empty description and value 0, so an entry without
                // VALUE or DESCRIPTION still gets those defaults.
                MultiLanguageString description = (MultiLanguageString)string.Empty;
                uint enumVal = 0;
                foreach (ICompositeAttribute attribute in item.Children)
                {
                    switch (attribute.Name)
                    {
                        case "VALUE":
                            {
                                // A VALUE that does not parse as an unsigned integer is treated as
                                // 0.
                                if (!uint.TryParse(attribute.Value, out enumVal))
                                {
                                    enumVal = 0;
                                }

                                break;
                            }
                        case "DESCRIPTION":
                            {
                                attribute.GetValueAsMultiLanguageString(out description);
                                break;
                            }

                        default:
                            break;
                    }
                }

                // Value 0 is left out only when a controller object exists and its runtime type
                // full name equals the literal shown; with no controller, or any other type, every
                // entry is kept.
                if (controllerObj == null || controllerObj.CoreObject.GetObjectType().FullName != "Siemens.Welrator.HwConfiguration.Model.NonProgrammableTargetData" || enumVal != 0u)
                {
                    // An entry is still skipped if reading DESCRIPTION set the description to
                    // null.
                    if (description != null)
                    {
                        // The enum value is passed both into the display string and as the list
                        // value.
                        tiToModes.Add(new NamedValue(new MultiLanguageString(description.ToString(), enumVal), enumVal));
                    }
                }
            }

            return tiToModes;
        }

        protected AttributeAccessCode SetTiToModeBLP(uint value)
        {
            return this.ConfigObject.AttributeAccess.SetAnyAttribute(PropertyConstants.PnIsoTiToCalcMode, value);
        }

        protected uint GetTiToModeBLP(AttributeAccessCode code)
        {
            return this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoTiToCalcMode, code, 1u);
        }

        /// <summary>
        /// DC maximum = base × max factor × 0.03125, each attribute defaulting to 1; base 32 and
        /// factor 4 give 32 × 4 × 0.03125 = 4.
        /// </summary>
        protected decimal GetT_DC_MaxBLP(AttributeAccessCode code)
        {
            long dcBase = this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoT_DC_BASE, code, (long)1);
            long dcMaxFactor = this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoT_DC_MAX, code, (long)1);
            return dcBase * dcMaxFactor * 0.03125M;
        }

        /// <summary>
        /// Virtual so derived classes can replace the factor-based minimum; the default delegates
        /// to GetTDCMinBasedOnFactor.
        /// </summary>
        protected virtual decimal GetT_DC_MinBLP(AttributeAccessCode code)
        {
            return this.GetTDCMinBasedOnFactor(code);
        }

        /// <summary>
        /// Same formula as the maximum with the min factor: base 32 and factor 1 give 1, and both
        /// attributes missing give 0.03125.
        /// </summary>
        protected decimal GetTDCMinBasedOnFactor(AttributeAccessCode code)
        {
            long dcBase = this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoT_DC_BASE, code, (long)1);
            long dcMinFactor = this.ConfigObject.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoT_DC_MIN, code, (long)1);
            return dcBase * dcMinFactor * 0.03125M;
        }

        protected virtual SendclockBLPCheck ValidateSendclockBLP(decimal value)
        {
            // All six limits are read before the isochron check, so their getters run even when
            // isochron is off.
            decimal tiMin = this.GetBLProperty<decimal>(PropertyConstants.PnIsoTiMinCalculated).PropertyValue;
            decimal tiMax = this.GetBLProperty<decimal>(PropertyConstants.PnIsoTiRanges).PropertyValue;
            decimal toMin = this.GetBLProperty<decimal>(PropertyConstants.PnIsoToMinCalculated).PropertyValue;
            decimal toMax = this.GetBLProperty<decimal>(PropertyConstants.PnIsoToRanges).PropertyValue;
            decimal tDCMin = this.GetBLProperty<decimal>(PropertyConstants.T_DC_MinBLP).PropertyValue;
            decimal tDCMax = this.GetBLProperty<decimal>(PropertyConstants.T_DC_MaxBLP).PropertyValue;

            // when isochron is disabled all values are considered valid
            if (!this.GetBLProperty<bool>(PropertyConstants.PnIsochron).PropertyValue)
            {
                return SendclockBLPCheck.NoError;
            }

            // Range checks
            if (tiMax > value || toMax > value || tiMin > tiMax || toMin > toMax || tDCMin > value || tDCMax < decimal.Zero || tDCMax < value)
            {
                // Example: Ti max 0.5, To max 0.375, DC min 0.25 and DC max 4 accept a send clock
                // of 1, while 0.375 fails because it is below the Ti maximum.
                return SendclockBLPCheck.SendClockOutOfRange;
            }

            return SendclockBLPCheck.NoError;
        }

        /// <summary>
        /// Validation logic for the appcycle for range/equidistance
        /// </summary>
        /// <param name="value">The value to be validated</param>
        /// <returns>An enum representing the validation state</returns>
        protected virtual AppCycleBLPCheck ValidateAppCycleBLP(float value)
        {
            // get send clock from its factor
            float sendClock = Convert.ToSingle((int)this.ConfigObject.AttributeAccess.GetAnyAttribute("PnIoSendClockFactor", new AttributeAccessCode(), (long)0) * (decimal)0.03125);

            // compute max range
            float maxRange = 14.0f * sendClock;
            // Send clock is the clock factor × 0.03125 and the upper bound is 14 × send clock;
            // with factor 32 the clock is 1.0, so 0.5 is too short, 15 is out of range, 2.5 leaves
            // remainder 0.5 and fails equidistance, and 3 passes.
            if (value < sendClock)
            {
                return AppCycleBLPCheck.AppCycleSchort;
            }
            else if (value > maxRange)
            {
                return AppCycleBLPCheck.AppCycleRange;
            }
            else if ((value % sendClock) != 0.0f)
            {
                return AppCycleBLPCheck.AppCycleNonEquiDistance;
            }

            return AppCycleBLPCheck.NoError;
        }

        /// <summary>
        /// Same order of checks as ValidateTiBLP, applied to To with its own minimum, maximum and
        /// base step.
        /// </summary>
        protected ToBLPCheck ValidateToBLP(decimal value)
        {
            // when isochron is disabled all values are considered valid
            if (!this.GetBLProperty<bool>(PropertyConstants.PnIsochron).PropertyValue)
            {
                return ToBLPCheck.NoError;
            }

            // Minimum already includes the base-step floor from GetToMinBLP.
            decimal toMin = this.GetBLProperty<decimal>(PropertyConstants.PnIsoToMinCalculated).PropertyValue;
            decimal toMax = this.GetBLProperty<decimal>(PropertyConstants.PnIsoToRanges).PropertyValue;
            float appCycle = this.GetAppCycleBLP(new AttributeAccessCode());

            // Range checks
            if (toMax < toMin)
            {
                return ToBLPCheck.RangeInvalid;
            }

            // The absolute 0 to 32 limit is checked after the window sanity check and before the
            // window itself.
            if (value < 0 || value > 32)
            {
                return ToBLPCheck.OutOfRange;
            }

            if (value < toMin || value > toMax)
            {
                // Outside the window, an app cycle below the value gives the app-cycle result;
                // otherwise the plain out-of-range result.
                if ((decimal)appCycle < value)
                {
                    return ToBLPCheck.AppCyleLessThanTomin;
                }
                return ToBLPCheck.OutOfToRange;
            }

            // otherwise a multiple check
            decimal toBase = this.GetBLProperty<decimal>(PropertyConstants.IsoToRangesTextBox).PropertyValue;
            // Both sides are truncated to whole millionths before the remainder is taken.
            long a = (long)(value * 1000000);
            long b = (long)(toBase * 1000000);
            if ((a % b) != 0)
            {
                return ToBLPCheck.NonMultiple;
            }

            return ToBLPCheck.NoError;
        }

        /// <summary>
        /// Gets the increment/decrement values for Ti and To
        /// </summary>
        /// <param name="tiToAttribute">The attribute value to be incremented or decremented</param>
        /// <param name="tiToBaseAttribute">The attribute value holding the increment base value</param>
        /// <param name="isIncremented">True if the Ti/To value is incremented, else false</param>
        /// <returns>Returns the incremented or decremented Ti and To time</returns>
        private decimal GetIncrementDecrementValue(string tiToAttribute, string tiToBaseAttribute, bool isIncremented)
        {
            // Works on the current property values, not the attributes, so in mode 1 it steps from
            // the calculated minimum.
            IBLProperty<decimal> bLPropertyTiToBase = this.GetBLProperty<decimal>(tiToBaseAttribute);
            IBLProperty<decimal> bLPropertyTiTo = this.GetBLProperty<decimal>(tiToAttribute);

            // Base is truncated while the value is rounded, matching how the validators and
            // setters scale their inputs.
            long tiToBase = (long)(bLPropertyTiToBase.PropertyValue * 1000000);
            long tiToValue = Convert.ToInt64(bLPropertyTiTo.PropertyValue * 1000000);
            // Upper limit of 32 in millionths, the same bound the validators enforce.
            long max32 = Convert.ToInt64(new decimal(32000000));

            // Remainder shows how far the value sits above the last base-step multiple.
            long modularValue = tiToValue % tiToBase;

            if (isIncremented && tiToValue < max32)
            {
                // Step up to the next multiple: 300000 with base 125000 has remainder 50000 and
                // becomes 375000; an aligned 250000 becomes 375000. Only applied while the current
                // value is below 32.
                tiToValue = tiToValue + tiToBase - modularValue;
            }
            else if (!isIncremented && tiToValue > 0)
            {
                // Step down to the previous multiple: an unaligned 300000 drops by its remainder
                // to 250000, an aligned 250000 drops a full step to 125000; a value of 0 or less
                // is left unchanged.
                tiToValue -= modularValue == 0 ? tiToBase : modularValue;
            }

            // Scaled back to the property's unit, so 375000 returns 0.375.
            return tiToValue / (decimal)1000000;
        }
    }
}
