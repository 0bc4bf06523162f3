/*
 * Static helpers for inspecting failsafe aspects of PLC blocks. They read the start value
 * signature from the block's print data, decide whether a block or language counts as F language,
 * and test a flag in the header of the block's loadable binary. Both public
 * GetFailsafeInLoadableBinary overloads funnel into one private header check.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLExternal;

namespace Siemens.Welrator.Safety.Interface.Compiler.Classic
{
	public static class F_BlockHelper
	{
		public static string GetStartValSignature(IBlock block)
		{
		    var blockInfo = ModelUtilities.GetBlockInfo(block?.CoreObject);
			// Without block info the signature is the empty string.
			return blockInfo != null ? blockInfo.GetAttributeSet<IFBlockClassicPrintData>().StartvalSignature : string.Empty;
        }

		internal static bool IsFLanguage(this IOfflineBlockBase block)
		{
			// A block that is an IFBlock counts regardless of its language; otherwise the language
			// overload decides.
			return block is IFBlock || IsFLanguage(block.Language);
		}

		public static bool IsFLanguage(ProgrammingLanguage lang)
		{
			// Only these seven languages return true.
			if (lang == ProgrammingLanguage.DesignerMonitor1 || lang == ProgrammingLanguage.DesignerMonitor1e || lang == ProgrammingLanguage.K3Ein || lang == ProgrammingLanguage.K3Fot || lang == ProgrammingLanguage.K3Sta || lang == ProgrammingLanguage.K4Ein || lang == ProgrammingLanguage.K4Sta)
			{
				return true;
			}
			return false;
		}

		public static bool GetFailsafeInLoadableBinary(IBlock block)
		{
			if (block == null)
			{
				throw new System.ArgumentNullException("block");
			}
			// This overload throws on null and always requires the source to be compilable.
			return FailsafeInLoadableBinary(block.LoadableBinary as ILoadableBinary, false);
		}

		public static bool GetFailsafeInLoadableBinary(IFBlock block, bool ignoreCompileState)
		{
			// Unlike the IBlock overload, a null block just yields false.
			if (block != null && FailsafeInLoadableBinary(block.LoadableBlockBinary as ILoadableBinary, ignoreCompileState))
			{
				return true;
			}
			return false;
		}

		private static bool FailsafeInLoadableBinary(ILoadableBinary binary, bool ignoreCompileState)
		{
			if (binary != null)
			{
			    // Unless the compile state is ignored, the source must be in the Compilable state;
			    // any other state returns false.
			    if (ignoreCompileState || binary.SourceObject.CurrentChangeState == ChangeState.Compilable)
			    {
			        byte[] header = binary.Header;
			        // A length above 6 guarantees that index 6 exists.
			        if (header != null && header.Length > 6)
			        {
			            // If bytes 2 to 5 are all 255, byte 6 is not consulted and the result is
			            // false.
			            if (header[2] != byte.MaxValue || header[3] != byte.MaxValue || header[4] != byte.MaxValue || header[5] != byte.MaxValue)
			            {
			                // Tests bit 0x40: for example, byte 6 = 0x41 gives true and 0x3F gives
			                // false.
			                bool forceFailSafeModeInBlock = (header[6] & 64) == 64;
			                if (forceFailSafeModeInBlock)
			                {
			                    return true;
			                }
			            }
			        }
			    }
			}
			return false;
		}
	}
}
