/*
 * Copies isochronous timing values from an uploaded data record into a CPU's configuration
 * attributes. A single shared instance remembers the Id of the last CPU it handled and skips any
 * later call for the same Id. Because of this, a second record for that CPU is ignored until a
 * different CPU has been processed in between. The record is parsed into an isochronous data block
 * struct, and its values are written as attributes.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Structs;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
  /// <summary>
  /// PN Isochron数据记录上载
  /// </summary>
  internal sealed class IsochronUploadHelper
  {
    /// <summary>
    /// 静态实例对象
    /// </summary>
    private static readonly IsochronUploadHelper s_Instance = new IsochronUploadHelper();

    /// <summary>
    /// 保存前一次core对象的Id
    /// </summary>
    private ObjectId m_PreviousCoreId;

    /// <summary>
    /// 获取此类对象的单实例对象
    /// </summary>
    /// <returns>单实例对象</returns>
    public static IsochronUploadHelper GetInstance()
    {
      // Every caller shares this one instance, so the remembered CPU Id is common to all uploads.
      return s_Instance;
    }

    /// <summary>
    /// 设置cpu相关属性.
    /// </summary>
    /// <param name="cpu">cpu核心对象</param>
    /// <param name="dataRecord">数据块字节数组</param>
    public void SetCpuRelevantAttributes(ICoreObject cpu, byte[] dataRecord)
    {
      if (cpu == null)
      {
        throw new ArgumentNullException(nameof(cpu));
      }

      if (dataRecord == null)
      {
        throw new ArgumentNullException(nameof(dataRecord));
      }

      // 获取cpu的核心对象的Id值
      var currentCoreObjectId = cpu.Id;

      // 若前后的Id值一样，则不执行
      if (m_PreviousCoreId == currentCoreObjectId)
      {
        // The Id is saved before the record is parsed, so the CPU counts as handled even if
        // parsing or an attribute write throws afterwards.
        return;
      }

      // 保存当前core对象的ID
      m_PreviousCoreId = currentCoreObjectId;
      // The struct parses the raw record bytes, and its TI, TO, TDC and CACF values are used
      // below.
      IsochronModeDataBlockStruct isoDataBlock = new IsochronModeDataBlockStruct(dataRecord);

      // 通过cpu核心对象获取到属性对象，以取得属性
      IConfigObject cpuConfigObject = (IConfigObject)cpu.GetConfigObject();
      // Isochronous mode is switched on for the CPU before any timing values are written.
      cpuConfigObject.AttributeAccess.SetAnyAttribute("PnIsochron", true);
      // TI and TO are overwritten only when the CPU's calculation mode is manual, and in any other
      // mode the existing values are kept.
      if (cpuConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIsoTiToCalcMode") == (int)EnumIsoTiToCalcMode.TiToCalcModeManual)
      {
        cpuConfigObject.AttributeAccess.SetAnyAttribute("PnIsoTi", isoDataBlock.TI);
        cpuConfigObject.AttributeAccess.SetAnyAttribute("PnIsoTo", isoDataBlock.TO);
      }

      // The send clock factor and CACF are written in every mode.
      cpuConfigObject.AttributeAccess.SetAnyAttribute("PnIoSendClockFactor", isoDataBlock.TDC);
      cpuConfigObject.AttributeAccess.SetAnyAttribute("PnIsoCacf", isoDataBlock.CACF);
    }
  }
}
