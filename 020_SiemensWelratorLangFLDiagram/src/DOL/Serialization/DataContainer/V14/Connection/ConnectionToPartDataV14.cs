/*
 * Describes a wire's connection to a named connection point of a part, with the part UId and an
 * optional comment id and string. The fields are public as well as wrapped by properties, so
 * writing through either one changes the same value.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection
{
    internal class ConnectionToPartDataV14 : IBaseConnectionV14, IIntegerUIdElementV14
    {
        public int? m_PartUId;
        public string m_ConnectionName;
        public int? m_CommentId;
        public string m_CommentString;

        public int? PartUId
        {
            get
            {
                return m_PartUId;
            }
            set
            {
                m_PartUId = value;
            }
        }

        public string ConnectionName
        {
            get
            {
                return m_ConnectionName;
            }
            set
            {
                m_ConnectionName = value;
            }
        }

        public int? CommentId
        {
            get
            {
                return m_CommentId;
            }
            set
            {
                m_CommentId = value;
            }
        }

        public string CommentString
        {
            get
            {
                return m_CommentString;
            }
            set
            {
                m_CommentString = value;
            }
        }

        /// <summary>
        /// Through IIntegerUIdElementV14 the connection reports the UId of the part it points to
        /// rather than an id of its own. This is null when no part UId is set.
        /// </summary>
        int? IIntegerUIdElementV14.UId
        {
            get
            {
                return m_PartUId;
            }
        }
    }
}
