/*
 * Presents a whole block, the root of a block interface, as a structured type that is never
 * elementary, a string or an array. The String and Array facets always throw, while Struct and
 * CtsDataType return this instance. CTS names depend first on whether the block is an instance
 * data block, then on its block-type string. Instance data blocks redirect user-defined-type and
 * source-root queries to the view's SourceRoot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
	/// <summary>
	/// Provides the UnifiedDataType interface from a <see cref="IUnifiedStructureItemBase"/>
	/// </summary>
	internal sealed class UnifiedDataTypeRootProvider : IUserDefinedDataType, IOpcUaCtsDataType, ICtsDataType, IOpcUaStructDataType
	{
		private readonly IUnifiedStructureRootInternal m_StructureItem;
		private IReadOnlyList<IStructMember> m_Children;

		public bool IsElementary => false;

		public bool IsString => false;

		public IStringDataType String => throw new InvalidOperationException("The block cannot be a string!");

		public bool IsArray => false;

		public IArrayDataType Array => throw new InvalidOperationException("The block is not an array!");

		public bool IsStruct => true;

		public IStructDataType Struct => this;

		#region Implementation of IOpcUaStructDataType

		String IOpcUaStructDataType.RealName
		{
			get
			{
				// The system-library check comes first and itself requires library derivation.
				// System-library roots therefore report the type data's TypeName, other library
				// roots the item's TypeName, and all remaining roots the struct name.
				if(((IOpcUaStructDataType) this).IsDerivedFromSystemLibraryType)
				{
					var tdat = m_StructureItem.BlockInterfaceItem.TypeData;
					if(!(tdat is IOpcUaUnifiedTypeData td))
						return m_StructureItem.BlockInterfaceItem.TypeData.TypeName;

					return td.TypeName;
				}

				if(IsDerivedFromLibraryType)
				{
					return m_StructureItem.BlockInterfaceItem.TypeName;
				}

				return ((IStructDataType) this).Name;
			}
		}
		
		public bool IsDerivedFromSystemLibraryType
		{
			get
			{
				// A root not derived from a library can never count as a system-library type.
				if(!IsDerivedFromLibraryType)
					return false;

				var tdat = m_StructureItem.BlockInterfaceItem.TypeData;
				// ReSharper disable once UseMethodIsInstanceOfType
				if(!(tdat is IOpcUaUnifiedTypeData td))
					return tdat.IsLibraryType;

				return td.IsDerivedFromSystemLibrary;
			}
		}

		IStructureRoot IOpcUaStructDataType.SystemStructureRoot
		{
			get
			{
				if(!IsDerivedFromSystemLibraryType)
					return null;

				// Wraps the root's own View, not its SourceRoot.
				return new UnifiedStructureRoot(m_StructureItem.View);
			}
		}
		#endregion

		public bool HasCtsDataType => m_StructureItem.HasTarget();

		public ICtsDataType CtsDataType => this;

		public Int32 BitLength => m_StructureItem.BlockInterfaceItem.BitSize;

		public String Scope => m_StructureItem.Scope;

		/// <summary>
		/// The cast is needed to reach Target through the item base interface.
		/// </summary>
		public String Target => ((IUnifiedStructureItemBase)m_StructureItem).Target;

		String ICtsDataType.Name
		{
			get
			{
				var bietm = m_StructureItem.BlockInterfaceItem;
				// Instance data blocks are named Block_DB before the block type is looked at.
				if (bietm.UnifiedMemberView.IsInstanceDatablock)
					return "Block_DB";

				// The match is exact and case-sensitive. FB and FBT both give Block_FB, and any
				// other type, including FC, falls back to Block_DB.
				switch (BlockType)
				{
					case "OB":
						return "Block_OB";
					case "UDT":
						return "Block_UDT";
					case "SDT":
						return "Block_SDT";
					case "FB":
						case "FBT":
						return "Block_FB";
					case "SFB":
						return "Block_SFB";
					default:
						return "Block_DB";

				}
			}
		}

		public IReadOnlyList<IStructMember> Member => m_Children ??= GetChildCollection();

		public bool IsDerivedFromCtsDataType
		{
			get
			{
				// Only instance data blocks can be derived. The upper-cased Contains("FB") test
				// admits FB, FBT and SFB; for example "sfb" becomes "SFB" and returns true.
				if(!m_StructureItem.BlockInterfaceItem.UnifiedMemberView.IsInstanceDatablock)
					return false;
				var str = BlockType.ToUpper(CultureInfo.InvariantCulture);
				var xx = str == "UDT" || str == "SDT" || str.Contains("FB");
				return xx;
			}
		}

		public ICtsDataType DerivedFromCtsDataType
		{
			get
			{
				if(!IsDerivedFromCtsDataType)
					throw new InvalidOperationException("This root is not derived from another type!");

				// A new root over the source block supplies the CTS type that this instance is
				// derived from.
				var str = new UnifiedStructureRoot(m_StructureItem.BlockInterfaceItem.SourceRoot);
				return str.DataType.CtsDataType;
			}
		}

		public bool IsDerivedFromLibraryType => m_StructureItem.IsDerivedFromLibraryType;

		public ILibraryType DerivedFromLibraryType
		{
			get
			{
				if(!IsDerivedFromLibraryType)
					throw new InvalidOperationException("This is not derived from a library type!");

				return UnifiedLibraryTypeProvider.FromView(m_StructureItem.BlockInterfaceItem.UnifiedMemberView);
			}
		}

		String IStructDataType.Name
		{
			get
			{
				// An instance data block is named after its source block, not after itself.
				if(m_StructureItem.IsInstanceDatablock)
					return m_StructureItem.SourceBlockName;

				return m_StructureItem.BlockInterfaceItem.Name;
			}
		}

		private String BlockType => m_StructureItem.BlockInterfaceItem.GetBlockType();

		public UnifiedDataTypeRootProvider(IUnifiedStructureRootInternal structureItem)
		{
			if(structureItem == null)
				throw new ArgumentNullException(nameof(structureItem));
			m_StructureItem = structureItem;
		}

		private IReadOnlyList<IStructMember> GetChildCollection()
		{
			// Members are read straight from the root's block-interface item, with no array
			// unwrapping.
			IUnifiedStructureItemBase item = m_StructureItem;
			return new StructureMemberArrayAccess(item.BlockInterfaceItem);
		}

		#region Implementation of IOpcUaCtsDataType

		String IOpcUaCtsDataType.RealName
		{
			get
			{
				var bietm = m_StructureItem.BlockInterfaceItem;
				if (bietm.UnifiedMemberView.IsInstanceDatablock)
					return "Block_DB";

				// Unlike the ICtsDataType name, FC, SFC and FBT get their own names here.
				switch (BlockType)
				{
					case "OB":
						return "Block_OB";
					case "UDT":
						return "Block_UDT";
					case "SDT":
						return "Block_SDT";
					case "FC":
						return "Block_FC";
					case "SFC":
						return "Block_SFC";
					case "FB":
						return "Block_FB";
					case "FBT":
						return "Block_FBT";
					case "SFB":
						return "Block_SFB";
					default:
						return "Block_DB";

				}
			}
		}
		#endregion

		/// <inheritdoc />
		public bool IsUserDefinedType => m_StructureItem.IsInstanceDatablock ? m_StructureItem.View.SourceRoot.IsUserDefinedDataType : m_StructureItem.View.IsUserDefinedDataType;

		/// <inheritdoc />
		public IStructureRoot UserDefinedType
		{
			get
			{
				// The check and the wrapped view both use SourceRoot for instance data blocks, so
				// the two always agree.
				if(!IsUserDefinedType)
					throw new InvalidOperationException("This type is not an UserDefinedDataType");

				return new UnifiedStructureRoot(m_StructureItem.IsInstanceDatablock ? m_StructureItem.View.SourceRoot : m_StructureItem.View);
			}
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IUserDefinedDataType))
			{
				return this;
			}

			if (serviceType == typeof(IStructureRoot))
			{
				return GetSourceStructureRoot();
			}

			return null;
		}

		private IStructureRoot GetSourceStructureRoot()
		{
			// Returns null unless the block is derived from a CTS, library or system-library type.
			if(!(IsDerivedFromCtsDataType || IsDerivedFromLibraryType || IsDerivedFromSystemLibraryType))
			{
				return null;
			}

			// Instance data blocks point to their source root, other blocks to their own view.
			var structItem = m_StructureItem.IsInstanceDatablock ? m_StructureItem.View.SourceRoot : m_StructureItem.View;
			return new UnifiedStructureRoot(structItem);
		}
	}
}
