/*
 * Permits call update for a code block only while its know-how protection is inactive; a null
 * block throws.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.CallUpdate
{
	public static class BlockSupportsCallUpdate
	{
		public static bool IsCallUpdateSupported(ICodeBlock codeBlock)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			return !codeBlock.IsKnowHowProtectionActive(false);
		}
	}
}
