/*
 * Compiles locked plus data blocks. A block of the wrong type throws ArgumentNullException, and an
 * unlocked block or any mode other than KnowHowProtect or SystemProtection throws
 * NotSupportedException. Both protected modes adapt the body through TiaForegroundBlockPatcher
 * while the ident manager is registered. Unlike the code-block path, this path does no
 * additional-binary marking, no binary check and no attribute update.
 */
using System;
using System.Runtime.CompilerServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
	[EntityCompiler(typeof(IPlusDataBlock), Language.Original)]
	internal class TiaForegroundKhpDataBlockCompiler : IEntityForegroundCompiler
	{
		public bool Compile(IIECPLObject block, bool rebuildAll)
		{
			IPlusDataBlock plusDataBlock;
			if ((plusDataBlock = (IPlusDataBlock)(object)((block is IPlusDataBlock) ? block : null)) == null)
			{
				throw new ArgumentNullException("plusDataBlock");
			}
			IIecplObjectProtection languageService = ((IIECPLObject)plusDataBlock).GetLanguageService<IIecplObjectProtection>();
			if (languageService.IsUnlocked)
			{
				throw new NotSupportedException($"{plusDataBlock.Name} is not locked! Don't use the khp compiler for unlocked blocks!");
			}
			ProtectionMode protection = languageService.Protection;
			bool result;
			if (protection == ProtectionMode.KnowHowProtect || protection == ProtectionMode.SystemProtection)
			{
				// The registration is released when the patcher returns, including when it throws.
				using (((IBaseIdentManager)block.IdentManager).Register())
				{
					result = TiaForegroundBlockPatcher.TryAdaptBody((IBlock)(object)block, rebuildAll);
				}
			}
			else
			{
				throw new NotSupportedException($"{plusDataBlock.Name} is not a KHP block!");
			}
			return result;
		}
	}
}
