using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
	/// <summary>
	/// The structure item of an element of an array (a member directly below an array member); the
	/// element template of an array is one as well.
	/// </summary>
	public class UnifiedArrayStructureItem : UnifiedStructureItem
	{
		public UnifiedArrayStructureItem(IMemberStructureData arrayElement)
			: base(arrayElement)
		{
		}
	}
}
