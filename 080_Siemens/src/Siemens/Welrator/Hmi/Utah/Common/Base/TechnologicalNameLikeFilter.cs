namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the objects whose technological name matches the pattern (SQL LIKE).</summary>
	public class TechnologicalNameLikeFilter : LikeFilter
	{
		public TechnologicalNameLikeFilter(string pattern)
			: base("TechnologicalName", pattern)
		{
		}
	}
}
