/*
 * Exposes one relation of an ident container as a list of external objects, going through the
 * bearer's IdentContainer core object on every call. Each read asks the container for a fresh
 * linked-object collection and disposes it when done, so nothing is cached between calls. Objects
 * passed in must be ExternalObjectUsingObjectFrame instances, because they are unwrapped to their
 * core object before linking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal sealed class LinkAbstractionUsingObjectFrame : ILinkAbstraction
    {
        private readonly ManagerStorageObjectUsingObjectFrame m_LinkBearer;
        private readonly RelationId m_RelationId;

        public LinkAbstractionUsingObjectFrame(ManagerStorageObjectUsingObjectFrame linkBearer, RelationId relationId)
        {
            if (linkBearer == null)
            {
                throw new ArgumentNullException(nameof(linkBearer));
            }

            m_LinkBearer = linkBearer;
            m_RelationId = relationId;
        }

        /// <summary>
        /// This is an iterator: the linked collection is fetched on the first MoveNext and disposed
        /// when enumeration ends or the enumerator is disposed. Null entries are skipped here,
        /// while the indexer and TryGetIndexOfObject use raw collection positions.
        /// </summary>
        public IEnumerable<IExternalObject> GetObjects()
        {
            using (var linkedObjectsCol = m_LinkBearer.IdentContainer.GetLinkedObjects(m_RelationId))
            {
                foreach (var o in linkedObjectsCol.Cast<ICoreObject>()
                             .Where(x => x != null)
                             .Select(x => (IExternalObject)new ExternalObjectUsingObjectFrame(x)))
                {
                    yield return o;
                }
            }
        }

        public int AddObject(IExternalObject externalObject)
        {
            if (externalObject == null)
            {
                throw new ArgumentNullException(nameof(externalObject));
            }

            // Any other IExternalObject implementation fails this cast with InvalidCastException.
            var co = ((ExternalObjectUsingObjectFrame)externalObject).Get();
            return m_LinkBearer.IdentContainer.AddLink(m_RelationId, co);
        }

        public void RemoveObject(IExternalObject externalObject)
        {
            var co = ((ExternalObjectUsingObjectFrame)externalObject).Get();
            m_LinkBearer.IdentContainer.RemoveLink(m_RelationId, co);
        }

        public IExternalObject this[int index]
        {
            get
            {
                using (var linkedObjectsCol = m_LinkBearer.IdentContainer.GetLinkedObjects(m_RelationId))
                {
                    // The element is wrapped before the using block disposes the collection that
                    // produced it.
                    return new ExternalObjectUsingObjectFrame(linkedObjectsCol[index]);
                }
            }
        }

        public bool TryGetIndexOfObject(IExternalObject externalObject, out int index)
        {
            using (var linkedObjectsCol = m_LinkBearer.IdentContainer.GetLinkedObjects(m_RelationId))
            {
                index = linkedObjectsCol.IndexOf(externalObject.Get());
            }

            // The collection's IndexOf yields -1 for an object that is not linked, which maps to
            // false here.
            return index != -1;
        }
    }
}
