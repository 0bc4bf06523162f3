/*
 * Builds PIP parameters from the sizes and counts held in a refresh input object that is given to
 * the constructor. If that input is null, Build returns a default-constructed PipParams.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
  /// <summary>
  /// 负责创建一个IPipParams接口
  /// </summary>
  internal class ProfinetPipParamsBuilder
  {
    /// <summary>
    /// 通过方法参数传进来的slcInput参数
    /// </summary>
    private ParamObjectRefreshSlcInput m_paramObjectRefreshSlcInput;

    /// <summary>
    /// 创建一个IPipParams 接口实现
    /// </summary>
    /// <returns>返回IPipParams接口</returns>
    public IPipParams Build()
    {
      // The default instance is what Build returns when no input was supplied.
      IPipParams ipp = new PipParams();

      if (m_paramObjectRefreshSlcInput != null)
      {
        // Input and output sizes come first, followed by the input and output counts, in the order
        // the constructor takes them.
        ipp = new PipParams(m_paramObjectRefreshSlcInput.SizePIPInput,
          m_paramObjectRefreshSlcInput.SizePIPOutput,
          m_paramObjectRefreshSlcInput.CountPIPInput,
          m_paramObjectRefreshSlcInput.CountPIPOutput);
      }

      return ipp;
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="slcInput">方法传入的slcInput参数</param>
    public ProfinetPipParamsBuilder(ParamObjectRefreshSlcInput slcInput)
    {
      // Null is accepted here, and Build falls back to default parameters in that case.
      m_paramObjectRefreshSlcInput = slcInput;
    }
  }
}
