using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL
{
  internal class NetworkPragmaValidator : INetworkPragmaValidator
  {
    public const string c_DefinedPragma = "The defined pragma '";
    public const string c_InvalidNetworkPragma = "' is invalid.";
    public const string c_UnknownNetworkPragma = "' is unknown.";
    public const string c_DuplicateNetworkPragma = "Duplicate pragma ";

    public IList<string> ValidateNetworkPragmas(string source)
    {
      IList<string> allNetworkPragmaContents = ExtractAllNetworksPragmaContent(source);

      List<string> pragmaErrorMessages = new ();
      // Duplicates are only looked for inside one brace group, not across groups.
      foreach (var pragmaContent in allNetworkPragmaContents)
      {
        IList<DocumentPragma> singleNetworkPramaContents = ExtractSingleNetworkPragmaContent(pragmaContent);
        var (networkPragmas, errorMessages) = ValidateAndFilterPragmaContents(singleNetworkPramaContents);

        pragmaErrorMessages.AddRange(errorMessages);
        pragmaErrorMessages.AddRange(CheckForDuplicatePragmas(networkPragmas));
      }

      return pragmaErrorMessages;
    }

    public IList<string> ValidatePragmas(string source)
    {
      var pragmaErrorMessages = new List<string>();

      IList<DocumentPragma> singleNetworkPramaContents = ExtractSingleNetworkPragmaContent(source);
      var (networkPragmas, errorMessages) = ValidateAndFilterPragmaContents(singleNetworkPramaContents);

      pragmaErrorMessages.AddRange(errorMessages);
      pragmaErrorMessages.AddRange(CheckForDuplicatePragmas(networkPragmas));

      return pragmaErrorMessages;
    }

    private IList<string> ExtractAllNetworksPragmaContent(string source)
    {
      var pragmaContents = new List<string>();
      var networkContentToRemove = "NETWORK[\\s\\S]*?END_NETWORK";
      source = Regex.Replace(source, networkContentToRemove, string.Empty);

      string pattern = @"\{(.*?)\}";
      var matches = Regex.Matches(source, pattern, RegexOptions.Singleline);
      foreach (Match match in matches)
      {
        string elementContent = match.Groups[1].Value.Trim();
        pragmaContents.Add(elementContent);
      }

      return pragmaContents;
    }

    private IList<DocumentPragma> ExtractSingleNetworkPragmaContent(string networkPragmaContent)
    {
      var pragmaContents = new List<DocumentPragma>();
      var pragmaStartLineNumber = 1;
      // Text outside braces is dropped, so x {a:="1"} y {b:="2"} becomes {a:="1"}{b:="2"}.
      var pattern = @"[^{]*\{([^}]*)\}[^{]*";
      var replacement = "{$1}";
      var normalizedString = Regex.Replace(networkPragmaContent, pattern, replacement);
      // Adjacent groups are then joined with semicolons, and the outer braces, spaces and line
      // breaks are trimmed, giving a:="1";b:="2".
      normalizedString = Regex.Replace(normalizedString, @"\s*\}\s*\{\s*", ";").Trim(new[] { '\r', '\n', '{', '}', ' ' });

      // Each non-empty run between semicolons becomes one entry.
      var matches = Regex.Matches(normalizedString, @"([^;]+)");

      foreach (Match match in matches)
      {
        var contentString = match.Value.Trim();
        // A valid entry is a word name, then :=, then a non-empty double-quoted value without
        // inner quotes. Without a match, the name and value are empty and the entry is marked
        // invalid.
        var regexMatch = Regex.Match(contentString, @"(\w+)\s*:=\s*\""([^\""]+)\""");
        bool isValid = regexMatch.Success;
        string attributeValue = regexMatch.Groups[2].Success ? regexMatch.Groups[2].Value : regexMatch.Groups[3].Value;
        pragmaContents.Add(new DocumentPragma(regexMatch.Groups[1].Value, attributeValue, pragmaStartLineNumber, contentString, isValid));

        if (regexMatch.Success && regexMatch.Value.Length != contentString.Length)
        {
          var comment = contentString.Replace(regexMatch.Value, string.Empty);
          pragmaContents.Add(new DocumentPragma(string.Empty, string.Empty, pragmaStartLineNumber + 1, comment, false));
        }
      }

      return pragmaContents;
    }

    private (IEnumerable<INetworkPragma> networkPragmas, IList<string> errorMessages) ValidateAndFilterPragmaContents(IList<DocumentPragma> singleNetworkPramaContents)
    {
      var networkPragmas = new List<NetworkPragma>();
      var errorMessages = new List<string>();

      foreach (var currentPragmaContent in singleNetworkPramaContents)
      {
        // Invalid syntax is reported before the name is checked, so an entry gets at most one of
        // these two messages. Only valid, known entries reach the duplicate check.
        if (!currentPragmaContent.IsValid)
        {
          errorMessages.Add(c_DefinedPragma + currentPragmaContent.ContentString + c_InvalidNetworkPragma);
        }
        else if (!IsKnownPragma(currentPragmaContent))
        {
          errorMessages.Add(c_DefinedPragma + currentPragmaContent.ContentString + c_UnknownNetworkPragma);
        }
        else
        {
          networkPragmas.Add(new NetworkPragma(currentPragmaContent, currentPragmaContent.AttributeName, currentPragmaContent.AttributeValue));
        }
      }

      return (networkPragmas, errorMessages);
    }

    private bool IsKnownPragma(DocumentPragma pragma)
    {
      // Names are compared case-insensitively, so S7_Language is known too.
      HashSet<string> knownPragmas = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
      {
        "s7_networkcomment",
        "s7_networktitle",
        "s7_language"
      };
      return knownPragmas.Contains(pragma.AttributeName);
    }

    private IList<string> CheckForDuplicatePragmas(IEnumerable<INetworkPragma> pragmas)
    {
      var errorMessages = new List<string>();

      // Group pragmas by their attribute names and select those that appear more than once
      var duplicatePragmas = pragmas
          .GroupBy(p => p.DocumentPragma.AttributeName, StringComparer.OrdinalIgnoreCase)
          .Where(g => g.Count() > 1)
          .SelectMany(g => g.Skip(1))
          .ToList();

      // Construct error messages for each duplicate pragma
      foreach (INetworkPragma duplicatePragma in duplicatePragmas)
      {
        // The first occurrence of each name is kept, so three s7_networktitle entries yield two
        // duplicate messages.
        errorMessages.Add(c_DuplicateNetworkPragma + duplicatePragma.DocumentPragma.ContentString);
      }

      return errorMessages;
    }
  }
}
