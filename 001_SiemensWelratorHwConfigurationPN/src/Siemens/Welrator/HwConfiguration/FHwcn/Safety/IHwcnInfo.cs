using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// What the hardware configuration tells the F-engine about CPUs and their F-peripheries.
    /// </summary>
    public interface IHwcnInfo
    {
        IList<string> GetCpuSupportedAttributeNames();

        IList<string> GetPeripherySupportedAttributeNames();

        object GetCpuAttribute(string attrName, ICoreObject cpu, ref SuccessCode success, object defaultValue);

        bool GetCpuBooleanAttribute(string attrName, ICoreObject cpu, ref SuccessCode success, bool defaultValue);

        int GetCpuInt32Attribute(string attrName, ICoreObject cpu, ref SuccessCode success, int defaultValue);

        long GetCpuInt64Attribute(string attrName, ICoreObject cpu, ref SuccessCode success, long defaultValue);

        uint GetCpuUInt32Attribute(string attrName, ICoreObject cpu, ref SuccessCode success, uint defaultValue);

        string GetCpuStringAttribute(string attrName, ICoreObject cpu, ref SuccessCode success, string defaultValue);

        object GetPeripheryAttribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, object defaultValue);

        bool GetPeripheryBooleanAttribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, bool defaultValue);

        int GetPeripheryInt32Attribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, int defaultValue);

        long GetPeripheryInt64Attribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, long defaultValue);

        uint GetPeripheryUInt32Attribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, uint defaultValue);

        string GetPeripheryStringAttribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, string defaultValue);

        ICollection<ICoreObject> GetAllFPeripheries(ICoreObject cpu);

        short GetNumberOfFPeripheries(ICoreObject cpu);

        ICoreObject GetAssignedControllerTarget(ICoreObject periphery);

        string GetControllerTargetAddressScope(ICoreObject controllerTarget);

        IEnumerable<ICoreObject> GetLinkedDeviceItems(ICoreObject coreObject);

        bool CpuContainsSdb99(ICoreObject cpu);

        /// <summary>The system data block 99 of the CPU (057's facade and 073's service give it, as the load service reads it).</summary>
        Siemens.Welrator.HwConfiguration.Basics.SystemData.ISystemDataBlock GetSDB99Block(ICoreObject subject);

        bool HasFdxModule(ICoreObject coreObject);

        bool IsModule(ICoreObject periphery);

        bool IsRack(ICoreObject periphery);

        /// <summary>Whether the periphery is a central one (both implementers give it).</summary>
        bool IsCentralPeriphery(ICoreObject periphery);

        bool IsValidModule(ICoreObject periphery);

        /// <summary>The online information of the online CPU (both implementers, 057's facade and 073's service, give it).</summary>
        IFOnlineCpuInfo GetOnlineCpuInfo(ICoreObject onlineCpuCore);

        /// <summary>The objects related to a device item by the relation (both implementers, 057's facade and 073's service,
        /// give it from the F-CPU info; 053's module model repair reads it).</summary>
        ICoreObjectCollection GetRelatedObjectOfDeviceItemsByRelationId(ICoreObject deviceItemCore, Siemens.Automation.ObjectFrame.Meta.RelationId relationId);
    }
}
