/*
 * Adapts a current-version connection-to-part data object to the connection-name interface used by
 * UpdateConnectionNameAlgo. Create wraps only ConnectionToPartDataCurrent instances and returns
 * null for any other connection, so callers must drop null results. The name is read and written
 * straight through to the wrapped object, and PartUId reports 0 when the wrapped part UId has no
 * value.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Wire.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Box.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Current.Impl
{
    internal class UpdateConnectionNameConnectionCurrent : IUpdateConnectionNameConnection
    {
        private ConnectionToPartDataCurrent m_Con;

        /// <summary>
        /// The constructor is private, so Create is the only way in, and the wrapped object is
        /// never null when created through it.
        /// </summary>
        private UpdateConnectionNameConnectionCurrent(ConnectionToPartDataCurrent con)
        {
            m_Con = con;
        }

        public static IUpdateConnectionNameConnection Create(IBaseConnectionCurrent baseCon)
        {
            if ((baseCon is ConnectionToPartDataCurrent))
            {
                return new UpdateConnectionNameConnectionCurrent((ConnectionToPartDataCurrent)baseCon);
            }

            return null;
        }

        public string ConnectionName
        {
            get
            {
                return m_Con.ConnectionName;
            }
            set
            {
                m_Con.ConnectionName = value;
            }
        }

        public int PartUId
        {
            get
            {
                return m_Con.PartUId.GetValueOrDefault();
            }
        }
    }
}
