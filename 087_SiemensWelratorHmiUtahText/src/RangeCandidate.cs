namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>A range an entry of a text or image list is to take (its type and bounds), checked by the list before it is set.</summary>
	public class RangeCandidate : IRangeCandidate
	{
		public RangeCandidate(RangeTypeId rangeType, int from, int to)
		{
			this.RangeType = rangeType;
			this.From = from;
			this.To = to;
		}

		public int From { get; }

		public int To { get; }

		public RangeTypeId RangeType { get; }
	}
}
