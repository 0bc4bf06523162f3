/*
 * Declares a disposable contract for collecting data over a given connection, with each result
 * handed to a callback.
 */
using System;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// handles doing the actual collecting
    /// </summary>
    internal interface IOmspBackgroundDataCollectorImplementation : IDisposable
    {
        /// <summary>
        /// Results arrive as IAsyncDataDto values; legitimationDelegate checks access per service
        /// level.
        /// </summary>
        void BeginOpenConnectionAndGetData(Action<IAsyncDataDto> updateCallBack,
            LegitimateForSpecificLevelDelegate legitimationDelegate,
            IConnection connection);
    }
}
