namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>The number base a value is shown and typed in.</summary>
	public enum HexBinDecMode
	{
		Decimal,
		Hexadecimal,
		Binary
	}
}
