/*
 * Describes a provider for one block parameter value. Calculate yields a long and Value a uint. It
 * also exposes several flags and two related offline blocks.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
  internal interface IDbParamProvider
  {
    long Calculate();

    uint Value { get; }

    bool IsSet { get; }

    bool IsIgnore { get; }

    bool IsCodedValue { get; }

    bool IsComplemNr { get; }

    bool IsComplem { get; }

    IOfflineBlockBase Block { get; }

    IOfflineBlockBase ProvideWithNumber { get; }
  }
}
