namespace Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// Class to build queries to find Marker tags.
	/// </summary>
	internal class MarkerTagQueryBuilder
	{
		/// <summary>
		/// Create queries to find filtered markers.
		/// </summary>
		/// <param name="markerFilter">The marker address filter.</param>
		/// <param name="scopeTypeName">The scope type.</param>
		/// <returns>The query.</returns>
		internal string CreateMarkerQuery(IList<string> markerFilter, string scopeTypeName)
		{
			StringBuilder queryBuilder = new StringBuilder();
			queryBuilder.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Lang.Model.Blocks ")
				.Append("USING Siemens.Lang.Model.Idents ")
				.Append("USING Siemens.Simatic.HwConfiguration.Model " )
				.AppendFormat("SELECT tag.OBJECTS FROM OBJECTS (DERIVED({0})) ta, ", scopeTypeName)
				.Append("ta->SWObjectsBelongingToMe<EAMTZTagData> tag ")
				// WHERE-Clause
				.AppendFormat("WHERE tag.ITagAddress.Part4 = {0} ", (int)AssignmentConstants.IQMAddressRange.M);
			// The filter is added as an AND term after the M condition, so it can only narrow the
			// result to marker tags.
			CreateFilterQueryPart(markerFilter, queryBuilder);

			queryBuilder.Append("ORDER BY ")
				.Append("tag.ITagAddress.Part7 ASC, ")
				.Append("tag.ITagAddress.Part8 ASC, ")
				.Append("tag.ITagAddress.Part6 DESC ");

			return queryBuilder.ToString();
		}


		/// <summary>
		/// Create the part of a query concerning the marker filter.
		/// </summary>
		/// <param name="addressFilter">The marker address filter.</param>
		/// <param name="query">The query.</param>
		private void CreateFilterQueryPart(IList<string> addressFilter, StringBuilder query)
		{
			// An entry of "*" cancels all filtering, even when it sits among other entries.
			if (addressFilter == null || addressFilter.Count == 0 || addressFilter.Contains("*"))
			{
				return;
			}

			string markerFilter = CreateFilterExpressionForQuery(addressFilter);

			if (string.IsNullOrEmpty(markerFilter))
			{
				return;
			}

			query.Append("AND (");
			query.Append(markerFilter);
			query.Append(") ");
		}

		/// <summary>
		/// Create the part of a query concerning the filter.
		/// </summary>
		/// <param name="filterList">The filter.</param>
		/// <returns>The filter query.</returns>
		private static string CreateFilterExpressionForQuery(IList<string> filterList)
		{
			bool isFiltered = false;
			StringBuilder queryBuilder = new StringBuilder();

			foreach (string address in filterList)
			{
				// A null entry throws NullReferenceException here. Empty entries are skipped
				// without adding an OR.
				if (address.Length > 0)
				{
					if (isFiltered)
					{
						queryBuilder.Append("OR ");
					}

					int markerAddress;
					if (int.TryParse(address, out markerAddress))
					{
						queryBuilder.AppendFormat("tag.ITagAddress.Part7 >= {0} AND tag.ITagAddress.Part7 <= {1} ", 
							GetIntervalStartAddress(markerAddress), markerAddress);
					}
					else
					{
						// If the text has no '-', the end part is treated as not a number.
						// An end part that is not a number becomes -1, and since the lower bound
						// is never below -1, that condition matches nothing.
						string[] addressParts = address.Split('-');
						int endAddress;
						if (addressParts.Length < 2 || !int.TryParse(addressParts[1], out endAddress))
						{
							endAddress = -1;
						}

						queryBuilder.AppendFormat("tag.ITagAddress.Part7 >= {0} AND tag.ITagAddress.Part7 <= {1} ",
							GetIntervalStartAddress(addressParts[0]), endAddress);
					}

					isFiltered = true;
				}
			}

			return queryBuilder.ToString();
		}

		/// <summary>
		/// Shift the given address by the length of the largest operand -1 to get the address where the operand may begin.
		/// </summary>
		/// <param name="filterStartAddress">The start address of the filter.</param>
		/// <returns>The address where the operand may begin.</returns>
		private static int GetIntervalStartAddress(int filterStartAddress)
		{
			// Limiting the start to 0 keeps the lower bound from going negative. For example, 10
			// gives 3 and 5 gives 0.
			int offsetAddress = filterStartAddress - 7;
			if (offsetAddress < 0)
			{
				offsetAddress = 0;
			}

			return offsetAddress;
		}

		/// <summary>
		/// Shift the given address by the length of the largest operand -1 to get the address where the operand may begin.
		/// </summary>
		/// <param name="filterStartAddress">The start address of the filter as string.</param>
		/// <returns>The address where the operand may begin.</returns>
		private static int GetIntervalStartAddress(string filterStartAddress)
		{
			int startAddress;
			if (int.TryParse(filterStartAddress, out startAddress))
			{
				return GetIntervalStartAddress(startAddress);
			}

			// A start part that cannot be parsed gives -1, which acts as no lower bound.
			return -1;
		}
	}
}
