using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Result
{
	/// <summary>
	/// the metadata of changes for given FLD content
	/// </summary>
	internal class ChangeLog : Interfaces.ExchangeInterface.Logger.IChangeLogEOM
	{
		/// <summary>
		/// Mapped UIds during repair process in FLDEOM
		/// </summary>
		private IList<Interfaces.ExchangeInterface.Logger.IMappedUIdEOM> m_MappedUIds = null;

		/// <summary>
		/// MappedUIds stays null until it is set.
		/// </summary>
		public ChangeLog()
		{

		}


		public IEnumerable<Interfaces.ExchangeInterface.Logger.IMappedUIdEOM> MappedUIds
		{
			get
			{
				return this.m_MappedUIds;
			}
			// The setter copies the incoming sequence into a list. A later change to the source
			// does not affect this log, and null stays null.
			set
			{
				m_MappedUIds = (value == null) ? null : value.ToList();
			}
		}
	}
}
