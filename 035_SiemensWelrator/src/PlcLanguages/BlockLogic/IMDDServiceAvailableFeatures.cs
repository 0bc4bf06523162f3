/*
 * Exposes three feature levels of the controller description as read-only 64-bit integers.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface IMDDServiceAvailableFeatures
    {
        long ESLanguageLevel { get; }
        long ESFunctionalityLevel { get; }
        long KHPLevel { get; }
    }
}
