/*
 * Decides whether a core object change passes by running a validation delegate chosen at creation.
 * CreateValidByObjectId accepts only changes whose ObjectId is in the given list, while
 * AnyInstance accepts every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Common.Notification
{
    internal class ObjectIdFilter : IInstanceFilter
    {
        #region Fields
        private readonly Func<ObjectIdFilter, ICoreObjectChange, bool> m_Validate;
        private readonly IEnumerable<ObjectId> m_ValidObjectIds;
        #endregion

        #region Factory Functions
        /// <summary>
        /// Matches coreObjectChanges with valid objectIds.
        /// </summary>
        /// <param name="descriptor">Has been created via CreateValidByObjectId </param>
        /// <param name="coreObjectChange">The coreObjectChange to check.</param>
        /// <returns>True if the coreObjectChange matches the objectIds.</returns>
        internal static bool IsValidByObjectId(ObjectIdFilter descriptor, ICoreObjectChange coreObjectChange)
        {
            // A null id list means no restriction and accepts every change.
            if (descriptor.m_ValidObjectIds == null)
            {
                return true;
            }

            // The id sequence is kept as passed and enumerated on every check, so the cost grows
            // with its length unless it is a collection with its own Contains, such as a HashSet.
            return descriptor.m_ValidObjectIds.Contains(coreObjectChange.ObjectId);
        }
        #endregion Factory Functions

        #region Construction
        private ObjectIdFilter(Func<ObjectIdFilter, ICoreObjectChange, bool> validation, IEnumerable<ObjectId> validObjectIds)
        {
            m_Validate = validation;
            m_ValidObjectIds = validObjectIds;
        }

        public static ObjectIdFilter CreateValidByObjectId(IEnumerable<ObjectId> validObjectIds)
        {
            if (validObjectIds == null)
            {
                throw new ArgumentNullException(nameof(validObjectIds));
            }

            return new ObjectIdFilter(IsValidByObjectId, validObjectIds);
        }
        #endregion Construction

        #region IDescriptorFilter
        /// <summary>
        /// Init and Release do nothing; the filter holds no resources between them.
        /// </summary>
        public void Init()
        {
        }

        public void Release()
        {
        }

        public bool IsMatch(ICoreObjectChange coreObjectChange)
        {
            return m_Validate(this, coreObjectChange);
        }
        #endregion IDescriptorFilter
        /// <summary>
        /// Passes null ids, but its lambda never reads them and returns true for any change.
        /// </summary>
        public static ObjectIdFilter AnyInstance { get; } = new ObjectIdFilter((filter, coreObjectChange) => true, null);
    }
}
