/*
 * Holds one connection to a part pin: the part UId, the pin name, and an optional comment id and
 * text. The same values are reachable both as public fields and through properties over those
 * fields.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection
{
    class ConnectionToPartDataV11 : IBaseConnectionV11
    {
        /// <summary>
        /// WireDataV11.CopyTo reads PartUId.Value, so a connection added to a wire needs a part
        /// UId.
        /// </summary>
        public int? m_PartUId;
        public string m_ConnectionName;
        public int? m_CommentId;
        public string m_CommentString;

        #region Properties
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
    }
}
