/*
 * Holds one block definition read from the violation data: a display name paired with a version
 * GUID, both fixed at construction.
 */
namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification
{
	using System;

	internal class BlockDefinitionElement
	{
		public string BlockDisplayName { get; }

		public Guid VersionGuid { get; }

		public BlockDefinitionElement(string blockDisplayName, Guid versionGuid)
		{
			this.BlockDisplayName = blockDisplayName;
			this.VersionGuid      = versionGuid;
		}
	}
}
