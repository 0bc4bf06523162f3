// Jobs of the PLC languages' tags (part 041): filters and orderings over tags, and the scopes of a tag
// service. The tag service itself is no part here: the start makes the tags from the command line and,
// for a target scope, the unit manager that hands out the target's units.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.Address;
using Siemens.Welrator.Lang.Tags.DOLExternal.Compile;
using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation;
using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters;
using Siemens.Welrator.Lang.Tags.DOLExternal.Sorting;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Start.Jobs
{
    static class LangTags
    {
        [Job("tag-filter", "FILTER ORDER [*]NAME:ADDRESS:TYPE[:TABLE]... - the tags that pass FILTER, sorted by ORDER. FILTER: - (all) or terms joined by & and | (& binds first): name=N contains=S area=AREA address=A,A start=A,A number=N,N type=TYPENAME type-of=TYPECLASS table=T used system. ORDER: - or byte,bit,width each with an optional - for descending (e.g. byte,bit,width- as the cross references list tags). A leading * marks a tag as used")]
        static string FilterTags(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: tag-filter FILTER ORDER [*]NAME:ADDRESS:TYPE[:TABLE]...");
            }
            var used = new HashSet<ITag>();
            List<ITag> tags = args.Skip(2).Select(text => ParseTag(text, used)).ToList();
            var visitor = new TagFilterVisitor(used.Contains);
            if (args[0] != "-")
            {
                ParseFilter(new FilterFactory(), args[0]).Accept(visitor);
            }
            IEnumerable<OrderBy> orderings = args[1] == "-" ? Enumerable.Empty<OrderBy>() : args[1].Split(',').Select(ParseOrdering);
            List<ITag> result = OrderBy.Sort(visitor.Apply(tags), orderings).ToList();
            return result.Count == 0 ? "no tag matches"
                : string.Join(Environment.NewLine, result.Select(tag => $"{tag.Name} {tag.Address.LogicalAddress} {tag.DataType.Name} {tag.TagTable}".TrimEnd()));
        }

        [Job("tag-scope", "unit|target objects|cache [UNITS] - makes a tag service scope over a new object (a target with UNITS units) and prints its objects, its equality with other scopes and the object CoreObjectResolver finds for it")]
        static string Scope(string[] args)
        {
            if (args.Length < 2 || args[0] != "unit" && args[0] != "target" || args[1] != "objects" && args[1] != "cache")
            {
                throw new ArgumentException("usage: tag-scope unit|target objects|cache [UNITS]");
            }
            var context = new CoreContext();
            ICoreObject owner = context.CreateObject(TypeId.InvalidId, null, null);
            var units = new UnitManager(Enumerable.Range(0, args.Length > 2 ? int.Parse(args[2], CultureInfo.InvariantCulture) : 0)
                .Select(_ => context.CreateObject(TypeId.InvalidId, owner, null)));
            TargetScope.UnitManagerProvider = target => target == owner ? units : null;
            bool cache = args[1] == "cache";
            Func<ICoreObject, bool, ITagServiceScope> create = args[0] == "unit"
                ? (Func<ICoreObject, bool, ITagServiceScope>)((o, c) => c ? SingleUnitScope.CreateCachingScope(o) : SingleUnitScope.CreateCoreObjectBasedScope(o))
                : (o, c) => c ? TargetScope.CreateCachingScope(o) : TargetScope.CreateCoreObjectBasedScope(o);
            ITagServiceScope scope = create(owner, cache);
            string resolved;
            try
            {
                resolved = CoreObjectResolver.ToCoreObject(scope).Id.ToString();
            }
            catch (InvalidOperationException e)
            {
                resolved = $"{e.GetType().Name}: {e.Message}";
            }
            return string.Join(Environment.NewLine,
                $"scope: {scope.GetType().Name} over {scope.DataSourceType}",
                $"objects: {string.Join(", ", CoreObjectResolver.ToCoreObjects(scope).Select(o => o.Id))}",
                $"equal to the same scope: {scope.Equals(create(owner, cache))}, to one over the {(cache ? "objects" : "cache")}: {scope.Equals(create(owner, !cache))}, to one over another object: {scope.Equals(create(context.CreateObject(TypeId.InvalidId, null, null), cache))}",
                $"resolved object: {resolved}");
        }

        static Filter ParseFilter(IFilterFactory factory, string text)
        {
            return text.Split('|').Select(any => any.Split('&').Select(term => ParseTerm(factory, term.Trim())).Aggregate((a, b) => a & b)).Aggregate((a, b) => a | b);
        }

        static Filter ParseTerm(IFilterFactory factory, string term)
        {
            int split = term.IndexOf('=');
            string key = split < 0 ? term : term.Substring(0, split), value = split < 0 ? null : term.Substring(split + 1);
            switch (key)
            {
                case "name": return factory.Name(value);
                case "contains": return factory.NameContains(value);
                case "area": return factory.Area((TagAddressArea)Enum.Parse(typeof(TagAddressArea), value, true));
                case "address": return factory.Address(value.Split(','));
                case "start": return factory.StartAddress(value.Split(','));
                case "number": return factory.Number(value.Split(','));
                case "type": return factory.Type(value);
                case "type-of": return factory.Type(new SwType(ParseTypeClass(value)));
                case "table": return factory.TagTableName(value);
                case "used": return factory.TagIsUsed();
                case "system": return factory.IsSystemDefined();
                default: throw new ArgumentException($"unknown filter term: {term}");
            }
        }

        static OrderBy ParseOrdering(string text)
        {
            bool ascending = !text.EndsWith("-", StringComparison.Ordinal);
            switch (text.TrimEnd('-', '+'))
            {
                case "byte": return new OrderByByte(ascending);
                case "bit": return new OrderByBit(ascending);
                case "width": return new OrderByOperandWidth(ascending);
                default: throw new ArgumentException($"unknown ordering: {text}");
            }
        }

        static ITag ParseTag(string text, ISet<ITag> used)
        {
            string[] fields = text.TrimStart('*').Split(':');
            if (fields.Length < 3 || fields.Length > 4)
            {
                throw new ArgumentException($"a tag is NAME:ADDRESS:TYPE[:TABLE]: {text}");
            }
            var tag = new CommandLineTag(new TagData(fields[1]) { Name = fields[0], Type = new SwType(ParseTypeClass(fields[2])) }, fields.Length > 3 ? fields[3] : null);
            if (text.StartsWith("*", StringComparison.Ordinal))
            {
                used.Add(tag);
            }
            return tag;
        }

        static TypeClass ParseTypeClass(string name)
        {
            return Enum.TryParse(name, false, out TypeClass typeClass) && !char.IsDigit(name[0]) ? typeClass : throw new ArgumentException($"unknown type: {name}");
        }

        /// <summary>A software type as the type system hands it out; its runtime id is its type class.</summary>
        sealed class SwType : ISplSwType
        {
            public SwType(TypeClass typeClass)
            {
                TypeClass = typeClass;
            }

            public string Name => TypeClass.ToString();

            public TypeClass TypeClass { get; }

            public uint Rid => (uint)TypeClass;
        }

        /// <summary>The type of a tag given on the command line: its size is the width of the tag's address.</summary>
        sealed class CommandLineTagType : ITagType
        {
            readonly ISplSwType m_Type;

            public CommandLineTagType(ISplSwType type, int sizeInBits)
            {
                m_Type = type;
                SizeInBits = sizeInBits;
            }

            public ISplType BaseType => null;

            public ISplType RootType => null;

            public bool IsOfCategory(TypeCategory category) => false;

            public string Name => m_Type.Name;

            public string RawName => m_Type.Name;

            public TypeClass TypeClass => m_Type.TypeClass;

            public int SizeInBits { get; }

            public uint Rid => m_Type.Rid;

            public ISplType SplType => null;
        }

        /// <summary>A tag given on the command line, made from its data as the tag service would make it.</summary>
        sealed class CommandLineTag : ITag
        {
            public CommandLineTag(TagData data, string tagTable)
            {
                var address = new TagAddress(data.LogicalAddress);
                Name = data.Name;
                Address = address;
                DataType = new CommandLineTagType(data.Type, address.SizeInBits);
                TagTable = tagTable;
            }

            public ITagAddress Address { get; }

            public TagAddressScope AddressScope => TagAddressScope.Unknown;

            public IReadOnlyCollection<ITag> Children => new ITag[0];

            public string Comment => string.Empty;

            public ITagType DataType { get; }

            public string TagTable { get; }

            public bool IsReadonly => false;

            public bool IsStructuredTag => false;

            public DateTime ModifiedTime => DateTime.MinValue;

            public string Name { get; }

            public ITag Parent => null;

            public ITag RootTag => this;

            public TagStates GetStates(TagStates statesToCheck = TagStates.All) => Address.IsValid ? TagStates.Valid : TagStates.AddressInvalid & statesToCheck;

            public IEnumerable<TagPathElement> TagPathElements => Enumerable.Empty<TagPathElement>();

            public ITag GetChildTag(IEnumerable<TagPathElement> path) => null;

            public ITagCompileInfo GetCompileInfo() => null;

            public ITagRuntimeInfo GetRuntimeInfo() => null;

            public IDictionary<System.Globalization.CultureInfo, string> GetComments() => new Dictionary<System.Globalization.CultureInfo, string>();

            public bool Equals(ITag other) => ReferenceEquals(this, other);
        }

        /// <summary>The unit manager of a target, as the unit service hands it to the tag system.</summary>
        sealed class UnitManager : ISplSwUnitManager
        {
            readonly IReadOnlyList<ISplSwUnit> m_Units;

            public UnitManager(IEnumerable<ICoreObject> units)
            {
                m_Units = units.Select(unit => (ISplSwUnit)new Unit { CoreObject = unit }).ToList();
            }

            public ICoreObject CoreObject { get; set; }

            public IReadOnlyList<ISplSwUnit> GetUnits(bool excludeDefaultUnit = false) => m_Units;
        }

        sealed class Unit : ISplSwUnit
        {
            public ICoreObject CoreObject { get; set; }
        }
    }
}
