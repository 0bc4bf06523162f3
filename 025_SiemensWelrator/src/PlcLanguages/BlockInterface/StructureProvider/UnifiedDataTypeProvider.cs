/*
 * Adapts one block-interface structure item, together with a single type-data object chosen at
 * construction, to several type-system interfaces. The Is* properties decide which facet applies.
 * The matching facet getters return this same instance, or throw InvalidOperationException when
 * the check fails, so callers test first. An array's element type is a new provider over the
 * element item and the element type data. Array bounds and struct members are built on first read
 * and then cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.Indirections;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
using Siemens.Automation.Basics.Collections.Generic;

using ArrayRankBound = Siemens.Automation.DomainServices.StructureProvider.TypeSystem.ArrayRankBound;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
	/// <summary>
	/// Provides the UnifiedDataType interface from a <see cref="IUnifiedStructureItemBase"/>
	/// </summary>
	[SuppressMessage("ReSharper", "InvertIf")]
	public sealed class UnifiedDataTypeProvider : IUserDefinedDataType, IArrayDataType, IStringDataType, ICtsDataType, IOpcUaCtsDataType, IOpcUaStructDataType
	{
		private readonly IUnifiedStructureItemBase m_StructureItem;
		/// <summary>
		/// Source of every type answer; it may differ from the item's own type data when the
		/// provider describes an array element.
		/// </summary>
		private readonly IUnifiedTypeData m_TypeData;
		/// <summary>
		/// Filled on the first read of Bounds and reused afterwards.
		/// </summary>
		private IReadOnlyList<ArrayRankBound> m_ArrayBounds;
		private IReadOnlyList<IStructMember> m_Children;

		public bool IsElementary => m_TypeData.IsElementaryType;

		public bool IsString => !IsArray && m_TypeData.IsAnyString;

		public IStringDataType String
		{
			get
			{
				if(!IsString)
				{
					throw new InvalidOperationException("This type is not a String");
				}

				return this;
			}
		}

		public bool IsArray => m_TypeData.IsArray;

		public IArrayDataType Array
		{
			get
			{
				if(!IsArray)
				{
					throw new InvalidOperationException("This type is not an Array");
				}

				return this;
			}
		}

		/// <summary>
		/// Arrays are excluded even when the type data reports structured, so an array of structs
		/// answers IsArray, not IsStruct.
		/// </summary>
		public bool IsStruct => m_TypeData.IsStructured && !m_TypeData.IsArray;

		public IStructDataType Struct
		{
			get
			{
				if(!IsStruct)
				{
					throw new InvalidOperationException("This type is not a struct");
				}

				return this;
			}
		}

		public bool IsUserDefinedType => m_TypeData.IsExternalType && !m_TypeData.IsDerivedFromSystemLibrary;

		public IStructureRoot UserDefinedType
		{
			get
			{
				if(!IsUserDefinedType)
				{
					throw new InvalidOperationException("This type is not an external type");
				}

				// A missing external view yields null rather than an exception.
				var view = m_TypeData.GetExternalTypeView();

				return view == null ? null : new UnifiedStructureRoot(view);
			}
		}

		public bool HasCtsDataType => m_StructureItem.HasTarget();

		public ICtsDataType CtsDataType => this;

		public Int32 BitLength => m_StructureItem.BlockInterfaceItem.BitSize;

		public IReadOnlyList<ArrayRankBound> Bounds
		{
			get
			{
				// Each dimension becomes one lower/upper pair in declaration order; for example a
				// dimension from 0 to 9 gives the bound pair (0, 9).
				if(m_ArrayBounds == null)
				{
					var result = new ArrayProvider<ArrayRankBound>();
					foreach(var dim in m_TypeData.ArrayDimensions)
					{
						result.Add(new ArrayDimensionUsingInts(dim.LowerBound, dim.UpperBound));
					}
					m_ArrayBounds = result;
				}

				return m_ArrayBounds;
			}
		}

		#region Implementation of IArrayDataType

		/// <summary>
		/// Falls back to this same structure item when ArrayElement is null or not an
		/// IUnifiedStructureItemBase. The element type data is used in both cases, so the type
		/// always moves one level down.
		/// </summary>
		IDataType IArrayDataType.Type => new UnifiedDataTypeProvider((m_StructureItem.ArrayElement as IUnifiedStructureItemBase) ?? m_StructureItem, m_TypeData.ElementTypeData);

		#endregion

		#region Implementation of ICtsDataType

		String ICtsDataType.Scope => m_StructureItem.Scope;

		String ICtsDataType.Target => m_StructureItem.Target;

		/// <summary>
		/// Arrays report the fixed name "Array" instead of their CtsName.
		/// </summary>
		String ICtsDataType.Name => m_TypeData.IsArray ? "Array" : m_TypeData.CtsName;
		#endregion

		#region Implementation of IStructDataType

		public UnifiedDataTypeProvider(IUnifiedStructureItemBase structureItem, IUnifiedTypeData td = null)
		{
			m_StructureItem = structureItem ?? throw new ArgumentNullException(nameof(structureItem));
			// Without td the item's own type data is used; the array element path passes td to
			// view the same item as its element type.
			m_TypeData = td ?? structureItem.BlockInterfaceItem.TypeData;
		}

		/// <summary>
		/// Double quotes are stripped, so a name stored as "Motor" in quotes reads Motor.
		/// </summary>
		String IStructDataType.Name => m_TypeData.TypeName.Replace("\"", "");

		/// <summary>
		/// ??= builds the member list once and caches it.
		/// </summary>
		public IReadOnlyList<IStructMember> Member => m_Children ??= GetChildCollection();
		#endregion

		#region Implementation of IStructDataType

		public bool IsDerivedFromCtsDataType => false;

		public ICtsDataType DerivedFromCtsDataType => null;

		#endregion

		public bool IsDerivedFromLibraryType => m_TypeData.IsLibraryType;

		public ILibraryType DerivedFromLibraryType
		{
			get
			{
				if(!IsDerivedFromLibraryType)
				{
					throw new InvalidOperationException("This type is not derived from the library!");
				}

				// The as cast gives null for other item kinds, and FromMember then throws
				// ArgumentNullException.
				return UnifiedLibraryTypeProvider.FromMember(m_StructureItem.BlockInterfaceItem as IMemberStructureData);
			}
		}

		public Int32 CharacterCount => m_TypeData.MaxStringLength;

		#region Implementation of IOpcUaCtsDataType

		String IOpcUaCtsDataType.RealName
		{
			get
			{
				// Matches the ICtsDataType name for arrays.
				if (m_TypeData.IsArray)
					return "Array";

				// Reads CtsName through IOpcUaUnifiedTypeData when the type data implements it,
				// otherwise through the base interface.
				if (!(m_TypeData is IOpcUaUnifiedTypeData td))
					return m_TypeData.CtsName;

				return td.CtsName;
			}
		}
		#endregion

		#region Implementation of IOpcUaStructDataType

		String IOpcUaStructDataType.RealName
		{
			get
			{
				// Library-derived types keep the raw TypeName, quotes included; all others use the
				// quote-stripped struct name.
				if(IsDerivedFromLibraryType)
				{
					if(!(m_TypeData is IOpcUaUnifiedTypeData td))
						return m_TypeData.TypeName;

					return td.TypeName;
				}

				return ((IStructDataType) this).Name;
			}
		}

		public bool IsDerivedFromSystemLibraryType
		{
			get
			{
				// Without OPC UA type data, any library type counts as derived from the system
				// library.
				if(!(m_TypeData is IOpcUaUnifiedTypeData td))
					return m_TypeData.IsLibraryType;

				return td.IsDerivedFromSystemLibrary;
			}
		}

		/// <summary>
		/// Static, so one set is shared by all instances.
		/// </summary>
		public static readonly PEHashSet<string> ExternalTypesInCTS = new PEHashSet<string>()
		{
			"DTL",
			"IEC_TIMER",
			"IEC_LTIMER",
			"IEC_COUNTER",
			"IEC_DCOUNTER",
			"IEC_LCOUNTER",
			"IEC_UDCOUNTER",
			"IEC_SCOUNTER",
			"IEC_USCOUNTER",
			"IEC_ULCOUNTER",
			"IEC_UCOUNTER",
			"ErrorStruct",
			"NREF",
			"CREF",
			"IP_V4",
			"IP_V6"
		};


		IStructureRoot IOpcUaStructDataType.SystemStructureRoot
		{
			get
			{
				// Non-system-library types have no system root and give null instead of throwing.
				if(!IsDerivedFromSystemLibraryType)
					return null;
				var view = m_TypeData.GetExternalTypeView();
				return view == null ? null : new UnifiedStructureRoot(view);
			}
		}
		#endregion

		private IReadOnlyList<IStructMember> GetChildCollection()
		{
			// if array, we need the base type
			IUnifiedStructureItemBase item = m_StructureItem;
			// For a structured array the members come from the first child, which stands for the
			// element, not from the array item itself.
			if(m_TypeData.IsStructured && m_StructureItem.DataType.IsArray)
			{
				var sitem = m_StructureItem.Children[0] as IUnifiedStructureItemBase;
				item = sitem;
			}

			return new StructureMemberArrayAccess(item.BlockInterfaceItem);
		}

		/// <inheritdoc />
		public override String ToString() => m_TypeData.ToString();

		#region Implementation of IServiceProvider

		/// <inheritdoc />
		public object GetService(Type serviceType)
		{
			// Only these two service types are answered; any other request returns null.
			if(serviceType == typeof(IUserDefinedDataType))
			{
				return this;
			}

			if(serviceType == typeof(IStructureRoot))
			{
				return GetExternalStructureRoot();
			}

			return null;
		}
		#endregion

		private IStructureRoot GetExternalStructureRoot()
		{
			var view = m_TypeData.GetExternalTypeView();

			return view == null ? null : new UnifiedStructureRoot(view);
		}
	}
}
