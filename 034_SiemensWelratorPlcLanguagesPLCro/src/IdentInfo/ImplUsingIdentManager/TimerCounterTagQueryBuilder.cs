namespace Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager
{
	using System.Collections.Generic;
	using System.Text;
	using Siemens.Welrator.Lang.Model.Idents;

	/// <summary>
    ///  Class to build queries to find Timer or Counter tags.
	/// </summary>
	internal static class TimerCounterTagQueryBuilder
	{
		/// <summary>
		/// Create query for filtered timers or counters.
		/// </summary>
        /// <param name="addressFilter">The address filter.</param>
		/// <param name="scopeTypeName">The scope type.</param>
        /// <param name="addressRange">The address range.</param>
		/// <returns>The query.</returns>
		internal static string CreateQuery(IList<string> addressFilter, string scopeTypeName, Siemens.Automation.DomainServices.WelratorAddressRange addressRange)
		{
			StringBuilder queryBuilder = new StringBuilder();
			queryBuilder.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Lang.Model.Blocks ")
				.Append("USING Siemens.Lang.Model.Idents ")
                .Append("USING Siemens.Simatic.HwConfiguration.Model ")
				.AppendFormat("SELECT tag.OBJECTS FROM OBJECTS (DERIVED({0})) ta, ", scopeTypeName)
				.Append("ta->SWObjectsBelongingToMe<EAMTZTagData> tag ")
				// WHERE-Clause
				.AppendFormat("WHERE tag.ITagAddress.Part4 = {0} ", (int)addressRange);
			// Only area filtering is added here. Timers and counters are matched by exact number,
			// with no -7 widening.
			CreateFilterQueryPart(addressFilter, queryBuilder);

			queryBuilder.Append("ORDER BY tag.ITagAddress.Part7 ASC");

			return queryBuilder.ToString();
		}

        /// <summary>
        /// Create the part of a query concerning the address filter.
        /// </summary>
        /// <param name="addressFilter">The address filter.</param>
        /// <param name="query">The query.</param>
        private static void CreateFilterQueryPart(IList<string> addressFilter, StringBuilder query)
        {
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
		/// <param name="addressFilter">The filter.</param>
		/// <returns>The filter query.</returns>
		private static string CreateFilterExpressionForQuery(IList<string> addressFilter)
		{
			bool isFiltered = false;
			StringBuilder queryBuilder = new StringBuilder();

			foreach (string address in addressFilter)
			{
				// A null entry throws NullReferenceException. Empty strings are skipped.
				if (address.Length > 0)
				{
					if (isFiltered)
					{
						queryBuilder.Append("OR ");
					}

					int addr;
					if (int.TryParse(address, out addr))
					{
						queryBuilder.AppendFormat("tag.ITagAddress.Part7 = {0} ", addr);
					}
					else
					{
						// If the text has no '-', the end part is treated as not a number.
						// Bounds that cannot be parsed become -1, so a bad end value matches
						// nothing.
						string[] addressParts = address.Split('-');
						int startAddress;
						if (!int.TryParse(addressParts[0], out startAddress))
						{
							startAddress = -1;
						}

						int endAddress;
						if (addressParts.Length < 2 || !int.TryParse(addressParts[1], out endAddress))
						{
							endAddress = -1;
						}

						queryBuilder.AppendFormat("tag.ITagAddress.Part7 >= {0} AND tag.ITagAddress.Part7 <= {1} ",
							startAddress, endAddress);
					}

					isFiltered = true;
				}
			}

			return queryBuilder.ToString();
		}
	}
}
