// Stand-in for the host framework's object frame: queries given as text ("USING <namespace> SELECT OBJECTS FROM
// DERIVED(<type>)"), and their objects. The stand-in reads the type of the FROM clause: CoreObject, the base of all,
// selects every object of the context; another type the objects of that type; "FROM OBJECTS(...) t, t->Relation<Types> o"
// the objects of those types that the start objects link to. The SELECT list gives the values of a value query's rows.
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
            Iterator iterator = new TypeIterator(type, true, false);
            // "FROM OBJECTS(...) t, t->Relation<Type,...> o": the objects of those types that the start objects link to through the relation.
            Match walk = Regex.Match(queryText ?? string.Empty, @"FROM\s+OBJECTS\s*\(.*?\)\s*(\w+)\s*,\s*\1\s*->\s*(\w+)\s*<([^>]*)>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            IRelationInfo relation = walk.Success ? meta.GetRelation(walk.Groups[2].Value) : null;
            if (relation != null)
            {
                iterator = new RelationIterator(new TypeIterator((IObjectTypeInfo)null, true, false), relation,
                    walk.Groups[3].Value.Split(',').Select(t => meta.GetObjectType(t.Trim())).Where(t => t != null).ToArray());
            }
            string[] columns = select.Success ? select.Groups[1].Value.Split(',').Select(c => c.Trim()).ToArray() : new string[0];
            string[] usings = Regex.Matches(queryText ?? string.Empty, @"USING\s+([\w\.]+)", RegexOptions.IgnoreCase).Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            return new QueryExpression(new ObjectReferenceExpression(iterator), null)
            {
                Columns = columns,
                ColumnNames = columns.Select(c => ColumnName(c, usings)).ToArray()
            };
        }

        /// <summary>The name the result gives a value of the SELECT list: "x.ID" is the object's id reference, "x.Set.Attribute" the
        /// attribute under the full name of its set, in the namespace of the USING clauses that holds it (the older prefix
        /// Siemens.Simatic.* holds what stands under Siemens.Welrator.*); any other the text itself.</summary>
        private static string ColumnName(string column, string[] usings)
        {
            string[] path = column.Split('.');
            if (path.Length == 2 && path[1] == "ID")
            {
                return "ObjectIdReference";
            }
            string space = path.Length != 3 ? null : usings.FirstOrDefault(u => AttributeSetType(u + "." + path[1]) != null
                || u.StartsWith("Siemens.Simatic.", System.StringComparison.Ordinal) && AttributeSetType("Siemens.Welrator." + u.Substring("Siemens.Simatic.".Length) + "." + path[1]) != null);
            return space == null ? column : space + "." + path[1] + "." + path[2];
        }

        private static System.Type AttributeSetType(string fullName) => System.AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null);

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
