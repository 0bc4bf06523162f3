/*
 * Represents a FullBarRow grid row with no content: every attribute, state and tooltip query
 * returns null or -1, and it is built with no factory.
 */
using Siemens.Automation.DomainServices;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
	internal class ResourcesItemEmptyRow : ResourcesGridObjectBase
	{
		public ResourcesItemEmptyRow()
			: base(ResourcesConstants.RowTypes.FullBarRow, null)
		{
		}

		public override object GetAttribute(string attributeId)
		{
			return null;
		}

		public override long GetAttributeState(string attributeId)
		{
			return -1;
		}

		public override string GetStringAttribute(string attributeId)
		{
			return null;
		}

		public override string GetTooltip(string attributeId)
		{
			return null;
		}
	}
}
