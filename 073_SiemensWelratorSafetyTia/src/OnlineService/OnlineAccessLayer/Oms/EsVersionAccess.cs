/*
 * Reads and writes the safety ES version stored under one attribute of the PLC object, in two
 * ways. One way goes through the object in the session's proxy tree (GetEsVersionFromObjectId,
 * SetEsVersionFromId). The other calls the session's remote variable methods with the object's RID
 * (GetEsVersionRemote, SetEsVersionRemote). Both ways convert with ToValue and ToVersion. Every
 * failed OMS+ result becomes an FOnlineOmsAccessException through HandleOmsResult.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Reads and writes the safety ES version in the attribute of the PLC object that the
    /// background reader reads it from. The version is kept as four bytes: major, minor, build and
    /// revision (a missing part counts as 0).
    /// </summary>
    internal class EsVersionAccess : IEsVersionAccess
    {
        private const uint PlcObjectRid = 1u;

        private const uint EsVersionAid = 8022u;

        public Version GetEsVersionFromObjectId(ClientSession clientSession)
        {
            Object plcObject = GetPlcObject(clientSession);
            using (var value = new Value())
            {
                HandleOmsResult(plcObject.GetVariable(new Aid(EsVersionAid), value));
                return ToVersion(value);
            }
        }

        /// <summary>
        /// Unlike GetEsVersionFromObjectId, this needs no proxy object. It reads the attribute by
        /// RID through the session call, so it works without first looking the object up in the
        /// proxy tree.
        /// </summary>
        public Version GetEsVersionRemote(ClientSession clientSession)
        {
            var value = new Value();
            try
            {
                var requestData = -1;
                HandleOmsResult(clientSession.GetVariableRemote(new Rid(PlcObjectRid), new Aid(EsVersionAid), ref value, ref requestData));
                return ToVersion(value);
            }
            finally
            {
                // value is passed by ref, so the call may replace it. The finally disposes
                // whatever Value the variable holds afterwards, and the null check covers a call
                // that leaves it null.
                value?.Dispose();
            }
        }

        public void SetEsVersionRemote(ClientSession clientSession, Version compatibilityVersion)
        {
            using (var value = ToValue(compatibilityVersion))
            {
                var requestData = -1;
                HandleOmsResult(clientSession.SetVariableRemote(new Rid(PlcObjectRid), new Aid(EsVersionAid), value, 0, ref requestData));
            }
        }

        public void SetEsVersionFromId(ClientSession clientSession, Version compatibilityVersion)
        {
            Object plcObject = GetPlcObject(clientSession);
            using (var value = ToValue(compatibilityVersion))
            {
                HandleOmsResult(plcObject.SetVariable(new Aid(EsVersionAid), value));
            }
        }

        /// <summary>
        /// A null session throws ArgumentNullException here, before any OMS+ call. A failed lookup
        /// throws through HandleOmsResult instead of returning null.
        /// </summary>
        private static Object GetPlcObject(ClientSession clientSession)
        {
            if (clientSession == null)
            {
                throw new ArgumentNullException(nameof(clientSession));
            }

            Object plcObject = null;
            HandleOmsResult(clientSession.ProxyObjectRoot.GetObjectFromID(PlcObjectRid, ref plcObject));
            return plcObject;
        }

        private static Value ToValue(Version version)
        {
            // A null version is written as 0.0.0.0. Build and Revision are -1 when a Version was
            // made without them, so Math.Max turns them into 0: new Version(14, 1) is written as
            // bytes 14, 1, 0, 0. A part above 255 keeps only its low byte, so 300 gives 44.
            version = version ?? new Version(0, 0, 0, 0);
            return new Value(new[]
            {
                (byte)version.Major, (byte)version.Minor, (byte)Math.Max(version.Build, 0), (byte)Math.Max(version.Revision, 0)
            });
        }

        /// <summary>
        /// An empty or short value gives the parts it holds; none gives 0.0.0.0.
        /// </summary>
        private static Version ToVersion(Value value)
        {
            byte[] bytes = null;
            value.GetValue(ref bytes);
            var parts = new int[4];
            // With bytes null, every part stays 0. Two bytes 14 and 1 give 14.1.0.0. Bytes beyond
            // the fourth are ignored.
            for (int i = 0; i < parts.Length && bytes != null && i < bytes.Length; i++)
            {
                parts[i] = bytes[i];
            }

            return new Version(parts[0], parts[1], parts[2], parts[3]);
        }

        private static void HandleOmsResult(Error error)
        {
            if (error.Failed)
            {
                throw new FOnlineOmsAccessException(error.CodeNumber, error.CompleteCode);
            }
        }
    }
}
