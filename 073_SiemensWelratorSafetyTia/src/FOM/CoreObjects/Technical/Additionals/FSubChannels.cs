/*
 * Splits a fail-safe channel into sub-channels and reads their activation bits from the module's
 * input or output channel mask. A Bool channel has eight sub-channels, except the module's last
 * Bool channel of the same direction, which gets only the bits left over; any other data type has
 * one. ResolveIt sets the count first, then the start bit, as the sum of SubChannelCount over the
 * channels handed over by IterateChannelsTillMySelfSameDirection. Resolving one channel therefore
 * reads DataType and SubChannelCount of other channels.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  internal class FSubChannels : ChannelExtensionBase, IFSubChannels
  {
    private uint m_SubChannelCount;

    private uint m_StartBitPosistionInChannelMask;

    public FSubChannels(IFChannel fChannel) : base(fChannel)
    {
    }

    public bool AllSubChannelsAreActivated
    {
      get
      {
        CheckForIsValid();
        // With a SubChannelCount of 0 the loop does not run, so this returns true, while
        // AnySubChannelsIsActivated returns false.
        for (var i = 0u; i < this.SubChannelCount; i++)
        {
          if (!this.SubChannelIsActivated(i))
          {
            return false;
          }
        }

        return true;
      }
    }

    public bool AnySubChannelsIsActivated
    {
      get
      {
        CheckForIsValid();
        for (var i = 0u; i < this.SubChannelCount; i++)
        {
          if (this.SubChannelIsActivated(i))
          {
            return true;
          }
        }

        return false;
      }
    }

    public bool SubChannelIsActivated(uint subchannel)
    {
      CheckForIsValid();
      if (subchannel >= this.SubChannelCount)
      {
        throw new InvalidOperationException(
          "The subchannel: " + subchannel + " is not supported by this channel!");
      }

      if (this.FChannel.IsOutput)
      {
        // The bit index is the start position plus the sub-channel; e.g. start 8 and sub-channel 2
        // test bit 10 of the mask.
        return BitIsSet(
          this.FModule.ModuleInformation.ChannelMaskOut,
          this.StartBitPositionInChannelMask + subchannel);
      }

      return BitIsSet(
        this.FModule.ModuleInformation.ChannelMaskIn,
        this.StartBitPositionInChannelMask + subchannel);
    }

    public bool SubChannelOfBitAddressIsActivated(uint bitAddress)
    {
      CheckForIsValid();
      // The bit address is reduced modulo 8, so on a channel with one sub-channel any address that
      // is not a multiple of 8 makes SubChannelIsActivated throw.
      var subChannelNumber = ToSubChannelNumber(bitAddress);
      return this.SubChannelIsActivated(subChannelNumber);
    }

    public byte SubChannelOfBitAddress(uint bitAddress)
    {
      CheckForIsValid();
      return Convert.ToByte(ToSubChannelNumber(bitAddress));
    }

    public uint SubChannelCount
    {
      get
      {
        this.SingleResolveAndCheckForIsValid();
        return this.m_SubChannelCount;
      }
    }

    private uint StartBitPositionInChannelMask
    {
      get
      {
        this.SingleResolveAndCheckForIsValid();
        return this.m_StartBitPosistionInChannelMask;
      }
    }

    private bool IsLastBoolChannel
    {
      get
      {
        var last = this.FModule.FChannels
          .LastOrDefault(t => t.DataType == ProfisafeDataType.Bool && this.HasSameDirection(t));
        return this.FChannel.Equals(last);
      }
    }

    protected override void ResolveIt()
    {
      ResolveSubChannelCount();
      ResolveStartBitPositionInChannelMask();
    }

    private void ResolveSubChannelCount()
    {
      this.m_SubChannelCount = GetSubChannelCount();
    }

    private uint GetSubChannelCount()
    {
      if (this.FChannel.DataType == ProfisafeDataType.Bool)
      {
        if (this.IsLastBoolChannel)
        {
          if (this.FChannel.IsInput)
          {
            return GetSubChannelsForLastBoolChannel(
              this.FModule.DataStructure.CountOverAllChannelBoolIn,
              this.FModule.DataStructure.CountChannelBoolIn1v1);
          }
          else 
          {
            return GetSubChannelsForLastBoolChannel(
              this.FModule.DataStructure.CountOverAllChannelBoolOut,
              this.FModule.DataStructure.CountChannelBoolOut);
          }
        }

        return 8;
      }

      return 1;
    }

    private byte GetSubChannelsForLastBoolChannel(int overallChannelCount, int totalChannelCount)
    {
      // The bits in the overall byte-wise Bool channels minus the real Bool channels are the
      // unused ones, and they are taken off the last channel. For example, 2 overall channels and
      // 13 real ones give 16 − 13 = 3 unused, so 5 sub-channels. A result outside 0..255 makes
      // Convert.ToByte throw OverflowException.
      var subMinus = overallChannelCount * 8 - totalChannelCount;
      return Convert.ToByte(8 - subMinus);
    }

    private void ResolveStartBitPositionInChannelMask()
    {
      IterateChannelsTillMySelfSameDirection(
        otherFChannel => this.m_StartBitPosistionInChannelMask += otherFChannel.SubChannelCount);
    }

    private uint ToSubChannelNumber(uint bitAddress)
    {
      return bitAddress % 8;
    }
  }
}
