/*
 * Exposes a fixed set of PROFINET central interface attributes as typed, read-only behavioral
 * properties on top of BLServiceBase. One override supplies the property names. The other
 * registers the matching private getter with BehaviorManager for each requested name. The public
 * properties look each value up by name through GetBLProperty, and each getter reads the attribute
 * of the same name from the config object with a fixed fallback value. A property therefore has to
 * appear, spelled the same and with the same type argument, in the name list, the switch, the
 * public property and the getter.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    /// <summary>
    /// Implements ITypedModelObjectCentralInterface through the public read-only properties below.
    /// It declares no fields of its own, so any state lives in the base class and the underlying
    /// config object.
    /// </summary>
    internal class PNCentralInterfaceBL : BLServiceBase, ITypedModelObjectCentralInterface
    {
        /// <summary>
        /// Both constructors are protected, so instances come only from derived types. They pass
        /// the service name and either a config object or a core object straight to the base class
        /// and do no further setup.
        /// </summary>
        protected PNCentralInterfaceBL(string blServiceName, IConfigBase configObject) : base(blServiceName, configObject)
        {
        }

        protected PNCentralInterfaceBL(string blServiceName, ICoreObject coreObject) : base(blServiceName, coreObject)
        {
        }

        /// <summary>
        /// Adds the twelve property names this service offers, and every one of them has a matching
        /// case in OnBLPropertyRegistrationRequest. A name added here without a case there gets no
        /// getter registered by this class.
        /// </summary>
        protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
            // A null list is ignored without raising an exception, so nothing is collected.
            if (behavioralPropertyNames == null)
            {
                return;
            }

            behavioralPropertyNames.Add("PnIoExchangeWithoutMMC");
            behavioralPropertyNames.Add("PnAllowOverwriteNoIActive");
            behavioralPropertyNames.Add("PnIoAddressTailoring");
            behavioralPropertyNames.Add("PnIoAddressTailoringEnabled");
            behavioralPropertyNames.Add("PnIoFastStartupMaxCount");
            behavioralPropertyNames.Add("PnIoMaxVgaAddress");
            behavioralPropertyNames.Add("PnIoScfAdaptionNonPow2Supported");
            behavioralPropertyNames.Add("PnIoSendClockFactor");
            behavioralPropertyNames.Add("PnIoSharedDeviceAssignmentSupp");
            behavioralPropertyNames.Add("PnPdevParametrizationDecentral");
            behavioralPropertyNames.Add("PnSendClockFactorTransient");
            behavioralPropertyNames.Add("PnIoMaxDeviceSubmoduleDataLength");
        }

        /// <summary>
        /// Registers the getter for one requested name. The type argument given to
        /// RegisterBLProperty must match the one used by the public property's GetBLProperty call;
        /// for example, both use uint for PnIoExchangeWithoutMMC.
        /// </summary>
        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            // There is no default branch, so a name without a case registers nothing and raises no
            // error.
            switch (blPropertyName)
            {
                case "PnIoExchangeWithoutMMC":
                    {
                        BehaviorManager.RegisterBLProperty<uint>("PnIoExchangeWithoutMMC", GetPnIoExchangeWithoutMMCBLP);
                        break;
                    }
                case "PnAllowOverwriteNoIActive":
                    {
                        BehaviorManager.RegisterBLProperty<bool>("PnAllowOverwriteNoIActive", GetPnAllowOverwriteNoIActiveBLP);
                        break;
                    }
                case "PnIoFastStartupMaxCount":
                    {
                        BehaviorManager.RegisterBLProperty<uint>("PnIoFastStartupMaxCount", GetPnIoFastStartupMaxCountBLP);
                        break;
                    }
                case "PnSendClockFactorTransient":
                    {
                        BehaviorManager.RegisterBLProperty<long>("PnSendClockFactorTransient", GetPnSendClockFactorTransientBLP);
                        break;
                    }
                case "PnPdevParametrizationDecentral":
                    {
                        BehaviorManager.RegisterBLProperty<uint>("PnPdevParametrizationDecentral", GetPnPdevParametrizationDecentralBLP);
                        break;
                    }
                case "PnIoSendClockFactor":
                    {
                        BehaviorManager.RegisterBLProperty<long>("PnIoSendClockFactor", GetPnIoSendClockFactorBLP);
                        break;
                    }
                case "PnIoSharedDeviceAssignmentSupp":
                    {
                        BehaviorManager.RegisterBLProperty<bool>("PnIoSharedDeviceAssignmentSupp", GetPnIoSharedDeviceAssignmentSuppBLP);
                        break;
                    }
                case "PnIoMaxVgaAddress":
                    {
                        // Only this registration passes the extra arguments null, true, true; the
                        // other eleven use the two-argument form.
                        BehaviorManager.RegisterBLProperty<int>("PnIoMaxVgaAddress", GetPnIoMaxVgaAddressBLP, null, true, true);
                        break;
                    }
                case "PnIoScfAdaptionNonPow2Supported":
                    {
                        BehaviorManager.RegisterBLProperty<bool>("PnIoScfAdaptionNonPow2Supported", GetPnIoScfAdaptionNonPow2SupportedBLP);
                        break;
                    }
                case "PnIoAddressTailoringEnabled":
                    {
                        BehaviorManager.RegisterBLProperty<bool>("PnIoAddressTailoringEnabled", GetPnIoAddressTailoringEnabledBLP);
                        break;
                    }
                case "PnIoAddressTailoring":
                    {
                        BehaviorManager.RegisterBLProperty<bool>("PnIoAddressTailoring", GetPnIoAddressTailoringBLP);
                        break;
                    }
                case "PnIoMaxDeviceSubmoduleDataLength":
                    {
                        BehaviorManager.RegisterBLProperty<int>("PnIoMaxDeviceSubmoduleDataLength", GetPnIoMaxDeviceSubmoduleDataLengthBLP);
                        break;
                    }
            }
        }
        #region Generic BL properties

        /// <summary>
        /// Each public property fetches the registered property by name and returns its
        /// PropertyValue without looking at the access code. Only PnIoMaxVgaAddress and
        /// PnSendClockFactorTransient have Has... properties that check whether the read succeeded.
        /// </summary>
        public uint PnIoExchangeWithoutMMC
        {
            get
            {
                return GetBLProperty<uint>("PnIoExchangeWithoutMMC").PropertyValue;
            }
        }

        public bool PnAllowOverwriteNoIActive
        {
            get
            {
                return GetBLProperty<bool>("PnAllowOverwriteNoIActive").PropertyValue;
            }
        }

        public uint PnIoFastStartupMaxCount
        {
            get
            {
                return GetBLProperty<uint>("PnIoFastStartupMaxCount").PropertyValue;
            }
        }

        public long PnSendClockFactorTransient
        {
            get
            {
                return GetBLProperty<long>("PnSendClockFactorTransient").PropertyValue;
            }
        }

        public uint PnPdevParametrizationDecentral
        {
            get
            {
                return GetBLProperty<uint>("PnPdevParametrizationDecentral").PropertyValue;
            }
        }

        public long PnIoSendClockFactor
        {
            get
            {
                return GetBLProperty<long>("PnIoSendClockFactor").PropertyValue;
            }
        }

        public bool PnIoSharedDeviceAssignmentSupp
        {
            get
            {
                return GetBLProperty<bool>("PnIoSharedDeviceAssignmentSupp").PropertyValue;
            }
        }

        public int PnIoMaxVgaAddress
        {
            get
            {
                return GetBLProperty<int>("PnIoMaxVgaAddress").PropertyValue;
            }
        }

        /// <summary>
        /// Ignores the value and reports only whether the read succeeded. A fresh
        /// AttributeAccessCode is handed to GetProperty, and its IsOkay state afterwards is the
        /// result.
        /// </summary>
        public bool HasPnIoMaxVgaAddress
        {
            get
            {
                AttributeAccessCode ac = new AttributeAccessCode();
                GetBLProperty<int>("PnIoMaxVgaAddress").GetProperty(ac);
                return ac.IsOkay;
            }
        }

        /// <summary>
        /// Same check as HasPnIoMaxVgaAddress, applied to PnSendClockFactorTransient with the long
        /// type it is registered with.
        /// </summary>
        public bool HasPnSendClockFactorTransient
        {
            get
            {
                AttributeAccessCode ac = new AttributeAccessCode();
                GetBLProperty<long>("PnSendClockFactorTransient").GetProperty(ac);
                return ac.IsOkay;
            }
        }

        public bool PnIoScfAdaptionNonPow2Supported
        {
            get
            {
                return GetBLProperty<bool>("PnIoScfAdaptionNonPow2Supported").PropertyValue;
            }
        }

        public bool PnIoAddressTailoringEnabled
        {
            get
            {
                return GetBLProperty<bool>("PnIoAddressTailoringEnabled").PropertyValue;
            }
        }

        public bool PnIoAddressTailoring
        {
            get
            {
                return GetBLProperty<bool>("PnIoAddressTailoring").PropertyValue;
            }
        }

        public int PnIoMaxDeviceSubmoduleDataLength
        {
            get
            {
                return GetBLProperty<int>("PnIoMaxDeviceSubmoduleDataLength").PropertyValue;
            }
        }

        #endregion Generic BL properties

        #region BLPropertyImplementation

        #region PnIoExchangeWithoutMMC

        /// <summary>
        /// Each getter casts ConfigObject to IConfigObject, which throws InvalidCastException if
        /// the object does not implement that interface. It then reads the attribute of the same
        /// name and passes ac through, so a caller such as the Has... properties can check the
        /// outcome. Here the fallback value is 0.
        /// </summary>
        private uint GetPnIoExchangeWithoutMMCBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<uint>("PnIoExchangeWithoutMMC", ac, 0);
        }

        #endregion PnIoExchangeWithoutMMC

        #region PnAllowOverwriteNoIActive

        /// <summary>
        /// Like the other bool getters, this one passes false as the fallback value.
        /// </summary>
        private bool GetPnAllowOverwriteNoIActiveBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnAllowOverwriteNoIActive", ac, false);
        }

        #endregion PnAllowOverwriteNoIActive

        #region PnIoFastStartupMaxCount

        private uint GetPnIoFastStartupMaxCountBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<uint>("PnIoFastStartupMaxCount", ac, 0);
        }

        #endregion PnIoFastStartupMaxCount

        #region PnSendClockFactorTransient

        /// <summary>
        /// Both send clock factor attributes are read as long, matching the long type used when
        /// they are registered and read back.
        /// </summary>
        private long GetPnSendClockFactorTransientBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<long>("PnSendClockFactorTransient", ac, 0);
        }

        #endregion PnSendClockFactorTransient

        #region PnPdevParametrizationDecentral

        private uint GetPnPdevParametrizationDecentralBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", ac, 0);
        }

        #endregion PnPdevParametrizationDecentral

        #region PnIoSendClockFactor

        private long GetPnIoSendClockFactorBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", ac, 0);
        }

        #endregion PnIoSendClockFactor

        #region PnIoSharedDeviceAssignmentSupp

        private bool GetPnIoSharedDeviceAssignmentSuppBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIoSharedDeviceAssignmentSupp", ac, false);
        }

        #endregion PnIoSharedDeviceAssignmentSupp

        #region PnIoMaxVgaAddress

        private int GetPnIoMaxVgaAddressBLP(AttributeAccessCode ac)
        {
            // Unlike the other numeric getters, which pass 0, this one passes 0x00000FFF (4095) as
            // the fallback value.
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<int>("PnIoMaxVgaAddress", ac, 0x00000FFF);
        }

        #endregion PnIoMaxVgaAddress

        #region PnIoScfAdaptionNonPow2Supported

        private bool GetPnIoScfAdaptionNonPow2SupportedBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIoScfAdaptionNonPow2Supported", ac, false);
        }

        #endregion PnIoScfAdaptionNonPow2Supported

        #region PnIoAddressTailoringEnabled

        private bool GetPnIoAddressTailoringEnabledBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIoAddressTailoringEnabled", ac, false);
        }

        #endregion PnIoAddressTailoringEnabled

        #region PnIoAddressTailoring

        private bool GetPnIoAddressTailoringBLP(AttributeAccessCode ac)
        {
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIoAddressTailoring", ac, false);
        }

        #endregion PnIoAddressTailoring

        #region PnIoMaxDeviceSubmoduleDataLength

        private int GetPnIoMaxDeviceSubmoduleDataLengthBLP(AttributeAccessCode ac)
        {
            // Passes 0 as the fallback, unlike PnIoMaxVgaAddress, the only other int getter in
            // this class.
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceSubmoduleDataLength", ac, 0);
        }

        #endregion PnIoMaxDeviceSubmoduleDataLength     
        #endregion BLPropertyImplementation
    }
}
