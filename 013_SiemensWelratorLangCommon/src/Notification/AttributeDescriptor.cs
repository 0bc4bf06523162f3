using System;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    /// Struct stores the AttributeSetId and the AttributeIndex, for the "ToDo" attributes, with the intension of caching this id and index pair to avoid lookups by attribute name. 
    /// This could become relevant for the performance of filtering meta notifications.
    /// </summary>
     [PublicUse]  
    public struct AttributeDescriptor : IEquatable<AttributeDescriptor>
    {
        #region Fields
        /// <summary>
        /// The set id and index are the only fields Equals compares; AttributeName is carried along
        /// but never takes part in equality.
        /// </summary>
        private readonly AttributeSetId m_ID;
        private readonly int m_Index;
        /// <summary>
        /// Marker values: Invalid is int.MinValue/-1, Any is -1/-1, and a whole-set descriptor is a
        /// real set id with index -1.
        /// </summary>
        private static readonly int s_AttributeSetIdOfInvalid = int.MinValue;
        private static readonly int s_AttributeSetIdOfAny = -1;
        private static readonly int s_IndexOfInvalid = -1;
        private static readonly int s_IndexOfAny = -1;
        /// <summary>
        /// Expando attributes share index -1 with Any, so an expando descriptor matches every
        /// attribute of its set in Equals.
        /// </summary>
        private static readonly int s_IndexOfExpando = -1;
        private static readonly string s_AttributeNameOfAny = string.Empty;
        #endregion
        #region Properties
        /// <summary>
        /// A not initialized AttributeDescriptor. Which means hat it stores no valid AttributeSetId and Attributeindex. This denotes a not cached but in any case valid AttributeDescriptor. 
        /// </summary>
        public static AttributeDescriptor Invalid { get; } = new AttributeDescriptor(s_AttributeSetIdOfInvalid, s_IndexOfInvalid, string.Empty);

        /// <summary>
        /// If Any is used than the result of a potential comparison is always true.
        /// </summary>
        public static AttributeDescriptor AnyOfAny { get; } = new AttributeDescriptor(s_AttributeSetIdOfAny, s_IndexOfAny, s_AttributeNameOfAny);

        public string AttributeName { get; }
        #endregion

        #region Construction
        // private to make it safe that in all instances of this type a valid AttributeSetId and Attribute were set.
        private AttributeDescriptor(AttributeSetId attributeSetId, int index, string attributeName) : this()
        {
            m_ID = attributeSetId;
            m_Index = index;
            AttributeName = attributeName;
        }
        #endregion Construction

        #region Creators
        /// <summary>
        /// Returns Invalid when the change carries no attribute set; a null change throws.
        /// </summary>
        public static AttributeDescriptor Create(IAttributeChange attributeChange)
        {
            if (attributeChange == null)
            {
                throw new ArgumentNullException(nameof(attributeChange));
            }

            if (attributeChange.AttributeSetInfo == null)
            {
                return Invalid;
            }
            else
            {
                // Expando attributes are taken by set id alone, so AttributeInfo is not read for
                // them.
                if (attributeChange.AttributeSetInfo.IsExpando)
                {
                    return new AttributeDescriptor(attributeChange.AttributeSetInfo.Id, s_IndexOfExpando, attributeChange.AttributeName);
                }
                else
                {
                    return new AttributeDescriptor(attributeChange.AttributeSetInfo.Id, attributeChange.AttributeInfo.Index, attributeChange.AttributeName);
                }
            }
        }

        public static AttributeDescriptor Create(IAttributeInfo attributeInfo)
        {
            if (attributeInfo == null)
            {
                throw new ArgumentNullException(nameof(attributeInfo));
            }

            if (attributeInfo.AttributeSet == null)
            {
                return Invalid;
            }
            else
            {
                return new AttributeDescriptor(attributeInfo.AttributeSet.Id, attributeInfo.Index, attributeInfo.Name);
            }
        }

        /// <summary>
        /// Builds a descriptor that matches any attribute of the given set, because Equals compares
        /// only set ids when either index is -1.
        /// </summary>
        public static AttributeDescriptor AnyOfAttributeSet(IAttributeSetInfo attributeSet)
        {
            if (attributeSet == null)
            {
                throw new ArgumentNullException(nameof(attributeSet));
            }

            return new AttributeDescriptor(attributeSet.Id, s_IndexOfAny, s_AttributeNameOfAny);
        }
        #endregion Creators

        #region Functions
        /// <summary>
        /// Checks run in order: Invalid against Invalid, then Invalid against anything else, then
        /// AnyOfAny, then any-index, then an exact match. Invalid has to be tested before Any,
        /// because AnyOfAny would otherwise also match Invalid.
        /// </summary>
        public bool Equals(AttributeDescriptor other)
        {
            // Invalid is only equal to Invalid, so an uncached descriptor never matches a real
            // attribute.
            if (m_ID == s_AttributeSetIdOfInvalid && m_Index == s_IndexOfInvalid && other.m_ID == s_AttributeSetIdOfInvalid && other.m_Index == s_IndexOfInvalid)
            {
                // if both are invalid the result is always true.
                return true;
            }

            if ((m_ID == s_AttributeSetIdOfInvalid && m_Index == s_IndexOfInvalid) ||
                (other.m_ID == s_AttributeSetIdOfInvalid && other.m_Index == s_IndexOfInvalid))
            {
                // only one of both is invalid, the result is always false.
                return false;
            }

            // AnyOfAny matches any valid descriptor, so this relation is not transitive.
            if ((m_ID == s_AttributeSetIdOfAny && m_Index == s_IndexOfAny) ||
                (other.m_ID == s_AttributeSetIdOfAny && other.m_Index == s_IndexOfAny))
            {
                // one of both is Any, the result is always true.
                return true;
            }

            if (m_Index == s_IndexOfAny || other.m_Index == s_IndexOfAny)
            {
                // one of both is Any Index, only the ID needs to be compared.
                return m_ID == other.m_ID;
            }

            // normal comparison
            return (m_ID == other.m_ID && m_Index == other.m_Index);
        }
        #endregion Functions
    }
}
