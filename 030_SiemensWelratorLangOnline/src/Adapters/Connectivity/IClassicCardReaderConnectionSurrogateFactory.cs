using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
  using Siemens.Automation.OnlineAccess.OnlineInterface;
  using Siemens.Welrator.Lang.Online.DomainModel;
  using Siemens.Welrator.Lang.Online.RequiredServices;

  /// <summary>
  /// A factory to construct and initializes an instance of an <see cref="IConnectionSurrogate"/> for a classic Cardreader connection type.
  /// </summary>
  internal interface IClassicCardReaderConnectionSurrogateFactory
  {
    /// <summary>
    /// Creates an instance of the <see cref="IClassicCardReaderConnectionSurrogate"/> class.
    /// </summary>
    /// <param name="target">The corresponding connection target.</param>
    /// <param name="realConnectionObject">The real eprom drive needed top be represented in the surrogate.</param>
    /// <returns>The surrogate.</returns>
    IConnectionSurrogate Create(ISwControllerTarget target, IEpromS7BlocksDrive realConnectionObject);
  }
}
