/*
 * Checks and repairs a declaration's offsets with offset handling always forced and external block
 * size reports ignored. After repairing defective parts it decides whether to recompile: if
 * offsets are invalid they are reset, otherwise base offsets are reset and relevant offsets
 * recalculated under a timestamp lockout. It returns whether the offsets are valid.
 */
#region Using Directives

using System;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Compile.Exceptions;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Compile.Relocations.Files;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Utils;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.Modify;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

#endregion

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
	internal class CheckRepairOffsetsConvert : CheckRepairOffsetsHighLevel
	{
		protected override Action<string, string, int, int> ExternalBlockSizeAction
		{
			get
			{
				// Every report is discarded, so size mismatches produce no message here.
				return (string name, string area, int usageSize, int blockSize) => { };
			}
		}

		protected override OffsetState OffsetState
		{
			get { return OffsetState.Force; }
		}

		public CheckRepairOffsetsConvert(IDeclaration decl)
			: base(decl, true)
		{
		}

		protected override bool ExecuteConsequences()
		{
			bool needRecompile = UpdateRoot;
			IDeclaration thisDL = this.Declaration;
			if (ExternalBlockSizeState != ExternalBlockSizeState.Valid)
			{
				// An invalid TCom size on a know-how protected block only sets the
				// ForceRebuildOffsets flag; any other invalid size state forces a recompile on top
				// of UpdateRoot.
				if (ExternalBlockSizeState == ExternalBlockSizeState.InvalidTComSize &&
				    thisDL.IsKnowHowProtected)
				{
					thisDL.CoreObject.SetIECPLExpandoData("ForceRebuildOffsets", true);
				}
				else
				{
					needRecompile = true;
				}
			}

			RepairDefectParts();

			if (needRecompile)
			{
				if (!ValidOffsets)
				{
					((IBLBlockInterfaceInternal) thisDL).ResetOffsets();
				}
				else
				{
					OffsetCalculatorFactory.Instance.ResetBaseOffsets(thisDL, false);
					thisDL.StorageManager.FlushDirtyXmlParts();
					IIECPLTimeStamps stamps = thisDL.BlockTimestamps;
					if (stamps.OffsetRelevantModified == DateTimeExtensions.Empty)
					{
						// fix OffsetRelevantModified timestamp if necessary before invalidating the offsets
						thisDL.BlockTimestamps.OffsetsValid = false;
						thisDL.CoreObject.GetAttributeSet<ITimestampData>().OffsetRelevantModified =
							stamps.StructureModified;
					}

					using (stamps.LockoutChanges())
					{
						// The saved flag is written back after recalculation, so the forced pass
						// leaves the reported offset validity unchanged.
						bool offsetsValid = stamps.OffsetsValid;
						ExtensionMemoryManager manager =
							((IStorageManagerBase) thisDL.StorageManager).GetExtensionMemoryManager(true);
						if (manager != null)
						{
							// Extension memory is recompiled with false before the offset
							// calculation and with true after it.
							manager.Recompile(false);
						}
						// Forced recalculation mode applies only to this CalculateOffsets call and
						// is set back to Normal right after.
						thisDL.MakeMode = MakeMode.ForceRecalculateRelevantOffsets;
						OffsetCalculatorFactory.Instance.CalculateOffsets(thisDL, null);
						thisDL.MakeMode = MakeMode.Normal;
						if (manager != null)
						{
							manager.Recompile(true);
						}
						stamps.OffsetsValid = offsetsValid;
						thisDL.RefreshOffsetsFlag();
					}
				}
			}
			Declaration.StorageManager.FlushDirtyXmlParts();
			return ValidOffsets;
		}

		/// <summary>
		/// Returning false keeps member offsets checked.
		/// </summary>
		protected override bool SkipMemberOffsetsCheck()
		{
			return false;
		}
	}
}
