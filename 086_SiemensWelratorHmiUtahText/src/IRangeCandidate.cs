namespace Siemens.Welrator.Hmi.Utah.Text
{

	/// <summary>
	/// Summary description for ITagAlarmRangeCandidate.
	/// </summary>
	public interface IRangeCandidate
	{
	 
		// Interface to get the from value of a tag alarm range candidate.
		int From { get; }
	
		// Interface to get the to value of a tag alarm range candidate.
		int To { get;}
	
		// Interface to get the range type of the tag alarm range candidate.
		RangeTypeId RangeType {get; }
	}
}
