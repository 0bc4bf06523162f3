/*
 * Keeps two keyed lookups of core objects, one for folders and one for other objects, which
 * callers fill and prune through separate add and remove methods. Enumerating the container yields
 * every folder entry first and then every object entry, so a key present in both lookups is
 * returned twice.
 */
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class FolderStructureObjectContainer : IEnumerable<KeyValuePair<string, ICoreObject>>
    {
        #region Variables

        /// <summary>
        /// Objects and folders are kept in separate dictionaries, so the same key can exist in both
        /// without conflict.
        /// </summary>
        private Dictionary<string, ICoreObject> m_ExistingObjects = new Dictionary<string, ICoreObject>();
        private Dictionary<string, ICoreObject> m_ExistingFolders = new Dictionary<string, ICoreObject>();

        #endregion Variables

        #region Methods

        public void AddObject(string key, ICoreObject coreObject)
        {
            // Dictionary.Add throws ArgumentException if the key is already present, instead of
            // replacing the stored object.
            m_ExistingObjects.Add(key, coreObject);
        }

        public void AddFolder(string key, ICoreObject coreObject)
        {
            m_ExistingFolders.Add(key, coreObject);
        }

        public void RemoveFolder(string key)
        {
            // Removing a key that is not present does nothing.
            m_ExistingFolders.Remove(key);
        }

        public void RemoveObject(string key)
        {
            m_ExistingObjects.Remove(key);
        }

        public void Clear()
        {
            m_ExistingObjects = new Dictionary<string, ICoreObject>();
            m_ExistingFolders = new Dictionary<string, ICoreObject>();
        }

        public bool ContainsFolderKey(string key)
        {
            return m_ExistingFolders.ContainsKey(key);
        }

        public bool ContainsObjectKey(string key)
        {
            return m_ExistingObjects.ContainsKey(key);
        }

        public ICoreObject GetFolder(string key)
        {
            // Throws KeyNotFoundException for an unknown key; use TryGetFolder when the key may be
            // missing.
            return m_ExistingFolders[key];
        }

        public bool TryGetFolder(string key, out ICoreObject folder)
        {
            // A missing key gives false and sets folder to null.
            if(!m_ExistingFolders.ContainsKey(key))
            {
                folder = null;
                return false;
            }

            folder = m_ExistingFolders[key];
            return true;
        }

        public IEnumerator<KeyValuePair<string, ICoreObject>> GetEnumerator()
        {
            // Entries are produced lazily, so changing the container while a caller is still
            // enumerating it can make the dictionary enumerator throw.
            foreach(KeyValuePair<string, ICoreObject> existingObject in m_ExistingFolders)
                yield return existingObject;

            foreach(KeyValuePair<string, ICoreObject> existingObject in m_ExistingObjects)
                yield return existingObject;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator returns the generic one, so both give the same order.
            return GetEnumerator();
        }

        #endregion Methods

    }
}
