namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A snap-in whose objects can be exported to and imported from a file.
	/// </summary>
	public interface IExportImport
	{
	}
}
