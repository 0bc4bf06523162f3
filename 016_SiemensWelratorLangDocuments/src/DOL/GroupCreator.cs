/*
 * Walks or builds a chain of folders from a slash-separated path beneath a target folder. It
 * reuses a child folder whose name matches case-insensitively and creates one otherwise. GetGroup
 * splits and unescapes the path and passes each resolved folder on as the parent for the next
 * piece, returning the last. Name, folder-type and folder-service calls all go through the
 * injected wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DACPrivate;
using Siemens.Welrator.Lang.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL;

internal class GroupCreator : IGroupCreator
{
	private readonly ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;

	public GroupCreator(ICoreObjectExtensionWrapper coreObjectExtensionWrapper)
	{
		m_CoreObjectExtensionWrapper = coreObjectExtensionWrapper;
	}

	public ICoreObject GetGroup(ICoreObject targetFolder, string groupInformation)
	{
		// Matches: "/" not preceded by an UNESCAPED backslash (where escaped backslash are "\\")
		string pattern = "(?<!($|[^\\\\])(\\\\\\\\)*?\\\\)/";
		string[] pieces = Regex.Split(groupInformation, pattern);
		bool prefixNextWithSlash = false;
		foreach (string input in pieces)
		{
			// Regex.Unescape turns escaped characters such as "\/" back into literal ones, so an
			// escaped slash stays inside a folder name.
			string groupName = Regex.Unescape(input);
			// An empty piece marks a doubled slash; prefixNextWithSlash makes the next name start with "/",
			// so "a//b" gives "a" then "/b".
			if (groupName == "" && !prefixNextWithSlash)
			{
				prefixNextWithSlash = true;
				continue;
			}
			if (prefixNextWithSlash)
			{
				groupName = "/" + groupName;
				prefixNextWithSlash = false;
			}
			targetFolder = GetOrCreateGroup(targetFolder, groupName);
		}
		// With an empty path the single empty piece only sets the flag, so the target folder
		// itself is returned.
		return targetFolder;
	}

	private IEnumerable<ICoreObject> GetGroups(ICoreObject groupFolder)
	{
		ICoreObjectCollection linkedObjects = groupFolder.GetLinkedObjects(FolderData.AggregatedElements);
		foreach (ICoreObject item in linkedObjects)
		{
			if (m_CoreObjectExtensionWrapper.IsFolder(item))
			{
				yield return item;
			}
		}
	}

	private ICoreObject GetOrCreateGroup(ICoreObject groupFolder, string groupName)
	{
		// GetGroups yields only children that are folders, so other objects with the same name are
		// ignored.
		ICoreObject coreObject = GetGroups(groupFolder).FirstOrDefault((ICoreObject g) => m_CoreObjectExtensionWrapper.GetName(g).Equals(groupName, StringComparison.OrdinalIgnoreCase));
		if (coreObject != null)
		{
			return coreObject;
		}
		ICoreObject target = groupFolder.GetTarget();
		// The new folder is made through the folder service of the parent's target and only named
		// afterwards.
		ICoreObject coreObject2 = m_CoreObjectExtensionWrapper.GetFolderService(target).CreateFolder(groupFolder);
		m_CoreObjectExtensionWrapper.SetName(coreObject2, groupName);
		return coreObject2;
	}
}
