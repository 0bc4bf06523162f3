/*
 * Answers isochronous queries about an IO system by wrapping each request in method data and
 * passing it to the IO system object. Method data comes from a basics facade that is loaded by
 * name through the working context's DLC manager the first time it is needed, and then reused. The
 * IO system provider is created lazily in the same way. A null IO system never throws: each method
 * returns a fixed default instead, such as 0, -1, uint.MaxValue, an empty name or a one-element
 * array. The object has to be attached to a working context before the facade or provider is used,
 * because both read WorkingContext.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Isochron;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
  /// <inheritdoc cref="DlcBase" />
  /// <inheritdoc cref="IHwcnIsochronInfoProvider" />
  internal class HwcnIsochronInfoProvider : DlcBase, IHwcnIsochronInfoProvider
  {
    /// <summary>
    /// Facade接口
    /// </summary>
    private IHwcnBasicsFacade m_Facade;

    /// <summary>
    /// 对于balance功能的Provider接口
    /// </summary>
    private IIsoIoSystemProvider m_IsoIoSystemProvider;

    /// <inheritdoc />
    public IIsoIoSystemProvider IsoIoSystemProvider
    {
      get
      {
        // The provider is built once from the current working context and reused on later reads.
        if (m_IsoIoSystemProvider == null)
        {
          m_IsoIoSystemProvider = new IsoIoSystemProvider(WorkingContext);
        }

        return m_IsoIoSystemProvider;
      }
    }

    /// <summary>
    /// Facade接口
    /// </summary>
    private IHwcnBasicsFacade Facade
    {
      get
      {
        if (m_Facade == null)
        {
          // The facade is looked up by its full type name, and the `as` cast yields null if the
          // loaded object is not an IHwcnBasicsFacade.
          m_Facade = WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
        }

        return m_Facade;
      }
    }

    /// <inheritdoc />
    public override bool Attach(IWorkingContext workingContext)
    {
      if (workingContext == null)
      {
        throw new ArgumentNullException(nameof(workingContext));
      }

      // The base class does the actual attaching, and its result is passed straight back.
      if (base.Attach(workingContext))
      {
        return true;
      }

      return false;
    }

    /// <inheritdoc />
    public override IDlc Clone(IWorkingContext workingContext)
    {
      // A clone is a fresh instance attached to the given context, so its facade and provider are
      // created again for that context rather than shared.
      IDlc dlc = new HwcnIsochronInfoProvider();

      // The caller gets null instead of a half-attached instance when attaching fails.
      if (!dlc.Attach(workingContext))
      {
        return null;
      }

      return dlc;
    }

    /// <summary>
    /// 获取应用程序时钟
    /// </summary>
    /// <param name="isoIoSystem">IO系统实例</param>
    /// <param name="cacf">CACF</param>
    public float GetAppCycleTime(IIsoIOSystem isoIoSystem, int cacf)
    {
      // A null IO system yields 0.
      float time = 0;
      if (isoIoSystem != null)
      {
        IMethodData methodData = Facade.CreateMethodData();
        // The name and the argument key tell the IO system which operation this method data is
        // for, so they must stay in step with what the IO system expects.
        methodData.Name = "GetAppCycleTime";
        methodData.Arguments["GetAppCycleTime.Cacf"] = cacf;
        time = isoIoSystem.GetAppCycleTime(methodData);
      }

      return time;
    }

    /// <summary>
    /// 获取可行的应用程序时钟
    /// </summary>
    /// <param name="isoIoSystem">IO系统实例</param>
    public float[] GetPossAppCycle(IIsoIOSystem isoIoSystem)
    {
      float[] possAppCycles;
      if (isoIoSystem != null)
      {
        IMethodData methodData = Facade.CreateMethodData();
        methodData.Name = "GetPossAppCycle";
        possAppCycles = isoIoSystem.GetPossAppCycle(methodData);
      }
      else
      {
        // With no IO system the result is a one-element array holding 0, not null or an empty
        // array, so callers can always index element 0.
        possAppCycles = new float[1];
      }

      return possAppCycles;
    }

    /// <summary>
    /// 计算出CACF总线因子
    /// </summary>
    /// <param name="isoIoSystem">IO系统实例</param>
    /// <param name="appCycle">应用程序时钟</param>
    /// <param name="isWithinCompile">编译期间进行检查</param>
    public int CalcCACF(IIsoIOSystem isoIoSystem, float appCycle, bool isWithinCompile)
    {
      // A null IO system yields a factor of 0.
      int cacf = 0;
      if (isoIoSystem != null)
      {
        IMethodData methodData = Facade.CreateMethodData();
        methodData.Name = "CalcCACF";
        methodData.Arguments["ApplicationCycleTime"] = appCycle;
        // The compile flag is passed along with the cycle time so the IO system can tell checks
        // made during compilation apart from others.
        methodData.Arguments["IsWithinCompile"] = isWithinCompile;
        cacf = isoIoSystem.GetCACF(methodData);
      }

      return cacf;
    }

    /// <summary>
    /// 获取IO系统载体数据
    /// </summary>
    /// <param name="isoIoSystem">IO系统实例</param>
    public IDictionary<string, object> GetIoSystemCarrierData(IIsoIOSystem isoIoSystem)
    {
      Dictionary<string, object> ioSystemCarrierData = new Dictionary<string, object>();
      // The three helpers below handle a null IO system themselves, so a null argument still
      // produces a dictionary with all three keys.
      ioSystemCarrierData.Add("Name", GetIOSystemName(isoIoSystem));
      ioSystemCarrierData.Add("PositionNumber", GetIOSystemPositionNumber(isoIoSystem));
      ioSystemCarrierData.Add("IOSystemNumber", GetIOSystemNumber(isoIoSystem));

      return ioSystemCarrierData;
    }

    /// <summary>
    /// 获取可确定的Pn等时延时范围
    /// </summary>
    /// <param name="isoIoSystem">IO系统实例</param>
    public IDictionary<string, uint> GetIsoDelayLimits(IIsoIOSystem isoIoSystem)
    {
      Dictionary<string, uint> isoDelayLimits = new Dictionary<string, uint>();
      // Both limits stay 0 when there is no IO system, and both keys are always present.
      uint min = 0;
      uint max = 0;
      if (isoIoSystem != null)
      {
        min = isoIoSystem.GetIsoMinDelayTime();
        max = isoIoSystem.GetIsoMaxDelayTime();
      }

      isoDelayLimits.Add("MinDelayTime", min);
      isoDelayLimits.Add("MaxDelayTime", max);
      return isoDelayLimits;
    }

    /// <summary>
    /// 检查有效的开始时间
    /// </summary>
    /// <param name="isoIoSystem">IO系统实例</param>
    /// <returns>有效开始时间</returns>
    public long GetIsoTcaValid(IIsoIOSystem isoIoSystem)
    {
      // A start time of -1 is returned when there is no IO system.
      long startTime = -1;
      if (isoIoSystem != null)
      {
        IMethodData methodData = Facade.CreateMethodData();
        methodData.Name = "GetIsoTcaValid";
        startTime = isoIoSystem.GetIsoTcaValid(methodData);
      }

      return startTime;
    }

    /// <inheritdoc />
    public void SetTcaStart(IIsoIOSystem isoIoSystem, uint tcaStart)
    {
      if (isoIoSystem != null)
      {
        IMethodData methodData = Facade.CreateMethodData();
        methodData.Name = "SetTcaStart";
        methodData.Arguments["TcaStart"] = tcaStart;
        // A null IO system makes this call do nothing.
        isoIoSystem.SetIsoTcaStart(methodData);
      }
    }

    /// <inheritdoc />
    public bool PnIsoCheck(IIsoIOSystem isoIoSystem)
    {
      // The check always passes, whatever the argument.
      return true;
    }

    /// <summary>
    /// 获取IO系统名称
    /// </summary>
    /// <param name="ioSystem"> IO系统实例</param>
    /// <returns>获取IO系统名称</returns>
    private string GetIOSystemName(IIsoIOSystem ioSystem)
    {
      if (ioSystem == null)
      {
        return string.Empty;
      }

      return ioSystem.GetName();
    }

    /// <summary>
    /// 获取子网标志位
    /// </summary>
    /// <param name="ioSystem">IO系统实例</param>
    /// <returns>子网标志位</returns>
    private uint GetIOSystemPositionNumber(IIsoIOSystem ioSystem)
    {
      if (ioSystem == null)
      {
        // uint.MaxValue is the position number when there is no IO system.
        return uint.MaxValue;
      }

      return ioSystem.GetIoSystemPositionNumber();
    }

    /// <summary>
    /// 获取IO系统编号。
    /// </summary>
    /// <param name="ioSystem">IO系统实例</param>
    /// <returns>IO系统编号</returns>
    private object GetIOSystemNumber(IIsoIOSystem ioSystem)
    {
      if (ioSystem == null)
      {
        // The return type is object, so the sentinel uint.MaxValue or the IO system number is
        // returned boxed.
        return uint.MaxValue;
      }

      return ioSystem.GetIoSystemNumber();
    }
  }
}
