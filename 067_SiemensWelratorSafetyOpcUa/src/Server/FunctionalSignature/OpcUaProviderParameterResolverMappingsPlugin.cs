/*
 * Supplies the resolvers that turn OPC UA provider parameters of a functional-signature
 * expectation into concrete identifier text. Each resolver reads an accessor from the identifier
 * context. The cover block accessor serves cover and IDB member names, and the byte-indexed UDT
 * members serve child names and byte indices. Each resolver returns the text with a flag, and
 * throws a FunctionalSignatureException when its context object is missing. The IDB member
 * resolvers use a member found in the F-CPU's failsafe program when there is one, and otherwise
 * fall back to the cover block name.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  /// <summary>
  /// Nothing is stored on the instance, so the resolvers it hands out carry no state between calls
  /// and can run in any order.
  /// </summary>
  class OpcUaProviderParameterResolverMappingsPlugin : IParameterResolverMappingsPlugin
  {
    /// <inheritdoc cref="IParameterResolverMappingsPlugin.GetParameterMappingsResolver"/>
    public IDictionary<ParameterType, Func<Parameter, IIdentifierContext, Tuple<string, bool>>> GetParameterMappingsResolver()
    {
      // A new dictionary is built on every call, so callers may change it without affecting later
      // calls; parameter types not listed here get no resolver from this plugin.
      return new Dictionary<ParameterType, Func<Parameter, IIdentifierContext, Tuple<string, bool>>>
      {
        {ParameterType.OpcUaProviderCoverName, GetOpcUaProviderCoverName},
        {ParameterType.OpcUaProviderUdtChildName,GetOpcUaProviderUdtChildName},
        {ParameterType.OpcUaProviderDataByteIndex,GetOpcUaProviderDataByteIndex},
        {ParameterType.OpcUaProviderSafetyDataIdbMemberName,GetOpcUaProviderSafetyDataIdbMemberName},
        {ParameterType.OpcUaProviderBaseIdIdbMemberName,GetOpcUaProviderBaseIdIdbMemberName},
        {ParameterType.OpcUaProviderProviderIdIdbMemberName,GetOpcUaProviderProviderIdIdbMemberName},
        {ParameterType.OpcUaProviderInputSignalsIdbMemberName,GetOpcUaProviderInputSignalsIdbMemberName},

      };
    }

    /// <summary>
    /// Resolves the IDB member name for the provider's SafetyData mapping. When the failsafe
    /// program of the provider's F-CPU contains that member, the block name and the member's full
    /// name are joined by a dot and flagged Overwrite: block DB7 and member Data.Value give
    /// DB7.Data.Value. Otherwise the cover block's own name is returned, flagged NoOverwrite.
    /// </summary>
    private Tuple<string, bool> GetOpcUaProviderSafetyDataIdbMemberName(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<IOpcUaProviderCoverBlockInfoAccessor>())
      {
        IFOpcUaProvider opcUaProvider = identifierContext.GetContextObject<IOpcUaProviderCoverBlockInfoAccessor>().GetOpcUaProvider();
        // if data is in failsafe program we apply normal name resolution
        if (opcUaProvider.Schema.FBlock.FCpu.FailsafeProgram.TryFindDataMember(opcUaProvider.ObjectMapping.SafetyData, out IFDataMember dataMember))
        {
          return new Tuple<string, bool>($"{dataMember.Block.Name}.{dataMember.FullName}", ParameterResolver.Overwrite);
        }
        return new Tuple<string, bool>(identifierContext.GetContextObject<IOpcUaProviderCoverBlockInfoAccessor>().GetName(), ParameterResolver.NoOverwrite);
      }
      // Reached only when the context has no cover accessor, since every resolution path needs the
      // provider or the cover name.
      throw new FunctionalSignatureException("Missing opcua cover information at parameter resolution");
    }

    /// <summary>
    /// Same resolution and fallback as the SafetyData case, applied to the SafetyBaseId mapping.
    /// </summary>
    private Tuple<string, bool> GetOpcUaProviderBaseIdIdbMemberName(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<IOpcUaProviderCoverBlockInfoAccessor>())
      {
        IFOpcUaProvider opcUaProvider = identifierContext.GetContextObject<IOpcUaProviderCoverBlockInfoAccessor>().GetOpcUaProvider();
        // if data is in failsafe program we apply normal name resolution
        if (opcUaProvider.Schema.FBlock.FCpu.FailsafeProgram.TryFindDataMember(opcUaProvider.ObjectMapping.SafetyBaseId, out IFDataMember dataMember))
        {
          return new Tuple<string, bool>($"{dataMember.Block.Name}.{dataMember.FullName}", ParameterResolver.Overwrite);
        }
        return new Tuple<string, bool>(identifierContext.GetContextObject<IOpcUaProviderCoverBlockInfoAccessor>().GetName(), ParameterResolver.NoOverwrite);
      }
      throw new FunctionalSignatureException("Missing opcua cover information at parameter resolution");
    }

    /// <summary>
    /// Same resolution and fallback as the SafetyData case, applied to the SafetyProviderId
    /// mapping.
    /// </summary>
    private Tuple<string, bool> GetOpcUaProviderProviderIdIdbMemberName(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<IOpcUaProviderCoverBlockInfoAccessor>())
      {
        IFOpcUaProvider opcUaProvider = identifierContext.GetContextObject<IOpcUaProviderCoverBlockInfoAccessor>().GetOpcUaProvider();
        // if data is in failsafe program we apply normal name resolution
        if (opcUaProvider.Schema.FBlock.FCpu.FailsafeProgram.TryFindDataMember(opcUaProvider.ObjectMapping.SafetyProviderId, out IFDataMember dataMember))
        {
          return new Tuple<string, bool>($"{dataMember.Block.Name}.{dataMember.FullName}", ParameterResolver.Overwrite);
        }
        return new Tuple<string, bool>(identifierContext.GetContextObject<IOpcUaProviderCoverBlockInfoAccessor>().GetName(), ParameterResolver.NoOverwrite);
      }
      throw new FunctionalSignatureException("Missing opcua cover information at parameter resolution");
    }

    /// <summary>
    /// Same resolution and fallback as the SafetyData case, applied to the InputSignals mapping.
    /// </summary>
    private Tuple<string, bool> GetOpcUaProviderInputSignalsIdbMemberName(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<IOpcUaProviderCoverBlockInfoAccessor>())
      {
        IFOpcUaProvider opcUaProvider = identifierContext.GetContextObject<IOpcUaProviderCoverBlockInfoAccessor>().GetOpcUaProvider();
        // if data is in failsafe program we apply normal name resolution
        if (opcUaProvider.Schema.FBlock.FCpu.FailsafeProgram.TryFindDataMember(opcUaProvider.ObjectMapping.InputSignals, out IFDataMember dataMember))
        {
          return new Tuple<string, bool>($"{dataMember.Block.Name}.{dataMember.FullName}", ParameterResolver.Overwrite);
        }
        return new Tuple<string, bool>(identifierContext.GetContextObject<IOpcUaProviderCoverBlockInfoAccessor>().GetName(), ParameterResolver.NoOverwrite);
      }
      throw new FunctionalSignatureException("Missing opcua cover information at parameter resolution");
    }


    /// <summary>
    /// Returns the cover block's name, flagged NoOverwrite, which is the same value the IDB member
    /// resolvers fall back to.
    /// </summary>
    private static Tuple<string, bool> GetOpcUaProviderCoverName(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<IOpcUaProviderCoverBlockInfoAccessor>())
      {
        return new Tuple<string, bool>(identifierContext.GetContextObject<IOpcUaProviderCoverBlockInfoAccessor>().GetName(), ParameterResolver.NoOverwrite);
      }
      throw new FunctionalSignatureException("Missing opcua cover information at parameter resolution");
    }

    /// <summary>
    /// Picks the UDT member at position parameter.Inc. With three members, Inc 0 to 2 return that
    /// member's name with the flag false. Inc 3 or more returns the parameter's DefaultValue with
    /// the flag true, or throws when no DefaultValue is set.
    /// </summary>
    private static Tuple<string, bool> GetOpcUaProviderUdtChildName(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<IByteIndexedUdtMembers>())
      {
        // Reuses the sequence when it already is an IList and otherwise copies it into a list, so
        // it can be counted and indexed.
        IList<IInterfaceMember> udtMembers = identifierContext.GetContextObject<IByteIndexedUdtMembers>().UdtMembers as IList<IInterfaceMember> ?? identifierContext.GetContextObject<IByteIndexedUdtMembers>().UdtMembers.ToList();
        if (udtMembers.Count <= parameter.Inc)
        {
          if (parameter.DefaultValue== null)
          {
            throw new FunctionalSignatureException("Missing default value for udt members at parameter resolution");
          }
          return new Tuple<string, bool>(parameter.DefaultValue, true);
        }
        return new Tuple<string, bool>(udtMembers[parameter.Inc].Name, default(bool));
      }
      throw new FunctionalSignatureException("Missing byte indexed udt members at parameter resolution");
    }

    private static Tuple<string, bool> GetOpcUaProviderDataByteIndex(Parameter parameter, IIdentifierContext identifierContext)
    {
      if (identifierContext.HasContextObject<IByteIndexedUdtMembers>())
      {
        // Offsets the context's byte index by Inc, so ByteIndex 4 and Inc 2 give "6"; the
        // invariant culture keeps the text independent of the thread's culture.
        return new Tuple<string, bool>((identifierContext.GetContextObject<IByteIndexedUdtMembers>().ByteIndex + parameter.Inc).ToString(CultureInfo.InvariantCulture), default(bool));
      }
      throw new FunctionalSignatureException("Missing byteIndexedUdtmember information at parameter resolution");
    }
  }
}
