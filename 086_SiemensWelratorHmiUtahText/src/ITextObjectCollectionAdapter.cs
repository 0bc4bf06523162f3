using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Interface that represents a collection of text objects (adapted to meta texts and texts themselves).
	/// </summary>
    public interface ITextObjectCollectionAdapter
    {
		/// <summary>
		/// Checks whether the hashcode of the texts should also be updated whenever a tcon value changes.
		/// </summary>
        bool UpdateHashcodeWithConditionChange
        {
            // When this is true, a change to a condition value also triggers a hashcode update for
            // the texts in the collection.
            get;
            // Setting this affects only later condition changes, not hashcodes that were already
            // computed.
            set;
        }
    }
}
