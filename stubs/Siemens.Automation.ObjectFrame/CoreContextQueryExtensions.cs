// Stand-in for the host framework's object frame: queries given as text ("USING <namespace> SELECT OBJECTS FROM
// DERIVED(<type>)"), and their objects. The stand-in reads the type of the FROM clause: CoreObject, the base of all,
// selects every object of the context; another type the objects of that type. The SELECT list gives the values
// of a value query's rows.
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreContextQueryExtensions
    {
        public static IQueryExpression CreateQuery(this ICoreContext context, string queryText)
        {
            return CreateQuery(context.Meta, queryText);
        }

        /// <summary>The query of the text, its types read from the persistence's meta model.</summary>
        public static IQueryExpression CreateQuery(this ICorePersistence persistence, string queryText)
        {
            return CreateQuery(persistence.Meta, queryText);
        }

        private static IQueryExpression CreateQuery(IMetaInfo meta, string queryText)
        {
            Match from = Regex.Match(queryText ?? string.Empty, @"FROM\s+(?:DERIVED\s*\(\s*)?([\w\.]+)", RegexOptions.IgnoreCase);
            string typeName = from.Success ? from.Groups[1].Value : null;
            IObjectTypeInfo type = typeName == null || typeName == nameof(CoreObject) || typeName == typeof(CoreObject).FullName
                ? null
                : meta.GetObjectType(typeName);
            Match select = Regex.Match(queryText ?? string.Empty, @"SELECT\s+(.*?)\s+FROM\s", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return new QueryExpression(new ObjectReferenceExpression(new TypeIterator(type, true, false)), null)
            {
                Columns = select.Success ? select.Groups[1].Value.Split(',').Select(c => c.Trim()).ToArray() : new string[0]
            };
        }

        /// <summary>The objects the query selects from the start objects, as the context fills a collection by default.</summary>
        public static ICoreObjectCollection GetCoreObjectCollection(this ICoreContext context, IQueryExpression query, ICoreObject[] startObjects)
        {
            return context.GetCoreObjectCollection(query, startObjects, CollectionFlag.Default);
        }

        /// <summary>The objects the query selects from its start objects (none: the whole context), as the context fills a collection by default.</summary>
        public static ICoreObjectCollection GetCoreObjectCollection(this ICoreContext context, IQueryExpression query)
        {
            return context.GetCoreObjectCollection(query, query.StartObjects ?? new ICoreObject[0], CollectionFlag.Default);
        }

        /// <summary>The objects the query selects from its start objects (none: the whole context).</summary>
        public static ICoreObjectCollection GetCoreObjectCollection(this ICoreContext context, IQueryExpression query, CollectionFlag flags)
        {
            return context.GetCoreObjectCollection(query, query.StartObjects ?? new ICoreObject[0], flags);
        }

        /// <summary>The objects the query selects from its start objects (none: the whole context), from the context's cache where useCache is set.</summary>
        public static ICoreObjectCollection GetCoreObjectCollection(this ICoreContext context, IQueryExpression query, CollectionFlag flags, bool useCache)
        {
            return context.GetCoreObjectCollection(query, query.StartObjects ?? new ICoreObject[0], flags, useCache);
        }
    }
}
