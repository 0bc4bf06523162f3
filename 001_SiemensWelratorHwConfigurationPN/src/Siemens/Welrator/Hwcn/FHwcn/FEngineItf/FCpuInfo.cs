/*
 * Serves the safety program's queries on F-CPUs as a DLC. The working context arrives through
 * Attach and is cleared by Detach. While it is set, GetFOnlineCpuInfo loads the framework's online
 * service from that context's DLC manager and wraps it, together with the online CPU, in an
 * FOnlineCpuInfo. GetInt32Attribute reads one int attribute from an object's configuration object
 * and reports through the success code whether the read went through. Clone creates a new instance
 * on another context and does not copy this one.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Hwcn.FHwcn.FEngineItf
{
    /// <summary>
    /// The DLC that gives the safety program (073's GlobalHwcnInfoService) the hardware configuration's information on
    /// F-CPUs: an attribute of a CPU as its configuration object holds it (e.g. "Failsafe_SafetyMode", 1 where the CPU's
    /// failsafe functionality is active); the members no caller in the tree reaches are not written.
    /// </summary>
    public sealed class FCpuInfo : IDlc, IFCpuInfo
    {
        /// <summary>
        /// Set by Attach and cleared by Detach. While it is null, GetFOnlineCpuInfo passes a null
        /// online service to FOnlineCpuInfo and does not throw.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        public string ClassName => GetType().FullName;

        public IWorkingContext WorkingContext => m_WorkingContext;

        /// <summary>
        /// Always OK, so this DLC never holds up unloading.
        /// </summary>
        public PreDetachResults CanUnload => PreDetachResults.OK;

        public bool Attach(IWorkingContext workingContext)
        {
            // A null context throws ArgumentNullException before the field is assigned, so any
            // earlier context stays in place.
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            return true;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            // After this, GetFOnlineCpuInfo no longer reaches the online service until Attach runs
            // again.
            m_WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            // The clone shares no state with this instance and is attached to the given context,
            // which must not be null.
            var clone = new FCpuInfo();
            clone.Attach(workingContext);
            return clone;
        }

        /// <summary>The attribute of the object's configuration object; the default, and an error, where it has none or holds no int.</summary>
        public int GetInt32Attribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, int defaultValue)
        {
            IConfigObject configObject = coreObject.GetConfigObject();
            // If GetConfigObject returns null, the read ends with Error and the caller's default;
            // for example, a default of 0 comes back as 0.
            if (configObject == null)
            {
                success = SuccessCode.Error;
                return defaultValue;
            }
            // Each call uses a new access code, so the outcome reported is that of this read
            // alone.
            var accessCode = new AttributeAccessCode();
            // Because the default is an int, the read is typed as int, and defaultValue is passed
            // as its fallback.
            int value = configObject.AttributeAccess.GetAnyAttribute(attributeName, accessCode, defaultValue);
            // The value is returned whatever the outcome, and only success tells the caller
            // whether it came from the attribute. For example, "Failsafe_SafetyMode" on a CPU in
            // safety mode gives 1 with Success.
            success = accessCode.IsOkay ? SuccessCode.Success : SuccessCode.Error;
            return value;
        }

        public bool IsValidModule(ICoreObject periphery) => throw NotWritten();

        public bool IsModule(ICoreObject periphery) => throw NotWritten();

        public bool IsRack(ICoreObject periphery) => throw NotWritten();

        public ICollection<ICoreObject> GetAllFPeripheries(ICoreObject cpu) => throw NotWritten();

        public ICoreObject GetAssignedControllerTarget(ICoreObject periphery) => throw NotWritten();

        public short GetNumberOfFPeripheries(ICoreObject cpu) => throw NotWritten();

        public bool IsCentralPeriphery(ICoreObject periphery) => throw NotWritten();

        public object GetAttribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, object defaultValue) => throw NotWritten();

        public bool GetBooleanAttribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, bool defaultValue) => throw NotWritten();

        public long GetInt64Attribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, long defaultValue) => throw NotWritten();

        public string GetStringAttribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, string defaultValue) => throw NotWritten();

        public uint GetUInt32Attribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, uint defaultValue) => throw NotWritten();

        public SuccessCode SetUInt32Attribute(string attributeName, ICoreObject coreObject, uint value) => throw NotWritten();

        public IList<string> GetSupportedAttributeNames() => throw NotWritten();

        public bool HasFdxModule(ICoreObject coreObject) => throw NotWritten();

        public bool CpuContainsSdb99(ICoreObject subject) => throw NotWritten();

        public ISystemDataBlock GetSDB99Block(ICoreObject subject) => throw NotWritten();

        public IEnumerable<ICoreObject> GetLinkedDeviceItems(ICoreObject coreObject) => throw NotWritten();

        public string GetControllerTargetAddressScope(ICoreObject controllerTarget) => throw NotWritten();

        public ICoreObjectCollection GetRelatedObjectOfDeviceItemsByRelationId(ICoreObject deviceItemCore, RelationId relationId) => throw NotWritten();

        /// <summary>The information on the online CPU, its operating mode as the framework's online service reads it.</summary>
        public IFOnlineCpuInfo GetFOnlineCpuInfo(ICoreObject onlineCpuCore) =>
            new FOnlineCpuInfo(onlineCpuCore, m_WorkingContext?.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService") as IOnlineService);

        public bool IsGsdIoDevice(ICoreObject cpu, ushort laddr) => throw NotWritten();

        public bool IsServicePackFeatureInstalled(string productVersion, string featureVersion) => throw NotWritten();

        public long GetAssociatedHwIdentifier(ICoreObject cpu, ushort baseAddress) => throw NotWritten();

        /// <summary>Raised by the hardware configuration's changes of controller targets; none are made through this class.</summary>
        public event EventHandler<CoreObjectEventArgs> OnAnyChangeableControllerTargetInitialized;

        public event EventHandler<PeripheryEventArgs> PeripheryAdded;

        public event EventHandler<PeripheryEventArgs> PeripheryRemoved;

        public event EventHandler<PeripheryAttributeChangedEventArgs> PeripheryAttributeChanged;

        private static NotSupportedException NotWritten() => new NotSupportedException("this member of the hardware configuration's F-CPU information is not written");
    }
}
