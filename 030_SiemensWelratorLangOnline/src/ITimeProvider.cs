namespace Siemens.Welrator.Lang.Online
{
  /// <summary>
  /// This interface provides the time in UTC-ticks.
  /// </summary>
  internal interface ITimeProvider
  {
    /// <summary>
    /// Gets the UTC ticks.
    /// </summary>
    /// <returns>UTC ticks.</returns>
    long GetUtcTicks();
  }
}
