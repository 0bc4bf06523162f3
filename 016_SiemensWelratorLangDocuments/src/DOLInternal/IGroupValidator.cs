/*
 * Contract for checking a group file and returning its group path or message key.
 */
namespace Siemens.Welrator.Lang.Documents.DOLInternal;

internal interface IGroupValidator
{
	bool ValidateGroupFile(string sourceFilePath, out string groupInfo, out string feedbackId);
}
