/*
 * Immutable pair of a context object and a read-only flag. The constructor rejects a null context
 * object.
 */
using System;
using Siemens.Automation.Umac.BL;

namespace Siemens.Welrator.Lang.Infrastructure.UI.View
{
	public class UserControlPayload : IPvcReadOnlySupport
	{
		private readonly object m_ContextObject;
		private readonly bool m_IsReadOnly;

		public UserControlPayload(
			object contextObject,
			bool isReadOnly)
		{
			m_ContextObject = contextObject ?? throw new ArgumentNullException(nameof(contextObject));
			m_IsReadOnly = isReadOnly;
		}

		public object ContextObject => m_ContextObject;

		public bool IsReadOnly => m_IsReadOnly;
	}
}
