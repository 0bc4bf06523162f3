using Siemens.Automation.ObjectFrame;

// In the namespace of IHwcnInfo, so that its callers, which import it for SuccessCode, find these forms of its calls.
namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// The attribute reads of <see cref="IHwcnInfo"/> in the form the safety parts call them, without a default
    /// value: an attribute that can't be read gives the type's default, and the success code tells so.
    /// </summary>
    public static class HwcnInfoExtensions
    {
        public static object GetCpuAttribute(this IHwcnInfo hwcnInfo, string attrName, ICoreObject cpu, ref SuccessCode success)
        {
            return hwcnInfo.GetCpuAttribute(attrName, cpu, ref success, null);
        }

        public static int GetCpuInt32Attribute(this IHwcnInfo hwcnInfo, string attrName, ICoreObject cpu, ref SuccessCode success)
        {
            return hwcnInfo.GetCpuInt32Attribute(attrName, cpu, ref success, 0);
        }

        public static long GetCpuInt64Attribute(this IHwcnInfo hwcnInfo, string attrName, ICoreObject cpu, ref SuccessCode success)
        {
            return hwcnInfo.GetCpuInt64Attribute(attrName, cpu, ref success, 0L);
        }

        public static uint GetCpuUInt32Attribute(this IHwcnInfo hwcnInfo, string attrName, ICoreObject cpu, ref SuccessCode success)
        {
            return hwcnInfo.GetCpuUInt32Attribute(attrName, cpu, ref success, 0u);
        }

        public static bool GetPeripheryBooleanAttribute(this IHwcnInfo hwcnInfo, string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success)
        {
            return hwcnInfo.GetPeripheryBooleanAttribute(attrName, cpu, periphery, ref success, false);
        }

        public static int GetPeripheryInt32Attribute(this IHwcnInfo hwcnInfo, string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success)
        {
            return hwcnInfo.GetPeripheryInt32Attribute(attrName, cpu, periphery, ref success, 0);
        }

        public static uint GetPeripheryUInt32Attribute(this IHwcnInfo hwcnInfo, string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success)
        {
            return hwcnInfo.GetPeripheryUInt32Attribute(attrName, cpu, periphery, ref success, 0u);
        }
    }
}
