/*
 * Immutable pair of a relation identifier and an integer index. It is built either through
 * FromIndexAndRelation or as the default value of RelationIdentifier.None with index -1.
 * HasExternalLink holds only when both a relation is set and the index is non-negative.
 */
using System;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal sealed class FixedIndex
    {
        internal static readonly int InvalidIndex = -1;

        /// <summary>
        /// Shared default instance. Because the setters are private and only constructors assign
        /// them, it cannot be altered.
        /// </summary>
        internal static readonly FixedIndex Invalid = new FixedIndex();

        internal FixedIndex()
        {
            this.Relation = RelationIdentifier.None;
            this.Index = FixedIndex.InvalidIndex;
        }

        private FixedIndex(RelationIdentifier relationIdentifier, int idx)
        {
            this.Relation = relationIdentifier;
            this.Index = idx;
        }

        internal int Index { get; private set; }

        internal RelationIdentifier Relation { get; private set; }

        internal bool HasExternalLink
        {
            get
            {
                return this.Relation != RelationIdentifier.None && this.Index >= 0;
            }
        }

        public override string ToString()
        {
            var relation = (int)Relation;
            // Relation as its integer value, a colon, then the index: relation value 3 with index
            // 7 gives "3:7".
            return relation.ToString() + (":" + this.Index.ToString());
        }

        internal static FixedIndex FromIndexAndRelation(RelationIdentifier rel, int idx)
        {
            return new FixedIndex(rel, idx);
        }
    }
}
