/*
 * Stands in as a cross-reference owner that carries only a net id and a fixed owner id string, and
 * returns null instead of any cross-reference locations.
 */
using System.Collections.Generic;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;


namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
	public class XRefOwnerProxy : IXRefOwner
	{
		private const string m_XRefOwnerId = "XRefOwnerProxy";

		private readonly int m_NetId;

		public string XRefOwnerId
		{
			get
			{
				return m_XRefOwnerId;
			}
		}

		public int NetId
		{
			get
			{
				return this.m_NetId;
			}
		}

		public XRefOwnerProxy(int netId)
		{
			this.m_NetId = netId;
		}

		public IDictionary<int, IList<CrossRefLocation>> GetXRefLocations()
		{
			return null;
		}
	}
}
