/*
 * Builds the logical address text for a tag or a tag member. A structured item that has an address
 * descriptor gets a range, its start and end addresses joined by " - ", which
 * GetLogicalAddressForStructuredTag computes from the item's length in bits. Every other item gets
 * its own LogicalAddress unchanged.
 */
using System;
using System.Text;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
	static class PlcTagAddressBuilder
	{
		public static string GetLogicalAddressForTag(this IBLTag blTag, IAddressService addressService)
		{
			if (blTag == null)
			{
				throw new ArgumentNullException("blTag", "Instance of tag business logic must not be null");
			}

			if (addressService == null)
			{
				throw new ArgumentNullException("addressService", "Instance of address service logic must not be null");
			}

			if (blTag.LogicalAddressDescriptor != null &&
				blTag.IsStructured &&
				blTag.DataType != null)
			{
				return GetLogicalAddressForStructuredTag(addressService, blTag.LogicalAddressDescriptor, blTag.DataType.Length);
			}

			return blTag.LogicalAddress;
		}

		public static string GetLogicalAddressForTagMember(this IBLTag blTagMember, IAddressService addressService)
		{
			if (blTagMember == null)
			{
				throw new ArgumentNullException("blTagMember", "Instance of tag member business logic must not be null");
			}

			if (addressService == null)
			{
				throw new ArgumentNullException("addressService", "Instance of address service logic must not be null");
			}

			// A member's struct check and bit length come from its IStructureItem service, not
			// from IsStructured and DataType as for a tag; if the service is missing,
			// LogicalAddress is returned.
			var structureItem = blTagMember.GetService<IStructureItem>();

			if (blTagMember.LogicalAddressDescriptor != null &&
				structureItem?.DataType != null &&
				structureItem.DataType.IsStruct)
			{
				return GetLogicalAddressForStructuredTag(addressService, blTagMember.LogicalAddressDescriptor, structureItem.DataType.BitLength);
			}

			return blTagMember.LogicalAddress;
		}

		private static string GetLogicalAddressForStructuredTag(IAddressService addressService, IAddressDescriptor startAddressDescriptor, int bitLength)
		{
			var result = new StringBuilder();
			result.Append(addressService.GetUIRepresentation(startAddressDescriptor));

			IAddressDescriptor endAddressDescriptor = (IAddressDescriptor)startAddressDescriptor.Clone();

			// The Address category must hold a boxed int, or the unboxing cast throws
			// InvalidCastException.
			var startAddress = (int)startAddressDescriptor.CategoriesAndValues["Address"];
			var endAddress = startAddress;
			var endBitAddress = 0;

			if (bitLength > 0)
			{
				// The last occupied bit is number bitLength - 1, counted from the start byte: for
				// Address 10 and bitLength 20, bit 19 gives end byte 10 + 19 / 8 = 12 and end bit
				// 19 % 8 = 3. A bitLength of zero or less leaves the end at the start byte, bit 0.
				endAddress = startAddress + (bitLength - 1) / 8;
				endBitAddress = (bitLength - 1) % 8;
			}

			endAddressDescriptor.SetValueByCategory("Address", endAddress);
			endAddressDescriptor.SetValueByCategory("BitAddress", endBitAddress);

			// The end is formatted from a clone, so the start descriptor passed in keeps its own
			// Address and BitAddress values.
			result.AppendFormat(" - {0}", addressService.GetUIRepresentation(endAddressDescriptor));
			return result.ToString();
		}
	}
}
