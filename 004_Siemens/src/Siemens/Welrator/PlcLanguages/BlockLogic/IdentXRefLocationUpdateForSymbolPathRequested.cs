/*
 * Decides whether the cross-reference location stored on an ident should use the "AndSymbol" form
 * of its access kind, and rewrites that location when the kind has to change. A symbol path counts
 * as requested only when two checks pass. First, the ident must resolve to a non-temporary
 * interface access in an input, in/out, output, return or static section, either directly or
 * through indexed base access objects. Second, the compile unit's PLC must be a plus PLC whose
 * instruction or callee block interface asks for a symbol information path.
 * TryGetCurrentAndNewAccessKind looks up the existing location and derives the new kind.
 * UpdateAccessKind and IsUpdateAccessKindRequired both build on it; only the first writes the
 * change back.
 */
using System;
using Siemens.Gr.PkgEntryPoint.Meta;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Debug.DebugInfo.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.MC7plus.DOLExternal.Compiler;
using Siemens.Welrator.Lang.MC7plus.Interfaces;
using Siemens.Welrator.Lang.Model.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using IIdentManager = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Helper class to manage the AccessKind update of a IdentXRefLocation and to verify whether the
	/// symbol path must to be requested or no
	/// </summary>
	internal sealed class IdentXRefLocationUpdateForSymbolPathRequested : IIdentXRefLocationUpdateForSymbolPathRequested
	{
		private readonly ICompileUnit m_CompileUnit;
		private readonly IIdentManager m_IdentManager;
		/// <summary>
		/// At least one of these two is non-null, which the constructor enforces. When both are
		/// set, the instruction takes precedence in IsSymbolPathRequested().
		/// </summary>
		private readonly IInstructionInternal m_Instruction;
		private readonly IBlockInterfaceInfoInternal m_CalleeblockInterfaceInfo;

		public IdentXRefLocationUpdateForSymbolPathRequested(ICompileUnit compileUnit, IInstruction instruction,
		                                                     IBlockInterfaceInfo calleeblockInterfaceInfo)
		{
			if (compileUnit == null)
			{
				throw new ArgumentNullException(nameof(compileUnit));
			}

			m_CompileUnit = compileUnit;
			// These direct casts throw InvalidCastException if a non-null argument does not
			// implement the internal interface; null arguments pass through unchanged.
			m_Instruction = (IInstructionInternal)instruction;
			m_CalleeblockInterfaceInfo = (IBlockInterfaceInfoInternal)calleeblockInterfaceInfo;
			// The ident manager is used only to resolve reference operands to the interface access
			// they point at.
			m_IdentManager = (IIdentManager)((IIECPLObject)compileUnit.Parent).IdentManager;

			// This check comes after the assignments, so both fields are already set; it rejects
			// only the case where neither source of the request is supplied.
			if (m_Instruction == null && m_CalleeblockInterfaceInfo == null)
			{
				throw new InvalidOperationException("one parameter has to be an object, but both are null");
			}
		}

		/// <summary>
		/// Gives the PLC-level answer. A non-plus PLC always yields false. Otherwise the
		/// instruction's flag is used, and if there is no instruction, any positive count on the
		/// callee block interface counts as a request.
		/// </summary>
		private bool IsSymbolPathRequested()
		{
			var isSymbolPathRequested = false;

			if (m_CompileUnit.Parent.PLC.IsPlusPLC)
			{
				if (m_Instruction != null)
				{
					isSymbolPathRequested = m_Instruction.IsSymbolInformationPathRequired;
				}
				else if (m_CalleeblockInterfaceInfo != null)
				{
					isSymbolPathRequested = m_CalleeblockInterfaceInfo.GetCurrentNumberOfSymbolInformationPathRequested() > 0;
				}
			}

			return isSymbolPathRequested;
		}

		/// <summary>
		/// An update needs an existing location, a mapped new kind and an actual change. The new
		/// kind is None whenever the existing kind is outside the mapping table, so such locations
		/// are never rewritten.
		/// </summary>
		private static bool IsUpdateRequired(CrossRefLocation? existingLocation, CrossRefAccessKind existingAccessKind,
		                                     CrossRefAccessKind newAccessKind)
		{
			return existingLocation.HasValue && newAccessKind != CrossRefAccessKind.None && existingAccessKind != newAccessKind;
		}

		/// <summary>
		/// Returns true only when the ident resolves to an interface access and a location exists
		/// for this compile unit's RefID and the given uID. On false, the outputs stay null and
		/// None.
		/// </summary>
		private bool TryGetCurrentAndNewAccessKind(IIdent interfaceAccess, int uID, bool isSymbolPathAllowed,
		                                           out CrossRefLocation? existingLocation,
		                                           out CrossRefAccessKind existingAccessKind, out CrossRefAccessKind newAccessKind)
		{
			var parameterIsFound = false;
			existingLocation = null;
			existingAccessKind = newAccessKind = CrossRefAccessKind.None;
			if (IsIdentToAddSymbol(interfaceAccess))
			{
				existingLocation = IdentInfo.GetXRefLocationFromIdent(interfaceAccess, m_CompileUnit.RefID, uID);
				if (existingLocation.HasValue)
				{
					parameterIsFound = true;
					existingAccessKind = existingLocation.Value.AccessKind;
					var isSymbolPathRequested = IsSymbolPathRequested(interfaceAccess);
					// The non-short-circuit & evaluates both flags; the symbol form is chosen only
					// if the path is both requested and allowed. For example, ReadAndSymbol with
					// allowed false maps to Read, which differs from the existing kind, so the
					// symbol flag gets stripped.
					newAccessKind = GetBasicOrAndSymbolAccessKind(existingAccessKind, isSymbolPathRequested & isSymbolPathAllowed);
				}
			}

			return parameterIsFound;
		}

		/// <summary>
		/// Null yields false. The ident's own section is checked before any search through its base
		/// access objects.
		/// </summary>
		private bool IsParameterToAddTheSymbolPathRequest(IIdent access)
		{
			if (access == null)
			{
				return false;
			}

			if (IsIdentToAddTheSymbolPathRequest(access))
			{
				return true;
			}

			return IsParameterFromBaseAccessObjectsToAddTheSymbolPathRequest(access);
		}

		/// <summary>
		/// Searches the indices of indexed accesses recursively, with one level of recursion per
		/// level of nested index access, and stops at the first index ident that qualifies. Indices
		/// are resolved through the ident's own IdentManager, not the one held by this class.
		/// Non-indexed base accesses are skipped.
		/// </summary>
		private bool IsParameterFromBaseAccessObjectsToAddTheSymbolPathRequest(IIdent access)
		{
			var interfaceAccess = GetInterfaceAccessFromIdent(access);
			if (interfaceAccess?.BaseAccessObjects == null)
			{
				return false;
			}

			var identMgr = access.IdentManager;
			foreach (var baseAccess in interfaceAccess.BaseAccessObjects)
			{
				if (interfaceAccess.HasIndex == HasIndex.TRUE && baseAccess.RefIdIndices != null &&
				    baseAccess.RefIdIndices.Length > 0)
				{
					var indices = baseAccess.RefIdIndices;

					foreach (var index in indices)
					{
						var iidentobject = identMgr.Get(index);
						if (iidentobject is IInterfaceAccess identobject)
						{
							if (IsIdentToAddTheSymbolPathRequest(identobject) || IsParameterFromBaseAccessObjectsToAddTheSymbolPathRequest(identobject))
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Temporary idents never qualify. For any other ident, the top section of its resolved
		/// interface access decides, and sections outside the five listed yield false.
		/// </summary>
		private bool IsIdentToAddTheSymbolPathRequest(IIdent access)
		{
			var result = false;
			if (access != null)
			{
				if (!IdentInfo.IsTemporaryIdent(access))
				{
					var interfaceAccess = GetInterfaceAccessFromIdent(access);
					if (interfaceAccess != null)
					{
						var section = IdentInfo.TopSection(interfaceAccess);

						if (section == Section.RegInput ||
						    section == Section.RegInOut ||
						    section == Section.RegOutput ||
						    section == Section.RegReturn ||
						    section == Section.RegStat)
						{
							result = true;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// A reference operand is followed one step through m_IdentManager; if the referenced ident
		/// is not an interface access, the result is null.
		/// </summary>
		private IInterfaceAccess GetInterfaceAccessFromIdent(IIdent access)
		{
			if (access is IInterfaceAccess interfaceAccess)
			{
				return interfaceAccess;
			}

			if (access is IReferenceOperand refOperand)
			{
				return m_IdentManager.Get(refOperand.ReferenceOperandRefId) as IInterfaceAccess;
			}

			return null;
		}

		/// <summary>
		/// True for interface accesses and for reference operands whose referenced ident is an
		/// interface access. Only these idents carry a location that TryGetCurrentAndNewAccessKind
		/// can read.
		/// </summary>
		public bool IsIdentToAddSymbol(IIdent ident)
		{
			return GetInterfaceAccessFromIdent(ident) != null;
		}

		/// <summary>
		/// Builds a fresh CrossRefLocation that copies every field of the existing one except the
		/// access kind. The return value is true only when such a location was written.
		/// </summary>
		public bool UpdateAccessKind(IIdent interfaceAccess, int uID, bool isSymbolPathAllowed)
		{
			var symbolUpdated = false;

			if (TryGetCurrentAndNewAccessKind(interfaceAccess, uID, isSymbolPathAllowed, out var existingLocation,
			                                  out var existingAccessKind, out var newAccessKind) && IsUpdateRequired(existingLocation, existingAccessKind, newAccessKind))
			{
				symbolUpdated = true;
				interfaceAccess.UpdateLocation(
					new CrossRefLocation(newAccessKind, existingLocation.Value.LineNo, existingLocation.Value.Name,
					                     existingLocation.Value.NetId, existingLocation.Value.OperationId, existingLocation.Value.UId,
					                     existingLocation.Value.Hidden));
			}

			return symbolUpdated;
		}

		/// <summary>
		/// Applies the same test as UpdateAccessKind but leaves the location untouched.
		/// </summary>
		public bool IsUpdateAccessKindRequired(IIdent interfaceAccess, int uID, bool isSymbolPathAllowed)
		{
			var updateRequired = false;

			if (TryGetCurrentAndNewAccessKind(interfaceAccess, uID, isSymbolPathAllowed, out var existingLocation,
			                                  out var existingAccessKind, out var newAccessKind))
			{
				updateRequired = IsUpdateRequired(existingLocation, existingAccessKind, newAccessKind);
			}

			return updateRequired;
		}

		/// <summary>
		/// The cheaper ident-level check runs first, so the PLC-level answer is consulted only for
		/// qualifying parameters.
		/// </summary>
		public bool IsSymbolPathRequested(IIdent interfaceAccess)
		{
			var isSymbolPathRequested = false;

			if (IsParameterToAddTheSymbolPathRequest(interfaceAccess))
			{
				isSymbolPathRequested = IsSymbolPathRequested();
			}

			return isSymbolPathRequested;
		}

		public CrossRefAccessKind GetBasicOrAndSymbolAccessKind(CrossRefAccessKind origAccessKind,
		                                                        bool isSymbolPathRequested)
		{
			return GetBasicOrAndSymbolCrossRefAccessKindAccessKind(origAccessKind, isSymbolPathRequested);
		}

		/// <summary>
		/// Each plain kind and its "AndSymbol" twin map to the same family, and the flag picks
		/// which member of the pair is returned. For example, Write with true gives WriteAndSymbol,
		/// and ReadWriteAndSymbol with false gives ReadWrite. Any kind not listed, including None,
		/// gives None.
		/// </summary>
		public static CrossRefAccessKind GetBasicOrAndSymbolCrossRefAccessKindAccessKind(
			CrossRefAccessKind origAccessKind, bool isSymbolPathRequested)
		{
			var newAccessKind = CrossRefAccessKind.None;

			switch (origAccessKind)
			{
				case CrossRefAccessKind.WriteAndSymbol:
				case CrossRefAccessKind.Write:
					newAccessKind = isSymbolPathRequested ? CrossRefAccessKind.WriteAndSymbol : CrossRefAccessKind.Write;
					break;
				case CrossRefAccessKind.ReadAndSymbol:
				case CrossRefAccessKind.Read:
					newAccessKind = isSymbolPathRequested ? CrossRefAccessKind.ReadAndSymbol : CrossRefAccessKind.Read;
					break;
				case CrossRefAccessKind.ReadWriteAndSymbol:
				case CrossRefAccessKind.ReadWrite:
					newAccessKind = isSymbolPathRequested ? CrossRefAccessKind.ReadWriteAndSymbol : CrossRefAccessKind.ReadWrite;
					break;
				case CrossRefAccessKind.WriteAceBoolAndSymbol:
				case CrossRefAccessKind.WriteAceBool:
					newAccessKind = isSymbolPathRequested
						                ? CrossRefAccessKind.WriteAceBoolAndSymbol
						                : CrossRefAccessKind.WriteAceBool;
					break;
				case CrossRefAccessKind.ComponentInvocation:
				case CrossRefAccessKind.ComponentInvocationAndSymbol:
					newAccessKind = isSymbolPathRequested
						                ? CrossRefAccessKind.ComponentInvocationAndSymbol
						                : CrossRefAccessKind.ComponentInvocation;
					break;
				case CrossRefAccessKind.InstanceWriteAttribute:
				case CrossRefAccessKind.InstanceWriteAttributeAndSymbol:
					newAccessKind = isSymbolPathRequested
						                ? CrossRefAccessKind.InstanceWriteAttributeAndSymbol
						                : CrossRefAccessKind.InstanceWriteAttribute;
					break;
				case CrossRefAccessKind.InstanceReadAttribute:
				case CrossRefAccessKind.InstanceReadAttributeAndSymbol:
					newAccessKind =
						isSymbolPathRequested
							? CrossRefAccessKind.InstanceReadAttributeAndSymbol
							: CrossRefAccessKind.InstanceReadAttribute;
					break;
			}

			return newAccessKind;
		}
	}
}
