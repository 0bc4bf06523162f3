using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common
{
    /// <summary>
    /// Holds values per object id outside the object's own data, so they stay readable while that
    /// object is being deleted.
    /// </summary>
    internal class FomTransientStorage : AbstractDlc, IFomTransientStorage
    {
        #region Member Variables

        /// <summary>
        /// Created lazily on first use and dropped on detach, so no map exists until a value is
        /// set.
        /// </summary>
        private IDictionary<ObjectId, IDictionary<string, object>> m_DataDictionaryStorage;

        /// <summary>
        /// This map has the same capabilities as ObjectData property but is suitable even during deletion process. During deletion
        /// process ObjectData is detached.
        /// <para>Don't use it as usual object data map, it is intended to store data shortly before object deletion process. Nearly all such data will be removed
        /// after finishing deletion process. Currently we have two posibilities for cleaning data:
        /// - when deleting failsafe container, we assume that the signalling and behavioral component storage is already used up and we are cleaning all of its data;
        /// is it a safe assumption?
        /// - SingleObjectDeletionFinishedEvent/MultipleObjectsDeletionFinishedEvent occurs, but unfortunately we don't know which object was matters,
        /// as we have only OCE's ids.
        /// - in all other cases we have undefined persistence level, that's why we lose data :-(.</para>
        /// </summary>
        private IDictionary<ObjectId, IDictionary<string, object>> DataDictionary
            => m_DataDictionaryStorage ??
               (m_DataDictionaryStorage = new Dictionary<ObjectId, IDictionary<string, object>>());

        #endregion

        #region Constructors
        private FomTransientStorage()
        {
        }
        #endregion

        #region IFomTransientStorage Interface Implementation
        /// <summary>
        /// <see cref="IFomTransientStorage.SetPropertyValue"/>
        /// </summary>
        /// <param name="objectId"><see cref="IFomTransientStorage.SetPropertyValue(ObjectId, string, object)"/></param>
        /// <param name="propertyName"><see cref="IFomTransientStorage.SetPropertyValue(ObjectId, string, object)"/></param>
        /// <param name="propertyValue"><see cref="IFomTransientStorage.SetPropertyValue(ObjectId, string, object)"/></param>
        public void SetPropertyValue(ObjectId objectId, string propertyName, object propertyValue)
        {
            // Creates an inner map the first time an object id is used. A later set of the same
            // name overwrites the earlier value.
            if (!DataDictionary.ContainsKey(objectId))
            {
                DataDictionary.Add(objectId, new Dictionary<string, object>());
            }
            DataDictionary[objectId][propertyName] = propertyValue;
        }

        /// <summary>
        /// <see cref="IFomTransientStorage.TryGetPropertyValue"/>
        /// </summary>
        /// <param name="objectId"><see cref="IFomTransientStorage.TryGetPropertyValue(ObjectId, string, out object)"/></param>
        /// <param name="propertyName"><see cref="IFomTransientStorage.TryGetPropertyValue(ObjectId, string, out object)"/></param>
        /// <param name="propertyValue"><see cref="IFomTransientStorage.TryGetPropertyValue(ObjectId, string, out object)"/></param>
        /// <returns><see cref="IFomTransientStorage.TryGetPropertyValue(ObjectId, string, out object)"/></returns>
        public bool TryGetPropertyValue(ObjectId objectId, string propertyName, out object propertyValue)
        {
            // Lookup goes through DataDictionary, which creates the outer map even when only
            // reading.
            if (DataDictionary.ContainsKey(objectId) && DataDictionary[objectId].TryGetValue(propertyName, out propertyValue))
            {
                return true;
            }
            propertyValue = null;
            return false;
        }
        #endregion

        #region AbstractDlc Overrides

        /// <summary>
        /// <see cref="AbstractDlc.OnPreDetach"/>
        /// </summary>
        protected override void OnPreDetach()
        {
            // base call for detach is essential!
            base.OnPreDetach();
            // Clears the values of every object on detach. Values never read before detach are
            // lost.
            CleanUp();
        }
        #endregion

        #region Service Methods

        private void CleanUp()
        {
            // Clearing before dropping the reference empties the map for any code that still holds
            // this instance.
            m_DataDictionaryStorage?.Clear();
            m_DataDictionaryStorage = null;
        }

        #endregion
    }
}
