using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The filters or the sort order of a member selector changed.
	/// </summary>
	public class MemberSelectorChangedEventArgs : EventArgs
	{
		public MemberSelectorChangedEventArgs(IHmiObjectMemberSelector selector)
			: this(selector, MemberSelectorChangeFlags.Filter | MemberSelectorChangeFlags.Sorter)
		{
		}

		public MemberSelectorChangedEventArgs(IHmiObjectMemberSelector selector, MemberSelectorChangeFlags flags)
		{
			this.Selector = selector;
			this.Flags = flags;
		}

		/// <summary>What of the selector changed.</summary>
		public MemberSelectorChangeFlags Flags { get; }

		public IHmiObjectMemberSelector Selector { get; }
	}
}
