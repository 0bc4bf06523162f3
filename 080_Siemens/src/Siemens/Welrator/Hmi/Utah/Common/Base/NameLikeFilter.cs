namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the objects whose name matches the pattern (SQL LIKE).</summary>
	public class NameLikeFilter : LikeFilter
	{
		public NameLikeFilter(string pattern)
			: base("Name", pattern)
		{
		}
	}
}
