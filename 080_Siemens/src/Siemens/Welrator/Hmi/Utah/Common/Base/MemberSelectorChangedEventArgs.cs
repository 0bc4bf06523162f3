using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The filters or the sort order of a member selector changed.
	/// </summary>
	public class MemberSelectorChangedEventArgs : EventArgs
	{
		public MemberSelectorChangedEventArgs(IHmiObjectMemberSelector selector)
		{
			this.Selector = selector;
		}

		public IHmiObjectMemberSelector Selector { get; }
	}
}
