// Stand-in for the host framework's object frame: queries given as text ("USING <namespace> SELECT OBJECTS FROM
// DERIVED(<type>)"), and their objects. The stand-in reads the type of the FROM clause: CoreObject, the base of all,
// selects every object of the context; another type the objects of that type; "FROM OBJECTS(...) t, t->Relation<Types> o"
// the objects of those types that the start objects link to; a WHERE of enumeration values and an ORDER BY of attributes
// (see CreateQuery). The SELECT list gives the values of a value query's rows.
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
            // "WHERE x.Set.Attribute = Enum(Type.Member) AND ...": the objects whose attribute holds the member (one its type lacks: none);
            // a WHERE of another form is not read. "ORDER BY x.Set.Attribute [ASC|DESC], ...": in the order of the attributes' values.
            Match where = Regex.Match(queryText ?? string.Empty, @"\sWHERE\s+(.*?)\s*(?:\sORDER\s+BY\s.*)?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Match[] terms = where.Success ? Regex.Split(where.Groups[1].Value, @"\s+AND\s+", RegexOptions.IgnoreCase)
                .Select(t => Regex.Match(t.Trim(), @"^\w+\.(\w+)\.(\w+)\s*=\s*Enum\(\s*\w+\.(\w+)\s*\)$")).ToArray() : new Match[0];
            FilterExpression condition = terms.Length == 0 || !terms.All(t => t.Success && SetType(t.Groups[1].Value, usings) != null) ? null : terms.Select(t => (FilterExpression)new EqualExpression(
                Value(t.Groups[1].Value, t.Groups[2].Value, usings), new ConstantExpression(Member(t.Groups[1].Value, t.Groups[2].Value, t.Groups[3].Value, usings))))
                .Aggregate((left, right) => new LogicalAndExpression(left, right));
            var sort = new SortCondition();
            foreach (Match order in Regex.Matches(Regex.Match(queryText ?? string.Empty, @"\sORDER\s+BY\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value,
                @"\w+\.(\w+)\.(\w+)(?:\s+(ASC|DESC))?", RegexOptions.IgnoreCase).Cast<Match>().Where(o => SetType(o.Groups[1].Value, usings) != null))
            {
                sort.AddCriteria(Value(order.Groups[1].Value, order.Groups[2].Value, usings),
                    order.Groups[3].Value.ToUpperInvariant() == "DESC" ? Basics.Browsing.SortDirection.Descending : Basics.Browsing.SortDirection.Ascending);
            }
            return new QueryExpression(new ObjectReferenceExpression(iterator), condition == null ? null : new FilterCondition((ICoreContext)null, condition), sort)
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

        /// <summary>The attribute of the set named (an interface of a namespace of the USING clauses) as a query reads it.</summary>
        private static FilterExpression Value(string set, string attribute, string[] usings)
        {
            return new AttributeReferenceExpression(null, SetType(set, usings), attribute, null);
        }

        /// <summary>The member of the attribute's enumeration of that name, or the name itself where the enumeration has none.</summary>
        private static object Member(string set, string attribute, string member, string[] usings)
        {
            System.Type type = SetType(set, usings)?.GetProperty(attribute)?.PropertyType;
            return type != null && type.IsEnum && System.Enum.IsDefined(type, member) ? System.Enum.Parse(type, member) : member;
        }

        private static System.Type SetType(string set, string[] usings) => usings.Select(u => AttributeSetType(u + "." + set)
            ?? (u.StartsWith("Siemens.Simatic.", System.StringComparison.Ordinal) ? AttributeSetType("Siemens.Welrator." + u.Substring("Siemens.Simatic.".Length) + "." + set) : null))
            .FirstOrDefault(t => t != null);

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
