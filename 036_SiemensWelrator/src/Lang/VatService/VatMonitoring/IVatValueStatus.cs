/*
 * Validity of a monitored value plus its tooltip, cascaded help id and icon.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    public interface IVatValueStatus
    {
        bool Valid { get; }
        MultiLanguageString Tooltip { get; }
        string CascadedTooltipHelpId { get; }
        ImageResource Icon { get; }
    }
}
