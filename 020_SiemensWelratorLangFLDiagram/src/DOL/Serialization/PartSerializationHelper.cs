/*
 * Default pin lookup for parts during serialization: the pin name is parsed into a pin id, and the
 * part's access helper is asked for the matching connection.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization
{
    internal class PartSerializationHelper : IPartSerializationHelper
    {
        #region fields

        private IFLDPart m_Part;

        #endregion

        #region constructor

        internal PartSerializationHelper(IFLDPart part)
        {
            if (part == null)
                throw new ArgumentNullException("part");

            m_Part = part;
        }

        #endregion

        protected IFLDPart Part
        {
            get { return m_Part; }
        }

        public virtual bool GetConnection(string pinnameStr, out IFLDPartConnectionInternalUId pid, out IFLDPartConnection connection)
        {
            // pid is always assigned from the parsed name, even when the connection lookup then
            // fails.
            pid = PinID.FromString(pinnameStr);
            return Part.AccessHelper.TryGetConnection(pid, out connection);

        }
    }
}
