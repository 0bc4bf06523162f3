// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineTreeService.IToolTipServiceProvider.
namespace Siemens.Automation.DomainServices.OnlineTreeService
{
    public interface IToolTipServiceProvider
    {
        Siemens.Automation.Basics.MultiLanguageString MultiLanguageToolTipText { get; }
        Siemens.Automation.Basics.MultiLanguageString MultiLanguageCascadedInfo { get; }
        System.Collections.Generic.Dictionary<string, System.IO.Stream> ImageStreams { get; }
        int ToolTipWidth { get; }
        ToolTipStyle Style { get; }
    }
}
