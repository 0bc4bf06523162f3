namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The outcome of an import or export of text lists: how many succeeded and failed, and the
	/// range kind of the list last imported.
	/// </summary>
	public struct ImportExportStatistics
	{
		public int SucceededCount;
		public int FailedCount;
		public ListRange ListRange;
	}
}
