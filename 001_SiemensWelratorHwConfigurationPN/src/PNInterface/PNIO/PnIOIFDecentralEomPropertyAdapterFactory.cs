/*
 * Extends the base interface property-adapter factory with three extra adapters for interfaces of
 * decentralized devices: prioritized startup, optional IO device and shared-device send clock.
 * GetAllPropertyAdapterNames changes the base list only for PDEV interfaces, while
 * GetAllPropertyAdapterNamesForPriority adds all three names unconditionally. GetPropertyAdapter
 * builds the three extra adapters by name and falls back to the base class for every other name,
 * or when a builder returns null. The startup and send clock adapters read and write through
 * handlers that use object attributes or a business-logic wrapper created and disposed on each
 * call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Model;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.IntItf.Model.Openness;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Internal;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNConstants;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNCycleTimes;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI;
using IConfigObject = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject;
using IConfigBase = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// The PropertyAdapterFactory for PN-Interface submodules for decentralized devices.
    /// </summary>
    internal class PnIOIFDecentralEomPropertyAdapterFactory : BasicInterfaceEomPropertyAdapterFactory
    {
        #region Attributes

        /// <summary>
        /// Adapter names, used both in the offered name lists and as the case labels in
        /// GetPropertyAdapter, so a renamed constant changes both together.
        /// </summary>
        private const string s_PrioritizedStartup = "PrioritizedStartup";
        private const string s_OptionalIoDevice = "OptionalIoDevice";
        private const string s_SharedDeviceSendclock = "SharedDeviceSendclock";

        /// <summary>
        /// Both priorities are 3000; they are handed to the adapter builders so that setting these
        /// properties goes through an action.
        /// </summary>
        private const int s_PrioritizedStartupPriorityNumber = 3000;
        private const int s_OptionalIoDevicePriorityNumber = 3000;
        #endregion

        #region Constructor

        /// <summary>
        /// Passes false to the base and then sets SharedDeviceCapable from the head device; if no
        /// head device is found, the value the base left stays in place.
        /// </summary>
        public PnIOIFDecentralEomPropertyAdapterFactory(IConfigBase currentObject)
            : base(currentObject, false)
        {
            var deviceCoreObject = PnNavigationUtility.GetHeadDeviceOfInterface(currentObject.CoreObject);
            if (deviceCoreObject != null)
            {
                bool sharedDeviceSupported;
                // Reads the head device's PnIoSharedDeviceSupported attribute as a bool into the
                // local flag.
                CoreAttributeAccess.GetAttributeFast<bool>(deviceCoreObject, "PnIoSharedDeviceSupported", typeof(IPersistentExpandoData), out sharedDeviceSupported, false, true);
                SharedDeviceCapable = sharedDeviceSupported;
            }
        }

        #endregion Constructor

        #region Public Methods

        public override IList<string> GetAllPropertyAdapterNames()
        {
            // The base list is changed in place, so the base must return a mutable list.
            var all = base.GetAllPropertyAdapterNames();
            //the following Openness propertyadapters are not offered for pdev
            if (IsPdevInterface())
            {
                // Remove returns false for an absent name, so these three calls are harmless when
                // the base did not offer them.
                all.Remove(s_DiagnosticInterruptsForCommErrors);
                all.Remove(s_LoadLimitation);
                all.Remove(s_KeepAlivesInterval);

                // One wrapper serves both checks and is disposed when the using block ends.
                using (var bl = PnIOIFDecentralBLWrapperFactory.Create(CurrentObject))
                {
                    if (PnIOIFDecentralBLWrapperFactory.GetDefaultCycleTimesBlWrapper(bl).IsFastStartUpEnabled())
                    {
                        all.Add(s_PrioritizedStartup);

                    }

                    if (bl.SharedDeviceSupported)
                    {
                        // A whole send clock adapter is built only to read its Enable flag and is
                        // then discarded; the name is offered only when that flag is set.
                        if (CreateExternalSendclockPropertyAdapter(s_SharedDeviceSendclock).Enable)
                        {
                            all.Add(s_SharedDeviceSendclock);
                        }
                    }
                }

                // The optional IO device name is offered when the feature is enabled or the
                // controller supports machine tailoring.
                OptionalDeviceGUIDecentral optDeviceGUI = new OptionalDeviceGUIDecentral((IConfigObject)CurrentObject);
                if (optDeviceGUI.OptionalDeviceEnabled || optDeviceGUI.MachineTailoringSupportedbyController)
                {
                    all.Add(s_OptionalIoDevice);
                }
            }
            // For interfaces that are not PDEV, the base list is returned unchanged.
            return all;
        }

        public override IList<string> GetAllPropertyAdapterNamesForPriority()
        {
            var names = base.GetAllPropertyAdapterNamesForPriority();
            names.Add(s_PrioritizedStartup);
            names.Add(s_OptionalIoDevice);
            names.Add(s_SharedDeviceSendclock);
            return names;
        }

        /// <summary>
        /// Unknown names and null results from the builders both reach the base factory, so a null
        /// from CreateOptionalDevicePropertyAdapter makes the base try the same name.
        /// </summary>
        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            IPropertyAdapter adapter = null;
            switch (name)
            {
                case s_PrioritizedStartup:
                    adapter = CreatePrioritizedStartupPropertyAdapter(name);
                    break;
                case s_OptionalIoDevice:
                    adapter = CreateOptionalDevicePropertyAdapter(name);
                    break;
                case s_SharedDeviceSendclock:
                    adapter = CreateExternalSendclockPropertyAdapter(name);
                    break;
            }

            if (adapter == null)
            {
                adapter = base.GetPropertyAdapter(name);
            }

            return adapter;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a writable, browsable adapter whose converter comes from TypeDescriptor and which
        /// has no validation callbacks; it is passed as a delegate to
        /// AddFeatureEnabledPropertyAdapter.
        /// </summary>
        protected ThinPropertyAdapter CreatePropertyAdapter(string tag, Type propertyType, GetPropertyCallback getHandler, SetPropertyCallback setHandler)
        {
            return new ThinPropertyAdapter(this, CurrentObject.CoreObject)
                {
                    ReadOnly = false,
                    Browsable = true,
                    PropertyOwner = this,
                    PropertyName = tag,
                    PropertyType = propertyType,
                    TypeConverter = TypeDescriptor.GetConverter(propertyType),
                    GetHandler = getHandler,
                    SetHandler = setHandler,
                    PropertyValidationValidateValue = null,
                    PropertyValidationIsValid = null,
                };
        }

        /// <summary>
        /// Creates the OptionalDevice propertyadapter.
        /// </summary>
        /// <param name="name">The name of the adapter.</param>
        /// <returns>The created adapter.</returns>
        private IPropertyAdapter CreateOptionalDevicePropertyAdapter(string name)
        {
            var optionalDevice = new OptionalDeviceGUIDecentral((IConfigObject)CurrentObject);

            // create the propertyAdapter, because it's needed later as actionParameter
            var parameter = new ConfigPropertyContainer();

            // The feature object adds its adapter to the container using this method as the
            // builder; if it adds nothing, the method returns null.
            optionalDevice.AddFeatureEnabledPropertyAdapter(parameter, name, CreatePropertyAdapter, null);
            if (parameter.Properties.Count > 0)
            {
                // The lookup uses the constant, not the name argument; they match because
                // GetPropertyAdapter only calls this for that name. The as cast yields null for
                // other adapter types, which also ends in null.
                var propertyAdapter = parameter[s_OptionalIoDevice] as PropertyAdapterBase;
                if (propertyAdapter != null)
                {
                    // Wraps the adapter so it carries priority 3000 before it enters the edit
                    // action.
                    var priorityBasedOnAdapter = new PriorityProviderPropertyAdapterWrapper(propertyAdapter, s_OptionalIoDevicePriorityNumber);
                    //create the action
                    IEditActionData actionData;
                    // Runs the edit action under "AccessRestrictedProperties" with the wrapped
                    // adapter as its parameter.
                    GeneralUtilities.ExecuteEditAction(
                        CurrentObject,
                        new IPropertyAdapter[] { priorityBasedOnAdapter },
                        out actionData,
                        "AccessRestrictedProperties");

                    // The caller receives the adapter held in the action data's container under
                    // the wrapper's name, not the wrapper itself.
                    return actionData.PropertyContainer[priorityBasedOnAdapter.PropertyName];
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the PrioritizedStartup propertyadapter.
        /// </summary>
        /// <returns>The new created propertyadapter.</returns>
        private IPropertyAdapter CreatePrioritizedStartupPropertyAdapter(string requestedAdapterName)
        {
            return CreatePropertyAdapter(
                this,
                CurrentObject,
                requestedAdapterName,
                typeof(bool),
                GetHandlerPrioritizedStartup,
                SetHandlerPrioritizedStartup,
                false,
                s_PrioritizedStartupPriorityNumber,  // we need a priority for setting the property because we need to create an action for that
                false,
                null,
                null,
                true);
        }

        /// <summary>
        /// The get handler is called when someone is requesting a value for this property adapter.
        /// </summary>
        /// <returns>The value.</returns>
        private object GetHandlerPrioritizedStartup(PropertyAdapterBase adapter)
        {
            // The value is read from the PnIoDeviceFSUPriority attribute, while writes go through
            // FastStartupUtility.
            return ((IConfigObject)CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", new AttributeAccessCode(), false);
        }

        /// <summary>
        /// The set handler is called when someone is modifying the value of this property adapter.
        /// </summary>
        private void SetHandlerPrioritizedStartup(PropertyAdapterBase info, object value)
        {
            // Convert.ToBoolean accepts bools and strings such as "true", returns false for null
            // and throws for values it cannot convert.
            var newValue = Convert.ToBoolean(value);

            // Call PNFunctions code.
            var result = FastStartupUtility.SetFastStartUp(CurrentObject, newValue);

            // Handle PNF violation codes
            if (result < UInt32.MaxValue)
            {
                // Any result below UInt32.MaxValue counts as a violation; for example, a result of
                // 32 raises the max-count message with the controller's name and "32".
                throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback",
                                                       "CC_FAST_STARTUP_MAX_COUNT_EXCEEDED",
                                                       Utility.GetNameWithContainer(NavigationUtilities.GetControllerOfDevice((IConfigObject)CurrentObject)), Convert.ToString(result, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Creates the ExternalSendclock propertyadapter.
        /// </summary>
        /// <param name="name">The name of the adapter.</param>
        /// <returns>The created adapter.</returns>
        private IPropertyAdapter CreateExternalSendclockPropertyAdapter(string name)
        {
            // Each call builds a new adapter bound to the core object and the facade's working
            // context.
            var propertyAdapter = new ExternalSendClockPropertyAdapter(this, CurrentObject.CoreObject, CurrentObject.HwcnBasicsFacade.WorkingContext);
            var namedValues = new List<NamedValue>();
            // The named value list holds a single entry with value 0.
            namedValues.Add(new NamedValue(string.Empty, (long)0));

            propertyAdapter.PropertyName = name;
            // The property is exposed as a long, the float send clock scaled by 1e6.
            propertyAdapter.PropertyType = typeof(long);
            propertyAdapter.GetHandler = GetHandlerExternalSendclock;
            propertyAdapter.SetHandler = SetHandlerExternalSendclock;
            propertyAdapter.NamedValues = namedValues;

            return propertyAdapter;
        }

        /// <summary>
        /// The get handler is called when someone is requesting a value for this property adapter.
        /// </summary>
        /// <returns>The value.</returns>
        private object GetHandlerExternalSendclock(PropertyAdapterBase info)
        {
            using (var bl = PnIOIFDecentralBLWrapperFactory.Create(CurrentObject))
            {
                // For example, a send clock of 0.25 reads as 250000; Convert.ToInt64 rounds to
                // nearest rather than truncating, which absorbs small float error from the
                // multiplication.
                return Convert.ToInt64(bl.ExternalSendClock * 1e6f);
            }
        }

        /// <summary>
        /// The set handler is called when someone is modifying the value of this property adapter.
        /// </summary>
        private void SetHandlerExternalSendclock(PropertyAdapterBase info, object value)
        {
            // The unboxing cast requires value to be a boxed long; any other boxed type throws
            // InvalidCastException before the check runs.
            if (CheckExternalSendclock((long)value))
            {
                // Reverses the getter's scaling, so 250000 is stored as 0.25.
                var newValue = Convert.ToSingle(value) / 1e6f;

                // The wrapper is disposed right after the write, once per set.
                using (var bl = PnIOIFDecentralBLWrapperFactory.Create(CurrentObject))
                {
                    bl.ExternalSendClock = newValue;
                }
            }
            else
            {
                // A rejected value reaches the user message as invariant-culture text.
                throw new ConfigOpennessUserException(
                    "PnFunctionsInterfaceSubmodulesFeedback", 
                    "OPN_ExternalSendclockCannotBeSet",
                    Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Checks whether the value matches one of the supported send clocks.
        /// </summary>
        private bool CheckExternalSendclock(long value)
        {
            List<long> sendclockOffset = new List<long>();
            // The out parameter replaces the list allocated just above.
            Utility.GetSupportedSendClockFactors12(CurrentObject, out sendclockOffset);
            // Linear scan over the supported factors; an empty list rejects every value, 0
            // included.
            foreach (long sc12 in sendclockOffset)
            {
                // For example, a factor of 32 accepts exactly 1000000, since 32 * 31250 = 1000000,
                // which the getter reports for a send clock of 1.0.
                if ((sc12 * 31250) == value)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
