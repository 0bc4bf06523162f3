/*
 * Resolves library elements to their IECPL instruction data and builds InstructionBaseData from
 * them. GetIecplInstructionData accepts three kinds of object: instruction data itself, an
 * instruction proxy, or a library part that is derived from a proxy. It walks from part to proxy
 * to parent instruction data. The parent is found first through the proxy's IsDerivedFrom link,
 * and otherwise by asking the library service for a PLC type with the proxy's version GUID within
 * the target. CheckAndCorrectLibBlockForInstructionCreation may swap the element for a local copy
 * before deciding whether an instruction can be created from it.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Instruction
{
	internal class LibraryHelper
	{
		private readonly VELVOTROLibraryServiceInternal m_LibraryService;

		private readonly ICoreObject m_Target;

		internal LibraryHelper(VELVOTROLibraryServiceInternal libraryService, ICoreObject target)
		{
			m_LibraryService = libraryService;
			m_Target = target;
		}

		/// <summary>
		/// A null element gives false. For persistent creation, instruction data is replaced by the
		/// library type found under "VGUID:" plus its version GUID, copied into the target's local
		/// namespace. If nothing is found, the element is kept unchanged.
		/// </summary>
		internal bool CheckAndCorrectLibBlockForInstructionCreation(ref ICoreObject libElement, bool tempIdentCreation)
		{
			if (libElement == null)
			{
				return false;
			}
			if (!tempIdentCreation && IsIecplInstructionData(libElement))
			{
				string oidString = "VGUID:" + GetInstructionBaseData(libElement).VersionGuid;
				ICoreObject coreObject = m_LibraryService.FindAndCopyLibraryType(oidString, m_Target, LibraryElementNamespace.Local, false);
				if (coreObject != null)
				{
					libElement = coreObject;
				}
			}
			// Temporary creation accepts instruction data or a proxy. Persistent creation accepts
			// only a proxy, so instruction data passes only if the copy swapped in above is a
			// proxy.
			return (tempIdentCreation && IsIecplInstructionData(libElement)) || IsIecplInstructionProxyData(libElement);
		}

		internal static bool IsIecplInstructionData(ICoreObject coreObject)
		{
			return coreObject.GetObjectType().Id == IECPLInstructionData.TypeId;
		}

		/// <summary>
		/// Throws ArgumentNullException for a null element and IdentManagerException when the
		/// element carries no IGenericInterfaceData attribute set.
		/// </summary>
		private IGenericInterfaceData GetGenericInterfaceData(ICoreObject libElement)
		{
			if (libElement == null)
			{
				throw new ArgumentNullException("libElement");
			}
			IGenericInterfaceData genericInterfaceData = libElement.GetAttributeSet(typeof(IGenericInterfaceData)) as IGenericInterfaceData;
			if (genericInterfaceData == null)
			{
				throw new IdentManagerException("CoreObject of library element is corrupt.");
			}
			return genericInterfaceData;
		}

		/// <summary>
		/// Throws through GetGenericInterfaceData for a null block or a block without generic
		/// interface data. The name is empty when no instruction data can be resolved for the
		/// block.
		/// </summary>
		internal InstructionBaseData GetInstructionBaseData(ICoreObject block)
		{
			return new InstructionBaseData(GetGenericInterfaceData(block), GetInstructionName(block));
		}

		private string GetInstructionName(ICoreObject block)
		{
			ICoreObject iecplInstructionData = GetIecplInstructionData(block);
			if (iecplInstructionData == null)
			{
				return string.Empty;
			}
			ICoreAttributes coreAttributes = iecplInstructionData.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
			if (coreAttributes == null)
			{
				throw new IdentManagerException("CoreObject of IECPLInstructionData is corrupt.");
			}
			return coreAttributes.Name;
		}

		/// <summary>
		/// Instruction data is tested first, then proxy, then library part. An object that matches
		/// none of these, or null, yields null.
		/// </summary>
		internal ICoreObject GetIecplInstructionData(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				return null;
			}
			if (IsIecplInstructionData(coreObject))
			{
				return coreObject;
			}
			if (IsIecplInstructionProxyData(coreObject))
			{
				return GetParentIecplInstructionDataOfProxy(coreObject);
			}
			if (IsLibraryPart(coreObject))
			{
				return GetParentIecplInstructionDataOfProxy(GetProxyOfPart(coreObject));
			}
			return null;
		}

		private ICoreObject GetParentIecplInstructionDataOfProxy(ICoreObject proxy)
		{
			if (proxy == null)
			{
				return null;
			}
			ICoreObject linkedParentIecplInstructionDataOfProxy = GetLinkedParentIecplInstructionDataOfProxy(proxy);
			if (linkedParentIecplInstructionDataOfProxy != null)
			{
				return linkedParentIecplInstructionDataOfProxy;
			}
			// Fallback when the proxy has no IsDerivedFrom link. The conditional access yields
			// null when no PLC type with that version GUID exists for the target.
			return m_LibraryService.FindPlcTypeByVersionGuid(GetGenericInterfaceData(proxy).Version, m_Target)?.CoreObject;
		}

		/// <summary>
		/// True when the application id equals "CreateSysLib" or "MergeSysLib", ignoring case.
		/// </summary>
		internal static bool WorkingWithinCreateSysLib(IWorkingContext workingContext)
		{
			if (!string.Equals((string)workingContext.ApplicationId, "CreateSysLib", StringComparison.InvariantCultureIgnoreCase))
			{
				return string.Equals((string)workingContext.ApplicationId, "MergeSysLib", StringComparison.InvariantCultureIgnoreCase);
			}
			return true;
		}

		private static ICoreObject GetLinkedParentIecplInstructionDataOfProxy(ICoreObject proxy)
		{
			if (proxy == null)
			{
				return null;
			}
			return proxy.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
		}

		private static bool IsIecplInstructionProxyData(ICoreObject coreObject)
		{
			return coreObject.GetObjectType().Id == IECPLInstructionProxyData.TypeId;
		}

		private static ICoreObject GetProxyOfPart(ICoreObject part)
		{
			if (part == null)
			{
				return null;
			}
			return part.GetLinkedObject(CodeBlockData.IsDerivedFrom);
		}

		/// <summary>
		/// An object counts as a library part exactly when it has a CodeBlockData.IsDerivedFrom
		/// link to a proxy.
		/// </summary>
		private static bool IsLibraryPart(ICoreObject part)
		{
			return GetProxyOfPart(part) != null;
		}
	}
}
