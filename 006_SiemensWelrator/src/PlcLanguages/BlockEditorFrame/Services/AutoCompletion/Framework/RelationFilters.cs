/*
 * Builds filters that keep an object when it has links through one relation, optionally to one
 * given object. Each factory returns a RelationFilter that is both the auto-completion filter and
 * its own browsing filter: MatchesFilter turns the browsed object into its core object, reads its
 * linked objects through the relation and tests them. Equality covers relation and target, but the
 * XML form holds the relation alone.
 */
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// Filters on the links of the offered objects: any link through a relation, or a link through it to one object.
    /// </summary>
    internal static class RelationFilters
    {
        /// <summary>The objects with at least one link through the relation.</summary>
        public static AutoCompletionFilter HasLinks(RelationId relation)
        {
            // A null target makes MatchesFilter test for any link at all.
            return new RelationFilter(relation, null);
        }

        /// <summary>The objects whose data type is the given type.</summary>
        public static AutoCompletionFilter DataTypeRef(IBrowsable dataType)
        {
            // A null dataType gives the same test as HasLinks on this relation; the same holds for
            // the factories below.
            return new RelationFilter(DataObjectData.DataTypeRef, dataType);
        }

        /// <summary>The methods that belong to the given class.</summary>
        public static AutoCompletionFilter Class(IBrowsable classBlock)
        {
            return new RelationFilter(MethodData.BelongsTo, classBlock);
        }

        /// <summary>The data blocks generated from the given block.</summary>
        public static AutoCompletionFilter IsGeneratedFrom(IBrowsable source)
        {
            return new RelationFilter(DataBlockData.IsGeneratedFrom, source);
        }

        /// <summary>The data blocks generated from the given master.</summary>
        public static AutoCompletionFilter GeneratedFromMaster(IBrowsable master)
        {
            return new RelationFilter(DataBlockData.GeneratedFromMaster, master);
        }

        private sealed class RelationFilter : AutoCompletionFilter, IBrowsingFilter
        {
            private readonly RelationId m_Relation;
            private readonly IBrowsable m_Target;

            public RelationFilter(RelationId relation, IBrowsable target)
            {
                m_Relation = relation;
                m_Target = target;
            }

            public override AutoCompletionFilterType Type => AutoCompletionFilterType.Complex;

            protected override IBrowsingFilter ToBrowsingFilterInternal()
            {
                // Returns this instance, so its MatchesFilter is the test used.
                return this;
            }

            public override void ToXml(XmlWriter writer)
            {
                writer.WriteStartElement("Relation");
                // Only the relation id is written, as an invariant-culture integer; two filters
                // that differ only in target give the same XML.
                writer.WriteAttributeString("Id", ((int)m_Relation).ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }

            public override bool Equals(AutoCompletionFilter other)
            {
                var filter = other as RelationFilter;
                // The two-argument Equals is object.Equals: targets are equal when both are null
                // or when the first one's Equals says so.
                return filter != null && filter.m_Relation == m_Relation && Equals(filter.m_Target, m_Target);
            }

            public override int GetHashCode()
            {
                // A null target adds 0, so the hash then comes from the relation alone.
                return m_Relation.GetHashCode() ^ (m_Target?.GetHashCode() ?? 0);
            }

            public bool MatchesFilter(IBrowsable browsable)
            {
                // A null browsable, or one without a core object, matches nothing.
                ICoreObject coreObject = browsable == null ? null : IecplUtilitiesFacade.Instance.GetCoreObjectFromBrowsable(browsable, true);
                if (coreObject == null)
                {
                    return false;
                }
                // The using block disposes the linked collection on every path, including the
                // returns inside it.
                using (ICoreObjectCollection linked = coreObject.GetLinkedObjects(m_Relation))
                {
                    if (m_Target == null)
                    {
                        // Any-link case: e.g. three linked objects match, none does not.
                        return linked != null && linked.Count > 0;
                    }
                    // The target is looked up again on every call; a target without a core object
                    // matches nothing.
                    ICoreObject target = IecplUtilitiesFacade.Instance.GetCoreObjectFromBrowsable(m_Target, true);
                    // E.g. Class(classBlock) keeps a method whose BelongsTo links include the
                    // class block's core object.
                    return linked != null && target != null && linked.Contains(target);
                }
            }

            public IBrowsingFilter Clone()
            {
                // Same relation and target, so the copy equals this filter under Equals.
                return new RelationFilter(m_Relation, m_Target);
            }
        }
    }
}
