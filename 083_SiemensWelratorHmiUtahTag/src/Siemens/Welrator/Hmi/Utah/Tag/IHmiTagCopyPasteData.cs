namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// The data a copied tag carries to the clipboard.
	/// </summary>
	public interface IHmiTagCopyPasteData
	{
	}
}
