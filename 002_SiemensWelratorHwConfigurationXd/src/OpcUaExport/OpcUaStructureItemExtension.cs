using System;
using System.Globalization;
using System.Linq;
using System.Text;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.Hwcn;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	/// <summary>
	/// Builds OPC UA names, type names, ranks and access levels from structure items. Most members
	/// throw ArgumentNullException on a null item.
	/// </summary>
	internal static class OpcUaStructureItemExtension
	{
		#region Full name

		/// <commentpub>
		/// <summary>
		/// Gets the full name of the item including the names of all its parents, starting with the PLC name.
		/// </summary>
		/// </commentpub>
		public static string GetFullQuotedNameWithParents(this IStructureItem si)
		{
			if (si == null)
			{
				throw new ArgumentNullException("si");
			}

			// Recurses up to the root, so the cost grows with nesting depth.
			IStructureItem currentItem = si.Parent;
			StringBuilder realnameBuilder = new StringBuilder();

			// current
			string realname = OpcUaStructureItemExtension.GetNameInternal(si);
			// Elements of struct, UDT, SDT or multi-instance arrays use the parent's full name
			// plus indices instead of their own name. Example: element 2 of "Motors" under "PLC_1"
			// gives "PLC_1.Motors[2]".
			if (OpcUaStructureItemExtension.IsElementOfStructuredTypeArray(si))
			{
				// for structs in struct arrays don't insert the index for each struct
				// this is replaced with the complete struct name
				realname = OpcUaStructureItemExtension.GetFullQuotedNameWithParents(currentItem);
				string arrayIndices = si.ArrayIndices();
				realnameBuilder.Insert(0, realname + "[" + arrayIndices + "]");
				return realnameBuilder.ToString();
			}
			else
			{
				realnameBuilder.Insert(0, realname);

				// parents up to the PLC name
				string parentsFullName = currentItem != null ? OpcUaStructureItemExtension.GetFullQuotedNameWithParents(currentItem)
					: OpcUAKnownNodes.PlcName;
				if (parentsFullName != null)
				{
					realnameBuilder.Insert(0, ".");
					realnameBuilder.Insert(0, parentsFullName);
				}
				return realnameBuilder.ToString();
			}
		}

		/// <summary>
		/// Checks whether the first struct typed parent of the item is derived from a system library type
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		private static bool HasParentOfLibraryType(this IStructureItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// Only the first struct-typed ancestor decides; ancestors above it are not checked.
			// With no struct ancestor the result is false.
			IStructureItem currentItem = item.Parent;

			while (currentItem != null)
			{
				if (currentItem.GetDataType().IsStruct)
				{
					return currentItem.GetDataType().Struct.IsDerivedFromSystemLibrary();
				}
				currentItem = currentItem.Parent;
			}

			return false;
		}

		/// <summary>
		/// Gets the currend array indice of the parent child collection item the is the curent item one.
		/// The result was formatted as comma seperated string wich can beused also for indizes 
		/// used for OPC UA Exports variable names and OPC tag names
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public static string ArrayIndices(this IStructureItem item)
		{
			// indices defined in structureprovider
			int index;
			// Requires a non-null parent and an item that implements IStructureItemIndexed,
			// otherwise it throws. Rank 2 with indices 1 and 3 gives "1,3". A non-array parent has
			// rank -1, which gives "".
			int rank = item.Parent.GetValueRank();
			string rankIndices = "";
			for (int i = 0; i < rank; i++)
			{
				index = ((IStructureItemIndexed)item).Indices[i];
				rankIndices += index.ToString();
				if (i < rank - 1)
				{
					rankIndices += ",";
				}
			}
			return rankIndices;
		}

		/// <summary>
		/// Gets the array indice of the item followed by the array parent item name 
		/// only used for OPC Tag names
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public static string ArrayBrowsableName(this IStructureItem item)
		{
			return item.Parent.Name + "[" + item.ArrayIndices() + "]";
		}

		/// <summary>
		/// Checks the element of that item is member in an array that is NOT of type array of byte but an array of struct type.
		/// </summary>
		/// <param name="item">Item to check</param>
		/// <returns><c>true</c> if item is a member in an array of struct type array, <c>false</c> else</returns>
		private static bool IsElementOfStructArray(this IStructureItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// Unlike IsElementOfStructuredTypeArray, only plain "Struct" elements match, not UDT,
			// SDT or multi-instance elements.
			return item.Parent != null &&
				item.Parent.DataType.IsArray &&
				(item.DataType.IsStruct && item.DataType.CtsDataType.Name == "Struct");
		}

		/// <summary>
		/// Checks the element of that item is member in an array that is NOT of type array of byte but an array of struct type.
		/// </summary>
		/// <param name="item">Item to check</param>
		/// <returns><c>true</c> if item is a member in an array of struct type array, <c>false</c> else</returns>
		private static bool IsElementOfStructuredTypeArray(this IStructureItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			return item.Parent != null &&
				item.Parent.DataType.IsArray &&
				(item.DataType.IsStruct && (
				item.DataType.CtsDataType.Name.IsMultiFBorSFB() ||
				item.DataType.CtsDataType.Name == "Block_UDT" ||
				item.DataType.CtsDataType.Name.IsBlockSDT() ||
				item.DataType.CtsDataType.Name == "Struct"));
		}


		#endregion

		public static string GetDataTypeNameForStructureType(this IStructureItem si)
		{
			if (si == null)
			{
				throw new ArgumentNullException("si");
			}

			// GetDataType yields the element type for arrays, so an array is named after its
			// element type.
			string ctsDatatype = si.GetDataType().CtsDataType.Name;
			string realname = null;

			// if struct name needed the struct name is a block name
			// but the struct datatype (for instance of a SDT) is exported itself
			// and not as subtype of its block name
			if (ctsDatatype.IsBlockSDT() ||
				ctsDatatype == "Block_UDT" ||
				ctsDatatype.IsMultiFBorSFB() ||
				ctsDatatype.IsBlockFBorSFB())
			{
				return si.GetDataType().Struct.RealName();
			}
			else
			{
				// if the real type is a DB we have to check if this DB is based on an system FB or SFB
				// because datatypenames with library types are overwritten
				if (si.GetDataType().CtsDataType.Name == "Block_DB")
				{
					IStructDataType structOfDB = si.GetDataType().Struct;
					// An instance DB derived from an FB or SFB takes the block's type name.
					if (structOfDB.IsDerivedFromCtsDataType &&
						structOfDB.DerivedFromCtsDataType.Name.IsBlockFBorSFB())
					{
						// dervied from a block is the type name for this DB like in the expert list for instance i_DB
						return ((IStructDataType)structOfDB.DerivedFromCtsDataType).Name;
					}
				}
			}


			// special handling of multi instances
			if (si.GetDataType().CtsDataType.Name.IsMultiFBorSFB())
			{
				return si.GetDataType().Struct.RealName();
			}

			realname = GetNameInternal(si);

			IStructureItem currentItem = si.Parent;

			// A root item's type name is just its own name.
			if (currentItem == null)
			{
				return realname;
			}

			StringBuilder builder = new StringBuilder();

			// Plain struct array elements share the array's type name; no index is added.
			if (si.IsElementOfStructArray())
			{
				realname = GetDataTypeNameForStructureType(currentItem);
				builder.Insert(0, realname);
				return builder.ToString();
			}
			else
			{
				// Nested members join the parent's type name with a dot, for example
				// "Motor.Speed".
				builder.Insert(0, realname);
				string parentsFullName = currentItem != null ? GetDataTypeNameForStructureType(currentItem) : null;
				if (parentsFullName != null)
				{
					builder.Insert(0, ".");
					builder.Insert(0, parentsFullName);
				}
				return builder.ToString();
			}
		}

		private static string CurrentItemDataTypeName(IStructureItem si)
		{
			if (si.GetDataType().CtsDataType.Name == "Block_UDT" ||
		   si.GetDataType().CtsDataType.Name.IsBlockSDT())
			{
				return si.GetDataType().Struct.Name;
			}
			else
			{
				return si.GetName();
			}
		}

		public static string GetDescription(this IStructureItem si)
		{
			if (si.Comment == null)
			{
				return null;
			}

			// Looks the comment up for CurrentCulture, so the text depends on the culture of the
			// calling thread. A missing comment gives null.
			return si.Comment[CultureInfo.CurrentCulture];
		}

		public static string GetName(this IStructureItem si)
		{
			if (si == null)
			{
				throw new ArgumentNullException("si");
			}

			return GetNameInternal(si);
		}

		public static OpcConstants.VariableAccessLevel GetVariableAccessLevel(this IStructureItem si)
		{
			Accessiblity accessiblity = GetAccumulatedAccessiblity(si);

			return accessiblity.AsVariableAccessLevel();
		}

		private static Accessiblity GetAccumulatedAccessiblity(IStructureItem si)
		{
			// Only the RemoteConsumer access is used. Compound items are recomputed from their
			// children recursively.
			Accessiblity access = si.Access[Consumer.RemoteConsumer];

			// save original value, to indicate what was set originally
			Accessiblity originalAccess = access;

			// only compound items are 'interesting'
			if (!si.DataType.IsStruct ||
				si.Children.Count == 0)
			{
				// if current item is not a compound item --> return with current value
				return originalAccess;
			}

			// if current item is not visible and readable --> return with current value
			if ((access & Accessiblity.Visible) != Accessiblity.Visible)
			{
				return originalAccess;
			}

			if ((access & Accessiblity.Writeable) == Accessiblity.Writeable)
			{
				// if current item is visible and writeable 
				// --> if any child is hidden --> mask current item hidden
				// --> return with current value for write masked impicitly
				originalAccess = Accessiblity.ReadWrite;
				// A visible, writeable struct becomes None if any child is hidden after its own
				// accumulation.
				if (si.Children.Any(childItem =>
					(GetAccumulatedAccessiblity(childItem) & Accessiblity.Visible) == 0))
				{
					originalAccess = Accessiblity.None;
				}

				return originalAccess;
			}

			// if current item is visible and only readable 
			// --> if any child is visible and writeable --> mask current item write
			// --> return with current value for write masked implicitly
			originalAccess = Accessiblity.Visible;
			// A visible, read-only struct becomes ReadWrite if any visible child is writeable. A
			// hidden child forces None and stops the loop, even after a writeable child was seen.
			foreach (var childItem in si.Children)
			{
				var access2 = GetAccumulatedAccessiblity(childItem);
				if ((access2 & Accessiblity.Visible) == Accessiblity.Visible)
				{
					if ((access2 & Accessiblity.Writeable) == Accessiblity.Writeable)
					{
						originalAccess = Accessiblity.ReadWrite;
					}
				}
				else
				{
					originalAccess = Accessiblity.None;
					break;
				}
			}
			return originalAccess;
		}



		/// <commentpub>
		/// <summary>
		/// Gets the name of the item; for top level UDTs, SDTs and FB/SFB blocks the name of the struct type,
		/// for array elements the array name with indices, otherwise the item name.
		/// </summary>
		/// </commentpub>
		private static string GetNameInternal(IStructureItem item)
		{
			// if object item is 
			// only TAG stucture item (not a part of a TAG) --> returns the StructureItem.Name for naming default
			// other ItemNames can be adressed by STS interface
			if (!item.IsTag() &&
				item.Parent == null &&
				(item.DataType.CtsDataType.Name == "Block_UDT" ||
				item.DataType.CtsDataType.Name.IsBlockSDT()) ||
				item.DataType.CtsDataType.Name.IsBlockFBorSFB())
			{
				// for instance stuctures like SFC or DBs in opc ua
				// the name is displayed in the block itself but not in  the explorer tree
				// all other StructureItem names are for struct members not able to use the characters
				// so it has to be masked
				return item.DataType.Struct.RealName();
			}

			// Array elements are named by the array name plus indices, for example "Values[0,3]".
			if (item.Parent != null && item.Parent.DataType.IsArray)
			{
				return item.ArrayBrowsableName();
			}

			return item.Name;
		}

		/// 
		/// <summary>
		/// Gets the Address section this item is the child of.
		/// No section is determined, so null is returned.
		/// </summary>
		/// <param name="item">The structure item which section is to determine</param>
		/// <returns>Address section the item is a child of</returns>
		/// 
		public static string GetSection(this IStructureItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			IStructureItem parent = item.Parent;

			if (parent == null || !parent.DataType.IsStruct)
			{
				return null;
			}

			return null;
		}

		#region data type

		public static int GetValueRank(this IStructureItem si)
		{
			if (si == null)
			{
				throw new ArgumentNullException("si");
			}

			// for blobs with special mappings to "Byte" we have to return the mapped specifix array dimension
			// in this case 1
			if (si.DataType.IsMappedAsArrayOfByte())
			{
				return 1;
			}

			if (!si.DataType.IsArray)
			{
				// no ranks at all defined for example for internal types and not arraytyped datatypes
				return -1;
			}

			// Counts dimensions: 1 for ARRAY[1..10], 2 for ARRAY[0..3, 0..1].
			return si.DataType.Array.Bounds.Count;
		}

		public static uint[] GetArrayDimensions(this IStructureItem si)
		{
			if (si == null)
			{
				throw new ArgumentNullException("si");
			}

			// for blobs with special mappings to "Byte" we have to return the mapped specifix array dimension
			// in this case 1
			if (si.DataType.IsMappedAsArrayOfByte())
			{
				return si.DataType.GetArrayDimensionForArrayOfByteMapping();
			}

			// if item is not a array then return null
			if (!si.DataType.IsArray)
			{
				return null;
			}

			// checked above, always non-zero value.
			uint[] dimensions = new uint[si.GetValueRank()];

			int i = 0;
			foreach (var bounds in si.DataType.Array.Bounds)
			{
				// Bounds are inclusive: Lower 1 and Upper 10 give 10; Lower 0 and Upper 3 give 4.
				dimensions[i] = (uint)((bounds.Upper - bounds.Lower) + 1);
				++i;
			}

			return dimensions;
		}

		public static IDataType GetDataType(this IStructureItem si)
		{
			if (si == null)
			{
				throw new ArgumentNullException("si");
			}

			// Arrays yield their element type, so callers never see the array type itself.
			if (si.DataType.IsArray)
			{
				return GetArrayDataType(si);
			}

			return si.DataType;
		}

		/// <summary>
		/// Start values are not provided; always returns null.
		/// </summary>
		/// <param name="si"></param>
		/// <returns></returns>
		public static string GetStartValue(this IStructureItem si)
		{
			return null;
		}

		private static IDataType GetArrayDataType(IStructureItem si)
		{
			if (si == null)
			{
				throw new ArgumentNullException("si");
			}

			if (!si.DataType.IsArray)
			{
				return null;
			}
			return si.DataType.Array.Type;
		}

		#endregion

		public static bool IsTag(this IStructureItem si)
		{
			if (si == null)
			{
				throw new ArgumentNullException("si");
			}

			// A tag is recognised only by a valid generic address whose target is exactly this
			// string.
			return si.AbsoluteAddress.IsValidGenericAddress && si.AbsoluteAddress.GenericAddress.Target == "EAMTZTagData";
		}

		public static WelratorAddressRange GetWelratorAddressRange(this IStructureItem si)
		{
			if (si == null)
			{
				throw new ArgumentNullException("si");
			}

			WelratorAddressRange addressRange = default(WelratorAddressRange);
			// The item must implement IServiceProvider, otherwise the cast throws. With no
			// AddressRange property the default range is returned.
			IBLTag tag = ((IServiceProvider)si).GetService(typeof(IBLTag)) as IBLTag;

			IPropertyContainer tagPropertyContainer = ((IServiceProvider)si).GetService(typeof(IPropertyContainer)) as IPropertyContainer;

			if (tagPropertyContainer == null)
			{
				throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
			}
			else
			{
				if (tagPropertyContainer["AddressRange"] != null)
				{
					addressRange = (WelratorAddressRange)tagPropertyContainer["AddressRange"].PropertyValue;
				}
			}

			return addressRange;
		}

		public static bool CheckChildrenCondition(this IStructureItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// A leaf passes if all items are exported or if it is visible to the remote consumer.
			if (item.Children == null || item.Children.Count() == 0)
			{
				return !OPCSettings.OnlyConfigured
					|| item.Access[Consumer.RemoteConsumer].HasFlag(Accessiblity.Visible);
			}
			else
			{
				bool check = false;
				// An inner item passes if any visible (or, without OnlyConfigured, any) child
				// passes recursively. When no child passes, the result is false.
				foreach (var structItem in item.Children)
				{
					Accessiblity access = structItem.Access[Consumer.RemoteConsumer];
					if (!OPCSettings.OnlyConfigured
						|| access.HasFlag(Accessiblity.Visible))
					{
						check = structItem.CheckChildrenCondition();
						if (check)
						{
							return check;
						}
					}
				}
			}
			return false;
		}
	}
}
