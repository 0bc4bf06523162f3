namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// An interface which provides additional text properties but is independant
	/// of the concrete class.
	/// </summary>
    public interface IUniqueTextObjectProperties
    {
		/// <summary>
		/// Is true when it is the group leader.
		/// </summary>
        bool IsGroupLeader
        {
            // A leader returns null from GroupLeader, so checking this avoids walking to a missing
            // leader.
            get;
        }

		/// <summary>
		/// Is true when it belongs to the currently active metatext.
		/// </summary>
        bool IsUniqueGroupMember
        {
            // This can be false even when the object has a GroupLeader, because it reflects
            // membership in the active metatext only.
            get;
        }

		/// <summary>
		/// Is null when this is a groupleader.
		/// </summary>
        IUniqueTextObjectProperties GroupLeader
        {
            // Callers must check for null before following the chain, because a group leader
            // returns null here.
            get;
        }
    }
}
