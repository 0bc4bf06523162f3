using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public interface IFCpuInfo
    {
        /// <summary>A whole-number attribute of the CPU (or periphery) as the hardware configuration holds it, else defaultValue (073's GlobalHwcnInfoService passes IHwcnInfo.GetCpuInt64Attribute through it).</summary>
        long GetInt64Attribute(string attrName, ICoreObject coreObject, ref SuccessCode success, long defaultValue);
    }
}
