using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Model.HwCfg.ProgrammablePeripheryDevice;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.Target;
using Siemens.Welrator.Lang.Online.Interfaces.OnlineCompare;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces.Model;
using Siemens.Welrator.Lang.CompileData;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.PlcLanguages.MC7plus.FormalInterface;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.Internal;
using Siemens.Welrator.PlcLanguages.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLTypes.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Hwcn.Interfaces;
using Siemens.Welrator.Lang.IPI.Internal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
	/// <summary>
	/// Handles SPL query. (Contains a cache for the saved queries)
	/// </summary>
	internal class QueryHandler : IDisposable
	{
		#region Private Fields
		private readonly ICoreObject m_Root;
		private readonly bool m_IsClassic;
		private readonly bool m_IsOnline;
		private readonly List<IQueryExpression> m_QueryExpressions = new List<IQueryExpression>();
		private readonly PEDictionary<string, IEnumerable<ICoreObject>> m_QueryResultCache = new PEDictionary<string,IEnumerable<ICoreObject>>();
		private readonly ISplSwUnitManager m_UnitManager;
		private bool m_Disposed;
		#endregion // Private Fields

		#region Constructor

		/// <summary>
		/// Creates an instance of the QueryHandler class.
		/// </summary>
		/// <param name="queryRoot">Core object representing the root of the queries.</param>
		/// <param name="iecplFacade">optional <see cref="IIecplFacade"/></param>
		/// <exception cref="System.ArgumentNullException">If queryRoot is null</exception>
		internal QueryHandler(ICoreObject queryRoot, IIecplFacade iecplFacade = null) 
        {
		    if (queryRoot == null)
		    {
		        throw new ArgumentNullException("queryRoot");
		    }

            m_Root = queryRoot;
			IIecplTargetFacade iecplTargetFacade = iecplFacade ?? IecplUtilitiesFacade.Instance;

            ITargetInfoContainer targetInfo = iecplTargetFacade.GetTargetInfo(m_Root);
            // Without target info the unit manager stays null, which turns off unit filtering in
            // FilterByUnit, and m_IsClassic stays false.
            if (targetInfo != null)
            {
               // Not inilialized in case of target block!=root
				m_UnitManager = (ISplSwUnitManager)targetInfo.UnitManager;
                m_IsClassic = targetInfo.IsClassicPLC;
            }

            // The online state is computed once here; the query text, and so every cache key,
            // depends on it for the life of this instance.
            m_IsOnline = IsOnline(m_Root);
        }
		#endregion // Constructor


		#region Implementation of IDisposable

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (m_Disposed)
			{
				return;
			}
			if (disposing)
			{
				FreePreparedQueries();
			}
			m_Disposed = true;
		}
		#endregion // Implementation of IDisposable

		#region Public Methods and Operators

		/// <summary>
		/// Runs spl query.
		/// </summary>
		/// <param name="queryParams">parameters of query</param>
		/// <returns>an enumerator of query result object(s) or an empty list in case of errors.</returns>
		internal IEnumerable<ICoreObject> ExecuteQuery(QueryParams queryParams)
		{
			// A root without a context returns an empty list and caches nothing.
			if (m_Root == null || m_Root.Context == null)
			{
				return new List<ICoreObject>();
			}

			string cacheKey;

			IEnumerable<ICoreObject> queryResult;
			// The tag branch below is taken only when the root itself provides a unit service;
			// otherwise tags go through the SPL query path.
			ISplSwUnit unit = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnit>(m_Root);

			if (queryParams.ObjectType == QueryObjectType.Tag && unit != null)
			{
				// The tag cache key is a fixed name that does not depend on queryParams. It cannot
				// collide with SPL keys, because those always start with "USING".
				cacheKey = unit.IsDefaultUnit ? "PlcTags" : "UnitTags";
				if (!m_QueryResultCache.TryGetValue(cacheKey, out queryResult))
				{
				    queryResult = CollectUnitTags(unit);
					m_QueryResultCache.Add(cacheKey, queryResult);
				}
			}
			else
			{
				// The full query text is the cache key, so two parameter sets that produce the
				// same text share one cached result.
				cacheKey = CreateQuery(queryParams);
				// An empty key means CreateQuery rejected this object type for the current target.
				if (string.IsNullOrEmpty(cacheKey))
				{
					return new List<ICoreObject>();
				}
				if (!m_QueryResultCache.TryGetValue(cacheKey, out queryResult))
				{
					IQueryExpression query = m_Root.Context.CreateQuery(cacheKey);
					ICoreObject[] startObjects = new[] { m_Root };
					query.StartObjects = startObjects;
					m_Root.Context.PrepareQuery(query);
					m_QueryExpressions.Add(query);

					ICoreObjectCollection resultCollection = m_Root.Context.GetCoreObjectCollection(query, startObjects, CollectionFlag.None, false);
					resultCollection.IsReadOnly = true;

					//issue: Only when converting result collection to IEnumerable results can be displayed correctly. (query.Root issue).
					queryResult = ToIEnumerable(resultCollection);
					// Only the lazy iterator is cached, so each enumeration walks the result
					// collection again.
					m_QueryResultCache.Add(cacheKey, queryResult);
				}
			}

			// filters

			if (queryParams.ObjectType != QueryObjectType.Tag)
			{
				return queryResult.Where(coreObject => DefaultFilter(coreObject, queryParams));
			}

			return queryResult.Where(coreObject => TagsFilter(coreObject, queryParams));
		}

		public static IEnumerable<ICoreObject> ToIEnumerable(ICoreObjectCollection coreObjectCollection)
		{
			foreach (ICoreObject result in coreObjectCollection)
			{
				yield return result;
			}
		}

		/// <summary>
		/// Filters tags.
		/// </summary>
		/// <param name="coreObject">actual tag object</param>
		/// <param name="queryParams">parameters of filter</param>
		/// <returns>True if tag contains in the compare result. Otherwise False.</returns>
		private bool TagsFilter(ICoreObject coreObject, QueryParams queryParams)
		{
			// A tag whose GetBLTag() returns null passes this check; only tags explicitly marked
			// system-defined are dropped.
			return coreObject.GetBLTag()?.IsSystemDefined != true 
					&& FilterByUnit(coreObject, queryParams);
		}

		/// <summary>
		/// Filters database objetcs.
		/// </summary>
		/// <param name="coreObject">actual db object</param>
		/// <param name="queryParams">parameters of filter</param>
		/// <returns>True if Db object contains in the compare result. Otherwise False.</returns>
		private bool DefaultFilter(ICoreObject coreObject, QueryParams queryParams)
		{
			return FilterByUnit(coreObject, queryParams);
		}

		/// <summary>
		/// Filters objects by unit.
		/// </summary>
		/// <param name="coreObject">actual object</param>
		/// <param name="queryParams">parameters of filter</param>
		/// <returns>True if object contains in the comparable result. Otherwise False.</returns>
		private bool FilterByUnit(ICoreObject coreObject, QueryParams queryParams)
		{
			// With no unit manager, or without the ObjectsInUnit flag, every object passes.
			if (m_UnitManager == null || !queryParams.Exclusion.HasFlag(QueryFilters.ObjectsInUnit))
			{
				return true;
			}

			var unit = m_UnitManager.GetContainingUnit(coreObject);
			// This keeps objects outside any unit, objects in the default unit, and the unit
			// object itself. It drops only the members of non-default units.
			return unit == null || unit.IsDefaultUnit || unit.CoreObject == coreObject;
		}
		/// <summary>
		/// Creates a query for collecting comparable objects. 
		/// </summary>
		/// <param name="queryParams">parameters of query</param>
		/// <returns>
		/// The query result object or an empty string if the preconditions of the query do not exist.
		/// The returning value contains additional info if the SPL-query could not be executed (error log in plugin).
		/// </returns>
		public string CreateQuery(QueryParams queryParams)
		{
			// ExactType bypasses every other parameter, including the online/classic rejections
			// below.
			if (queryParams.ExactType != null)
			{
				return "USING Siemens.Automation.ObjectFrame " +
				"SELECT type.OBJECTS " +
				"FROM DESCENDANTS<" + queryParams.ExactType.FullName + ">(OBJECTS) type";
			}

			if ((queryParams.ObjectType == QueryObjectType.UDT && m_IsOnline && m_IsClassic) //CM UDT Online compare is not yet supported
			    || (queryParams.ObjectType == QueryObjectType.TagTable && m_IsOnline && m_IsClassic) //Tag Table online compare is not yet supported
			    || (queryParams.ObjectType == QueryObjectType.Tag && m_IsOnline) //Online tag online compare is not yet supported
			    || (queryParams.ObjectType == QueryObjectType.Document && m_IsClassic)) //Document compare is not possible in older CPUs
			{
				// The empty string makes ExecuteQuery return an empty list.
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder(1024);
			AddUsingClause(sb);
			AddSelectClause(sb, queryParams);
			// Clauses are joined by single spaces. AddWhereClause may append nothing, which leaves
			// two spaces before ORDER BY.
			sb.Append(' ');
			AddFromClause(sb, queryParams);
			sb.Append(' ');
			AddWhereClause(sb, queryParams);
			sb.Append(' ');
			AddOrderByClause(sb, queryParams);

			return sb.ToString();
		}
		#endregion // Public Methods and Operators

		#region Non-public Methods

		/// <summary>
		/// Pre-compiles the Core object properties to be queried by Spl later.
		///Execution time of Spl queries is faster if the USING definition consists of all necessary using statements of the whole query. 
		///To save the time of the search of corresponding classes in the running 
		///version of the product you can load only Siemens.Automation.Core if you only need the base core object classes.
		///Using statements should be sorted alphabetically.
		/// </summary>
		/// <param name="sb">StringBuilder instance containing the compiling parameters of the Spl query.</param>
		private static void AddUsingClause(StringBuilder sb)
		{
			sb.AppendLine("USING Siemens.Automation.DomainModel");
			sb.AppendLine("USING Siemens.Automation.ObjectFrame");
			sb.AppendLine("USING Siemens.Welrator.Lang.Model.Blocks");
			sb.AppendLine("USING Siemens.Welrator.Lang.Model.ProgUnit");
			sb.AppendLine("USING Siemens.Welrator.Lang.Model.Idents");
			sb.AppendLine("USING Siemens.Welrator.Lang.Model.OOP");
			sb.AppendLine("USING Siemens.Welrator.Lang.Model.Documents");
			sb.AppendLine("USING Siemens.Welrator.Lang.Model.Online.Documents");
		}

		/// <summary>
		/// Defines the object properties to be queried.
		/// </summary>
		/// <param name="sb">StringBuilder instance containing the compiling parameters of the Spl query.</param>
		/// <param name="queryParams">an instance containing the query parameters</param>
		private void AddSelectClause(StringBuilder sb, QueryParams queryParams)
		{
			sb.Append("SELECT object.ID");

            //Only classic and Online target needs number for getting links
			if (m_IsOnline && m_IsClassic)
			{
				if (queryParams.ObjectType == QueryObjectType.All 
					|| queryParams.ObjectType == QueryObjectType.FB 
					|| queryParams.ObjectType == QueryObjectType.FC 
					|| queryParams.ObjectType == QueryObjectType.DB)
				{
					sb.Append(",object.IGeneralBlockSourceData.Number");
				}
				// Online classic targets select no Name. The Number column is added only for All,
				// FB, FC and DB and is used for ordering in AddOrderByClause.
				return;
			}

            sb.Append(",object.ICoreAttributes.Name");
		}

		/// <summary>
		/// Defines the source for objects to be queried
		/// </summary>
		/// <param name="sb">StringBuilder instance containing the compiling parameters of the Spl query.</param>
		/// <param name="queryParams">an instance containing the query parameters</param>
		/// <exception cref="System.InvalidOperationException">Unknown ObjectType</exception>
		private void AddFromClause(StringBuilder sb, QueryParams queryParams)
		{
			switch (queryParams.ObjectType)
			{
				case QueryObjectType.Tag:
					// Each FROM prefix ends with a comma; the second switch appends the related
					// objects. The aliases tagTable, class and controller must match the ones used
					// there.
					sb.Append(m_Root.GetObjectType().FullName == "Siemens.Automation.DomainModel.EAMTZTagTableData"
								? "FROM OBJECTS(EAMTZTagTableData) tagTable,"
							: $"FROM OBJECTS({m_Root.GetObjectType().FullName}) controller, "); //CM5500 Classic IEC S7 tag table import
					break;
				case QueryObjectType.MTH:
					sb.Append(m_Root.GetObjectType().FullName == "Siemens.Welrator.Lang.Model.OOP.ClassData"
								? "FROM OBJECTS(ClassData) class,"
							: $"FROM OBJECTS({m_Root.GetObjectType().FullName}) controller,");
					break;
				default:
					sb.Append("FROM OBJECTS(" + m_Root.GetObjectType().FullName + ") controller,");
					break;
			}

			switch (queryParams.ObjectType)
			{
				case QueryObjectType.OB:
				case QueryObjectType.FB:
				case QueryObjectType.FC:
					// With the Online prefix the type becomes, for example, "OnlineCodeBlockData".
					sb.Append(" controller->BaseTargetData.SWObjectsBelongingToMe<" + (m_IsOnline ? "Online" : string.Empty) + "CodeBlockData> object");
					break;
				case QueryObjectType.CB:
					sb.Append("controller->BaseTargetData.SWObjectsBelongingToMe<ClassData> object");
                    break;
				case QueryObjectType.MTH:
					sb.Append(m_Root.GetObjectType().FullName == "Siemens.Welrator.Lang.Model.OOP.ClassData" 
									? "class->CoreObject.Children<MethodData> object"
									: "controller->BaseTargetData.SWObjectsBelongingToMe<MethodData> object");
                    break;
				case QueryObjectType.DB:
					// For example, online with DB_Normal set gives
					// "OnlineTechnologicalDataBlockData"; offline without the flag gives
					// "DataBlockData".
					sb.Append("controller->BaseTargetData.SWObjectsBelongingToMe<" + 
						(m_IsOnline ? "Online" : string.Empty) + 
						(queryParams.Exclusion.HasFlag(QueryFilters.DB_Normal) ? "Technological" : string.Empty) +
						"DataBlockData> object");
                    break;
				case QueryObjectType.UDT:
					sb.Append("controller->BaseTargetData.SWObjectsBelongingToMe<" + (m_IsOnline ? "Online" : string.Empty) + "UserTypeData> object");
                    break;
				case QueryObjectType.TagTable:
					sb.Append("controller->Siemens.Automation.ObjectFrame.CoreTarget.InverseTarget<" + (m_IsOnline ? "Online" : string.Empty) + "EAMTZTagTableData> object");
                    break;
				case QueryObjectType.Tag:
					sb.Append(m_Root.GetObjectType().FullName == "Siemens.Automation.DomainModel.EAMTZTagTableData"
									? "tagTable->CoreObject.Children<EAMTZTagData, WelratorConstantTagData> object "
									: "controller->BaseTargetData.SWObjectsBelongingToMe<EAMTZTagData, WelratorConstantTagData> object");
                    break;
				case QueryObjectType.Unit:
					sb.Append("controller->Siemens.Automation.ObjectFrame.CoreTarget.InverseTarget<" + (m_IsOnline ? "Online" : string.Empty) + "UnitData> object");
                    break;
				case QueryObjectType.Document:
					sb.Append("controller->Siemens.Automation.ObjectFrame.CoreTarget.InverseTarget<" + (m_IsOnline ? "Online" : string.Empty) + "DocumentHandleData> object");
					break;
				default:
					// All and any other unlisted type reach this throw unless ExactType was set.
					throw new InvalidOperationException("Unknown ObjectType");
			}
		}

		/// <summary>
		/// Defines the conditions for the objects to be queried.
		/// </summary>
		/// <param name="sb">StringBuilder instance containing the compiling parameters of the Spl query.</param>
		/// <param name="queryParams">an instance containing the query parameters</param>
		private void AddWhereClause(StringBuilder sb, QueryParams queryParams)
		{
			// The start length shows whether a WHERE keyword was already written, so that the
			// safety filter chooses between "WHERE" and " AND".
			int startLength = sb.Length;

			switch (queryParams.ObjectType)
			{
                case QueryObjectType.OB:
				case QueryObjectType.FB:
				case QueryObjectType.FC:
				case QueryObjectType.DB:
				case QueryObjectType.CB:
				case QueryObjectType.MTH:
					// The QueryObjectType name is inserted as the BlockType member name. For
					// example, FB gives "Enum(BlockType.FB)", so these member names must exist in
					// BlockType.
					sb.Append($"WHERE object.IGeneralBlockSourceData.BlockType = Enum(BlockType.{queryParams.ObjectType.ToString()})"); //BlockType enum is not in the namespace
					if (m_IsOnline)
					{
						// Online, objects that exist only offline are left out.
						sb.Append(" AND object.IOnlineObjectData.OwnCompareState <> Enum(OnlineCompareState.OnlyOfflineExists)");
					}
					if (queryParams.ObjectType == QueryObjectType.DB && queryParams.Exclusion.HasFlag(QueryFilters.DB_TO))
					{
						sb.Append(" AND NOT ISTYPEOF(object," + (m_IsOnline ? "Online" : string.Empty) +  "TechnologicalDataBlockData, false)" );
					}
					break;
				case QueryObjectType.UDT: 
					sb.Append("WHERE STARTSWITH(object.ICoreAttributes.Subtype,'UDT')");
                    break;
            }

			// Safety filter for blocks. Work-around to get non-standard block rootSafetyInfo unchecked. Standard S7 compilation could loose safety info.
			if (queryParams.ObjectType != QueryObjectType.CB
				&& queryParams.ObjectType != QueryObjectType.MTH
				&& queryParams.ObjectType != QueryObjectType.Unit
				&& queryParams.Exclusion.HasFlag(QueryFilters.Safety))
			{
				// The safety filter applies to every type except CB, MTH and Unit. An object is
				// kept only when both fail-safe properties are not true.
				sb.Append((sb.Length == startLength ? "WHERE" : " AND")
					+ " object.IFailSafe.IsFailSafe <> true AND object.IFailSafe.IsFailsafeCompliant <> true");
			}
		}

		/// <summary>
		/// Defines the order of the result objects
		/// </summary>
		/// <param name="sb">StringBuilder instance containing the compiling parameters of the Spl query.</param>
		private void AddOrderByClause(StringBuilder sb, QueryParams queryParams)
		{
			if (queryParams.ObjectType == QueryObjectType.Tag)
			{
				sb.Append("ORDER BY object.ICoreAttributes.Name");
			}
			else if (queryParams.ObjectType != QueryObjectType.Document && m_IsOnline && m_IsClassic)
			{
				// Online classic targets order by block number, and by creation time within an
				// equal number.
				sb.Append("ORDER BY object.IGeneralBlockSourceData.Number, object.ICoreAttributes.CreationTime");
			}
			else
			{
				sb.Append("ORDER BY object.ICoreAttributes.Name");
			}
		}

		/// <summary>
		/// Frees the resources of the stored queries
		/// </summary>
		private void FreePreparedQueries()
		{
			// The prepared queries are disposed and the cache is cleared. Dispose(bool) guards
			// against running this twice.
			for (int i = 0; i < m_QueryExpressions.Count; i++)
			{
				m_QueryExpressions[i].Dispose();
			}
			m_QueryResultCache.Clear();
		}

		/// <summary>
		/// Collects all non system tags from unit
		/// </summary>
		/// <param name="unit">current unit</param>
		/// <returns>all non system tags sorted by name</returns>
		private static IEnumerable<ICoreObject> CollectUnitTags(ISplSwUnit unit)
		{
			// Keys are tag names sorted by their lower-cased form, then ordinally, so "Motor" and
			// "motor" are kept apart and the same tag found under two rungs is stored once.
			var unitTags = new SortedList<string, ICoreObject>(Comparer<string>.Create((a, b) =>
			{
				int result = string.Compare(a.ToLowerInvariant(), b.ToLowerInvariant());
				return result != 0 ? result : string.CompareOrdinal(a, b);
			}));

			// Only Rung code elements are searched for tags.
			foreach (ISplSwUnitCodeElement unitCodeElement in unit.GetUnitElementsByTypes(SplUnitCodeElementType.Rung))
			{
				// The children collection is disposed after each rung; the tag objects stay in
				// unitTags.
				using (ICoreObjectCollection children = unitCodeElement.CoreObject.GetLinkedObjects(CoreObject.Children, (GetLinkedObjectsFlags)32))
				{
					foreach (ICoreObject tagObject in children)
					{
						//!! corresponds an Spl query without System Tags
						if ((tagObject.IsTypeOf(typeof(EAMTZTagData)) || tagObject.IsTypeOf(typeof(WelratorConstantTagData)))
							&& tagObject.GetBLTag()?.IsSystemDefined == false)
						{
							// Sort by tag name
							unitTags[tagObject.GetName()] = tagObject;
						}
					}
				}
			}

			// Values is a view of the sorted list, so it is already in key order.
			return unitTags.Values;
		}

		/// <summary>
		/// Checks if the root object is online
		/// </summary>
		/// <param name="rootObject">compare result root object</param>
		/// <returns>True if root object is online</returns>
		private static bool IsOnline(ICoreObject rootObject) 
		{
		    // The cast throws InvalidCastException if the root does not implement IBrowsable. The
		    // tag overview folder counts as online even when the online service would say
		    // otherwise.
		    if (((IBrowsable)rootObject).GetBrowsableType().TypeName == "Siemens.Automation.DomainModel.FolderData.ControllerTagsOnlineFolder"  //Root of tag overview
				|| rootObject.GetCommonService<ISplOnlineService>()?.IsOnlineObject(rootObject) == true)
			{
				return true;
			}
			return false;
		}
		#endregion // Non-public Methods
	}
}
