/*
 * Gives access to a text held per culture. Callers read one culture through the indexer, list the
 * held cultures, test a culture for empty content, or read the default text.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Fingerprints.DataSources
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    [PublicUse]
    public interface ICultureTextData
    {
        string this[CultureInfo culture] { get; }

        CultureInfo[] AllCultures { get; }

        bool IsEmpty(CultureInfo cultureToCheckForContent);

        string DefaultText { get; }
    }
}
