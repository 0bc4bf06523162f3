/*
 * Holds the location of a breakpoint as a block, a network id and a uid. The values are immutable
 * and readable only through the explicit IBreakPointAddress members.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
	internal class BreakpointAddress : IBreakPointAddress
	{
		private readonly ICoreObject m_Block;
		private readonly int m_NetId;
		private readonly int m_Uid;

		/// <summary>
		/// Stores the values as given, without null or range checks.
		/// </summary>
		public BreakpointAddress(ICoreObject block, int netId, int uid)
		{
			m_Block = block;
			m_NetId = netId;
			m_Uid = uid;
		}

		ICoreObject IBreakPointAddress.Block
		{
			get { return m_Block; }
		}

		int IBreakPointAddress.NetId
		{
			get { return m_NetId; }
		}

		int IBreakPointAddress.UId
		{
			get { return m_Uid; }
		}
	}
}
