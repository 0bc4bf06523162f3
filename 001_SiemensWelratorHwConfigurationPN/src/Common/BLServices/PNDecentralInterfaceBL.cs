/*
 * Exposes a fixed set of PROFINET decentral interface attributes as typed, read-only behavioral
 * properties on top of BLServiceBase. The name list and the registration switch cover the same
 * eight names: six int and two bool. The public properties look each value up by name through
 * GetBLProperty. Each registered getter reads the config attribute of the same name, with its own
 * fallback: 1440, 2880 or 0 for lengths, and false for flags. To add a property, keep its name and
 * type argument identical across the list, the switch, the public property and the getter.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    /// <summary>
    /// Implements ITypedModelObjectDecentralInterface only through the read-only properties below.
    /// It declares no fields, so any state lives in the base class and the config object.
    /// </summary>
    internal class PNDecentralInterfaceBL : BLServiceBase, ITypedModelObjectDecentralInterface
    {
        /// <summary>
        /// Both constructors are protected, so only derived types can create instances. They
        /// forward the service name and either a config object or a core object to the base class
        /// unchanged.
        /// </summary>
        protected PNDecentralInterfaceBL(string blServiceName, IConfigBase configObject) : base(blServiceName, configObject)
        {
        }

        protected PNDecentralInterfaceBL(string blServiceName, ICoreObject coreObject) : base(blServiceName, coreObject)
        {
        }

        /// <summary>
        /// Adds the eight property names offered here, and each has a matching case in
        /// OnBLPropertyRegistrationRequest. A name listed without a case gets no getter registered
        /// by this class.
        /// </summary>
        protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
            // A null list is skipped silently, and nothing is collected.
            if (behavioralPropertyNames == null)
            {
                return;
            }

            behavioralPropertyNames.Add("PnIoDeviceFSUPriority");
            behavioralPropertyNames.Add("PnIoGsdLegacyDataLengthConsistencyCheck");
            behavioralPropertyNames.Add("PnIoMaxDeviceDataLength");
            behavioralPropertyNames.Add("PnIoMaxDeviceInputDataLength");
            behavioralPropertyNames.Add("PnIoMaxDeviceInputNettoDataLength");
            behavioralPropertyNames.Add("PnIoMaxDeviceNettoDataLength");
            behavioralPropertyNames.Add("PnIoMaxDeviceOutputDataLength");
            behavioralPropertyNames.Add("PnIoMaxDeviceOutputNettoDataLength");
        }

        /// <summary>
        /// Registers the getter for one requested name. The type argument must match the one the
        /// public property passes to GetBLProperty: int for the six length properties, and bool for
        /// PnIoGsdLegacyDataLengthConsistencyCheck and PnIoDeviceFSUPriority.
        /// </summary>
        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            // Without a default branch, an unknown name registers nothing and raises no error.
            switch (blPropertyName)
            {
                case "PnIoMaxDeviceInputDataLength":
                    {
                        BehaviorManager.RegisterBLProperty<int>("PnIoMaxDeviceInputDataLength", GetPnIoMaxDeviceInputDataLengthBLP);
                        break;
                    }
                case "PnIoMaxDeviceOutputDataLength":
                    {
                        BehaviorManager.RegisterBLProperty<int>("PnIoMaxDeviceOutputDataLength", GetPnIoMaxDeviceOutputDataLengthBLP);
                        break;
                    }
                case "PnIoMaxDeviceDataLength":
                    {
                        BehaviorManager.RegisterBLProperty<int>("PnIoMaxDeviceDataLength", GetPnIoMaxDeviceDataLengthBLP);
                        break;
                    }
                case "PnIoGsdLegacyDataLengthConsistencyCheck":
                    {
                        BehaviorManager.RegisterBLProperty<bool>("PnIoGsdLegacyDataLengthConsistencyCheck", GetPnIoGsdLegacyDataLengthConsistencyCheckBLP);
                        break;
                    }
                case "PnIoMaxDeviceInputNettoDataLength":
                    {
                        BehaviorManager.RegisterBLProperty<int>("PnIoMaxDeviceInputNettoDataLength", GetPnIoMaxDeviceInputNettoDataLengthBLP);
                        break;
                    }
                case "PnIoMaxDeviceOutputNettoDataLength":
                    {
                        BehaviorManager.RegisterBLProperty<int>("PnIoMaxDeviceOutputNettoDataLength", GetPnIoMaxDeviceOutputNettoDataLengthBLP);
                        break;
                    }
                case "PnIoMaxDeviceNettoDataLength":
                    {
                        BehaviorManager.RegisterBLProperty<int>("PnIoMaxDeviceNettoDataLength", GetPnIoMaxDeviceNettoDataLengthBLP);
                        break;
                    }
                case "PnIoDeviceFSUPriority":
                    {
                        BehaviorManager.RegisterBLProperty<bool>("PnIoDeviceFSUPriority", GetPnIoDeviceFSUPriorityBLP);
                        break;
                    }
            }
        }

        #region Generic BL properties

        /// <summary>
        /// Each public property fetches the registered property by name and returns PropertyValue.
        /// No access code is examined here, so callers get the value alone.
        /// </summary>
        public int PnIoMaxDeviceInputDataLength
        {
            get
            {
                return GetBLProperty<int>("PnIoMaxDeviceInputDataLength").PropertyValue;
            }
        }

        public int PnIoMaxDeviceOutputDataLength
        {
            get
            {
                return GetBLProperty<int>("PnIoMaxDeviceOutputDataLength").PropertyValue;
            }
        }

        public int PnIoMaxDeviceDataLength
        {
            get
            {
                return GetBLProperty<int>("PnIoMaxDeviceDataLength").PropertyValue;
            }
        }

        public bool PnIoGsdLegacyDataLengthConsistencyCheck
        {
            get
            {
                return GetBLProperty<bool>("PnIoGsdLegacyDataLengthConsistencyCheck").PropertyValue;
            }
        }

        public int PnIoMaxDeviceInputNettoDataLength
        {
            get
            {
                return GetBLProperty<int>("PnIoMaxDeviceInputNettoDataLength").PropertyValue;
            }
        }

        public int PnIoMaxDeviceOutputNettoDataLength
        {
            get
            {
                return GetBLProperty<int>("PnIoMaxDeviceOutputNettoDataLength").PropertyValue;
            }
        }

        public int PnIoMaxDeviceNettoDataLength
        {
            get
            {
                return GetBLProperty<int>("PnIoMaxDeviceNettoDataLength").PropertyValue;
            }
        }

        public bool PnIoDeviceFSUPriority
        {
            get
            {
                return GetBLProperty<bool>("PnIoDeviceFSUPriority").PropertyValue;
            }
        }

        #endregion Generic BL properties

        #region BLPropertyImplementation

        #region PnIoMaxDeviceInputDataLength

        /// <summary>
        /// Casts ConfigObject to IConfigObject, which throws InvalidCastException if the object
        /// does not implement it. It then reads the attribute of the same name, passing ac through
        /// and using 1440 as the fallback value.
        /// </summary>
        private int GetPnIoMaxDeviceInputDataLengthBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceInputDataLength", ac, 1440);
        }

        #endregion PnIoMaxDeviceInputDataLength

        #region PnIoMaxDeviceOutputDataLength

        /// <summary>
        /// Uses the same 1440 fallback as the input getter.
        /// </summary>
        private int GetPnIoMaxDeviceOutputDataLengthBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceOutputDataLength", ac, 1440);
        }

        #endregion PnIoMaxDeviceOutputDataLength

        #region PnIoMaxDeviceDataLength

        /// <summary>
        /// Its fallback, 2880, equals 1440 + 1440, the fallbacks of the input and output getters
        /// added together.
        /// </summary>
        private int GetPnIoMaxDeviceDataLengthBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceDataLength", ac, 2880);
        }

        #endregion PnIoMaxDeviceDataLength

        #region PnIoGsdLegacyDataLengthConsistencyCheck

        private bool GetPnIoGsdLegacyDataLengthConsistencyCheckBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIoGsdLegacyDataLengthConsistencyCheck", ac, false);
        }

        #endregion PnIoGsdLegacyDataLengthConsistencyCheck

        #region PnIoMaxDeviceInputNettoDataLength

        /// <summary>
        /// The three netto getters pass 0 as the fallback, unlike the non-netto length getters,
        /// which pass 1440 or 2880.
        /// </summary>
        private int GetPnIoMaxDeviceInputNettoDataLengthBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceInputNettoDataLength", ac, 0);
        }

        #endregion PnIoMaxDeviceInputNettoDataLength

        #region PnIoMaxDeviceOutputNettoDataLength

        private int GetPnIoMaxDeviceOutputNettoDataLengthBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceOutputNettoDataLength", ac, 0);
        }

        #endregion PnIoMaxDeviceOutputNettoDataLength

        #region PnIoMaxDeviceNettoDataLength

        private int GetPnIoMaxDeviceNettoDataLengthBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceNettoDataLength", ac, 0);
        }

        #endregion PnIoMaxDeviceNettoDataLength

        #region PnIoDeviceFSUPriority

        /// <summary>
        /// Like the other bool getter, this one passes false as the fallback value.
        /// </summary>
        private bool GetPnIoDeviceFSUPriorityBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", ac, false);
        }

        #endregion PnIoDeviceFSUPriority
        #endregion BLPropertyImplementation
    }
}
