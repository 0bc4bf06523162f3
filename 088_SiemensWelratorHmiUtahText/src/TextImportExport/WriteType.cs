namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
	/// <summary>How an export treats a file that is there already: replace it, or add the new texts to it.</summary>
	public enum WriteType
	{
		Overwrite,
		Add
	}
}
