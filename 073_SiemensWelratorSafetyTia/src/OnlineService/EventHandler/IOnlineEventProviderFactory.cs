/*
 * Factory that creates three event providers: one for operation mode, one for online state and one
 * for multi-ES change handling.
 */
using System;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal interface IOnlineEventProviderFactory
    {
        IOperationModeEventProvider CreateOperatioModeEventProvider();

        IOnlineEventProviderBL CreateOnlineEventProviderBL();

        IMultiEsChangedEventBl CreateMultiEsOnlineEventProviderBl();
    }
}
