/*
 * Answers hardware-configuration questions about failsafe CPUs and their peripheries by forwarding
 * them to an IFCpuInfo service. That service, a failsafe know-how object and a developer-setting
 * service are registered in OnPostAttach and resolved lazily on first use. Most attribute getters
 * follow the same path: CheckRegistration rejects a null cpu and reports whether IFCpuInfo is
 * available. The library attribute name is then mapped to its hardware-configuration name, and the
 * value is read from IFCpuInfo. GetCpuAttribute also reshapes three attributes into dictionaries
 * or lists of OB numbers, and the explicit IPlusHwcnInfo member wraps GetPeripheryAttribute for
 * callers holding wrapped CPU and module objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Tia {
    class GlobalHwcnInfoService 
        : AbstractDlc
        , IHwcnInfo
        , IPlusHwcnInfo {
        #region Private Members
        /// <summary>
        /// These fields cache the resolved services; a null field is resolved again on the next
        /// property access.
        /// </summary>
        private IFCpuInfo m_FCpuInfo;
        private IFailsafeDevSetting m_FailsafeDevSetting;
        private IFailsafeKnowHow m_FailsafeKnowHow;
        #endregion

        private GlobalHwcnInfoService() {
            
        }

        #region Overrides of AbstractDlc
        /// <summary>
        /// The three Register calls bind interfaces to service names, and the lazy properties below
        /// call Resolve only against these registrations.
        /// </summary>
        protected override void OnPostAttach() {
            Register<IFCpuInfo>("Siemens.Welrator.Hwcn.FHwcn.FEngineItf.FCpuInfo");
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
        }
        #endregion

        #region Private Methods/Properties
        /// <summary>
        /// The know-how object is not resolved itself; it is taken from the resolved factory and
        /// then cached.
        /// </summary>
        private IFailsafeKnowHow FailsafeKnowHow {
            get {
                if(m_FailsafeKnowHow == null) {
                    m_FailsafeKnowHow = Resolve<IFailsafeKnowHowFactory>().FailsafeKnowHow;
                }
                return m_FailsafeKnowHow;
            }
        }
        private IFCpuInfo FCpuInfo {
            get {
                if(m_FCpuInfo == null) {
                    m_FCpuInfo = Resolve<IFCpuInfo>();
                }
                return m_FCpuInfo;
            }
        }
        private IFailsafeDevSetting FailsafeDevSetting {
            get {
                if(m_FailsafeDevSetting == null) {
                    m_FailsafeDevSetting = Resolve<IFailsafeDevSetting>();
                }
                return m_FailsafeDevSetting;
            }
        }

        #endregion
       
        /// <summary>
        /// These three forward directly without CheckRegistration, so the argument goes to FCpuInfo
        /// unchecked.
        /// </summary>
        public bool IsValidModule(ICoreObject periphery) {
            return FCpuInfo.IsValidModule(periphery);
        }

        public bool IsModule(ICoreObject periphery) {
            return FCpuInfo.IsModule(periphery);
        }

        public bool IsRack(ICoreObject periphery) {
            return FCpuInfo.IsRack(periphery);
        }

        /// <summary>
        /// There are three outcomes: the full list from FCpuInfo; an empty Collection when the
        /// developer setting is active, whatever the configuration holds; or an empty List when
        /// IFCpuInfo is unavailable.
        /// </summary>
        public ICollection<ICoreObject> GetAllFPeripheries(ICoreObject cpu) {
            if (CheckRegistration(cpu)) {
                if (FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.AdaptConnectedFIOtoNonFactSafe))
                {
                    return new Collection<ICoreObject>();
                }
                else
                {
                    return FCpuInfo.GetAllFPeripheries(cpu);
                }
            }
            return new List<ICoreObject>();
        }

        /// <summary>
        /// Returns null instead of a default when IFCpuInfo is unavailable; a null periphery throws
        /// in CheckRegistration.
        /// </summary>
        public ICoreObject GetAssignedControllerTarget(ICoreObject periphery) {
            if (CheckRegistration(periphery)) {
                return FCpuInfo.GetAssignedControllerTarget(periphery);
            }
            return null;
        }

        /// <summary>
        /// On a failed registration, success becomes NotRegistered and defaultValue comes back
        /// untouched. Otherwise the value is read under the mapped name, and the special cases
        /// below test the caller's original attrName, not the mapped one.
        /// </summary>
        public object GetCpuAttribute(string attrName, ICoreObject cpu, ref SuccessCode success, object defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            // A null mapping means the know-how has no translation, so the name is used as given.
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if(attributeName == null) {
                attributeName = attrName;
            }
            object attributeValue = FCpuInfo.GetAttribute(attributeName, cpu, ref success, defaultValue);

            // The list is rekeyed from 30 upward, e.g. List<uint>{100, 200} becomes {30:100,
            // 31:200}. A non-null value that is not a List<uint> is replaced by an empty
            // dictionary.
            if (attrName == "ExecutionIntervalOB3x" || attrName == "TimeScaleOB3x") {
                if (attributeValue != null) {
                    List<uint> valueList = attributeValue as List<uint>;
                    Dictionary<int, uint> valueDict = new Dictionary<int, uint>();
                    if (valueList != null) {
                        for (int i = 0; i < valueList.Count; i++) {
                            valueDict.Add(30 + i, valueList[i]);
                        }
                    }
                    attributeValue = valueDict;
                }
            }
            else if (attrName == "IecplOBNumbers") {
                /* we have to check if it is an advanced PLCSIM target . if yes we skip the splitting*/
                if (((VELVOTROInfo)IecplUtilities.GetTargetInfo(cpu)).IsPlusPLC) {
                    // For that target kind the caller gets the raw value as stored, with no
                    // splitting or filtering.
                    return attributeValue;
                }
                // The value is treated as ';'-separated ranges, e.g. "1;30-32;80" yields 1, 30, 31
                // and 32, while 80 is dropped by the failsafe filter.
                string[] ranges = attributeValue.ToString().Split(';');
                List<int> obValues = new List<int>();
                foreach (string range in ranges) {
                    var rangeVal = GetRangeValues(range);// get lower and upper value of an OB-Range.
                    for (int val = rangeVal.Key; val <= rangeVal.Value; val++) {
                        if (IsFailsafeOBNumber(val)) {// add only failsafe OB-Number 
                            obValues.Add(val);
                        }
                    }
                }
                // The stored string is replaced by a List<int>, so callers of this attribute
                // receive a different type than the other attributes.
                attributeValue = obValues;
            }
            
            return attributeValue;
        }
       
        /// <summary>
        /// The typed CPU getters follow the same registration check and name mapping as
        /// GetCpuAttribute, without any post-processing.
        /// </summary>
        public bool GetCpuBooleanAttribute(string attrName, ICoreObject cpu, ref SuccessCode success, bool defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if (attributeName == null) {
                attributeName = attrName;
            }
            return FCpuInfo.GetBooleanAttribute(attributeName, cpu, ref success, defaultValue);
        }

        public int GetCpuInt32Attribute(string attrName, ICoreObject cpu, ref SuccessCode success, int defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if (attributeName == null) {
                attributeName = attrName;
            }
            return FCpuInfo.GetInt32Attribute(attributeName, cpu, ref success, defaultValue);
        }

        public long GetCpuInt64Attribute(string attrName, ICoreObject cpu, ref SuccessCode success, long defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if (attributeName == null) {
                attributeName = attrName;
            }
            return FCpuInfo.GetInt64Attribute(attributeName, cpu, ref success, defaultValue);
        }

        public string GetCpuStringAttribute(string attrName, ICoreObject cpu, ref SuccessCode success, string defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if (attributeName == null) {
                attributeName = attrName;
            }
            return FCpuInfo.GetStringAttribute(attributeName, cpu, ref success, defaultValue);
        }

        /// <summary>
        /// This and GetPeripherySupportedAttributeNames both return the same FCpuInfo list.
        /// </summary>
        public IList<string> GetCpuSupportedAttributeNames() {
            return FCpuInfo.GetSupportedAttributeNames();
        }

        public uint GetCpuUInt32Attribute(string attrName, ICoreObject cpu, ref SuccessCode success, uint defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if (attributeName == null) {
                attributeName = attrName;
            }
            return FCpuInfo.GetUInt32Attribute(attributeName, cpu, ref success, defaultValue);
        }

        /// <summary>
        /// Returns 0 rather than a success code when IFCpuInfo is unavailable.
        /// </summary>
        public short GetNumberOfFPeripheries(ICoreObject cpu) {
            if (!CheckRegistration(cpu)) {
                return 0;
            }
            return FCpuInfo.GetNumberOfFPeripheries(cpu);
        }

        /// <summary>
        /// The cpu argument is used only for the registration check; the attribute itself is read
        /// from periphery.
        /// </summary>
        public object GetPeripheryAttribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, object defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if (attributeName == null) {
                attributeName = attrName;
            }
            return FCpuInfo.GetAttribute(attributeName, periphery, ref success, defaultValue);
        }

        public bool IsCentralPeriphery(ICoreObject periphery) {
            return FCpuInfo.IsCentralPeriphery(periphery);
        }

        public bool GetPeripheryBooleanAttribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, bool defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if (attributeName == null) {
                attributeName = attrName;
            }
            return FCpuInfo.GetBooleanAttribute(attributeName, periphery, ref success, defaultValue);
        }

        public int GetPeripheryInt32Attribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, int defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if (attributeName == null) {
                attributeName = attrName;
            }
            return FCpuInfo.GetInt32Attribute(attributeName, periphery, ref success, defaultValue);
        }

        public long GetPeripheryInt64Attribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, long defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if (attributeName == null) {
                attributeName = attrName;
            }
            return FCpuInfo.GetInt64Attribute(attributeName, periphery, ref success, defaultValue);
        }

        public string GetPeripheryStringAttribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, string defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if (attributeName == null) {
                attributeName = attrName;
            }
            return FCpuInfo.GetStringAttribute(attributeName, periphery, ref success, defaultValue);
        }

        public IList<string> GetPeripherySupportedAttributeNames() {
            return FCpuInfo.GetSupportedAttributeNames();
        }

        public bool HasFdxModule(ICoreObject coreObject) {
            return FCpuInfo.HasFdxModule(coreObject);
        }

        public bool CpuContainsSdb99(ICoreObject subject) {
            return FCpuInfo.CpuContainsSdb99(subject);
        }

        public ISystemDataBlock GetSDB99Block(ICoreObject subject){
            return FCpuInfo.GetSDB99Block(subject);
        }

        public IEnumerable<ICoreObject> GetLinkedDeviceItems(ICoreObject coreObject) {
            return FCpuInfo.GetLinkedDeviceItems(coreObject);
        }

        public string GetControllerTargetAddressScope(ICoreObject controllerTarget) {
            return FCpuInfo.GetControllerTargetAddressScope(controllerTarget);
        }

        /// <summary>
        /// Handlers are attached directly to the FCpuInfo event, so they are raised by that
        /// service, and accessing FCpuInfo here triggers its lazy resolve.
        /// </summary>
        public event EventHandler<CoreObjectEventArgs> AnyControllerTargetAdded {
            add {
                FCpuInfo.OnAnyChangeableControllerTargetInitialized += value;
            }
            remove {
                FCpuInfo.OnAnyChangeableControllerTargetInitialized -= value;
            }
        }

        /// <summary>
        /// The incoming success value acts as an input here: NotRegistered on entry turns the call
        /// into a write of defaultValue under the unmapped attrName. The call then returns
        /// defaultValue if the write succeeds and 0 otherwise.
        /// </summary>
        public uint GetPeripheryUInt32Attribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, uint defaultValue) {
            if (!CheckRegistration(cpu)) {
                success = SuccessCode.NotRegistered;
                return defaultValue;
            }
            if (success == SuccessCode.NotRegistered) {
                success = FCpuInfo.SetUInt32Attribute(attrName, periphery, defaultValue);
                if (success == SuccessCode.Success) {
                    return defaultValue;
                }
                else {
                    return 0;
                }
            }

            // Any other incoming success value takes the normal mapped read path.
            string attributeName = FailsafeKnowHow.MapLibNameToHwcnName(attrName);
            if (attributeName == null) {
                attributeName = attrName;
            }
            return FCpuInfo.GetUInt32Attribute(attributeName, periphery, ref success, defaultValue);
        }

        public ICoreObjectCollection GetRelatedObjectOfDeviceItemsByRelationId(ICoreObject deviceItemCore, RelationId relationId) {
            return FCpuInfo.GetRelatedObjectOfDeviceItemsByRelationId(deviceItemCore, relationId);
        }

        public IFOnlineCpuInfo GetOnlineCpuInfo(ICoreObject onlineCpuCore) {
            return FCpuInfo.GetFOnlineCpuInfo(onlineCpuCore);
        }

        /// <summary>
        /// Both the CPU and the module are unwrapped to their core objects. Because the default
        /// value is null, a missing attribute comes back as null, so the result
        /// is false.
        /// </summary>
        bool IPlusHwcnInfo.TryGetAttribute(string attributeName, IUnspecificCpu cpu, IFModule module, out object attribute) {
            // Arguments are checked before either object is unwrapped, so a null argument throws
            // here rather than inside the unwrapping call.
            if (attributeName == null) {
                throw new ArgumentNullException("attributeName");
            }
            if (cpu == null) {
                throw new ArgumentNullException("cpu");
            }
            if (module == null) {
                throw new ArgumentNullException("module");
            }

            // Invocation of the real GetPeripheryAttribute() method.
            SuccessCode resultCode = SuccessCode.NotRegistered;
            // resultCode starts as NotRegistered and is then discarded, so only whether the
            // attribute is null decides the result.
            attribute = GetPeripheryAttribute(attributeName,
                                              cpu.ExtractEncapsulatedCoreObject(),
                                              module.ExtractEncapsulatedCoreObject(),
                                              ref resultCode,
                                              defaultValue: null);
            return attribute != null;
        }
        /// <summary>
        /// Throws for a null cpu before touching the service. Otherwise the FCpuInfo access itself
        /// performs the lazy resolve, so the first registered call resolves IFCpuInfo.
        /// </summary>
        private bool CheckRegistration(ICoreObject cpu) {
            if(cpu == null) {
                throw new ArgumentNullException("cpu");
            }
            return FCpuInfo!=null ;
        }

        /// <summary>
        /// Accepts 1 and the inclusive range 30 to 39, e.g. 30 and 39 pass while 29 and 40 fail.
        /// </summary>
        private bool IsFailsafeOBNumber(int obNumber) {
            if (obNumber == 1) {
                return true;
            }
            if (obNumber >= 30 && obNumber <= 39) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the lower and upper value of an OB-Range.
        /// </summary>
        private KeyValuePair<int,int> GetRangeValues(string range) {
            // Unparseable parts stay 0 because int.TryParse sets its out value to 0 on failure.
            // For example, "5" gives (5,5), " 30 - 35 " gives (30,35), "1-2-3" gives (0,0), and an
            // empty piece from a trailing ';' gives (0,0), which the failsafe filter then drops.
            int lowerValue=0;
            int upperValue=0;
            if (range.Contains("-")) {
                string[] values = range.Split('-');
                if (values.Length == 2) {
                    int.TryParse(values[0].Trim(), out lowerValue);
                    int.TryParse(values[1].Trim(), out upperValue);
                }
            }
            else {
                int.TryParse(range.Trim(), out lowerValue);
                upperValue = lowerValue;
            }
            return new KeyValuePair<int, int>(lowerValue, upperValue);
        }
    }
}
