/*
 * Builds the tag query used by a selection provider for one cell of an I/Q/M address grid. It
 * selects EAMTZTagData tags under the target CPU type. It matches either the given address range
 * or its peripheral counterpart, at one byte address, and narrows the match by operand width and
 * bit according to the grid column. The shared USING prefix is a public constant, so other code
 * can build queries with the same namespaces.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager
{
	using System;
	using System.Text;
	using Siemens.Welrator.Lang.Model.Idents;

	/// <summary>
	/// Class to build tag queries for different use cases.
	/// </summary>
	internal class TagQueryBuilder
	{
		/// <summary>
		/// Query for selection providers.
		/// </summary>
		internal const string s_QueryUsingString =
			"USING Siemens.Automation.ObjectFrame " +
			"USING Siemens.Automation.DomainModel " +
			"USING Siemens.Simatic.Lang.Model.Blocks " +
			"USING Siemens.Simatic.Lang.Model.Idents " +
			"USING Siemens.Simatic.Lang.Model.Libraries " +
			"USING Siemens.Simatic.Lang.Model.Structures " +
			"USING Siemens.Simatic.Lang.Model.Debugging " +
			"USING Siemens.Simatic.HwConfiguration.Model ";

		#region internal methods
		/// <summary>
		/// Create query for filtered tags in selection provider case
		/// </summary>
		/// <param name="addressRange">The address range</param>
		/// <param name="byteAddress">The address</param>
		/// <param name="operandWidth">The width of the operand</param>
		/// <param name="columnId">IQM Column Index</param>
		/// <param name="targetCpu">Type of Scope</param>
		/// <returns>The query string</returns>
		internal static string CreateFilteredTagQueryForSelectionProvider(int addressRange, int byteAddress,
			int operandWidth, AssignmentConstants.IQMColumnIndices columnId, string targetCpu)
		{
			int peripheralAddressRange;
			switch (addressRange)
			{
				case (int)AssignmentConstants.IQMAddressRange.I:
				case (int)Siemens.Automation.DomainServices.SimaticAddressRange.Input:
					peripheralAddressRange = (int)AssignmentConstants.IQMAddressRange.IP;
					break;
				case (int)AssignmentConstants.IQMAddressRange.Q:
				case (int)Siemens.Automation.DomainServices.SimaticAddressRange.Output:
					peripheralAddressRange = (int)AssignmentConstants.IQMAddressRange.QP;
					break;
				case (int)AssignmentConstants.IQMAddressRange.M:
				case (int)Siemens.Automation.DomainServices.SimaticAddressRange.Memory:
					peripheralAddressRange = (int)AssignmentConstants.IQMAddressRange.MP;
					break;
				default:
					// -1 marks a range without a peripheral counterpart, such as timers or
					// counters.
					peripheralAddressRange = -1;
					break;
			}

			StringBuilder queryBuilder = new StringBuilder();
			queryBuilder.Append(s_QueryUsingString);
			queryBuilder.AppendFormat("SELECT tag.OBJECTS FROM OBJECTS (DERIVED({0})) ta, ", targetCpu)
				.Append("ta->SWObjectsBelongingToMe<EAMTZTagData> tag ");
			// For such ranges the query has no WHERE clause and returns every tag under the target
			// CPU.
			if (peripheralAddressRange == -1)
			{
				return queryBuilder.ToString();
			}

			// The raw addressRange argument is written as given, so a SimaticAddressRange value is
			// compared with Part4 unconverted, while the peripheral side is always an IQM value.
			queryBuilder.AppendFormat("WHERE (tag.ITagAddress.Part4 = {0} OR tag.ITagAddress.Part4 = {1}) ",
				addressRange, peripheralAddressRange);
			// This parenthesis is left open and each switch branch below closes it.
			queryBuilder.AppendFormat("AND (tag.ITagAddress.Part7 = {0} ", byteAddress);

			switch (columnId)
			{
				case AssignmentConstants.IQMColumnIndices.Bit0:
				case AssignmentConstants.IQMColumnIndices.Bit1:
				case AssignmentConstants.IQMColumnIndices.Bit2:
				case AssignmentConstants.IQMColumnIndices.Bit3:
				case AssignmentConstants.IQMColumnIndices.Bit4:
				case AssignmentConstants.IQMColumnIndices.Bit5:
				case AssignmentConstants.IQMColumnIndices.Bit6:
				case AssignmentConstants.IQMColumnIndices.Bit7:
					// For bit columns the column's enum value is used directly as the bit number
					// in Part8. So Bit3 requires Part6 = operandWidth and Part8 = (int)Bit3.
					queryBuilder.AppendFormat("AND tag.ITagAddress.Part6 = {0} ", operandWidth);
					queryBuilder.AppendFormat("AND tag.ITagAddress.Part8 = {0})", (int)columnId);
					break;
				case AssignmentConstants.IQMColumnIndices.WordAccess1:
				case AssignmentConstants.IQMColumnIndices.WordAccess2:
				case AssignmentConstants.IQMColumnIndices.DoubleAccess1:
				case AssignmentConstants.IQMColumnIndices.DoubleAccess2:
				case AssignmentConstants.IQMColumnIndices.DoubleAccess3:
				case AssignmentConstants.IQMColumnIndices.DoubleAccess4:
				case AssignmentConstants.IQMColumnIndices.ByteAccess:
					// Byte, word and double-word columns match on width only, so any bit offset at
					// that byte qualifies.
					queryBuilder.AppendFormat("AND tag.ITagAddress.Part6 = {0})", operandWidth);
					break;
				case AssignmentConstants.IQMColumnIndices.LWordAccess1:
				case AssignmentConstants.IQMColumnIndices.LWordAccess2:
				case AssignmentConstants.IQMColumnIndices.LWordAccess3:
				case AssignmentConstants.IQMColumnIndices.LWordAccess4:
				case AssignmentConstants.IQMColumnIndices.LWordAccess5:
				case AssignmentConstants.IQMColumnIndices.LWordAccess6:
				case AssignmentConstants.IQMColumnIndices.LWordAccess7:
				case AssignmentConstants.IQMColumnIndices.LWordAccess8:
					queryBuilder.AppendFormat("AND tag.ITagAddress.Part6 = {0} ", operandWidth);
					// Long-word columns require bit offset 0 in addition to the width.
					queryBuilder.AppendFormat("AND tag.ITagAddress.Part8 = {0})", 0);
					break;
				default:
					// Any other column adds no width or bit condition, so only the range and byte
					// address restrict the result.
					queryBuilder.Append(")");
					break;
			}

			return queryBuilder.ToString();
		}
		#endregion
	}
}
