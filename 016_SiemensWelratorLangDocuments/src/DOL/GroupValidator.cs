/*
 * Checks a group configuration file. Its last non-empty line must look like { S7_Group : "..." },
 * and the text between the first and last double quote becomes the group info. Failures return
 * false with a message key; a missing file returns false with both outputs empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL;

internal class GroupValidator : IGroupValidator
{
	private bool ValidateGroupSyntax(string cfgContent)
	{
		// IsMatch searches rather than anchoring at the start, so text before the brace still
		// passes.
		string pattern = "(?i)\\s*{\\s*S7_Group\\s*:\\s*\"(.*)\"\\s*}\\s*$";
		return Regex.IsMatch(cfgContent, pattern);
	}

	private string GetGroupInformation(string cfgContent)
	{
		int startIndex = cfgContent.IndexOf("\"", StringComparison.Ordinal) + 1;
		// For {S7_Group:"a/b"} the start is 11 and the length 14 - 11 = 3, giving a/b.
		int length = cfgContent.LastIndexOf("\"", StringComparison.Ordinal) - startIndex;
		return cfgContent.Substring(startIndex, length);
	}

	public bool ValidateGroupFile(string cfgFilePath, out string groupInfo, out string feedbackId)
	{
		groupInfo = string.Empty;
		feedbackId = string.Empty;
		if (File.Exists(cfgFilePath))
		{
			try
			{
				string lastLine = File.ReadAllLines(cfgFilePath).LastOrDefault((string x) => !string.IsNullOrEmpty(x));
				if (string.IsNullOrEmpty(lastLine))
				{
					feedbackId = "GroupFileContentEmptyMessage";
					return false;
				}
				if (ValidateGroupSyntax(lastLine))
				{
					groupInfo = GetGroupInformation(lastLine);
					if (string.IsNullOrEmpty(groupInfo))
					{
						feedbackId = "GroupInformationEmptyMessage";
						return false;
					}
				}
				else
				{
					feedbackId = "SyntaxErrorInGroupMessage";
					return false;
				}
			}
			catch (UnauthorizedAccessException)
			{
				// Only the message key is returned, as for the other feedback ids.
				feedbackId = "FileAccessDeniedMessage";
				return false;
			}
			return true;
		}
		return false;
	}
}
