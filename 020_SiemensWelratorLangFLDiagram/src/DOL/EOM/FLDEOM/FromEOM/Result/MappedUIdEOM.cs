/*
 * One UId remapping, old value to new value; Done creates one per entry of the mapping logger, and
 * DebuggerDisplay shows both numbers in the debugger.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Logger;
using System.Diagnostics;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Result
{
	[DebuggerDisplay("[MappedUId] OldUId={OldUId} NewUId={NewUId}")]
	internal class MappedUIdEOM : IMappedUIdEOM
	{
		private int m_OldUId;
		private int m_NewUId;

		public MappedUIdEOM()
		{

		}

		public int OldUId
		{
			get
			{
				return this.m_OldUId;
			}
			set
			{
				this.m_OldUId = value;
			}
		}

		public int NewUId
		{
			get
			{
				return this.m_NewUId;
			}
			set
			{
				this.m_NewUId = value;
			}
		}
	}
}
