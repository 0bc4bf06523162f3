using System;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation
{
    /// <summary>
    /// Represents a container of information about a concrete <see cref="IAttributeSetInfo"/>
    /// and the set of <see cref="IAttributeInfo">attributes</see> on it, used in derived implementations
    /// of a <see cref="IFingerprintInvalidator">fingerprint-invalidator</see> to subscribe to changes.
    /// </summary>
    public struct ObservedAttributeSetInfo
    {
        private readonly AttributeSetId m_AttributeSetID;
        private readonly int[]          m_AttributeIDs;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservedAttributeSetInfo"/> struct.
        /// </summary>
        /// <param name="attributeSetInfo">
        ///     The <see cref="IAttributeSetInfo"/> instance that <see cref="AttributeSetId"/> value is taken from.
        ///     Must not be <c>null</c>.
        /// </param>
        /// <param name="attributeNames">
        ///     A collection of attribute-names within the given <paramref name="attributeSetInfo"/>.
        ///     Must not be <c>null</c>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     If <paramref name="attributeSetInfo"/> or <paramref name="attributeNames"/> are <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">If one of the attribute-names is not valid within the given attribute-set</exception>
        public ObservedAttributeSetInfo(IAttributeSetInfo attributeSetInfo, params string[] attributeNames)
        {
            if (attributeSetInfo == null)
            {
                throw new ArgumentNullException(nameof(attributeSetInfo), "The parameter must not be NULL!");
            }

            if (attributeNames == null)
            {
                throw new ArgumentNullException(nameof(attributeNames), "The parameter must not be NULL!");
            }

            // The set id is read from the given info, and the names are resolved against that same
            // info. This keeps the ids consistent with the set.
            m_AttributeSetID    = attributeSetInfo.Id;
            m_AttributeIDs      = CreateValidatedArrayOfAttributeIDs(attributeSetInfo, attributeNames);
        }

        /// <summary>
        /// Gets the <see cref="AttributeSetId"/> of the <see cref="IAttributeSetInfo">attribute-set</see>
        /// this instance relates to.
        /// </summary>
        /// <value>
        /// The attribute-set-ID.
        /// </value>
        public AttributeSetId AttributeSetID => m_AttributeSetID;

        /// <summary>
        /// Gets the attribute-IDs contained in this instance.
        /// </summary>
        /// <value>
        /// The attribute-IDs.
        /// </value>
        /// <remarks>
        /// The attribute-IDs are in order of the initially supplied list of attribute-names.
        /// </remarks>
        public int[] AttributeIDs => m_AttributeIDs;

        private static int[] CreateValidatedArrayOfAttributeIDs(IAttributeSetInfo attributeSetInfo, string[] attributeNames)
        {
            // The result keeps the order of the given names, including duplicates. An empty name
            // array gives an empty id array rather than an error.
            var resultIDs       = new int[attributeNames.Length];
            var attributeInfos  = attributeSetInfo.Attributes;

            for (int i = 0; i < attributeNames.Length; i++)
            {
                // A negative index marks an unknown name. The first unknown name aborts
                // construction, so an instance never holds a negative id.
                resultIDs[i] = attributeInfos.GetIndex(attributeNames[i]);

                if (resultIDs[i] < 0)
                {
                    throw new ArgumentException("The attribute name " + attributeNames[i] + " is not a valid attribute in the attribute-set "
                                          + attributeSetInfo.FullName);
                }
            }

            return resultIDs;
        }
    }
}
