/*
 * Holds a wire's connection to a reference by the reference's UId. Its three UId views return that
 * UId, and the two UpdateUId methods rewrite it when UIds are renumbered.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection
{
    #region class ConnectionToReferenceData
    internal class ConnectionToReferenceDataCurrent : IBaseConnectionCurrent, IConnectionToReferenceAlgo, IIntegerUIdElementCurrent, IIntegerUIdElementEOM, IIntegerUIdElementAlgo, IUpdateUIdAlgo
    { 
        public ConnectionToReferenceDataCurrent()
        {
        }

        #region IConnectionToReference members
        /// <summary>
        /// Not nullable, so the UId views never return null; a new instance starts at 0.
        /// </summary>
        public int ReferenceUId
        {
            get; set;
        }
        #endregion

        #region IIntegerUIdElement members
        int? IIntegerUIdElementCurrent.UId
        {
            get { return ReferenceUId; }
        }

        int? IIntegerUIdElementEOM.UId
        {
            get { return ReferenceUId; }
        }

        int? IIntegerUIdElementAlgo.UId
        {
            get { return ReferenceUId; }
        }

        /// <summary>
        /// Replaces ReferenceUId only if it equals oldUId, and returns true whether or not it
        /// changed.
        /// </summary>
        bool IUpdateUIdAlgo.UpdateUId(int oldUId, int newUId)
        {
            if (ReferenceUId == oldUId)
                ReferenceUId = newUId;
            return true;
        }

        /// <summary>
        /// A null map or a UId without an entry leaves ReferenceUId as it is; for example 3 with
        /// map {3 to 8} becomes 8. Returns true in every case.
        /// </summary>
        bool IUpdateUIdAlgo.UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            if (oldToNewUId != null && oldToNewUId.ContainsKey(ReferenceUId))
                ReferenceUId = oldToNewUId[ReferenceUId];
            return true;
        }
        #endregion
    }
    #endregion
}
