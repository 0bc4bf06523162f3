/*
 * Yields, as browsables, the instruction proxy objects linked to the program blocks folder of the
 * target of the wrapped object's core object. The sequence is empty when there is no core object
 * or target, or when IECPL is disabled for it. GetEnumerator is an iterator, so these lookups run
 * only once enumeration starts, and again on each enumeration.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
	public class InstructionProxyEnumerator : IEnumerable<IBrowsable>
	{
		private readonly IBrowsable m_Browsable;

		public InstructionProxyEnumerator(IBrowsable browsable)
		{
			if (browsable == null)
			{
				throw new ArgumentNullException("browsable");
			}
			m_Browsable = browsable;
		}

		public IEnumerator<IBrowsable> GetEnumerator()
		{
			var coreObject = m_Browsable.GetService<ICoreObject>()?.GetTarget();
			if (coreObject != null)
			{
				if (InternalUtilities.IsIECPLDisabled(coreObject))
				{
					yield break;
				}

				var programBlocksFolder = coreObject.GetProgramBlocksFolder();
				foreach (var instructionProxy in programBlocksFolder.EnumerateLinkedObjects(IECPLInstructionProxyData.InRelations.Folder2IECPLInstructionProxyData, false))
				{
					// The direct cast throws InvalidCastException during enumeration for a linked
					// object that is not an IBrowsable.
					yield return (IBrowsable)instructionProxy;
				}
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
