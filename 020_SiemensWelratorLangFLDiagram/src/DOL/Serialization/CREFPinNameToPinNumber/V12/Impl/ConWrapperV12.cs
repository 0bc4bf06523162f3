/*
 * Wraps one V12 connection for the pin-name-to-number algorithm and exposes its name, its part UId
 * and whether it is a part connection. Name and part UId are read only from a
 * ConnectionToPartDataV12 and are null for any other kind, so callers can check IsPartConnection
 * first. The raw connection stays reachable through Con, so the call part and the wire can find it
 * in their own lists.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.V12.Impl
{
    internal class ConWrapperV12 : IConCREFPinNameToPinNumberAlgo
    {
        private IBaseConnectionV12 m_Con;

        public ConWrapperV12(IBaseConnectionV12 con)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }

            m_Con = con;
        }

        public IBaseConnectionV12 Con
        {
            get
            {
                return m_Con;
            }
        }

        public string ConnectionName
        {
            get
            {
                string ret = null;
                if (m_Con is ConnectionToPartDataV12)
                {
                    ret = ((ConnectionToPartDataV12)m_Con).ConnectionName;
                }

                return ret;
            }
        }
        
        public bool IsPartConnection
        {
            get
            {
                return m_Con is ConnectionToPartDataV12;
            }
        }

        public int? PartUId
        {
            get
            {
                int? ret = null;
                if (m_Con is ConnectionToPartDataV12)
                {
                    ret = ((ConnectionToPartDataV12)m_Con).PartUId;
                }

                return ret;
            }
        }
    }
}
