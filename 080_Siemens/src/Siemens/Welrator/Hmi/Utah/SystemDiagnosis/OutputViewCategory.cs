namespace Siemens.Welrator.Hmi.Utah.SystemDiagnosis
{
	/// <summary>The categories of the messages in the output view.</summary>
	public enum OutputViewCategory
	{
		None = 0,
		TextImport = 1,
		TextExport = 2
	}
}
