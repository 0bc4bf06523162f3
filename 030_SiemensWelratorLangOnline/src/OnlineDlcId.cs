/*
 * Collects the string identifiers of DLC services and browsing extensions as compile-time
 * constants, one per constant, each written as a dotted type name.
 */
namespace Siemens.Welrator.Lang.Online
{
  /// <summary>
  /// This class defines ids for DLCs.
  /// </summary>
  internal static class OnlineDlcId
  {
    /// <summary>
    /// Because these are const fields, their text is compiled into each place that reads them.
    /// Changing a value therefore takes effect only where that code is rebuilt.
    /// </summary>
    public const string CardReaderBrowsingExtension = "Siemens.Simatic.Lang.Online.Browsing.Extensions.CardReaderBrowsingExtension";
    public const string CfcPlusFilter = "Siemens.Simatic.Lang.Online.RequiredServices.ICfcPlusFilter";
    public const string ClassicProgramBlocksBrowser = "Siemens.Simatic.Lang.Online.RequiredServices.IClassicProgramBlocksBrowser";
    public const string ConnectionService = "Siemens.Simatic.Lang.Online.RequiredServices.IConnectionService";
    public const string LifelistBrowsingExtension = "Siemens.Simatic.Lang.Online.Browsing.Extensions.LifelistBrowsingExtension";
    public const string NotificationService = "Siemens.Simatic.Lang.Online.Notifications.INotificationService";
    public const string RequiredServiceProvider = "Siemens.Simatic.Lang.Online.RequiredServices.IRequiredServiceProvider";
    public const string OnlineBlockService = "Siemens.Simatic.Lang.Online.OfferedServices.IOnlineBlockService";
    public const string OnlineCultureService = "Siemens.Simatic.Lang.Online.OfferedServices.IOnlineCultureService";
    public const string OnlineObjectBrowser = "Siemens.Simatic.Lang.Online.OfferedServices.IOnlineObjectBrowser";
    public const string OnlineObjectProvider = "Siemens.Simatic.Lang.Online.OfferedServices.IOnlineObjectProvider";
    public const string OnlineTargetLogicProvider = "Siemens.Simatic.Lang.Online.OnlineLogic.IOnlineTargetLogicProvider";
    public const string ThreadSynchronizerContext = "Siemens.Simatic.Lang.Online.RequiredServices.ThreadSynchronizerContext";
  }
}
