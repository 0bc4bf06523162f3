/*
 * Holds a wire's connection to a part: the part's UId, the connection name and an optional comment
 * id and text. Each of its three UId views returns the part UId, and the two UpdateUId methods
 * rewrite that UId when UIds are renumbered.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.Connection;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection
{
    #region Class ConnectionToPartData
    internal class ConnectionToPartDataCurrent : IBaseConnectionCurrent, IIntegerUIdElementCurrent, IIntegerUIdElementEOM, IIntegerUIdElementAlgo, IUpdateUIdAlgo
    {
        public ConnectionToPartDataCurrent()
        {
        }

        #region IIntegerUIdElement members
        int? IIntegerUIdElementCurrent.UId
        {
            get { return PartUId; }
        }

        int? IIntegerUIdElementEOM.UId
        {
            get { return PartUId; }
        }

        int? IIntegerUIdElementAlgo.UId
        {
            get { return PartUId; }
        }

        /// <summary>
        /// Replaces the part UId only when it is set and equal to oldUId; for example PartUId 5
        /// with (5, 9) becomes 9, while 7 stays 7. It returns true whether or not anything changed.
        /// </summary>
        bool IUpdateUIdAlgo.UpdateUId(int oldUId, int newUId)
        {
            if (PartUId != null && PartUId == oldUId)
                PartUId = newUId;
            return true;
        }

        /// <summary>
        /// Leaves PartUId as it is when it is null, when the map is null or when the map has no
        /// entry for it; for example PartUId 5 with map {5 to 9} becomes 9. Returns true in every
        /// case.
        /// </summary>
        bool IUpdateUIdAlgo.UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            if (PartUId != null && oldToNewUId != null && oldToNewUId.ContainsKey(PartUId.Value))
                PartUId = oldToNewUId[PartUId.Value];
            return true;
        }
        #endregion

        #region properties
        public int? PartUId
        {
            get { return m_PartUId; }
            set { m_PartUId = value; }
        }

        public string ConnectionName
        {
            get { return m_ConnectionName; }
            set { m_ConnectionName = value; }
        }

        public int? CommentId
        {
            get { return m_CommentId; }
            set { m_CommentId = value; }
        }

        public string CommentString
        {
            get { return m_CommentString; }
            set { m_CommentString = value; }
        }
        #endregion
        #region private fields

        /// <summary>
        /// The backing fields are public, so they can be written directly without going through the
        /// properties.
        /// </summary>
        public int? m_PartUId;
        public string m_ConnectionName;
        public int? m_CommentId;
        public string m_CommentString;
        #endregion
    }
    #endregion
}
