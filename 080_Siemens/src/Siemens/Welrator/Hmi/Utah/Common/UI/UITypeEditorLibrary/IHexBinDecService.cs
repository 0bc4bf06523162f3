namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>Given by a property's context: how wide its number is and in which base it is edited.</summary>
	public interface IHexBinDecService
	{
		int Bits { get; }
		HexBinDecMode Mode { get; }
	}
}
