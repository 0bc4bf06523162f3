/*
 * Supplies the grid row that carries the localized Details label. It answers only the Objects
 * attribute and returns null or -1 for every other query.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesView;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
	internal class ResourcesItemDetailsRow : ResourcesGridObjectBase
	{
		private readonly MultiLanguageString m_MlStrDetails = new MultiLanguageString("Details",typeof(ResourcesGridResource));

		/// <summary>
		/// The row is built with DetailsRow as its type and with no factory.
		/// </summary>
		public ResourcesItemDetailsRow()
			: base(ResourcesConstants.RowTypes.DetailsRow, null)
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
			if (attributeId == "Objects")
			{
				return m_MlStrDetails.ToString();
			}

			return null;
		}

		public override string GetTooltip(string attributeId)
		{
			return null;
		}
	}
}
