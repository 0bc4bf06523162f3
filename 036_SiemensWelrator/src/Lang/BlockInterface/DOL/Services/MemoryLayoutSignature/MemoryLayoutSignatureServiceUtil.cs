/*
 * Reads and writes a block's memory signature mode, which is stored as an int under
 * "MemorySignatureConfiguration" in the core object's expando attribute set, and turns timestamps
 * into signature values. A missing attribute means TimeStampCompatible, so writes of that default
 * are skipped while no attribute exists. Writes only happen for blocks on a plus target whose
 * block class is supported. When a block moves between classic and plus targets,
 * AdaptMemorySignatureModeAttributeBasedOnTarget first invalidates its memory-layout fingerprints
 * through MemoryLayoutSignatureUtility, then removes the mode or recomputes it.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.ESM;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature
{
	public class MemoryLayoutSignatureServiceUtil : IMemoryLayoutSignatureServiceUtil
	{
		public static readonly IMemoryLayoutSignatureServiceUtil Instance = new MemoryLayoutSignatureServiceUtil();

		public ulong GetSignatureFromTimeStamp(DateTime timeStamp)
		{
			// Only little-endian hosts are accepted before converting.
			if (!BitConverter.IsLittleEndian)
			{
				throw new NotSupportedException("The system-endianess is not supported! The result has not been verified!");
			}

			return timeStamp.ConvertESToPLCTime();
		}

		public IMemoryLayoutSignatureDescription GetSignatureDescriptionFromTimeStamp(DateTime timeStamp)
		{
			// The value's eight bytes form a description with no correction, so its SignatureValue
			// returns the same number.
			return new MemoryLayoutSignatureDescription(BitConverter.GetBytes(GetSignatureFromTimeStamp(timeStamp)));
		}

		public bool IsSignatureModeSupported(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException(nameof(coreObject));
			}

			// The set is requested with false; when the object yields no such set, the mode counts
			// as unsupported.
			var generalBlockSourceData = (IGeneralBlockSourceData) coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false);

			if (generalBlockSourceData == null)
			{
				return false;
			}

			// Only these six block classes are supported; any other class returns false.
			switch (generalBlockSourceData.BlockType.ToBlockClass())
			{
				case BlockClass.Function:
				case BlockClass.Type:
				case BlockClass.Interface:
				case BlockClass.FunctionBlock:
				case BlockClass.InstanceDB:
				case BlockClass.ArrayDB:
					return true;
			}

			return false;
		}

		public bool SignatureModeExists(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException(nameof(coreObject));
			}

			// Unlike IsSignatureModeSupported, this requests the set with true and reads it
			// without a null check.
			var attributeSet = (IGenericAttributeSet) coreObject.GetAttributeSet(typeof(IExpandoInformationData), true);

			return attributeSet.GetAttribute("MemorySignatureConfiguration") != null;
		}

		public MemoryLayoutSignatureMode GetSignatureMode(ICoreObject coreObject)
		{
			// No null check here, unlike the other public members.
			var attributeSet = (IGenericAttributeSet) coreObject.GetAttributeSet(typeof(IExpandoInformationData), true);

			return GetSignatureMode(attributeSet);
		}

		static MemoryLayoutSignatureMode GetSignatureMode(IGenericAttributeSet attributeSet)
		{
			var attributeValue = attributeSet.GetAttribute("MemorySignatureConfiguration");

			// An absent attribute means the default mode, which SetSignatureMode relies on when it
			// skips writing it.
			if (attributeValue == null)
			{
				return MemoryLayoutSignatureMode.TimeStampCompatible;
			}

			// The stored object is unboxed as int; values outside the enum raise
			// NotSupportedException.
			if (!Enum.IsDefined(typeof(MemoryLayoutSignatureMode), (int)attributeValue))
			{
				throw new NotSupportedException();
			}

			return (MemoryLayoutSignatureMode)(int)attributeValue;
		}

		public void SetSignatureModeToFingerprint(ICoreObject coreObject)
		{
			// Instance data blocks get DerivedFrom and all other blocks FingerprintExtended.
			SetSignatureMode(coreObject, ComputeSignatureMode(coreObject));
		}

		public void SetSignatureMode(ICoreObject coreObject, MemoryLayoutSignatureMode signatureKind)
		{
			// Silently does nothing outside a plus target or for unsupported block classes.
			if (IsCoreObjectInPlusTarget(coreObject) && IsSignatureModeSupported(coreObject))
			{
				var attributeSet = (IGenericAttributeSet) coreObject.GetAttributeSet(typeof(IExpandoInformationData), true);

				SetSignatureMode(attributeSet, signatureKind);
			}
		}

		static void SetSignatureMode(IGenericAttributeSet attributeSet, MemoryLayoutSignatureMode signatureKind)
		{
			// clean up obsolete attribute value if the new one doesn't diverge from the default
			if (signatureKind == MemoryLayoutSignatureMode.TimeStampCompatible && attributeSet.GetAttribute("MemorySignatureConfiguration") == null)
			{
				return;
			}

			// Stored as int to match the int unboxing in GetSignatureMode; once the attribute
			// exists, even TimeStampCompatible is written explicitly.
			attributeSet.SetAttribute("MemorySignatureConfiguration", (int)signatureKind);
		}

		MemoryLayoutSignatureMode ComputeSignatureMode(ICoreObject coreObject)
		{
			return IsInstanceDataBlock(coreObject) ? MemoryLayoutSignatureMode.DerivedFrom : MemoryLayoutSignatureMode.FingerprintExtended;
		}

		public bool IsInstanceDataBlock(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException(nameof(coreObject));
			}

			// Non-DataBlockData objects are never instance blocks; a link to a master or a
			// generated-from source is enough to count as one.
			if (!coreObject.IsTypeOf(typeof(DataBlockData)))
			{
				return false;
			}

			if (coreObject.GetLinkedObject(DataBlockData.GeneratedFromMaster) != null)
			{
				return true;
			}

			if (coreObject.GetLinkedObject(DataBlockData.IsGeneratedFrom) != null)
			{
				return true;
			}

			var generalBlockSourceData = (IGeneralDataBlockSourceData) coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData), true);

			// Without such links, the OfType class decides: ArrayDB or InstanceDB gives false, any
			// other class gives true.
			if (generalBlockSourceData.OfType.ToBlockClass() != BlockClass.ArrayDB && generalBlockSourceData.OfType.ToBlockClass() != BlockClass.InstanceDB)
			{
				return true;
			}

			return false;
		}

		public bool IsCoreObjectInPlusTarget(ICoreObject coreObject)
		{
			var targetInfoContainer = IecplUtilities.GetTargetInfo(coreObject);

			// A missing target info counts as not plus.
			return targetInfoContainer != null && targetInfoContainer.IsPlusPLC;
		}

		public void AdaptMemorySignatureModeAttributeBasedOnTarget(ICoreObject blockForAdaptation, bool isTargetClassicPlc, bool isSourceClassicPlc)
		{
			// Classic target: fingerprints are invalidated and the mode attribute is cleared to
			// null, so GetSignatureMode falls back to TimeStampCompatible. The set is fetched with
			// false and guarded for null.
			if (isTargetClassicPlc)
			{
				MemoryLayoutSignatureUtility.Instance.InvalidateMemoryLayoutSignatureFingerprints(blockForAdaptation);
				var attributeSet = (IGenericAttributeSet)blockForAdaptation.GetAttributeSet(typeof(IExpandoInformationData), false);
				if (attributeSet?.GetAttribute("MemorySignatureConfiguration") != null)
				{
					attributeSet.SetAttribute("MemorySignatureConfiguration", null);
				}
			}
			else if (isSourceClassicPlc)
			{
				MemoryLayoutSignatureUtility.Instance.InvalidateMemoryLayoutSignatureFingerprints(blockForAdaptation);
				SetSignatureModeToFingerprint(blockForAdaptation);
			}
		}
	}
}
