// The program's direct reads of the F-data of a controller's objects over an OMS+ connection, for the comparison hook of
// the PLC languages: an object's F-flag and checksum (by RID, from the session's proxy tree) and the F-program info of
// the F-control (its F-data entry, converted as the ES version online says). The reads go through the framework's
// OMS+ objects, as OmsObjectAccessBase reads them (the same attribute ids); their stand-ins reach no controller, so a
// read fails as "not connected", and the F-program info reads as none.
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Reads F-data of the objects of one OMS+ connection, keyed by RID.
    /// </summary>
    internal class DirectSplHookOmsAccess : IDirectSplHookOmsAccess
    {
        private readonly IEsVersionAccess m_EsVersionAccess;

        private readonly IOnlineConverterFactory m_ConverterFactory;

        private readonly IOMSConnection m_OmsConnection;

        public DirectSplHookOmsAccess(IEsVersionAccess esVersionAccess, IOnlineConverterFactory converterFactory, IOMSConnection omsConnection)
        {
            m_EsVersionAccess = esVersionAccess;
            m_ConverterFactory = converterFactory;
            m_OmsConnection = omsConnection;
        }

        private ClientSession Session => m_OmsConnection.ClientSession;

        /// <summary>Whether the object of the RID carries the F-flag; an object that is not there is not used.</summary>
        public bool IsUsedInFProgram(uint objectRid)
        {
            Object omsObject = FindObject(objectRid);
            return omsObject != null && (omsObject.Flags & OmsObjectAccessBase.FailsafeFlag) != 0;
        }

        /// <summary>The checksum the object of the RID holds (the block CRC the download writes into it).</summary>
        public uint GetBlockCrc(uint objectRid)
        {
            Object omsObject = FindObject(objectRid);
            if (omsObject == null)
            {
                OmsObjectAccessBase.HandleOmsResult(new Error(-12));
            }

            using (var value = new Value())
            {
                OmsObjectAccessBase.HandleOmsResult(omsObject.GetVariable(new Aid(OmsObjectAccessBase.CheckSumAid), value));
                uint crc = 0;
                OmsObjectAccessBase.HandleOmsResult(value.GetValue(ref crc));
                return crc;
            }
        }

        /// <summary>
        /// The F-program info of the F-control; null where there is no F-control, no F-program info in it, or the ES
        /// version online has none (below 14).
        /// </summary>
        public IFailsafeProgramInfo GetFailsafeProgramInfo()
        {
            Object failsafeControl = FindObject(FailsafeControl.ObjectRid);
            Version esVersion = m_EsVersionAccess.GetEsVersionRemote(Session);
            if (failsafeControl == null || esVersion.Major < 14)
            {
                return null;
            }

            byte[] bytes;
            try
            {
                bytes = OmsObjectAccessBase.ReadEntry(failsafeControl, OmsSparseArrayKeys.KeyFailsafeProgramInfo);
            }
            catch (Interface.Exceptions.OMS.FOnlineOmsAccessException)
            {
                return null;
            }

            return m_ConverterFactory.GetConverter(esVersion).ConvertStreamToBlObject(bytes);
        }

        /// <summary>The object of the RID in the session's proxy tree; null where there is none (code -12).</summary>
        private Object FindObject(uint objectRid)
        {
            Object omsObject = null;
            Error error = Session.ProxyObjectRoot.GetObjectFromID(objectRid, ref omsObject);
            if (error.Failed && error.CodeNumber == -12)
            {
                return null;
            }

            OmsObjectAccessBase.HandleOmsResult(error);
            return omsObject;
        }
    }
}
