using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// The hardware configuration's information on F-CPUs and their F-peripheries, as the safety program's hardware
    /// information service (073's GlobalHwcnInfoService) reads it: the attributes by name (the success code tells
    /// whether one was found), the F-peripheries of a CPU, the controller target a periphery is assigned to, the SDB 99.
    /// </summary>
    public interface IFCpuInfo
    {
        bool IsValidModule(ICoreObject periphery);

        bool IsModule(ICoreObject periphery);

        bool IsRack(ICoreObject periphery);

        ICollection<ICoreObject> GetAllFPeripheries(ICoreObject cpu);

        ICoreObject GetAssignedControllerTarget(ICoreObject periphery);

        short GetNumberOfFPeripheries(ICoreObject cpu);

        bool IsCentralPeriphery(ICoreObject periphery);

        object GetAttribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, object defaultValue);

        bool GetBooleanAttribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, bool defaultValue);

        int GetInt32Attribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, int defaultValue);

        long GetInt64Attribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, long defaultValue);

        string GetStringAttribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, string defaultValue);

        uint GetUInt32Attribute(string attributeName, ICoreObject coreObject, ref SuccessCode success, uint defaultValue);

        SuccessCode SetUInt32Attribute(string attributeName, ICoreObject coreObject, uint value);

        IList<string> GetSupportedAttributeNames();

        bool HasFdxModule(ICoreObject coreObject);

        bool CpuContainsSdb99(ICoreObject subject);

        ISystemDataBlock GetSDB99Block(ICoreObject subject);

        IEnumerable<ICoreObject> GetLinkedDeviceItems(ICoreObject coreObject);

        string GetControllerTargetAddressScope(ICoreObject controllerTarget);

        ICoreObjectCollection GetRelatedObjectOfDeviceItemsByRelationId(ICoreObject deviceItemCore, RelationId relationId);

        IFOnlineCpuInfo GetFOnlineCpuInfo(ICoreObject onlineCpuCore);
        /// <summary>Whether the I/O address (LADDR) of the CPU names a device described by a GSD file (050's F-communication check).</summary>
        bool IsGsdIoDevice(ICoreObject cpu, ushort laddr);
        /// <summary>Whether the service pack feature of the given product and feature versions is installed.</summary>
        bool IsServicePackFeatureInstalled(string productVersion, string featureVersion);
        /// <summary>The hardware identifier of the module at the base address of the CPU (050's cover cache).</summary>
        long GetAssociatedHwIdentifier(ICoreObject cpu, ushort baseAddress);

        /// <summary>Raised when a controller target that can change is initialized.</summary>
        event EventHandler<CoreObjectEventArgs> OnAnyChangeableControllerTargetInitialized;

        /// <summary>Raised when an F-periphery was added to a CPU (the sender is the CPU's core object).</summary>
        event EventHandler<PeripheryEventArgs> PeripheryAdded;

        /// <summary>Raised when an F-periphery was removed from a CPU (the sender is the CPU's core object).</summary>
        event EventHandler<PeripheryEventArgs> PeripheryRemoved;

        /// <summary>Raised when an attribute of an F-periphery changed (the sender is the CPU's core object).</summary>
        event EventHandler<PeripheryAttributeChangedEventArgs> PeripheryAttributeChanged;
    }
}
