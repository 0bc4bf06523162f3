/*
 * Works out, for one fail-safe channel, whether it is an input or an output and which PROFIsafe
 * data type it carries, by placing the channel number into the module's data structure counts. The
 * constructor registers twelve count readers in a fixed order, and ResolveIt later walks them,
 * summing counts until the channel number falls inside a range. Both public getters call
 * SingleResolveAndCheckForIsValid before returning the fields that ResolveIt fills, and the CPU is
 * taken from the owning module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class FChannelType : ChannelExtensionBase, IFChannelType, IHasFcpu
  {
    #region Fields

    private readonly IFailsafeDevSetting m_FailsafeDevSetting;

    /// <summary>
    /// Ordered ranges, with all input kinds first and then the same kinds for outputs; this order
    /// decides which type a channel number lands on.
    /// </summary>
    private readonly List<LengthDataTypeMapping> m_LengthDataTypeMappings;

    private ProfisafeDataType m_ProfisafeDataType;

    private bool m_IsOutput;

    #endregion

    #region Constructors

    public FChannelType(IFChannel fChannel, IFailsafeDevSetting failsafeDevSetting) : base(fChannel)
    {
      this.m_FailsafeDevSetting = failsafeDevSetting;
      m_LengthDataTypeMappings = new List<LengthDataTypeMapping>();
      this.FillLengthDataTypeMappings();
    }

    #endregion

    #region public methods 

    public ProfisafeDataType DataType
    {
      get
      {
        this.SingleResolveAndCheckForIsValid();
        return this.m_ProfisafeDataType;
      }
    }

    /// <summary>
    /// IsInput goes through IsOutput, so it runs the same resolve-and-check step first.
    /// </summary>
    public bool IsInput => !this.IsOutput;

    public bool IsOutput
    {
      get
      {
        this.SingleResolveAndCheckForIsValid();
        return this.m_IsOutput;
      }
    }

    #endregion

    #region private methods

    protected override void ResolveIt()
    {
      this.ResolveIsOutput();
      this.ResolveDataType();
    }

    private void ResolveIsOutput()
    {
      // Channels are numbered inputs first, so any number at or past the input channel count is an
      // output; e.g. with 3 input channels, channel 3 is the first output.
      this.m_IsOutput = this.FChannel.ChannelNumber >= this.DataStructure.InChannelCount;
    }

    private void ResolveDataType()
    {
      var found = false;
      var curChannelNumberPos = 0;
      // Counts are read through each Func at this point, not when the list was built. Example:
      // Bool in 2, Int in 1, Bool out 1, all others 0. Channel 0 stops at Bool (sum 2), channel 2
      // at Int (sum 3), channel 3 at Bool out (sum 4), and channel 4 throws.
      foreach (var mapping in this.m_LengthDataTypeMappings)
      {
        curChannelNumberPos += mapping.Value();
        if (this.FChannel.ChannelNumber < curChannelNumberPos)
        {
          found = true;
          this.m_ProfisafeDataType = mapping.OutDataType;
          break;
        }
      }

      if (!found)
      {
        throw new InvalidOperationException("ChannelNumber is ouf range!");
      }

      // This override runs after the search, so it only replaces a type that was found, and it
      // applies to the module's last channel alone.
      if (this.m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.CantRegard_DatatypeForIoStructure)
          && this.FChannel.Equals(this.FModule.FChannels.Last()))
      {
        this.m_ProfisafeDataType = ProfisafeDataType.Int;
      }
    }

    private void FillLengthDataTypeMappings()
    {
      AddMapping(ProfisafeDataType.Composite, () => this.DataStructure.CountOverAllChannelCompositeIn);
      AddMapping(ProfisafeDataType.U8U8, () => this.DataStructure.CountOverAllChannelU8U8In);
      AddMapping(ProfisafeDataType.Bool, () => this.DataStructure.CountOverAllChannelBoolIn);
      AddMapping(ProfisafeDataType.Int, () => this.DataStructure.CountChannelIntIn);
      AddMapping(ProfisafeDataType.DInt, () => this.DataStructure.CountChannelDIntIn);
      AddMapping(ProfisafeDataType.Real, () => this.DataStructure.CountChannelRealIn);
      AddMapping(ProfisafeDataType.Composite, () => this.DataStructure.CountOverAllChannelCompositeOut);
      AddMapping(ProfisafeDataType.U8U8, () => this.DataStructure.CountOverAllChannelU8U8Out);
      AddMapping(ProfisafeDataType.Bool, () => this.DataStructure.CountOverAllChannelBoolOut);
      AddMapping(ProfisafeDataType.Int, () => this.DataStructure.CountChannelIntOut);
      AddMapping(ProfisafeDataType.DInt, () => this.DataStructure.CountChannelDIntOut);
      AddMapping(ProfisafeDataType.Real, () => this.DataStructure.CountChannelRealOut);
    }

    private void AddMapping(ProfisafeDataType dataType, Func<int> func)
    {
      var mapping = new LengthDataTypeMapping(dataType, func);
      this.m_LengthDataTypeMappings.Add(mapping);
    }

    #endregion

    #region IHasFCpu

    public IFCpu FCpu => this.FModule.FCpu;

    #endregion

    /// <summary>
    /// Translation of channel count to data type.
    /// </summary>
    private sealed class LengthDataTypeMapping
    {
      public LengthDataTypeMapping(ProfisafeDataType dataType, Func<int> value)
      {
        this.OutDataType = dataType;
        this.Value = value;
      }

      public Func<int> Value { get; }

      public ProfisafeDataType OutDataType { get; }
    }
  }
}
