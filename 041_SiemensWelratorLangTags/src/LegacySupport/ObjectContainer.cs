/*
 * Wraps a single core object so it can be passed where an ICoreObjectProvider is expected; both
 * interface members return that one object, alone or as a one-element sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Tags.LegacySupport
{
    internal class ObjectContainer : ICoreObjectProvider
    {
        private readonly ICoreObject m_CoreObject;

        public ObjectContainer(ICoreObject containedObject)
        {
            // Null is rejected here, so neither property ever returns null.
            if (containedObject == null)
            {
                throw new System.ArgumentNullException(nameof(containedObject));
            }

            m_CoreObject = containedObject;
        }

        ICoreObject ICoreObjectProvider.CoreObject
        {
            get { return m_CoreObject; }
        }

        IEnumerable<ICoreObject> ICoreObjectProvider.CoreObjects
        {
            get { return Enumerable.Repeat(m_CoreObject, 1); }
        }
    }
}
