/*
 * Holds a notification type fixed at construction and an ordered list of TRefDescription entries;
 * AddTRefDescription appends and returns the same descriptor, so calls can be chained.
 */
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class TRefDescriptor : ITRefDescriptor
	{
		private readonly NotificationType m_NotificationType;
		private readonly IList<TRefDescription> m_Descriptions;

		internal IEnumerable<TRefDescription> Descriptions
		{
			get { return m_Descriptions; }
		}

		public NotificationType NotificationType
		{
			get { return m_NotificationType; }
		}

		public TRefDescriptor(NotificationType notificationType)
		{
			m_NotificationType = notificationType;
			m_Descriptions = new List<TRefDescription>();
		}

		/// <summary>
		/// Entries are not checked for duplicates.
		/// </summary>
		public ITRefDescriptor AddTRefDescription(TRefDescription tRefDescription)
		{
			m_Descriptions.Add(tRefDescription);
			return this;
		}
	}
}
