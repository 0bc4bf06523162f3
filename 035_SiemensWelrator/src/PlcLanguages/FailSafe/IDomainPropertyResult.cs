/*
 * Reports whether a domain property may be edited by several users at once, with a multilingual
 * text giving the reason.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.FailSafe
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using Siemens.Welrator.PlcLanguages;

    [PublicUse]
    public interface IDomainPropertyResult
    {
        bool IsMultiUserEditable { get; }

        MultilingualText Rationale { get; }
    }
}
