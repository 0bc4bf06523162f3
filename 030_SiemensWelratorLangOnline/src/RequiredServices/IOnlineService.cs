using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
   /// <summary>
   /// Maps offline and online targets to each other and reports online mode.
   /// </summary>
   internal interface IOnlineService
    {

        /// <summary>
        /// Finds the online target which is assigned to this offline target.
        /// </summary>
        ISwControllerTarget FindOnlineTarget(ISwControllerTarget offlineTarget);

        /// <summary>
        /// Finds the offline target which owns the online target.
        /// </summary>
        /// <returns>Offline Target.</returns>
        ISwControllerTarget FindOfflineTarget(ISwControllerTarget onlineTarget);

       /// <summary>
        /// Indicates if the target is in Online Mode. In Online Mode the Target is connected and Compare Mode is set.
        /// Can be used in runtime and design time.
        /// </summary>
        /// <remarks>
        /// In design time the entire call takes not very long, but could be a litle bit of time so
        /// this information should be cached, if needed more than once in a time period
        /// During runtime the call takes almost no time because the information could be cached.
        /// </remarks>
        bool IsTargetOnline(ISwControllerTarget onlineTarget, bool ignoreHSystem);
    }
}
