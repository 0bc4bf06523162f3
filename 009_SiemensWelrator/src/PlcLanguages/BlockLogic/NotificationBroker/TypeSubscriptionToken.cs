/*
 * Identifies a subscription to the instances of one type, made either as a single or as a
 * collection subscription. Equality holds only between tokens of exactly the same runtime class
 * whose type and collection flag both match. The hash code and the == and != operators follow that
 * same rule, so the token can serve as a dictionary or set key. ToString yields only the numeric
 * type id.
 */
using System.Text;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    internal class TypeSubscriptionToken : ISubscriptionToken
    {
        #region members

        /// <summary>
        /// The type whose instances we want to subscribe to
        /// </summary>
        private readonly TypeId m_Type;

        private readonly bool m_IsCollection;

        #endregion // members

        #region ctor

        public TypeSubscriptionToken(TypeId type, bool isCollection)
        {
            m_Type = type;
            m_IsCollection = isCollection;
        }

        #endregion // ctor

        #region properties

        public TypeId Type
        {
            get { return m_Type; }
        }

        /// <summary>
        /// True, if this subscription is a collection subscription
        /// </summary>
        public bool IsCollection
        {
            get { return m_IsCollection; }
        }

        #endregion //properties

        #region operations

        public bool Equals(ISubscriptionToken token)
        {
            // A token of any other ISubscriptionToken implementation is never equal to this one.
            var subscriptionToken = token as TypeSubscriptionToken;
            if (subscriptionToken == null)
            {
                return false;
            }

            return Equals(subscriptionToken);
        }

        public bool Equals(TypeSubscriptionToken typeSubscriptionToken)
        {
            // The object cast keeps this null test from calling the overloaded == operator, which
            // would call back into Equals.
            if ((object) typeSubscriptionToken == null)
            {
                return false;
            }
            if (ReferenceEquals(this, typeSubscriptionToken))
            {
                return true;
            }
            // Requiring the exact runtime type means an instance of a derived class never equals a
            // base instance, even with the same fields.
            if (GetType() != typeSubscriptionToken.GetType())
            {
                return false;
            }
            return m_Type == typeSubscriptionToken.m_Type
                   && m_IsCollection == typeSubscriptionToken.m_IsCollection;
        }


        public override bool Equals(object obj)
        {
            return Equals(obj as TypeSubscriptionToken);
        }
        
        public override int GetHashCode()
        {
            // A type whose hash is h gives h for a single subscription and h*31 for a collection
            // subscription; equal tokens share the flag and type, so their hashes match.
            var multiplier = m_IsCollection ? 31 : 1;
            return m_Type.GetHashCode()*multiplier;
        }

        public static bool operator ==(TypeSubscriptionToken left, TypeSubscriptionToken right)
        {
            // Two null tokens compare equal, and a null left operand equals only a null right
            // operand.
            if ((object) left == null)
            {
                return (object) right == null;
            }

            return left.Equals(right);
        }

        public static bool operator !=(TypeSubscriptionToken left, TypeSubscriptionToken right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            // The collection flag is not printed, so two tokens that differ only in IsCollection
            // produce the same text.
            sb.Append((int) m_Type);

            return sb.ToString();
        }

        #endregion //operations
    }
}
