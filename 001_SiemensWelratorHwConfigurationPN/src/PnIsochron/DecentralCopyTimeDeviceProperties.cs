/*
 * Reads a controller module's isochronous copy-time and timing settings as unsigned values, each
 * taken from a named attribute of the module's configuration object. The constructor stores the
 * controller core object, and each property getter uses that stored reference. Every getter
 * fetches the configuration object again and reads one attribute, so nothing is cached and each
 * read shows the attribute's value at that moment.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
  /// <summary>
  /// 实现属性DecentralCopyTimeDeviceProperties类
  /// </summary>
  internal class DecentralCopyTimeDeviceProperties : ICopyTimeDeviceProperties
  {
    /// <summary>
    /// 控制器核心对象
    /// </summary>
    private ICoreObject m_ControllerModule;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="controllerModule">控制器核心对象</param>
    public DecentralCopyTimeDeviceProperties(ICoreObject controllerModule)
    {
      // A null module is rejected here because every property getter calls into the stored
      // reference.
      if (controllerModule == null)
      {
        throw new ArgumentNullException(nameof(controllerModule));
      }

      m_ControllerModule = controllerModule;
    }

    /// <summary>
    /// 从控制器的属性中获得BaseTimeInputs
    /// </summary>
    public uint BaseTimeInputs
    {
      get
      {
        // The configuration object is fetched again on each read rather than kept in a field, so a
        // changed attribute value is seen on the next access.
        IConfigObject co = (IConfigObject)m_ControllerModule.GetConfigObject();

        // The attribute is read as uint, the same type every property of this class returns.
        return co.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeInputBase");
      }
    }

    /// <summary>
    /// 从控制器的属性中获得CopyTimeInputByte
    /// </summary>
    public uint CopyTimeInputByte
    {
      get
      {
        IConfigObject co = (IConfigObject)m_ControllerModule.GetConfigObject();

        // Input byte copy time comes from its own attribute, separate from the input base value
        // above.
        return co.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeInputByte");
      }
    }

    /// <summary>
    /// 从控制器的属性中获得CopyTimeOutputBase
    /// </summary>
    public uint CopyTimeOutputBase
    {
      get
      {
        IConfigObject co = (IConfigObject)m_ControllerModule.GetConfigObject();

        return co.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeOutputBase");
      }
    }

    /// <summary>
    /// 从控制器的属性中获得CopyTimeOutputByte
    /// </summary>
    public uint CopyTimeOutputByte
    {
      get
      {
        IConfigObject co = (IConfigObject)m_ControllerModule.GetConfigObject();

        return co.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeOutputByte");
      }
    }

    /// <summary>
    /// 从控制器的属性中获得CopyTimeInputSubmodule
    /// </summary>
    public uint CopyTimeInputSubmodule
    {
      get
      {
        IConfigObject co = (IConfigObject)m_ControllerModule.GetConfigObject();

        // Input and output submodule copy times come from two separate attributes, so either can
        // be read without the other.
        return co.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeInputSubmodule");
      }
    }

    /// <summary>
    /// 从控制器的属性中获得CopyTimeOutputSubmodule
    /// </summary>
    public uint CopyTimeOutputSubmodule
    {
      get
      {
        IConfigObject co = (IConfigObject)m_ControllerModule.GetConfigObject();

        return co.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeOutputSubmodule");
      }
    }

    /// <summary>
    /// 从控制器的属性中获得PnIsoInterruptLatency
    /// </summary>
    public uint PnIsoInterruptLatency
    {
      get
      {
        IConfigObject co = (IConfigObject)m_ControllerModule.GetConfigObject();

        // The property name and the attribute key match here, while the other properties add a
        // "PnIso" prefix to form the key.
        return co.AttributeAccess.GetAnyAttribute<uint>("PnIsoInterruptLatency");
      }
    }

    /// <summary>
    /// 从控制器的属性中获得ProvisionTime
    /// </summary>
    public uint ProvisionTime
    {
      get
      {
        IConfigObject co = (IConfigObject)m_ControllerModule.GetConfigObject();

        // Unlike the copy-time getters, this key has no "CopyTime" part.
        return co.AttributeAccess.GetAnyAttribute<uint>("PnIsoProvisionTime");
      }
    }
  }
}
