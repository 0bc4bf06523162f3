/*
 * Builds the table that maps each ParameterType to a resolver for that parameter kind. Each
 * resolver reads one kind of context object from the IIdentifierContext and returns the resolved
 * text paired with an overwrite flag. When the needed context object is absent, it throws
 * FunctionalSignatureException. Numbers are formatted with the invariant culture. The only
 * resolver result flagged Overwrite is the UDT child default-value fallback.
 */
using IByteIndexedUdtMembers = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IByteIndexedUdtMembers;
using IIoCoverBlockInfoAccessor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIoCoverBlockInfoAccessor;
using ParameterResolver = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ParameterResolver;
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using IIdentifierContext = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierContext;
  using ParameterType = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ParameterType;
  using Parameter = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parameter;
  using QConvertInfo = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.QConvertInfo;
  using DirectionType = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.DirectionType;

  /// <summary>
  /// Provides the core function to parameter resolution from xml meta file.
  /// </summary>
  internal class DefaultParameterResolverMappingsPlugin : IParameterResolverMappingsPlugin
  {
    /// <summary>
    /// Gets the mapping between <see cref="ParameterType"/> and the resolver function.
    /// </summary>
    public IDictionary<ParameterType, Func<Parameter, IIdentifierContext, Tuple<string, bool>>> GetParameterMappingsResolver()
    {
      // A fresh dictionary with nine entries is built on every call; CoverOut and Cover point to
      // resolvers whose bodies are identical.
      return new Dictionary<ParameterType, Func<Parameter, IIdentifierContext, Tuple<string, bool>>>
      {
        { ParameterType.Channel, GetChannelIndex },
        { ParameterType.CoverIn, GetCoverInName },
        { ParameterType.CoverOut, GetCoverOutName },
        { ParameterType.Cover, GetCoverName },
        { ParameterType.DataByteIndex, GetDataByteIndex },
        { ParameterType.QConvert, GetQConvertIndex },
        { ParameterType.QualifierBitIndex, GetQualifierBitIndex },
        { ParameterType.QualifierByteIndex, GetQualifierByteIndex },
        { ParameterType.UdtChild, GetUdtChildName }
      };
    }

    private static Tuple<string, bool> GetQualifierByteIndex(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<ByteIndexForQualifiersInProfisafeArray>())
      {
        // Invariant culture keeps the index text independent of the current thread culture.
        return new Tuple<string, bool>(identifierContext.GetContextObject<ByteIndexForQualifiersInProfisafeArray>().Value.ToString(CultureInfo.InvariantCulture), ParameterResolver.NoOverwrite);
      }

      throw new FunctionalSignatureException("Missing channel information at parameter resolution");
    }

    private static Tuple<string, bool> GetUdtChildName(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<IByteIndexedUdtMembers>())
      {
        // Reuses UdtMembers directly when it already is an IList; otherwise it calls
        // GetContextObject a second time and copies the sequence with ToList so Count and indexing
        // are available.
        var udtMembers = identifierContext.GetContextObject<IByteIndexedUdtMembers>().UdtMembers as IList<Interface.FOM.IInterfaceMember> ?? identifierContext.GetContextObject<IByteIndexedUdtMembers>().UdtMembers.ToList();

        // Inc is a zero-based member index. With 3 members, Inc 1 yields the second member's name
        // with NoOverwrite, while Inc 3 falls back to DefaultValue with Overwrite. It throws if no
        // default is set.
        if (udtMembers.Count <= parameter.Inc)
        {
          if (parameter.DefaultValue == null)
          {
            throw new FunctionalSignatureException("Missing default value for udt members at parameter resolution");
          }

          return new Tuple<string, bool>(parameter.DefaultValue, ParameterResolver.Overwrite);
        }

        return new Tuple<string, bool>(udtMembers[parameter.Inc].Name, ParameterResolver.NoOverwrite);
      }

      throw new FunctionalSignatureException("Missing byte indexed udt members at parameter resolution");
    }

    private static Tuple<string, bool> GetQualifierBitIndex(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<Interface.FOM.SafetyDiversity.IDiverseFChannel>())
      {
        // The qualifier bit index is taken directly from the diverse channel, unlike the byte
        // index, which comes from ByteIndexForQualifiersInProfisafeArray.
        return new Tuple<string, bool>(identifierContext.GetContextObject<Interface.FOM.SafetyDiversity.IDiverseFChannel>().BitIndexForQualifiersInProfisafeArray.ToString(CultureInfo.InvariantCulture), ParameterResolver.NoOverwrite);
      }

      throw new FunctionalSignatureException("Missing channel information at parameter resolution");
    }

    private static Tuple<string, bool> GetQConvertIndex(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<QConvertInfo>())
      {
        return new Tuple<string, bool>(identifierContext.GetContextObject<QConvertInfo>().QConvertIndex.ToString(CultureInfo.InvariantCulture), ParameterResolver.NoOverwrite);
      }

      throw new FunctionalSignatureException("Missing channel information at parameter resolution");
    }

    /// <summary>
    /// A channel takes priority, and having both a channel and UDT members throws
    /// InvalidOperationException. With a channel, Inc selects from its byte indices, e.g. [4, 5, 6]
    /// with Inc 1 gives "5". If Inc is out of range, the UDT branch cannot apply, so
    /// FunctionalSignatureException is thrown.
    /// </summary>
    private static Tuple<string, bool> GetDataByteIndex(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<Interface.FOM.SafetyDiversity.IDiverseFChannel>())
      {
        if (identifierContext.HasContextObject<IByteIndexedUdtMembers>())
        {
          throw new InvalidOperationException("Channel and ByteIndex are not supported");
        }

        int inc = parameter.Inc;
        // Count and ElementAt each enumerate ByteIndicesForValuesInProfisafeArray, and
        // GetContextObject is evaluated again for each use.
        if (identifierContext.GetContextObject<Interface.FOM.SafetyDiversity.IDiverseFChannel>().ByteIndicesForValuesInProfisafeArray.Count() > inc)
        {
          return new Tuple<string, bool>(identifierContext.GetContextObject<Interface.FOM.SafetyDiversity.IDiverseFChannel>().ByteIndicesForValuesInProfisafeArray.ElementAt(inc).ToString(CultureInfo.InvariantCulture), ParameterResolver.NoOverwrite);
        }
      }

      if (identifierContext.HasContextObject<IByteIndexedUdtMembers>())
      {
        // Without a channel, the result is the UDT base byte index plus the offset, e.g. ByteIndex
        // 10 and Inc 2 give "12".
        return new Tuple<string, bool>((identifierContext.GetContextObject<IByteIndexedUdtMembers>().ByteIndex + parameter.Inc).ToString(CultureInfo.InvariantCulture), ParameterResolver.NoOverwrite);
      }

      throw new FunctionalSignatureException("Missing channel or byteIndexForQualifiersInProfisafeArray information at parameter resolution");
    }

    private static Tuple<string, bool> GetCoverName(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<IIoCoverBlockInfoAccessor>())
      {
        return new Tuple<string, bool>(identifierContext.GetContextObject<IIoCoverBlockInfoAccessor>().GetName(), ParameterResolver.NoOverwrite);
      }

      throw new FunctionalSignatureException("Missing cover information at parameter resolution");
    }

    /// <summary>
    /// The returned name is that of the "in" side of a bidirectional cover pair. A BiDirectionIn
    /// cover names itself, and a BiDirectionOut cover names its partner. Any other direction, or a
    /// null partner, leaves cover null and ends in the exception.
    /// </summary>
    private static Tuple<string, bool> GetCoverInName(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<IIoCoverBlockInfoAccessor>())
      {
        IIoCoverBlockInfoAccessor cover = null;

        if (identifierContext.GetContextObject<IIoCoverBlockInfoAccessor>().GetDirectionType() == DirectionType.BiDirectionIn)
        {
          cover = identifierContext.GetContextObject<IIoCoverBlockInfoAccessor>();
        }

        // Two separate checks rather than else-if; both reread the direction, and at most one can
        // match a single value.
        if (identifierContext.GetContextObject<IIoCoverBlockInfoAccessor>().GetDirectionType() == DirectionType.BiDirectionOut)
        {
          cover = identifierContext.GetContextObject<IIoCoverBlockInfoAccessor>().GetPartnerCover();
        }

        if (cover != null)
        {
          return new Tuple<string, bool>(cover.GetName(), ParameterResolver.NoOverwrite);
        }
      }

      throw new FunctionalSignatureException("Missing cover information at parameter resolution");
    }

    private static Tuple<string, bool> GetCoverOutName(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<IIoCoverBlockInfoAccessor>())
      {
        return new Tuple<string, bool>(identifierContext.GetContextObject<IIoCoverBlockInfoAccessor>().GetName(), ParameterResolver.NoOverwrite);
      }

      throw new FunctionalSignatureException("Missing cover information at parameter resolution");
    }

    private static Tuple<string, bool> GetChannelIndex(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<Interface.FOM.SafetyDiversity.IDiverseFChannel>())
      {
        return new Tuple<string, bool>(GetChannelIndexInMyDirection(identifierContext.GetContextObject<Interface.FOM.SafetyDiversity.IDiverseFChannel>()).ToString(CultureInfo.InvariantCulture), ParameterResolver.NoOverwrite);
      }

      throw new FunctionalSignatureException("Missing channel information at parameter resolution");
    }

    /// <summary>
    /// Position of the channel among its module's channels of the same direction, ordered by
    /// ChannelNumber. For example, input channels numbered 2, 5 and 7 give channel 5 the index 1. A
    /// channel missing from its module's list gives IndexOf -1 before the cast to uint.
    /// </summary>
    public static uint GetChannelIndexInMyDirection(Interface.FOM.SafetyDiversity.IDiverseFChannel diverseFChannel)
    {
      return (uint)diverseFChannel.DiverseFModule.DiverseFChannels.Where(t => t.ChannelIsInput == diverseFChannel.ChannelIsInput).OrderBy(t => t.ChannelNumber).ToList().IndexOf(diverseFChannel);
    }
  }
}
