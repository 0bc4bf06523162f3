using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The method that will handle the Incremental event
    /// </summary>
    [PublicUse]
    public delegate void ErrReportIncremental(LanguageEventArgs e);
}
