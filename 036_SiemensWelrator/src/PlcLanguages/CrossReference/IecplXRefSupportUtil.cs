/*
 * Supports cross-referencing of PLC language objects. It classifies browsable objects and core
 * objects into SPL cross-reference object types, maps access kinds to usage kinds through a table
 * filled by the static constructor, and loads cross-reference services from a working context's
 * DLC manager. It also builds location hierarchy objects and searches structure trees by name
 * path. Further helpers inspect index, reference and dereference information, and format log
 * lines. The browsable classifier runs exact-name checks for labels, interface members and PLC tag
 * members before its type-name prefix checks, so an exact match always takes precedence over a
 * prefix match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics.Extensions;
using IWorkingContext = Siemens.Automation.Basics.IWorkingContext;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
	public class IecplXRefSupportUtil
	{
		/// <summary>
		/// Flag values where Plain equals Right | Left (3); GetReferenceInfo emits Plain for a left
		/// dereference that has no index information at its position.
		/// </summary>
		[Flags]
		public enum RefSign
		{
			None = 0,
			Right = 1,
			Left = 2,
			Plain = 3
		}

		#region --------------- public (api) functions ---------------

		#region --------------- internal mapping functions from xrefmgrtype to uxrefmgr+ext ---------------

		/// <summary>
		/// Lookup from access kind to usage kind, filled once in the static constructor; each
		/// listed access kind maps to the usage kind with the same suffix.
		/// </summary>
		private static readonly PEDictionary<CrossRefAccessKind, UsageKind> s_UsageKindMapping = new PEDictionary<CrossRefAccessKind, UsageKind>();

		/// <summary>
		/// The static constructor runs before any member of the class is used, so the table is
		/// complete before GetUsageKindFromAccessKind reads it. An access kind not added here makes
		/// that method throw.
		/// </summary>
		static IecplXRefSupportUtil()
		{
			s_UsageKindMapping[CrossRefAccessKind.CR_NORMALREAD] = UsageKind.NormalRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_NORMALREADDEPENDENT] = UsageKind.NormalReadDependent;
			s_UsageKindMapping[CrossRefAccessKind.CR_NORMALREADINDEPENDENT] = UsageKind.NormalReadIndependent;
			s_UsageKindMapping[CrossRefAccessKind.CR_NORMALWRITE] = UsageKind.NormalWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_TNLREAD] = UsageKind.TnlRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_TNLWRITE] = UsageKind.TnlWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_DEREFREAD] = UsageKind.DerefRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_DEREFREADDEPENDENT] = UsageKind.DerefReadDependent;
			s_UsageKindMapping[CrossRefAccessKind.CR_DEREFREADINDEPENDENT] = UsageKind.DerefReadIndependent;
			s_UsageKindMapping[CrossRefAccessKind.CR_DEREFWRITE] = UsageKind.DerefWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_DEREFTNLREAD] = UsageKind.DerefTnlRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_DEREFTNLWRITE] = UsageKind.DerefTnlWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_NODIAGREAD] = UsageKind.NoDiagRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_NODIAGREADDEPENDENT] = UsageKind.NoDiagReadDependent;
			s_UsageKindMapping[CrossRefAccessKind.CR_NODIAGREADINDEPENDENT] = UsageKind.NoDiagReadIndependent;
			s_UsageKindMapping[CrossRefAccessKind.CR_NODIAGWRITE] = UsageKind.NoDiagWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_NODIAGTNLREAD] = UsageKind.NoDiagTnlRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_NODIAGTNLWRITE] = UsageKind.NoDiagTnlWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODENORMALREAD] = UsageKind.VModeNormalRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODENORMALWRITE] = UsageKind.VModeNormalWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODETNLREAD] = UsageKind.VModeTnlRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODETNLWRITE] = UsageKind.VModeTnlWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODEDEREFREAD] = UsageKind.VModeDerefRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODEDEREFWRITE] = UsageKind.VModeDerefWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODEDEREFTNLREAD] = UsageKind.VModeDerefTnlRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODEDEREFTNLWRITE] = UsageKind.VModeDerefTnlWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODENODIAGREAD] = UsageKind.VModeNoDiagRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODENODIAGWRITE] = UsageKind.VModeNoDiagWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODENODIAGTNLREAD] = UsageKind.VModeNoDiagTnlRead;
			s_UsageKindMapping[CrossRefAccessKind.CR_VMODENODIAGTNLWRITE] = UsageKind.VModeNoDiagTnlWrite;
			s_UsageKindMapping[CrossRefAccessKind.CR_ADDRESSOF] = UsageKind.AddressOf;
			s_UsageKindMapping[CrossRefAccessKind.CR_POINTER] = UsageKind.Pointer;
			s_UsageKindMapping[CrossRefAccessKind.CR_LOADRESOLVE] = UsageKind.LoadResolve;
			s_UsageKindMapping[CrossRefAccessKind.CR_SIZEINBYTES] = UsageKind.SizeInBytes;
			s_UsageKindMapping[CrossRefAccessKind.CR_TYPEOF] = UsageKind.TypeOf;
			s_UsageKindMapping[CrossRefAccessKind.CR_TYPEOFELEMENTS] = UsageKind.TypeOfElements;
			s_UsageKindMapping[CrossRefAccessKind.CR_REF] = UsageKind.Ref;
		}

		#endregion

		#region --------------- load functions ---------------

		/// <summary>
		/// Takes the core object's working context and delegates to the working-context overload,
		/// which does the DLC lookup.
		/// </summary>
		public static IIECPL_XRefDataSourceService LoadXRefDataSourceService(ICoreObject coreObj)
		{
			if (coreObj == null)
				throw new ArgumentNullException("coreObj");

			return LoadXRefDataSourceService(coreObj.GetWorkingContext());
		}

		public static IIECPL_XRefDataSourceService LoadXRefDataSourceService(IWorkingContext workingContext)
		{
			if (workingContext == null)
				throw new ArgumentNullException("workingContext");

			return workingContext.DlcManager.LoadByDlcId<IIECPL_XRefDataSourceService>(DlcIds.Iecpl.CrossRef.XRefDataSource);
		}

		public static IXRefDataBaseSynchronization LoadXRefDataBaseSynchronizationService(IWorkingContext workingContext)
		{
			if (workingContext == null)
				throw new ArgumentNullException("workingContext");

			var xRefDbSyncService = workingContext.DlcManager.LoadByDlcId<IXRefDataBaseSynchronization>(DlcIds.Iecpl.CrossRef.XRefDataBaseSynchronization);
			return xRefDbSyncService;
		}

		#endregion


		/// <summary>
		/// Location data holds two Int32 values in the order netId, then uid; anything reading this
		/// location must read them in the same order. The sub object and binding object are left as
		/// empty binaries.
		/// </summary>
		public static IXRefHierarchyObject CreateHierarchyObjectForLocation(XRefObjectType xRefObjectType, ICoreObject corePlc, ICoreObject coreBlock, int netId, int uid)
		{
			IBinaryWriter locationData = Binary.CreateWriter();
			locationData.AppendInt32(netId);
			locationData.AppendInt32(uid);

			return new PlainHierarchyObject(xRefObjectType, corePlc, coreBlock, Binary.Empty, Binary.Empty, locationData.ToBinary());
		}

		/// <summary>
		/// Checks run in a fixed order and the first match wins; a null browsable yields
		/// Unspecified. For block-like type names, a non-null idPath means a member inside the
		/// block rather than the block itself. A code block type name with none of the FC, FB, SFC,
		/// SFB or OB suffixes and a null idPath falls through to the later prefix checks.
		/// </summary>
		public static XRefObjectType GetSupportedXRefObjectType(IBrowsable browsableObject, Lang.Model.Idents.ArrayOfUInt idPath = null)
		{
			if (browsableObject == null)
			{
				return XRefObjectType.Unspecified;
			}
			SPLXRefObjectType xRefObjectType;
			string browsableTypename = browsableObject.GetBrowsableType().TypeName;
			if (TryGetSPLXRefObjectTypeForLabel(browsableTypename, out xRefObjectType))
			{
				return (XRefObjectType)xRefObjectType;
			}

			if (TryGetSPLXRefObjectTypeForInterfaceMember(browsableObject, out xRefObjectType))
			{
				return (XRefObjectType)xRefObjectType;
			}

			if (TryGetSPLXRefObjectTypeForPlcTagMember(browsableTypename, out xRefObjectType))
			{
				return (XRefObjectType)xRefObjectType;
			}

			// Prefix matching lets any type name that begins with the tag data's full name
			// classify as a PLC tag.
			if (browsableTypename.StartsWith(Siemens.Automation.DomainModel.EAMTZTagData.FullName))
			{
				return (XRefObjectType)SPLXRefObjectType.IecplPlcTag;
			}


			if (browsableTypename.StartsWith(Siemens.Automation.DomainModel.WelratorConstantTagData.FullName))
			{
				return (XRefObjectType)SPLXRefObjectType.IecplPlcConstant;
			}

			if (browsableTypename.StartsWith(Lang.Model.Blocks.CodeBlockData.FullName))
			{
				// Any non-null idPath counts as a member, even one with no elements.
				if (idPath is not null)
				{
					return (XRefObjectType)SPLXRefObjectType.IecplCodeBlockMember;
				}
				else
				{
					// The suffix is matched directly after the code block type name; for example,
					// that name followed by ".FB" gives IecplCodeBlockFB. ".FC" cannot match
					// ".SFC" because the characters after the dot differ.
					if (browsableTypename.StartsWith(Lang.Model.Blocks.CodeBlockData.FullName + ".FC"))
					{
						return (XRefObjectType)SPLXRefObjectType.IecplCodeBlockFC;
					}

					if (browsableTypename.StartsWith(Lang.Model.Blocks.CodeBlockData.FullName + ".FB"))
					{
						return (XRefObjectType)SPLXRefObjectType.IecplCodeBlockFB;
					}

					if (browsableTypename.StartsWith(Lang.Model.Blocks.CodeBlockData.FullName + ".SFC"))
					{
						return (XRefObjectType)SPLXRefObjectType.IecplCodeBlockSFC;
					}

					if (browsableTypename.StartsWith(Lang.Model.Blocks.CodeBlockData.FullName + ".SFB"))
					{
						return (XRefObjectType)SPLXRefObjectType.IecplCodeBlockSFB;
					}

					if (browsableTypename.StartsWith(Lang.Model.Blocks.CodeBlockData.FullName + ".OB"))
					{
						return (XRefObjectType)SPLXRefObjectType.IecplCodeBlockOB;
					}
				}
			}

			if (browsableTypename.StartsWith(Lang.Model.Blocks.IECPLInstructionProxyData.FullName))
			{
				return (XRefObjectType)SPLXRefObjectType.IecplInstruction;
			}

			if (browsableTypename.StartsWith(Lang.Model.Blocks.DataBlockData.FullName))
			{
				// As with code blocks, a non-null idPath turns the data block into a data block
				// member.
				if (idPath is not null)
				{
					return (XRefObjectType)SPLXRefObjectType.IecplDataBlockMember;
				}

				return (XRefObjectType)SPLXRefObjectType.IecplDataBlock;
			}

			if (browsableTypename.StartsWith(Lang.Model.Blocks.TechnologicalDataBlockData.FullName))
			{
				if (idPath is not null)
				{
					return (XRefObjectType)SPLXRefObjectType.IecplDataBlockMember;
				}

				return (XRefObjectType)SPLXRefObjectType.IecplTechnologyObjectDataBlock;
			}

			if (browsableTypename.StartsWith(Lang.Model.Blocks.UserTypeData.FullName))
			{
				if (idPath is not null)
				{
					return (XRefObjectType)SPLXRefObjectType.IecplUserDataTypeMember;
				}

				return (XRefObjectType)SPLXRefObjectType.IecplUserDataType;
			}

			if (browsableTypename.StartsWith(Lang.Model.Blocks.SystemDatatypeData.FullName))
			{
				return (XRefObjectType)SPLXRefObjectType.IecplSystemDataType;
			}

			if (browsableTypename.StartsWith(Lang.Model.Libraries.UserTypeDataByCopyVersionObject.FullName))
			{
				return (XRefObjectType)SPLXRefObjectType.IecplUserDataTypeVersion;
			}

			return (XRefObjectType)SPLXRefObjectType.Unspecified;
		}

		/// <summary>
		/// Exact string comparison against the virtual member tag object and the variable tag
		/// member access browsable; no prefix matching.
		/// </summary>
		private static bool TryGetSPLXRefObjectTypeForPlcTagMember(string browsableTypename, out SPLXRefObjectType xrefObjectType)
		{
			if (browsableTypename.Equals("Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject") ||
					browsableTypename.Equals("INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.VariableTagMemberAccessXRefBrowsable"))
			{
				xrefObjectType = SPLXRefObjectType.IecplPlcTagMember;
				return true;
			}
			xrefObjectType = SPLXRefObjectType.Unspecified;
			return false;
		}

		/// <summary>
		/// Container items take their block type from the UnifiedBrowsable member context. Only
		/// DataBlock and UserType containers are recognised; any other container returns false.
		/// </summary>
		private static bool TryGetSPLXRefObjectTypeForInterfaceMember(IBrowsable browsableObject, out SPLXRefObjectType xrefObjectType)
		{
			const string CONTAINER_ITEM_TYPE = "Siemens.Welrator.Lang.StructureProvider.ContainerStructureItem";
			const string LEAF_ITEM_TYPE = "Siemens.Welrator.Lang.StructureProvider.LeafStructureItem";
			const string VARIABLE_MEMBER_ACCESS = "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.UnifiedMemberAccessXRefBrowsable";

			xrefObjectType = SPLXRefObjectType.Unspecified;
			var browsableTypename = browsableObject.GetBrowsableType().TypeName;

			if (browsableTypename.Equals(CONTAINER_ITEM_TYPE))
			{
				string blockType = (browsableObject as Welrator.PlcLanguages.BlockInterface.Browsable.UnifiedBrowsable).Member.Context.BlockType;
				if (blockType.Equals(BlockClass.DataBlock.ToString()))
				{
					xrefObjectType = SPLXRefObjectType.IecplDataBlockMember;
					return true;
				}
				else if (blockType.Equals(BlockClass.UserType.ToString()))
				{
					xrefObjectType = SPLXRefObjectType.IecplUserDataTypeMember;
					return true;
				}
			}

			// Leaf and member-access items get their block type from the UnifiedBrowsable context
			// when possible. Otherwise it comes from the single related "VariableMemberAccessRoot"
			// object. If there is no such root, or more than one, the block type stays empty,
			// nothing below matches, and the method returns false.
			if (browsableTypename.Equals(LEAF_ITEM_TYPE) || browsableTypename.Equals(VARIABLE_MEMBER_ACCESS))
			{
				string blockType = String.Empty;
				if (browsableObject is BlockInterface.Browsable.UnifiedBrowsable UnifiedBroswableForBlockType)
				{
					blockType = UnifiedBroswableForBlockType.Member.Context.BlockType;
				}
				else
				{
					var root = browsableObject.GetRelatedObjects(new String[] { "VariableMemberAccessRoot" });

					if (root != null && root.Count == 1)
					{
						string AccessType = root[0].GetBrowsableType().TypeName;
						if (AccessType.StartsWith(Lang.Model.Blocks.UserTypeData.FullName))
						{
							blockType = BlockClass.UserType.ToString();
						}
						else if (AccessType.StartsWith(Lang.Model.Blocks.DataBlockData.FullName))
						{
							blockType = BlockClass.DataBlock.ToString();
						}
						else
						{
							// Any root that is neither a user type nor a data block is treated as
							// an FB, so it classifies as a code block member.
							blockType = BlockClass.FB.ToString();
						}
					}
				}
				
				// FC, OB and FB become code block members. Other block classes, such as SFB or
				// SFC, match nothing here and lead to false.
				if (blockType.Equals(BlockClass.FC.ToString()) || blockType.Equals(BlockClass.OB.ToString())
						|| blockType.Equals(BlockClass.FB.ToString()))
				{
					xrefObjectType = SPLXRefObjectType.IecplCodeBlockMember;
					return true;
				}
				if (blockType.Equals(BlockClass.DataBlock.ToString()))
				{
					xrefObjectType = SPLXRefObjectType.IecplDataBlockMember;
					return true;
				}
				if (blockType.Equals(BlockClass.UserType.ToString()))
				{
					xrefObjectType = SPLXRefObjectType.IecplUserDataTypeMember;
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Exact comparison against the label browsable type name only.
		/// </summary>
		private static bool TryGetSPLXRefObjectTypeForLabel(string browsableTypename, out SPLXRefObjectType xrefObjectType)
		{
			const string LABEL_TYPENAME = "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.Label";

			if (browsableTypename.Equals(LABEL_TYPENAME))
			{
				xrefObjectType = SPLXRefObjectType.IecplLabel;
				return true;
			}
			xrefObjectType = SPLXRefObjectType.Unspecified;
			return false;
		}

		/// <summary>
		/// Classifies a core object by its block source data's block type. Objects without that
		/// attribute set, or whose block class the switch does not list, give Unspecified.
		/// </summary>
		public static SPLXRefObjectType GetSupportedXRefObjectType(ICoreObject block)
		{
			if (block == null)
			{
				return SPLXRefObjectType.Unspecified;
			}

			if (block.IsTypeOf(Siemens.Automation.DomainModel.EAMTZTagData.FullName))
			{
				// A tag is replaced by the core object of its data type, so a tag whose type is a
				// user data type classifies as IecplUserDataType.
				block = block.GetService<Automation.DomainServices.IBLTag>()?.DataType.CoreObject;
			}


			BlockClass? blockType = block.TryGetAttributeSet<Lang.Model.Blocks.IGeneralBlockSourceData>()?.BlockType.ToBlockClass();

			if (blockType != null)
			{
				switch (blockType)
				{
					case BlockClass.FB:
						return SPLXRefObjectType.IecplCodeBlockFB;
					case BlockClass.FC:
						return SPLXRefObjectType.IecplCodeBlockFC;
					case BlockClass.SFB:
						return SPLXRefObjectType.IecplCodeBlockSFB;
					case BlockClass.SFC:
						return SPLXRefObjectType.IecplCodeBlockSFC;
					case BlockClass.OB:
						return SPLXRefObjectType.IecplCodeBlockOB;
					case BlockClass.UserType:
						return SPLXRefObjectType.IecplUserDataType;
					case BlockClass.SystemType:
						return SPLXRefObjectType.IecplSystemDataType;
					case BlockClass.DataBlock:
						// An exact type check separates technology object data blocks from plain
						// data blocks, since both report DataBlock as their block class.
						if (block.IsExactTypeOf(Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData.TypeId))
						{
							return SPLXRefObjectType.IecplTechnologyObjectDataBlock;
						}
						else
						{
							return SPLXRefObjectType.IecplDataBlock;
						}
				}
			}

			return SPLXRefObjectType.Unspecified;
		}

		/// <summary>
		/// Pure table lookup. An access kind missing from the static table raises ArgumentException
		/// with the kind in the message instead of returning a default.
		/// </summary>
		public static UsageKind GetUsageKindFromAccessKind(CrossRefAccessKind access)
		{
			UsageKind result;

			if ( !s_UsageKindMapping.TryGetValue(access, out result) )
			{
				throw new ArgumentException("No internal mapping defined for accesskind: " + access);
			}

			return result;
		}

		/// <summary>
		/// Depth-first pre-order search. A node is compared before its children, and the children
		/// are visited in order. The first item whose full name path equals the reference path is
		/// returned, or null if none matches. The reference path is re-enumerated at every visited
		/// node.
		/// </summary>
		public static IStructureItem FindMatchingName(IEnumerable<string> referenceNamePath, IStructureItem child)
		{
			if ( child == null )
			{
				throw new ArgumentNullException("child");
			}

			if ( HaveSameNamePath(child.GetNamePath(), referenceNamePath) )
			{
				return child;
			}

			IStructureItem result = null;

			foreach ( IStructureItem c in child.Children )
			{
				result = FindMatchingName(referenceNamePath, c);

				if ( result != null )
				{
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Element-wise, case-sensitive ordinal comparison after materialising both sequences.
		/// Paths of different lengths are never equal, and two empty paths are equal.
		/// </summary>
		private static bool HaveSameNamePath(IEnumerable<string> currentPath, IEnumerable<string> referenceNamePath)
		{
			List<string> currentNamePath = currentPath.ToList();
			List<string> xRefNamePath = referenceNamePath.ToList();

			if ( currentNamePath.Count != xRefNamePath.Count )
			{
				return false;
			}

			for ( int i = 0; i < currentNamePath.Count; i++ )
			{
				if ( currentNamePath[i] != xRefNamePath[i] )
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// DataBlock maps to data block member and UserType to user data type member. Every other
		/// value, including technology data blocks and Unspecified, falls back to code block
		/// member.
		/// </summary>
		public static SPLXRefObjectType GetMemberType(SPLXRefObjectType blockParentType)
		{
			switch ( blockParentType )
			{
				case SPLXRefObjectType.IecplDataBlock:
					return SPLXRefObjectType.IecplDataBlockMember;

				case SPLXRefObjectType.IecplUserDataType:
					return SPLXRefObjectType.IecplUserDataTypeMember;
			}

			return SPLXRefObjectType.IecplCodeBlockMember;
		}

		/// <summary>
		/// True only for the three member types; block types themselves give false.
		/// </summary>
		public static bool IsMemberType(XRefObjectType xRefObjectType)
		{
			return xRefObjectType == (XRefObjectType)SPLXRefObjectType.IecplCodeBlockMember
					|| xRefObjectType == (XRefObjectType)SPLXRefObjectType.IecplDataBlockMember
					|| xRefObjectType == (XRefObjectType)SPLXRefObjectType.IecplUserDataTypeMember;
		}

		public static bool IsMemberIdPathNullOrEmpty(Lang.Model.Idents.ArrayOfUInt memberIdPath)
		{
			// if member path is null
			return memberIdPath == null || memberIdPath.Count == 0;
		}

		/// <summary>
		/// True when at least one index array is non-null and non-empty; for example, indices
		/// {null, [], [2]} give true, while {null, []} give false.
		/// </summary>
		public static bool HasIndexInformation(XRefIndexInformation indexInformation)
		{
			if (indexInformation == null || indexInformation.GetIndices() == null)
			{
				return false;
			}

			return indexInformation.GetIndices().Any(t => t != null && t.Length > 0);
		}

		public static bool HasReferenceInformation(XRefIndexInformation indexInformation)
		{
			// A null info or null References makes the comparison null > 0, which is false.
			return indexInformation?.References?.Count > 0;
		}

		/// <summary>
		/// Int32.MinValue inside an index array marks a variable index. For example, indices {[3],
		/// [1, Int32.MinValue]} give true, while {[3, 4]} gives false.
		/// </summary>
		public static bool HasVariableIndexInformation(XRefIndexInformation indexInformation)
		{
			if (indexInformation == null || indexInformation.GetIndices() == null)
			{
				return false;
			}

			foreach (int[] t in indexInformation.GetIndices())
			{
				if (t != null)
				{
					if (t.Any(pathIndex => pathIndex == Int32.MinValue))
						return true;
				}
			}
			return false;
		}

		#region --------------- logging related support functions ---------------

		/// <summary>
		/// Builds three log lines: source object, referenced object, and usage/relation/detail. The
		/// line number is left-aligned in six columns; for example, 7 gives "[7]'" plus two spaces.
		/// DetailInfo is printed as hexadecimal with at least four digits.
		/// </summary>
		public static string ToString(int lineNr, Automation.XRef.Data.IXRefHierarchyObject srcObject, Automation.XRef.Data.IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo)
		{
			if (srcObject == null)
				throw new ArgumentNullException("srcObject");
			if (referencedObject == null)
				throw new ArgumentNullException("referencedObject");

			var ret = new StringBuilder();
			ret.AppendFormat("{0,-6}", "[" + lineNr + "]'");
			ret.AppendFormat(" {0}", srcObject.GetXRefObjectType());
			ret.AppendFormat(" @<{0}", CoreObjectToString(srcObject.GetScopeObject()));
			ret.AppendFormat(" / {0}", CoreObjectToString(srcObject.GetPrimaryObject()));
			ret.AppendFormat(" / {0}", srcObject.GetSubObject());
			ret.AppendFormat(" / {0}", srcObject.GetBindingObject());
			ret.AppendFormat(" / {0}>\r\n", srcObject.GetLocation());

			ret.AppendFormat("\t{0}", referencedObject.GetXRefObjectType());
			ret.AppendFormat(" @<{0}", CoreObjectToString(referencedObject.GetScopeObject()));
			ret.AppendFormat(" / {0}", CoreObjectToString(referencedObject.GetPrimaryObject()));
			ret.AppendFormat(" / {0}", referencedObject.GetSubObject());
			ret.AppendFormat(" / {0}", referencedObject.GetBindingObject());
			ret.AppendFormat(" / {0}>\r\n", referencedObject.GetLocation());

			ret.AppendFormat("\t\t@<{0}", referenceInfo.Usage);
			ret.AppendFormat(" / {0}", referenceInfo.Relation);
			ret.AppendFormat(" / <{0:X4}>>", referenceInfo.DetailInfo);

			return ret.ToString();
		}

		/// <summary>
		/// Null descriptions are skipped. The source part ends with the line break written by
		/// AppendLocation. The referenced part writes no line break, so the usage text follows it
		/// directly, separated only by tabs.
		/// </summary>
		public static string ToString(int lineNr, XrefSourceObjectDescription srcObject, XrefObjectDescription referencedObject, ReferenceInfo referenceInfo)
		{
			var ret = new StringBuilder();
			ret.AppendFormat("{0,-6}", "[" + lineNr + "]'");
			if (srcObject != null)
			{
				ret.Append(string.Format(" {0}", srcObject.ObjectType));
				ret.Append(" @<" + CoreObjectToString(srcObject.Target));
				ret.Append(" / " + CoreObjectToString(srcObject.CoreObject));
				AppendMemberPath(srcObject, ret);
				AppendLocation(srcObject, ret);
			}

			if (referencedObject != null)
			{
				ret.Append(string.Format("\t{0}", referencedObject.ObjectType));
				ret.Append(" @<" + CoreObjectToString(referencedObject.Target));
				ret.Append(" / " + CoreObjectToString(referencedObject.CoreObject));
				AppendMemberPath(referencedObject, ret);
			}


			ret.Append(string.Format("\t\t@<{0}", referenceInfo.Usage));
			ret.Append(string.Format(" / {0}", referenceInfo.Relation));
			ret.Append(string.Format(" / <{0:X4}>>", referenceInfo.DetailInfo));

			return ret.ToString();
		}

		/// <summary>
		/// Source-only variant of the log line, with the same prefix, member path and location
		/// format as the overload above.
		/// </summary>
		public static string ToString(int lineNr, XrefSourceObjectDescription srcObject)
		{
			var ret = new StringBuilder();
			ret.AppendFormat("{0,-6}", "[" + lineNr + "]'");
			if (srcObject != null)
			{
				ret.Append(string.Format(" {0}", srcObject.ObjectType));
				ret.Append(" @<" + CoreObjectToString(srcObject.Target));
				ret.Append(" / " + CoreObjectToString(srcObject.CoreObject));
				AppendMemberPath(srcObject, ret);
				AppendLocation(srcObject, ret);
			}

			return ret.ToString();
		}

		/// <summary>
		/// Writes member ids separated by ';' inside brackets; for example, ids 3, 7 and 12 give "
		/// / [3;7;12]". Nothing is written for a null or empty path.
		/// </summary>
		private static void AppendMemberPath(XrefObjectDescription xRefObjectDescription, StringBuilder sb)
		{
			if (xRefObjectDescription.MemberIdPath != null && xRefObjectDescription.MemberIdPath.Count > 0)
			{
				sb.AppendFormat(" / [");
				int count = xRefObjectDescription.MemberIdPath.Count;
				for (int i = 0; i < count; i++)
				{
					sb.Append(string.Format("{0}", xRefObjectDescription.MemberIdPath[i]));
					if (i < count - 1)
					{
						sb.Append(";");
					}
				}
				sb.AppendFormat("]");
			}
		}

		/// <summary>
		/// Writes "netId-uid&gt;" and a line break when a location exists, else "---" with a line
		/// break; for example, net 2 and uid 15 give " / 2-15&gt;".
		/// </summary>
		private static void AppendLocation(XrefSourceObjectDescription srcObject, StringBuilder sb)
		{
			if ( srcObject.Location.HasValue )
			{
				sb.Append(string.Format(" / {0}-{1}>\r\n", srcObject.Location.Value.NetId, srcObject.Location.Value.UId));
			}
			else
			{
				sb.AppendFormat(" / ---\r\n");
			}
		}

		/// <summary>
		/// Returns "empty" for null; otherwise returns the object type name and id joined by '-'.
		/// </summary>
		public static string CoreObjectToString(ICoreObject coreObject)
		{
			if (coreObject == null)
				return "empty";

			return String.Format("{0}-{1}", coreObject.GetObjectType().Name, coreObject.Id);
		}

		/// <summary>
		/// True when the object itself, or the object it is linked to through the IsDerivedFrom
		/// link, is an instruction proxy. Only that one link level is checked.
		/// </summary>
		public static bool HasLinkedInstructionType(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				return false;
			}

			if (coreObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData.FullName))
			{
				return true;
			}

			var parentCoreObject = coreObject.GetLinkedObject(CoreObject.IsDerivedFrom);
			if (parentCoreObject != null && parentCoreObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData.FullName))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True when any access object has a dereference flag other than NoDeref; a null or empty
		/// array gives false.
		/// </summary>
		public static bool HasReferenceInfo(IBaseAccessObject[] accessObjects)
		{
			if (accessObjects.IsNullOrEmpty())
			{
				return false;
			}

			return accessObjects.Any(accessObject => accessObject.DerefFlagsValue != DerefFlags.NoDeref);
		}

		/// <summary>
		/// Produces one RefSign per position from startIndex up to the longer of accessObjects and
		/// indexInformation. i indexes idPath and indexInformation, while j indexes accessObjects
		/// and advances only for positions not skipped. If accessObjects or indexInformation is
		/// null, the list is empty. Example: idPath [10, 60, 70], accessObjects [LeftDeref,
		/// RightDeref], indexInformation of length 3 with [1] = [2], start 0. Position 0 is skipped
		/// as None, position 1 uses accessObjects[0] to give Left, and position 2 uses
		/// accessObjects[1] to give Right.
		/// </summary>
		public static IList<RefSign> GetReferenceInfo(IBaseAccessObject[] accessObjects, UInt32[] idPath, int startIndex, int[][] indexInformation)
		{
			if (idPath == null)
			{
				throw new ArgumentNullException("idPath");
			}

			IList<RefSign> ret = new List<RefSign>();

			if (accessObjects != null && indexInformation != null)
			{
				// Both counters start together; they drift apart once an idPath entry is skipped.
				int i = startIndex, j = startIndex;

				for ( int count = Math.Max(accessObjects.Length, indexInformation.Length) ; i < count ; i++ )
				{
					// Positions beyond the end of idPath are not filtered and always consume an
					// access object.
					if ( i < idPath.Length )
					{
						// Ids below 50 and UInt32.MaxValue add None without consuming an access
						// object, so j stays put.
						if ( idPath[i] < 50u || idPath[i] == UInt32.MaxValue )
						{
							// direction, offset and size within a dt
							ret.Add(RefSign.None);
							continue;
						}
					}

					// A flag outside these three cases adds no entry, yet j still advances, so the
					// list can then be shorter than the number of positions walked.
					switch (accessObjects[j].DerefFlagsValue)
					{
						case DerefFlags.NoDeref:
							ret.Add(RefSign.None); // auxiliary, time, timer, counter
							break;
						case DerefFlags.LeftDeref:
							// Left is chosen only when this position has non-empty index
							// information; otherwise Plain (both bits set) is added.
							if (indexInformation.Length > i && indexInformation[i] != null && indexInformation[i].Length > 0)
								ret.Add(RefSign.Left); // ->[n]
							else
								ret.Add(RefSign.Plain); // ->.
							break;
						case DerefFlags.RightDeref:
							ret.Add(RefSign.Right); // <-
							break;
					}

					j++;
				}
			}

			return ret;
		}
		#endregion

		#endregion
	}
}
