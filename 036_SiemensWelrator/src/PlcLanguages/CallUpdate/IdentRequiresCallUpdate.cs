/*
 * Decides from ident-state bit masks whether an instruction or a block interface needs a call
 * update; a null argument yields false rather than throwing.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.CallUpdate
{
	public static class IdentRequiresCallUpdate
	{
		public static bool InstructionIdentNeedsUpdate(IInstruction instruction)
		{
			bool result = false;
			IInstruction instruction2 = instruction;
			if (instruction2 != null)
			{
				// The four masks are tested in turn, but any one set bit gives true, so their
				// order does not change the result.
				if (((long)instruction2.IdentState & 16777216L) != 0L)
				{
					result = true;
				}
				else if (((long)instruction2.IdentState & 536870912L) != 0L)
				{
					result = true;
				}
				else if (((long)instruction2.IdentState & 33554432L) != 0L)
				{
					result = true;
				}
				else if (((long)instruction2.IdentState & 2147483648L) != 0L)
				{
					result = true;
				}
			}
			return result;
		}

		public static bool BlockInterfaceInfoIdentNeedsUpdate(IBlockInterfaceInfo blockInterfaceInfo)
		{
			if (blockInterfaceInfo == null)
			{
				return false;
			}
			// Any bit shared with this mask is enough to require an update.
			if (((long)blockInterfaceInfo.IdentState & 4194528L) != 0L)
			{
				return true;
			}
			return false;
		}
	}
}
