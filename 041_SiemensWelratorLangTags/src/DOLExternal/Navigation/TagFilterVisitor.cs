/*
 * Each Filter overload replaces m_Condition with a predicate over values copied from the filter
 * into locals, so the predicate never reads the filter again. AndFilter and OrFilter visit their
 * children first through Visit, which reuses the same field, and then combine the two predicates
 * it returned. Apply filters with whatever condition the last Filter call left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Tags.DOLExternal.Address;
using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    /// <summary>
    /// Applies a <see cref="Filters.Filter"/> to tags: the filter accepts the visitor, which turns it
    /// into a condition, and <see cref="Apply"/> keeps the tags that meet it. A visitor serves one
    /// filter; combine filters with &amp; and |.
    /// </summary>
    internal sealed class TagFilterVisitor : ITypedFilterVisitor<ITag>
    {
        private readonly Func<ITag, bool> m_IsUsed;
        /// <summary>
        /// With no filter applied, Apply keeps every tag.
        /// </summary>
        private Func<ITag, bool> m_Condition = tag => true;

        /// <param name="isUsed">Tells whether a tag is used, for <see cref="TagIsUsedFilter"/>: only the
        /// owner of the cross references knows it. Without it, that filter is not supported.</param>
        internal TagFilterVisitor(Func<ITag, bool> isUsed = null)
        {
            m_IsUsed = isUsed;
        }

        public IEnumerable<ITag> Apply(IEnumerable<ITag> source)
        {
            // The current delegate is taken when Apply is called, though the tags are tested only
            // as the result is enumerated.
            return source.Where(m_Condition);
        }

        public void Filter(NameFilter filter)
        {
            string name = filter.Name;
            // Contains is ordinal and case-sensitive: "Mot" matches "Motor1" but not "motor1", and
            // a tag without a name never matches.
            m_Condition = filter.Mode == StringFilterMode.Contains
                ? (Func<ITag, bool>)(tag => tag.Name != null && tag.Name.IndexOf(name, StringComparison.Ordinal) >= 0)
                : tag => tag.Name == name;
        }

        public void Filter(AndFilter filter)
        {
            // Visit overwrites m_Condition, so each side's predicate is held in a local before the
            // combined one replaces it.
            Func<ITag, bool> left = Visit(filter.Left), right = Visit(filter.Right);
            m_Condition = tag => left(tag) && right(tag);
        }

        public void Filter(OrFilter filter)
        {
            Func<ITag, bool> left = Visit(filter.Left), right = Visit(filter.Right);
            m_Condition = tag => left(tag) || right(tag);
        }

        public void Filter(TagIsUsedFilter filter)
        {
            // The exception comes when the filter is visited, not when Apply runs.
            m_Condition = m_IsUsed ?? throw new NotSupportedException("Whether a tag is used is not known here.");
        }

        public void Filter(NumberFilter filter)
        {
            // HashSet builds at once, so an entry such as "x" throws here, while "12" becomes 12.
            var numbers = new HashSet<uint>(filter.Numbers.Select(number =>
                uint.TryParse(number, out uint value) ? value : throw new ArgumentException($"'{number}' is not a number.", nameof(filter))));
            m_Condition = tag => tag.Address.IsValid && numbers.Contains(tag.Address.Number);
        }

        public void Filter(AreaFilter filter)
        {
            TagAddressArea area = filter.AddressArea;
            m_Condition = tag => tag.Address.Area == area;
        }

        public void Filter(TypeFilter filter)
        {
            uint rid = filter.Type.Rid;
            m_Condition = tag => tag.DataType != null && tag.DataType.Rid == rid;
        }

        public void Filter(TypeNameFilter filter)
        {
            string typeName = filter.TypeName;
            // The comparison ignores case; a tag without a data type compares a null name, which
            // matches only a null type name.
            m_Condition = tag => string.Equals(tag.DataType?.Name, typeName, StringComparison.OrdinalIgnoreCase);
        }

        public void Filter(IsSystemDefinedFilter filter)
        {
            throw new NotSupportedException("Tags are not system defined; the filter serves global constants.");
        }

        public void Filter(StartAddressFilter filter)
        {
            TagAddress[] addresses = Parse(filter);
            // Width is not compared: %MB10 and a tag at %MW10 both give byte 10, bit 0, number 0
            // and match.
            m_Condition = tag => tag.Address.IsValid && addresses.Any(address => address.Area == tag.Address.Area
                && address.ByteAddress == tag.Address.ByteAddress && address.BitOffset == tag.Address.BitOffset && address.Number == tag.Address.Number);
        }

        public void Filter(AddressOverlapFilter filter)
        {
            TagAddress[] addresses = Parse(filter);
            // The byte range covers whole bytes: %MW10 has 16 bits, (16+7)/8 = 2 bytes, so 10..11,
            // and %MX10.3 has 1 bit, so 10..10. When both sides are single bits, their bit offsets
            // must also agree.
            m_Condition = tag => tag.Address.IsValid && addresses.Any(address => address.Area == tag.Address.Area && address.Number == tag.Address.Number
                && new Range(address.ByteAddress, address.ByteAddress + (uint)(address.SizeInBits + 7) / 8 - 1).Intersects(tag.GetRange())
                && (address.SizeInBits != 1 || tag.DataType.SizeInBits != 1 || address.BitOffset == tag.Address.BitOffset));
        }

        public void Filter(TagTableNameFilter filter)
        {
            string name = filter.Name;
            m_Condition = tag => tag.TagTable == name;
        }

        public void Filter(CustomFilter<ITag> filter)
        {
            m_Condition = filter.Predicate;
        }

        private Func<ITag, bool> Visit(Filter filter)
        {
            // Accept calls back the Filter overload for the filter's type, which sets m_Condition.
            filter.Accept(this);
            return m_Condition;
        }

        /// <summary>
        /// The filter's addresses; an address that can't be read is refused.
        /// </summary>
        private static TagAddress[] Parse(AddressFilter filter)
        {
            // ToArray reads every address now, so an unreadable one throws when the filter is
            // visited.
            return filter.Addresses.Select(text => new TagAddress(text))
                .Select(address => address.IsValid ? address : throw new ArgumentException($"'{address.LogicalAddress}' is no valid address.", nameof(filter)))
                .ToArray();
        }
    }
}
