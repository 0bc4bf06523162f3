/*
 * Static helpers over block interface members. They look members up by id path or by access path
 * and then validate the requested indices. They create data and structural views over a block's
 * interface. They map compile errors on a member's name, type and initial value to IdentStates
 * flags. Tracking-GUID queries are delegated to the block's internal interface. Lookups return
 * null on missing or empty input, while view creation throws IdentManagerException when the block
 * yields no view.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member
{
	internal static class BlockInterfaceHelper
	{
		/// <summary>
		/// Returns null for a null view, or for a null or empty id path. Also returns null when
		/// HasValidMemberIndices rejects the member found with the given indices.
		/// </summary>
		internal static IMember GetMemberById(IMemberRoot view, uint[] idPath, MemberIDLookupInformation idLookupInformation)
		{
			if (view == null || idPath == null || idPath.Length == 0)
			{
				return null;
			}
			IMember member = view.Find(new MemberID(idPath, idLookupInformation.Indices, true));
			if (!IdentManagerInternalHelper.HasValidMemberIndices(member, idLookupInformation.IndicesToCheck))
			{
				return null;
			}
			return member;
		}

		/// <summary>
		/// Returns null for a null view or an empty access path. Any lookup state other than Found,
		/// or a failed index check, also yields null.
		/// </summary>
		internal static IMember GetMemberByName(IMemberDataView view, AccessPathLookupInformation lookupInformation)
		{
			if (view == null || lookupInformation.AccessPath.Depth == 0)
			{
				return null;
			}
			AccessResult accessResult = view.Lookup(lookupInformation.AccessPath);
			if (accessResult.State != AccessLookupResult.Found)
			{
				return null;
			}
			if (!IdentManagerInternalHelper.HasValidMemberIndices(accessResult.Member, lookupInformation.IndicesToCheck))
			{
				return null;
			}
			return accessResult.Member;
		}

		/// <summary>
		/// Keeps only the first element of the member's id path. For example, id path {3, 1, 2}
		/// looks up {3}, the top-level member that contains it.
		/// </summary>
		private static IMember GetFirstLevelMember(IMember member)
		{
			MemberID firstLevelMemberId = new MemberID(new uint[] { member.MemberID[0] });
			return member.MemberView.Find(firstLevelMemberId);
		}

		/// <summary>
		/// If the top-level lookup finds nothing, reading Section throws a NullReferenceException.
		/// </summary>
		internal static Section GetSectionOfFirstLevelMember(this IMember member)
		{
			return GetFirstLevelMember(member).Section;
		}

		/// <summary>
		/// Returns null for an invalid core object or one that is not of type
		/// BlockInterfaceBaseData. The set of view elements is passed as a raw numeric flag value.
		/// </summary>
		internal static IMemberDataView CreateDataView(ICoreObject blockCoreObject)
		{
			if (IdentManagerInternalHelper.IsInvalidCoreObject(blockCoreObject))
			{
				return null;
			}
			if (!blockCoreObject.IsTypeOf(BlockInterfaceBaseData.FullName))
			{
				return null;
			}
			IMemberDataView memberDataView = IecplUtilities.GetIECPLObject(blockCoreObject).BlockInterface.CreateDataView((ViewElements)5087);
			if (memberDataView == null)
			{
				throw new IdentManagerException("Creating MemberDataView failed.");
			}
			return memberDataView;
		}

		internal static IMemberStructuralView CreateStructuralView(ICoreObject blockCoreObject)
		{
			if (IdentManagerInternalHelper.IsInvalidCoreObject(blockCoreObject))
			{
				return null;
			}
			// Both CreateStructuralView overloads request the same element set, so a change to one
			// should be matched in the other.
			IMemberStructuralView memberStructuralView = IecplUtilities.GetIECPLObject(blockCoreObject).BlockInterface.CreateStructuralView(ViewElements.Name | ViewElements.Type | ViewElements.Init | ViewElements.MemberComment | ViewElements.Structure | ViewElements.TrackingGuid | ViewElements.Section);
			if (memberStructuralView == null)
			{
				throw new IdentManagerException("Creating MemberStructuralView failed.");
			}
			return memberStructuralView;
		}

		/// <summary>
		/// Same view as the core-object overload, but it starts from an already resolved block and
		/// only rejects null.
		/// </summary>
		internal static IMemberStructuralView CreateStructuralView(IIECPLObject block)
		{
			if (block == null)
			{
				return null;
			}
			IMemberStructuralView memberStructuralView = block.BlockInterface.CreateStructuralView(ViewElements.Name | ViewElements.Type | ViewElements.Init | ViewElements.MemberComment | ViewElements.Structure | ViewElements.TrackingGuid | ViewElements.Section);
			if (memberStructuralView == null)
			{
				throw new IdentManagerException("Creating MemberStructuralView failed.");
			}
			return memberStructuralView;
		}

		internal static IIECPLObject GetOwningBlock(IMember member)
		{
			return member.MemberView.BlockBL;
		}

		internal static BlockClass GetBlockTypeOfOwningBlock(IMember member)
		{
			return GetOwningBlock(member).Blocktype;
		}

		/// <summary>
		/// The as-cast yields null if the interface does not implement IBLBlockInterfaceInternal.
		/// In that case the tracking-GUID helpers below throw NullReferenceException.
		/// </summary>
		private static IBLBlockInterfaceInternal GetBlockInterfaceInternal(IIECPLObject block)
		{
			return block.BlockInterface as IBLBlockInterfaceInternal;
		}

		/// <summary>
		/// ORs the name, type and init error flags together. For example, errors in the name and in
		/// the initial value give ErrorsInName | ErrorsInInit.
		/// </summary>
		public static IdentStates GetLocalConstantErrors(IMember member)
		{
			return GetBasicInterfaceErrors(member) | GetSingleErrorOfMember(member, MemberProperty.Init);
		}

		public static IdentStates GetBasicInterfaceErrors(this IMember member)
		{
			return GetSingleErrorOfMember(member, MemberProperty.Name) | GetSingleErrorOfMember(member, MemberProperty.Type);
		}

		/// <summary>
		/// A null member, or a property without errors, maps to MemberProperty.None and therefore
		/// to IdentStates.None.
		/// </summary>
		private static IdentStates GetSingleErrorOfMember(IMember member, MemberProperty memberProperty)
		{
			ICompileMessageCollection errors = member == null ? null : member.GetErrors(memberProperty, false);
			return GetErrorIdentStateForMemberProperty((errors != null && errors.HasErrors) ? memberProperty : MemberProperty.None);
		}

		/// <summary>
		/// Properties other than Name, Type and Init always map to IdentStates.None.
		/// </summary>
		private static IdentStates GetErrorIdentStateForMemberProperty(MemberProperty memberProperty)
		{
			switch (memberProperty)
			{
			case MemberProperty.Name:
				return IdentStates.ErrorsInName;
			case MemberProperty.Type:
				return IdentStates.ErrorsInType;
			case MemberProperty.Init:
				return IdentStates.ErrorsInInit;
			default:
				return IdentStates.None;
			}
		}

		/// <summary>
		/// Temporary persistence passes true to GetAndUpdateCurrentTrackingGuid. The default,
		/// Persistent, passes false.
		/// </summary>
		internal static Guid GetTrackingGuid(IIECPLObject block, IdentPersistence identPersistence = IdentPersistence.Persistent)
		{
			return GetBlockInterfaceInternal(block).GetAndUpdateCurrentTrackingGuid(identPersistence == IdentPersistence.Temporary);
		}

		internal static bool IsCurrentTrackingGuid(IIECPLObject block, Guid trackingGuid)
		{
			return GetBlockInterfaceInternal(block).IsCurrentTrackingGuid(trackingGuid);
		}

		internal static bool BlockContainsTrackingGuid(IIECPLObject block, Guid trackingGuid)
		{
			return GetBlockInterfaceInternal(block).ContainsTrackingGuid(trackingGuid);
		}
	}
}
