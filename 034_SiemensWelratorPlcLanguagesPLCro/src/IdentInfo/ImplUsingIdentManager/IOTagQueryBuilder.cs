/*
 * Builds query strings for I/O tags: every query selects the EAMTZTagData tags under the scope
 * type, limits Part4 to the input, output and their peripheral ranges, and sorts by Part7
 * ascending, Part8 ascending and Part6 descending. CreateFilteredIOQuery adds address conditions
 * per direction by calling SetFilter once for the input list and once for the output list.
 * CreateInputOutputAndPointerQuery takes no filters. The only shared state is a read-only regex
 * that SetFilter uses to tell a single address from a range.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Class to build queries to find Input/Output tags.
	/// </summary>
	internal class IOTagQueryBuilder
	{
		#region fields
		/// <summary>
		/// Expression showing if an address string is a single one or a range
		/// </summary>
		private static readonly Regex m_SingleAddressExpression = new Regex("^[0-9]+$");
		#endregion

		#region internal methods
		/// <summary>
		/// Create query to find filtered I/O tags.
		/// </summary>
		/// <param name="inputFilter">The input address filter.</param>
		/// <param name="outputFilter">The output address filter.</param>
		/// <param name="scopeTypeName">The scope type.</param>
		/// <returns>The query string.</returns>
		internal static string CreateFilteredIOQuery(IList<string> inputFilter, IList<string> outputFilter, string scopeTypeName)
		{
			// Both lists must be non-null here, since Count is read directly; only SetFilter
			// tolerates null.
			bool inputFilterSet = inputFilter.Count > 0;
			bool outputFilterSet = outputFilter.Count > 0;

			StringBuilder queryBuilder = new StringBuilder();
			queryBuilder.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Lang.Model.Blocks ")
				.Append("USING Siemens.Simatic.HwConfiguration.Model ")
				.AppendFormat("SELECT tag.OBJECTS FROM OBJECTS (DERIVED({0})) ta, ", scopeTypeName)
				.Append("ta->SWObjectsBelongingToMe<EAMTZTagData> tag ");

			// WHERE-Clause
			if (inputFilterSet || outputFilterSet)
			{
				// The clause has the form (I OR IP) [AND (...)] OR (Q OR QP) [AND (...)]. So when
				// one list is empty, that direction has no address condition and every tag of that
				// range matches.
				queryBuilder.Append("WHERE ");

				// SetFilter returns either an empty string or text that starts with "AND (" and
				// ends with ") ", so it can be appended right after the range test.
				string filterString = SetFilter(inputFilter);

				queryBuilder.AppendFormat("(tag.ITagAddress.Part4 = {0} ", (int)AssignmentConstants.IQMAddressRange.I)
					.AppendFormat("OR tag.ITagAddress.Part4 = {0}) ", (int)AssignmentConstants.IQMAddressRange.IP)
					.Append(filterString)
					.Append(" ");

				filterString = SetFilter(outputFilter);

				queryBuilder.Append("OR ")
					.AppendFormat("( tag.ITagAddress.Part4 = {0} ", (int)AssignmentConstants.IQMAddressRange.Q)
					.AppendFormat("OR tag.ITagAddress.Part4 = {0}) ", (int)AssignmentConstants.IQMAddressRange.QP)
					.Append(filterString)
					.Append(" ");
			}

			// ORDER-BY-Clause
			queryBuilder.Append("ORDER BY ")
				.Append("tag.ITagAddress.Part7 ASC, ")
				.Append("tag.ITagAddress.Part8 ASC, ")
				.Append("tag.ITagAddress.Part6 DESC ");

			return queryBuilder.ToString();
		}

		/// <summary>
		/// Create query to find all InputOutput- and Pointer-Tags
		/// </summary>
		/// <param name="scopeTypeName">The scope type.</param>
		/// <returns>The query string.</returns>
		internal static string CreateInputOutputAndPointerQuery(string scopeTypeName)
		{
			// Unlike the filtered query, this one always matches all four ranges I, Q, IP and QP,
			// with no address condition.
			StringBuilder queryBuilder = new StringBuilder();
			queryBuilder.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Lang.Model.Blocks ")
				.Append("USING Siemens.Lang.Model.Idents ")
				.Append("USING Siemens.Simatic.HwConfiguration.Model ")
				.AppendFormat("SELECT tag.OBJECTS FROM OBJECTS (DERIVED({0})) ta, ", scopeTypeName)
				.Append("ta->SWObjectsBelongingToMe<EAMTZTagData> tag ")

				// WHERE-Clause
				.AppendFormat("WHERE tag.ITagAddress.Part4 = {0} ", (int)AssignmentConstants.IQMAddressRange.I)
				.AppendFormat("   OR tag.ITagAddress.Part4 = {0} ", (int)AssignmentConstants.IQMAddressRange.Q)
				.AppendFormat("   OR tag.ITagAddress.Part4 = {0} ", (int)AssignmentConstants.IQMAddressRange.IP)
				.AppendFormat("   OR tag.ITagAddress.Part4 = {0} ", (int)AssignmentConstants.IQMAddressRange.QP)

				// ORDER-BY-Clause
				.Append("ORDER BY ")
				.Append("tag.ITagAddress.Part7 ASC, ")
				.Append("tag.ITagAddress.Part8 ASC, ")
				.Append("tag.ITagAddress.Part6 DESC");

			return queryBuilder.ToString();
		}
		#endregion

		#region private methods
		/// <summary>
		/// Create the query.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns>The filter query.</returns>
		private static string SetFilter(IList<string> filter)
		{
			// Null or empty lists give an empty string, so the caller's range test stays
			// unrestricted.
			if (filter == null || filter.Count == 0)
			{
				return string.Empty;
			}

			StringBuilder queryBuilder = new StringBuilder();
			// Marks that the first condition has been written, which decides between the opening
			// "AND (" and a following "OR ".
			bool isFiltered = false;

			foreach (string addressString in filter)
			{
				if (!string.IsNullOrEmpty(addressString))
				{
					// Only plain digit strings match. Everything else, including signed values, is
					// parsed as a "start-end" range.
					if (m_SingleAddressExpression.IsMatch(addressString))
					{
						// A digit string too large for int throws OverflowException here.
						int startAddress = Convert.ToInt32(addressString);
						if (startAddress < 0)
						{
							startAddress = 0;
						}

						if (isFiltered)
						{
							queryBuilder.Append("OR ");
						}
						else
						{
							queryBuilder.Append("AND (");
						}

						// The lower bound is moved 7 below the start address, the same shift
						// MarkerTagQueryBuilder uses for the largest operand; for "12" this gives
						// Part7 >= 5 AND Part7 <= 12. The upper bound is the original text, not
						// the parsed value.
						queryBuilder.AppendFormat("tag.ITagAddress.Part7 >= {0} ", startAddress - 7)
							.AppendFormat("AND tag.ITagAddress.Part7 <= {0} ", addressString);
					}
					else
					{
						// For "10-20" this gives Part7 >= 3 AND Part7 <= 20. Text without '-'
						// makes addresses[1] throw IndexOutOfRangeException, and parts that are
						// not numbers throw FormatException. Anything after a second '-' is
						// ignored.
						string[] addresses = addressString.Split('-');
						int startAddress = Convert.ToInt32(addresses[0]);
						int endAddress = Convert.ToInt32(addresses[1]);
						if (startAddress < 0)
						{
							startAddress = 0;
						}

						if (isFiltered)
						{
							queryBuilder.Append("OR ");
						}
						else
						{
							queryBuilder.Append("AND (");
						}

						queryBuilder.AppendFormat("tag.ITagAddress.Part7 >= {0} ", startAddress - 7)
							.AppendFormat("AND tag.ITagAddress.Part7 <= {0} ", endAddress);
					}

					isFiltered = true;
				}
			}

			// Closes the parenthesis opened by the first "AND (". If every entry was empty, no
			// text was written at all.
			if (isFiltered)
			{
				queryBuilder.Append(") ");
			}

			return queryBuilder.ToString();
		}
		#endregion
	}
}
