/*
 * Contract for resolving a group path to a folder beneath a target folder.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Documents.DOLInternal;

internal interface IGroupCreator
{
	ICoreObject GetGroup(ICoreObject targetFolder, string groupInformation);
}
