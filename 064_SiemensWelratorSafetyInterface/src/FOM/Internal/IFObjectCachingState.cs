namespace Siemens.Welrator.Safety.Interface.FOM.Internal;

/// <summary>
/// This interface provides all caching states of a f-object
/// </summary>
public interface IFObjectCachingState
{
  /// <summary>
  /// Gets the <b>IsValidCached</b> state.
  /// </summary>
  bool IsValidCached { get; }
}
