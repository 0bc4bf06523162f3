/*
 * Splits a source text into the statements between a FUNCTION, FUNCTION_BLOCK or
 * ORGANIZATION_BLOCK header and its END_ keyword, with VAR sections stripped out, and the
 * remaining declaration text, which is written to a new temp file whose path is returned.
 * GetBodyCode runs twice on the same text, once directly and once inside GetInterfaceWithoutBody.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Lang.Documents.DOL;

internal static class DocumentPreprocessor
{
	internal static void SplitToInterfaceAndBody(string sourceFilePath, out string interfaceOnlyFilePath, out string bodyCode)
	{
		string code = File.ReadAllText(sourceFilePath);
		bodyCode = GetBodyCode(code);
		string interfaceWithoutBody = GetInterfaceWithoutBody(code);
		interfaceOnlyFilePath = CreateTempFile(interfaceWithoutBody);
	}

	private static string GetBodyCode(string code)
	{
		string text = "";
		// Group 2 lazily takes the text after the name and optional ": type" up to END_ plus the
		// same keyword, via the backreference; with no match the body stays empty.
		string pattern = "(?i)(FUNCTION|FUNCTION_BLOCK|ORGANIZATION_BLOCK)\\s+(?:\"[^\"]*\"|\\S+)(?:\\s*:\\s*[^ \\n]+)?\\s*(.*?)\\s*END_\\1";
		string pattern2 = "(?i)(?:VAR(?:_INPUT|_OUTPUT|_IN_OUT|_TEMP|(?:\\sCONSTANT))?\\s*[\\s\\S]*?END_VAR\\s*)";
		Match match = Regex.Match(code, pattern, RegexOptions.Singleline);
		if (match.Success)
		{
			text = match.Groups[2].Value.Trim();
			text = Regex.Replace(text, pattern2, string.Empty, RegexOptions.Singleline);
		}
		return text.Trim();
	}

	private static string GetInterfaceWithoutBody(string code)
	{
		string bodyCode = GetBodyCode(code);
		// The body is escaped so it is removed as literal text, and every occurrence goes; an
		// empty body removes nothing.
		return Regex.Replace(code, Regex.Escape(bodyCode), "").Trim();
	}

	private static string CreateTempFile(string source)
	{
		string tempFileName = Path.GetTempFileName();
		File.WriteAllText(tempFileName, source);
		return tempFileName;
	}
}
