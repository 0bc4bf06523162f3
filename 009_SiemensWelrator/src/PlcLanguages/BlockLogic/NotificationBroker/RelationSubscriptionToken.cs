using System;
using System.Text;
using ObjectId = Siemens.Automation.ObjectFrame.ObjectId;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    /// <summary>
    /// Identifies a subscription to the notifications of one relation of a parent object: the parent's
    /// object id and the relation id together. The same parent with another relation is another token.
    /// </summary>
    internal class RelationSubscriptionToken : ISubscriptionToken, IEquatable<ISubscriptionToken>
    {
        private readonly ObjectId m_ParentId;

        private readonly int m_RelationId;

        /// <summary>
        /// The id of the parent object whose relation is observed.
        /// </summary>
        public ObjectId ParentId
        {
            get { return m_ParentId; }
        }

        /// <summary>
        /// The id of the observed relation in the parent.
        /// </summary>
        public int RelationId
        {
            get { return m_RelationId; }
        }

        /// <summary>
        /// Creates a token for the given relation of the given parent.
        /// </summary>
        public RelationSubscriptionToken(ObjectId parentId, int relationId)
        {
            m_ParentId = parentId;
            m_RelationId = relationId;
        }

        /// <summary>
        /// Other kinds of token never equal this one.
        /// </summary>
        public bool Equals(ISubscriptionToken token)
        {
            var other = token as RelationSubscriptionToken;
            if ((object)other == null)
            {
                return false;
            }

            return m_ParentId == other.m_ParentId && m_RelationId == other.m_RelationId;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as ISubscriptionToken);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return m_ParentId.GetHashCode() * 31 + m_RelationId;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(m_ParentId).Append('/').Append(m_RelationId);
            return sb.ToString();
        }
    }
}
