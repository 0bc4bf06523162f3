/*
 * Checks load messages by checkbox, by password or by general content. It exposes the current
 * download variant, whether safety mode is to be disabled, and which messages matter for the
 * password, the stop state or the safety mode. Changes of variant are announced through
 * DownloadVariantChangedHandler.
 */
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ILoadMessageChecker
    {
        bool DisableSafetyMode { get; }
        DownloadVariant CurrentDownloadVariant { get; }
        bool PlcPasswordRelevantMessage { get; }
        bool PlcStopRelevantMessage { get; }
        bool CurrentSafetyModeRelevantMessage { get; }
        /// <summary>
        /// This is the only settable member of the checker.
        /// </summary>
        bool HasSafetyModeRelevantMessageChanged { get; set; }
        bool CheckCheckbox(ILoadMessage loadMessage);
        bool CheckPassword(ILoadMessage loadMessage);
        bool CheckMessages(ILoadMessage loadMessage);
        event LoadMessageChecker.DownloadVariantChangedEventHandler DownloadVariantChangedHandler;
    }
}
