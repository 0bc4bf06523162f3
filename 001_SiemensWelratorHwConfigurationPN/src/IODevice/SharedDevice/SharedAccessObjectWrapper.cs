/*
 * Wraps a core object as a node in a tree of shared access objects, with a parent link and a list
 * of children.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    internal class SharedAccessObjectWrapper
    {
        private ICoreObject m_SharedObject;
        private List<SharedAccessObjectWrapper> m_Children = new List<SharedAccessObjectWrapper>();
        private SharedAccessObjectWrapper m_Parent;

        public ICoreObject SharedAccessObject
        {
            get { return m_SharedObject; }
        }

        /// <summary>
        /// The list itself is returned, so callers add children through it; adding a child does not
        /// set that child's Parent, which must be assigned separately.
        /// </summary>
        public List<SharedAccessObjectWrapper> Children
        {
            get { return m_Children;}
        }

        public SharedAccessObjectWrapper Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        public SharedAccessObjectWrapper(ICoreObject sharedObject)
        {
            m_SharedObject = sharedObject;
        }
    }
}
