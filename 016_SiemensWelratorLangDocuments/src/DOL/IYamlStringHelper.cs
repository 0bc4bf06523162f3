/*
 * Contract for YAML string handling: it chooses a YamlDotNet ScalarStyle for a value, offers a
 * paired escape and unescape of sequences, and provides a separate sanitize step.
 */
namespace Siemens.Welrator.Lang.Documents.DOL
{
    using YamlDotNet.Core;

    internal interface IYamlStringHelper
    {
        ScalarStyle DetermineStringStyle(string value);

        string EscapeUndesiredSequence(string value);

        string UnescapeUndesiredSequence(string value);

        string Sanitize(string value);
    }
}
