using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for IListRangeParent.
	/// </summary>
	public interface IListRangeParent
	{
		/// <summary>
		/// Called before a range is modified, then notified with the old and new value afterwards.
		/// </summary>
		ListRange ListRange			{ get; }
		void PrepareModificationForRange();
		void OnRangeChanged(IRange oldValue, IRange newValue);
		// these methods have to be implemented by each listRangeParent because of different rangeimpls
		IRange CreateRange(RangeTypeId rangeType, int from, int to);
		/// <summary>
		/// The flag decides whether a string that cannot be parsed throws or is reported another
		/// way.
		/// </summary>
		IRangeCandidate CreatesRangeCandidateFromString(string rangeValue, bool throwException);
		// check a IRange. Normally only overlapping ranges are checked and forbidden
		//  (in some cases this checking may be neccessary)
		bool CheckRangeCandidate(IRangeCandidate rangeCandidate);
	}
}
