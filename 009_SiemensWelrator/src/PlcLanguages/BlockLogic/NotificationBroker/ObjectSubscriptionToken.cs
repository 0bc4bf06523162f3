using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Siemens.Automation.ObjectFrame;
using ObjectId = Siemens.Automation.ObjectFrame.ObjectId;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    /// <summary>
    /// Identifies a subscription to an object based notifications.
    /// </summary>
    [SuppressMessage("Siemens.STACoder", "793:NoNonDeterministicBehaviorInGetHashCodeRule", Justification = "Version generated.")]
    internal class ObjectSubscriptionToken : ISubscriptionToken, IEquatable<ISubscriptionToken>, IEquatable<object>
    {
        /// <summary>
        /// An object id identifies the subscription.
        /// </summary>
        private readonly ObjectId m_ObjectId;

        /// <summary>
        /// Used as a dictionary key in the broker. Equality and hash both depend only on this id.
        /// </summary>
        public ObjectId ObjectId
        {
            get { return m_ObjectId; }
        }

        /// <summary>
        /// Creates a token for the given object id.
        /// </summary>
        /// <param name="objectId">The id of the object of interest.</param>
        public ObjectSubscriptionToken(ObjectId objectId)
        {
            m_ObjectId = objectId;
        }

        #region IEquatable

        /// <summary>
        /// Determines whether the current parameter is equal to the current subscription token.
        /// </summary>
        /// <param name="token">Subscription token that should be compared.</param>
        /// <returns>False if the specified object is not equal to the current subscription, true otherwise.</returns>
        public bool Equals(ISubscriptionToken token)
        {
            // Other ISubscriptionToken kinds never equal this token, even when they carry the same
            // object id.
            var otherTokenAsObjectToken = token as ObjectSubscriptionToken;

            if (otherTokenAsObjectToken == null)
            {
                return false;
            }

            return Equals(otherTokenAsObjectToken);
        }

        /// <summary>
        /// Determines whether the current parameter is equal to the current subscription token.
        /// </summary>
        /// <param name="objectSubscriptionToken">Object subscription token that should be compared.</param>
        /// <returns>False if the specified object is not equal to the current subscription, true otherwise.</returns>
        public bool Equals(ObjectSubscriptionToken objectSubscriptionToken)
        {
            // The cast to object avoids calling the overloaded == operator, which would recurse
            // back into Equals.
            if ((object)objectSubscriptionToken == null)
            {
                return false;
            }

            if (ReferenceEquals(this, objectSubscriptionToken))
            {
                return true;
            }
            // A derived token type never equals a base token with the same id.
            if (GetType() != objectSubscriptionToken.GetType()) return false;
            return m_ObjectId == objectSubscriptionToken.m_ObjectId;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current subscription.
        /// </summary>
        /// <param name="obj">The compared object.</param>
        /// <returns>False if the specified object is not equal to the current subscription, true otherwise.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ObjectSubscriptionToken);
        }
        #endregion

        #region methods
        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Uses the same id that Equals compares, so equal tokens hash alike as dictionary keys
            // require.
            return m_ObjectId.GetHashCode();
        }

        #endregion

        #region operators
        public static bool operator == (ObjectSubscriptionToken left, ObjectSubscriptionToken right)
        {
            // Two null tokens are equal. The casts avoid recursing into this operator.
            if ((object)left == null)
            {
                return (object)right == null;
            }

            return left.Equals(right);
        }

        public static bool operator !=(ObjectSubscriptionToken left, ObjectSubscriptionToken right)
        {
            return !(left==right);
        }

        #endregion

        /// <inheritdoc />
        public override string ToString()
        {
            var sb = new StringBuilder();
            // The text is the object id alone.
            sb.Append(m_ObjectId);
            return sb.ToString();
        }
    }


}
