namespace Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text ;

	/// <summary>
	/// Class to build queries to find blocks.
	/// </summary>
	internal class BlockQueryBuilder
	{
		#region internal methods
		/// <summary>
		/// Create a query to get all the user types of the scope.
		/// </summary>
		/// <param name="scopeTypeFullName">Type of the scope.</param>
		/// <param name="sortByNumber">true to get the result sorted by block numbers, false otherwise.</param>
		/// <returns>The query.</returns>
		public static string CreateQueryToGetAllUDTs(string scopeTypeFullName, bool sortByNumber)
		{
			StringBuilder queryBuilder = new StringBuilder();
			// The USING lines must come before SELECT; the type names in the query body, such as
			// UserTypeData and IGeneralBlockSourceData, are resolved against these namespaces.
			queryBuilder.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Simatic.Lang.Model.Blocks ")
				.Append("USING Siemens.Simatic.HwConfiguration.Model ")
				.AppendFormat("SELECT swObject.OBJECTS FROM OBJECTS (DERIVED({0})) target, ", scopeTypeFullName)
				.Append("target->SWObjectsBelongingToMe<UserTypeData> swObject ");

			// ORDER-BY-Clause
		    if (sortByNumber)
		    {
		        // Without this clause the result comes back in whatever order the query engine
		        // returns it.
		        queryBuilder.Append("ORDER BY swObject.IGeneralBlockSourceData.Number ASC");
		    }

		    return queryBuilder.ToString();
		}

        /// <summary>
        /// Query to get all Organization Blocks.
        /// </summary>
        /// <param name="scopeTypeFullName">Type of the scope.</param>
        /// <returns>The query.</returns>
        public static string CreateQueryToGetAllOBs(string scopeTypeFullName)
		{
			// Unlike the user type query, this one always sorts by block number and restricts the
			// result to organization blocks through the BlockType enum.
			StringBuilder queryBuilder = new StringBuilder();
			queryBuilder.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Simatic.Lang.Model.Blocks ")
				.Append("USING Siemens.Simatic.Lang.Model.Idents ")
				.Append("USING Siemens.Simatic.HwConfiguration.Model ")
				.AppendFormat("SELECT swObject.OBJECTS FROM OBJECTS (DERIVED({0})) target, ", scopeTypeFullName)
				.Append("target->SWObjectsBelongingToMe<CodeBlockData> swObject ")
				.Append("WHERE    swObject.IGeneralBlockSourceData.BlockType = Enum(BlockType.OB) ")
				.Append("ORDER BY swObject.IGeneralBlockSourceData.Number ASC");

			// The doubled semicolon is an empty statement and has no effect.
			return queryBuilder.ToString(); ;
		}

		/// <summary>
		/// Query to get all blocks but not Organization Blocks.
		/// </summary>
		/// <param name="scopeTypeFullName">Type of the scope.</param>
		/// <param name="identFilter">The ident filter.</param>
		/// <returns>The query.</returns>
		public static string CreateQueryToGetAllBlocksExcludedOBs(string scopeTypeFullName, IList<string> identFilter)
		{
			// Each entry of identFilter is a type name placed inside the angle brackets, for
			// example {"CodeBlockData", "DataBlockData"} gives "CodeBlockData, DataBlockData". An
			// empty list gives empty brackets, and a null list throws ArgumentNullException.
			string filter = string.Join(", ", identFilter);
			StringBuilder queryBuilder = new StringBuilder();
			// Sorting by BlockType first and Number second groups blocks of the same type
			// together, numbered in ascending order within each group.
			queryBuilder.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Simatic.Lang.Model.Blocks ")
				.Append("USING Siemens.Simatic.Lang.Model.Idents ")
				.Append("USING Siemens.Simatic.HwConfiguration.Model ")
				.AppendFormat("SELECT swObject.OBJECTS FROM OBJECTS (DERIVED({0})) target, ", scopeTypeFullName)
				.AppendFormat("target->SWObjectsBelongingToMe<{0}> swObject ", filter)
				.Append("WHERE NOT swObject.IGeneralBlockSourceData.BlockType = Enum(BlockType.OB) ")
				.Append("ORDER BY  swObject.IGeneralBlockSourceData.BlockType ASC, ")
				.Append("          swObject.IGeneralBlockSourceData.Number ASC");

			return queryBuilder.ToString();
		}

		/// <summary>
		/// Query to get Class Blocks.
		/// </summary>
		/// <param name="scopeTypeFullName">Type of the scope.</param>
		/// <returns>The query.</returns>
		public static string CreateQueryToGetAllCBs(string scopeTypeFullName)
		{
			// Siemens.Simatic.Lang.Model.OOP is imported here because ClassData is named in this
			// query; the other block queries do not need it.
			StringBuilder queryBuilder = new StringBuilder();
			queryBuilder.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Simatic.Lang.Model.OOP ")
				.Append("USING Siemens.Simatic.Lang.Model.Blocks ")
				.Append("USING Siemens.Simatic.Lang.Model.Idents ")
				.Append("USING Siemens.Simatic.HwConfiguration.Model ")
				.AppendFormat("SELECT swObject.OBJECTS FROM OBJECTS (DERIVED({0})) target, ", scopeTypeFullName)
				.Append("target->SWObjectsBelongingToMe<ClassData> swObject ")
				.Append("WHERE    swObject.IGeneralBlockSourceData.BlockType = Enum(BlockType.CB) ")
				.Append("ORDER BY swObject.IGeneralBlockSourceData.Number ASC");

			return queryBuilder.ToString(); ;
		}

		/// <summary>
		/// Query to get all related idents from a block.
		/// </summary>
		/// <param name="scopeTypeFullName">Type of the scope.</param>
		/// <param name="identFilter">The ident filter.</param>
		/// <returns>The query.</returns>
		public static string CreateQueryToGetAllRelatedIdentsFromBlock(string scopeTypeFullName, IList<string> identFilter)
		{
			// identFilter is joined into the type list the same way as in
			// CreateQueryToGetAllBlocksExcludedOBs.
			string filter = string.Join(", ", identFilter);
			StringBuilder queryBuilder = new StringBuilder();
			// This query uses OBJECTS ({0}) without DERIVED and walks RelatedIdents instead of
			// SWObjectsBelongingToMe. The result has no ORDER BY, so its order is not defined
			// here.
			queryBuilder.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Simatic.Lang.Model.Blocks ")
				.Append("USING Siemens.Simatic.Lang.Model.Idents ")
				.Append("USING Siemens.Simatic.HwConfiguration.Model " )
				.AppendFormat("SELECT swObject.OBJECTS FROM OBJECTS ({0}) target, ", scopeTypeFullName)
				.AppendFormat("target->RelatedIdents<{0}> swObject", filter);
			return queryBuilder.ToString();
		}

		/// <summary>
		/// Query to get all blocks but not SFC or SFB.
		/// </summary>
		/// <param name="scopeTypeFullName">Type of the scope.</param>
		/// <returns>The query.</returns>
		public static string CreateQueryToGetAllBlocksExcludedSfcSfb(string scopeTypeFullName)
		{
			StringBuilder queryBuilder = new StringBuilder();
			// The USING lines here come in a different order; the query builds the same text
			// whichever order they are in.
			queryBuilder.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Simatic.Lang.Model.Blocks ")
				.Append("USING Siemens.Simatic.Lang.Model.Idents ")
				.Append("USING Siemens.Simatic.Lang.Model.OOP ")
				.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Simatic.HwConfiguration.Model " )
				.AppendFormat("SELECT swObjects.OBJECTS FROM OBJECTS (DERIVED({0})) target, ", scopeTypeFullName)
				.Append("target->SWObjectsBelongingToMe<CodeBlockData,DataBlockData,UserTypeData,ClassData> swObjects ")
				.AppendFormat("WHERE NOT (swObjects.ICoreAttributes.Subtype = '{0}' OR swObjects.ICoreAttributes.Subtype = '{1}') ",
					Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SFB,
					Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SFC);

			return queryBuilder.ToString(); ;
		}

		/// <summary>
		/// Query to get all blocks of the types in the specified block filter.
		/// </summary>
		/// <param name="scopeTypeFullName">Type of the scope.</param>
		/// <param name="identFilter">The ident filter.</param>
		/// <returns>The query.</returns>
		public static string CreateQueryToGetBlocksByType(string scopeTypeFullName, IList<string> identFilter)
		{
			// identFilter alone decides which block types are returned. There is no WHERE or ORDER
			// BY, so this result is unsorted.
			string filter = string.Join(", ", identFilter);
			StringBuilder queryBuilder = new StringBuilder();
			queryBuilder.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Simatic.Lang.Model.Blocks ")
				.Append("USING Siemens.Simatic.Lang.Model.Idents ")
				.Append("USING Siemens.Simatic.HwConfiguration.Model " )
				.Append("SELECT iecplObjects.OBJECTS ")
				.AppendFormat("FROM OBJECTS (DERIVED({0})) target, ", scopeTypeFullName)
				.AppendFormat("target->SWObjectsBelongingToMe<{0}> iecplObjects", filter);

			return queryBuilder.ToString();
		}

		/// <summary>
		/// Query to get all code blocks.
		/// </summary>
		/// <param name="scopeTypeFullName">Type of the scope.</param>
		/// <returns>The query.</returns>
		public static string CreateQueryToGetAllCodeBlocks(string scopeTypeFullName)
		{
			// The aliases ta and block differ from the target and swObject names used in the other
			// block queries. They only have to match each other inside this query.
			StringBuilder queryBuilder = new StringBuilder();
			queryBuilder.Append("USING Siemens.Automation.ObjectFrame ")
			            .Append("USING Siemens.Automation.DomainModel ")
			            .Append("USING Siemens.Simatic.Lang.Model.Blocks ")
			            .Append("USING Siemens.Simatic.HwConfiguration.Model ")
			            .AppendFormat("SELECT block.OBJECTS FROM OBJECTS (DERIVED({0})) ta, ", scopeTypeFullName)
			            .Append("ta->SWObjectsBelongingToMe<CodeBlockData> block");

			return queryBuilder.ToString();
		}
		#endregion
	}
}
