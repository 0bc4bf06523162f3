/*
 * Wraps a cover channel with two initially empty sets of unsigned numbers for used subchannels and
 * qualifiers. Equality and hashing follow the wrapped channel only, so the contents of the sets
 * never affect whether two wrappers match. A HashSet therefore keeps only the first wrapper added
 * for each channel.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafeProgram;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Compiler
{
  internal class UsedFChannel
  {

    private UsedFChannel(ICoverChannel channel)
    {
      this.Channel = channel;
      this.UsedSubChannels = new HashSet<uint>();
      this.UsedQualifiers = new HashSet<uint>();
    }

    public static UsedFChannel CreateNew(ICoverChannel channel)
    {
      return new UsedFChannel(channel);
    }

    public ICoverChannel Channel { get; }
    public HashSet<uint> UsedSubChannels { get; }
    public HashSet<uint> UsedQualifiers { get; }

    public override int GetHashCode()
    {
      return this.Channel.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      var that = obj as UsedFChannel;
      if(that == null)
      {
        return false;
      }
      return this.Channel.Equals(that.Channel);
    }
  }
}
