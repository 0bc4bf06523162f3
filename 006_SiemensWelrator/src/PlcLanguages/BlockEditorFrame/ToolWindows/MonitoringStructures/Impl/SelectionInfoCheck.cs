/*
 * Decides whether a SelectionInfo can be shown in the monitoring structures grid, by running four
 * checks in order and failing on the first miss. A null selection, an invalid ident, or a scope
 * other than local or global fails. An unsupported access kind, or a location the debug session
 * refuses, fails. So does a member type that is not a fixed array, a structure, ANY or an Any-kind
 * POINTER. The command handler's enablement and the view logic's collection update both consult
 * this check.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Linq;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
	/// <summary>
	///   An instance of this class is used to check selection info.
	/// </summary>
	internal class SelectionInfoCheck
		: ISelectionInfoCheck
	{
		private readonly IDebugSupport m_DebugSupport;

		/// <summary>
		///   Initializes a new instance of the <see cref="SelectionInfoCheck"/> class.
		/// </summary>
		/// <param name="debugSupport">The debug support</param>
		public SelectionInfoCheck(IDebugSupport debugSupport)
		{
			if (debugSupport == null)
			{
				throw new ArgumentNullException(nameof(debugSupport));
			}
			m_DebugSupport = debugSupport;
		}

		#region ISelectionInfoCheck Member
		/// <summary>
		///   Determines whether the specified selection info is supported.
		/// </summary>
		/// <param name="selectionInfo">The selection info.</param>
		/// <returns>
		///   <c>true</c> if the specified selection info is supported; otherwise, <c>false</c>.
		/// </returns>
		public Boolean IsSupported(SelectionInfo selectionInfo)
		{
			if (selectionInfo == null)
			{
				return false;
			}

			if (!IsSupportedIdent(selectionInfo.Ident))
			{
				return false;
			}

			if (!IsSupportedLocation(selectionInfo.NetId, selectionInfo.UId, selectionInfo.AccessKind))
			{
				return false;
			}

			if (!IsSupportedMemberType(selectionInfo.MemberContainer.TypeData))
			{
				return false;
			}

			return true;
		}

		private bool IsSupportedIdent(IIdent ident)
		{
			if (!ident.IsValid())
			{
				return false;
			}

			if (ident.Scope != OperandScope.Local && ident.Scope != OperandScope.Global)
			{
				return false;
			}
			return true;
		}

		private bool IsSupportedLocation(Int32 netId, Int32 uId, CrossRefAccessKind accessKind)
		{
			var structureMonitoringSupplier = GetStructureMonitoringSupplier();
			// With debug mode off the supplier is null, so the net and UId test is skipped and
			// only the access kind decides; offline, a Read access passes here.
			if (structureMonitoringSupplier != null && !structureMonitoringSupplier.CanBeMonitored(netId, uId))
			{
				return false;
			}
			// These six kinds are the ones for which the view logic's column switching shows
			// either the single value column or the in/out pair.
			switch (accessKind)
			{
				case CrossRefAccessKind.Read:
				case CrossRefAccessKind.Write:
				case CrossRefAccessKind.ReadWrite:
				case CrossRefAccessKind.ReadProgramVar:
				case CrossRefAccessKind.WriteProgramVar:
				case CrossRefAccessKind.ReadWriteProgramVar:
					return true;
				default:
					return false;
			}
		}

		private Boolean IsSupportedMemberType(ITypeData typeData)
		{
			if (typeData.IsArray)
			{
				// One dynamic dimension rejects the whole array; a fixed-size array is accepted
				// without looking at its element type.
				if (typeData.ArrayDimensions.Any(a => a.IsDynamic))
				{
					return false;
				}
				return true;
			}

			if (typeData.Kind == Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Structured
			|| typeData.Kind == Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Anonymous)
			{
				return true;
			}

			if (typeData.OperandType == Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ANY)
			{
				return true;
			}

			// A POINTER passes only when its kind is Any; every other pointer falls through to
			// false.
			if (typeData.OperandType == Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.POINTER &&  typeData.Kind == Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Any)
			{
				return true;
			}
			return false;
		}
		#endregion ISelectionInfoCheck Member

		private IStructureMonitoringSupplier GetStructureMonitoringSupplier()
		{
			// Returning null here is what makes IsSupportedLocation skip the CanBeMonitored query.
			if (m_DebugSupport.DebugMode == false)
			{
				return null;
			}
			return m_DebugSupport.StructureMonitoringSupplier;
		}
	}
}
