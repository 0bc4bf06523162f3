/*
 * Decides whether a member's stored value can be kept by comparing its online and offline
 * descriptions, and returns only NoChange or UnsupportedChange. Each public entry point first
 * applies the checks for its member kind. It then enters a shared cascade: first-level attributes,
 * then CRC and SmallType, then the data type's Sdt, array dimensions and padding, nested struct
 * rid and string length. The first mismatch ends the walk with UnsupportedChange.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Automation.OMSPlus.Managed.IMember;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer
{
	internal class KeepValueEvaluator : IKeepValueEvaluator
	{
		public EvaluationResult EvaluatePlainMember(IPlainMember onlineMember, IPlainMember offlineMember)
		{
			if (onlineMember == null)
			{
				throw new ArgumentNullException(nameof(onlineMember));
			}
			if (offlineMember == null)
			{
				throw new ArgumentNullException(nameof(offlineMember));
			}
			// Plain members must agree on IsRetain and IsClassic before the first-level checks
			// run. Multi-instance members skip this step.
			if (onlineMember.IsRetain == offlineMember.IsRetain && onlineMember.IsClassic == offlineMember.IsClassic)
			{
				return EvaluateFirstLevelMember(onlineMember, offlineMember);
			}
			return EvaluationResult.UnsupportedChange;
		}

		public EvaluationResult EvaluateStructMember(IStructMember onlineMember, IStructMember offlineMember)
		{
			if (onlineMember == null)
			{
				throw new ArgumentNullException(nameof(onlineMember));
			}
			if (offlineMember == null)
			{
				throw new ArgumentNullException(nameof(offlineMember));
			}
			// Struct members go straight to the member checks, without the Section comparison that
			// first-level members get.
			if (onlineMember.Evtalinbility == offlineMember.Evtalinbility)
			{
				return EvaluateMember(onlineMember, offlineMember);
			}
			return EvaluationResult.UnsupportedChange;
		}

		public EvaluationResult EvaluateMultiInstanceMember(IMultiInstanceMember onlineMember, IMultiInstanceMember offlineMember)
		{
			if (onlineMember == null)
			{
				throw new ArgumentNullException(nameof(onlineMember));
			}
			if (offlineMember == null)
			{
				throw new ArgumentNullException(nameof(offlineMember));
			}
			return EvaluateFirstLevelMember(onlineMember, offlineMember);
		}

		private EvaluationResult EvaluateFirstLevelMember(IFirstLevelMember onlineMember, IFirstLevelMember offlineMember)
		{
			if (onlineMember.Evtalinbility == offlineMember.Evtalinbility && onlineMember.Section == offlineMember.Section)
			{
				return EvaluateMember(onlineMember, offlineMember);
			}
			return EvaluationResult.UnsupportedChange;
		}

		private EvaluationResult EvaluateMember(IMember onlineMember, IMember offlineMember)
		{
			// Both members are cast to IDataType, so each must implement it or the cast throws.
			if (onlineMember.CRC.Equals(offlineMember.CRC) && onlineMember.SmallType == offlineMember.SmallType)
			{
				return EvaluateDataType((IDataType)onlineMember, (IDataType)offlineMember);
			}
			return EvaluationResult.UnsupportedChange;
		}

		private static EvaluationResult EvaluateDataType(IDataType onlineType, IDataType offlineType)
		{
			if (onlineType.Sdt != offlineType.Sdt)
			{
				return EvaluationResult.UnsupportedChange;
			}
			if (onlineType is IArray arrayType)
			{
				// The offline type is cast directly, so it must also be an array whenever the
				// online one is; otherwise the cast throws.
				IArray offlineArray = (IArray)offlineType;
				if (EvaluateDimensions(arrayType.Dimensions, offlineArray.Dimensions) == EvaluationResult.UnsupportedChange)
				{
					return EvaluationResult.UnsupportedChange;
				}
				if (EvaluatePadding(arrayType.Padding, offlineArray.Padding) == EvaluationResult.UnsupportedChange)
				{
					return EvaluationResult.UnsupportedChange;
				}
			}
			// Only the nested type rid is compared here. The referenced struct's own members are
			// not examined.
			if (onlineType is IStructureRefBase structureRefBase && structureRefBase.RidOfNestedTypeInfo != ((IStructureRefBase)offlineType).RidOfNestedTypeInfo)
			{
				return EvaluationResult.UnsupportedChange;
			}
			if (onlineType is IStringBase stringBase && stringBase.StringLength != ((IStringBase)offlineType).StringLength)
			{
				return EvaluationResult.UnsupportedChange;
			}
			return EvaluationResult.NoChange;
		}

		private static EvaluationResult EvaluateDimensions(ArrayDimension[] onlineDimensions, ArrayDimension[] offlineDimensions)
		{
			// For example, online dimensions (LowerBound 0, Count 10) against offline (LowerBound
			// 1, Count 10) fail on the lower bound, and so does any difference in the number of
			// dimensions.
			if (onlineDimensions.Length != offlineDimensions.Length)
			{
				return EvaluationResult.UnsupportedChange;
			}
			for (int i = 0; i < onlineDimensions.Length; i++)
			{
				if (onlineDimensions[i].LowerBound != offlineDimensions[i].LowerBound || onlineDimensions[i].Count != offlineDimensions[i].Count)
				{
					return EvaluationResult.UnsupportedChange;
				}
			}
			return EvaluationResult.NoChange;
		}

		private static EvaluationResult EvaluatePadding(IPadding onlinePadding, IPadding offlinePadding)
		{
			// If both paddings are null the result is NoChange, and if only the offline one is set
			// it is UnsupportedChange. A non-null online padding that is not ISimplePadding falls
			// through to NoChange without the offline side being inspected.
			if (onlinePadding == null)
			{
				if (offlinePadding != null)
				{
					return EvaluationResult.UnsupportedChange;
				}
				return EvaluationResult.NoChange;
			}
			if (onlinePadding is ISimplePadding)
			{
				return offlinePadding is ISimplePadding ? EvaluateSimplePadding((ISimplePadding)onlinePadding, (ISimplePadding)offlinePadding) : EvaluationResult.UnsupportedChange;
			}
			return EvaluationResult.NoChange;
		}

		private static EvaluationResult EvaluateSimplePadding(ISimplePadding onlinePadding, ISimplePadding offlinePadding)
		{
			// Simple paddings must match in both SizeClassic and SizeNena.
			if (onlinePadding.SizeClassic != offlinePadding.SizeClassic || onlinePadding.SizeNena != offlinePadding.SizeNena)
			{
				return EvaluationResult.UnsupportedChange;
			}
			return EvaluationResult.NoChange;
		}
	}
}
