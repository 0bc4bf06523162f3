/*
 * Builds the names of cover blocks, their instance DBs and the multi-instances inside them. A
 * cover name for a set of criteria is a direction prefix followed by an underscore-separated
 * encoding of the criteria fields, so two criteria get the same name only when every encoded field
 * matches. IDB names are passed on to the periphery block name generator given to the constructor.
 * The remaining names are fixed strings, or a fixed string plus a number.
 */
using System;
using System.Text;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation;

namespace Siemens.Welrator.Safety.Interface.FDriver
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  internal class CoverBlockNameGenerator: ICoverBlockNameGenerator
  {
    #region Construction
    
    /// <summary>
    /// The periphery generator is stored as given and is used only by the two IDB name methods.
    /// </summary>
    public CoverBlockNameGenerator(IPeripheryBlockNameGenerator peripheryBlockNameGenerator)
    {
      m_PeripheryBlockNameGenerator = peripheryBlockNameGenerator;
    }

    #endregion

    #region ICoverBlockNameGenerator implementation

    public string GetFCoverNameFor(IFCommunication fCommunication)
    {
      return FlexibleFLinkConstants.GetCoverSchemaName(fCommunication);
    }

    public string GetFCoverNameFor(ICoverCriteria coverCriteria)
    {
      return GetCoverNamePrefix(coverCriteria) + GetUniqueIdentifierForName(coverCriteria);
    }

    public string GetUserrelevantCoverIdbNameFor(IFModule module)
    {
      // False asks for the name without the shadow prefix; the shadow variant below differs only
      // in passing true.
      return m_PeripheryBlockNameGenerator.CreateDefaultIdbName(module, false/* Shadow type */);
    }

    public string GetShadowCoverIdbNameFor(IFModule module)
    {
      return m_PeripheryBlockNameGenerator.CreateDefaultIdbName(module, true/* Shadow type */);
    }

    public string GetChannelDriverMultiInstanceNameFor(UInt32 channelNumber)
    {
      // Example: channel 3 gives CH_3.
      return "CH_" + channelNumber;
    }

    public string GetModuleDriverMultiInstanceNameFor(Direction direction)
    {
      return (direction == Direction.In) ? "M_REC" : "M_SEND";
    }

    public string GetQAnalogConvertMultiInstanceNameFor(UInt32 qAnalogNumber)
    {
      return "Q_CONVERT_" + qAnalogNumber;
    }

    #endregion

    #region Private helper methods

    /// <summary>
    /// There are four possible prefixes: in-out criteria end in R for In and in S otherwise, and
    /// plain criteria use IN for In and OUT for any other direction.
    /// </summary>
    private string GetCoverNamePrefix(ICoverCriteria coverCriteria)
    {
      if (coverCriteria.IsInOut)
      {
        return (coverCriteria.Direction == Direction.In) ? "F_PS_INOUT_R_" : "F_PS_INOUT_S_";
      }
      return (coverCriteria.Direction == Direction.In) ? "F_PS_IN_" : "F_PS_OUT_";
    }
    /// <summary>
    /// Example: counts 2, 0, 1, 0, 0, 0 start the identifier as 2_0_1_0_0_0_. The numeric values of
    /// direction and PS mode follow, then the three converted byte values, then the additional
    /// value if the version enables it, and last the criteria version itself.
    /// </summary>
    private string GetUniqueIdentifierForName(ICoverCriteria coverCriteria)
    {
      var sb = new StringBuilder();
      sb.Append(coverCriteria.CountBool8);
      sb.Append('_');
      sb.Append(coverCriteria.CountInt);
      sb.Append('_');
      sb.Append(coverCriteria.CountDint);
      sb.Append('_');
      sb.Append(coverCriteria.CountReal);
      sb.Append('_');
      sb.Append(coverCriteria.CountU8U8);
      sb.Append('_');
      sb.Append(coverCriteria.CountComposite);

      sb.Append('_');
      sb.Append((UInt32)coverCriteria.Direction);
      sb.Append('_');
      sb.Append((UInt32)coverCriteria.PsMode);

      sb.Append('_');
      sb.Append(Convert.ToByte(coverCriteria.RioMode));
      sb.Append('_');
      sb.Append(Convert.ToByte(coverCriteria.SiemensQualifier));
      sb.Append('_');
      sb.Append(Convert.ToByte(coverCriteria.ChannelGranularPassivation));

      // Only the criteria version decides whether the additional value is encoded, so for versions
      // that disable it, criteria that differ only in that value get the same name.
      if (CoverCriteriaBase.IsAdditionalValueEnabledFor(coverCriteria.CoverCriteriaVersion))
      {
        sb.Append('_');
        sb.Append(coverCriteria.AdditionalValue);
      }

      sb.Append('_');
      sb.Append(coverCriteria.CoverCriteriaVersion);


      return sb.ToString();
    }

    #endregion

    #region Member

    readonly IPeripheryBlockNameGenerator m_PeripheryBlockNameGenerator;
    #endregion
  }
}
