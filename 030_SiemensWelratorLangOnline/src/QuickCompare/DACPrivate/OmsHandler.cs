using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Lang.Online.QuickCompare.DACPrivate
{
    /// <summary>
    /// Represents the object for reading the OMS attributes from an CPU.
    /// </summary>
    internal sealed class OmsHandler : IOmsHandler
    {
        private static readonly Rid PlcProgramChangeId = new Rid(56);
        private static readonly Aid DownloadGuidId = new Aid(8186);
        private static readonly Aid ChangeCounterPersistentId = new Aid(8188);
        private static readonly Aid ChangeCounterRetainId = new Aid(8187);

        private readonly ClientSession m_ClientSession;

        /// <summary>
        /// Initializes an instance of <see cref="OmsHandler"/>.
        /// </summary>
        /// <param name="connection">The connection with which the OMS attributes should be read.</param>
        public OmsHandler(IOMSConnection connection)
        {
            m_ClientSession = connection.ClientSession;
        }

        /// <summary>
        /// Returns the requested OMS attribute from the CPU.
        /// </summary>
        /// <param name="omsAttribute">The OMS attribute which should be retrieved.</param>
        /// <param name="value">
        /// If the requested value could be determined this contains the value of the requested OMS attribute,
        /// otherwise it contains null.
        /// </param>
        public Error GetValue(OmsAttributes omsAttribute, out object value)
        {
            // Any attribute outside these three throws NotSupportedException.
            switch (omsAttribute)
            {
                case OmsAttributes.DownloadGuid:
                    var guid = GetGuidValue(PlcProgramChangeId, DownloadGuidId);
                    value = guid.Value;
                    return guid.Key;

                case OmsAttributes.ChangeCounterPersistent:
                    var cPersistent = GetUlongValue(PlcProgramChangeId, ChangeCounterPersistentId);
                    value = cPersistent.Value;
                    return cPersistent.Key;

                case OmsAttributes.ChangeCounterRetain:
                    var cRetain = GetUlongValue(PlcProgramChangeId, ChangeCounterRetainId);
                    value = cRetain.Value;
                    return cRetain.Key;
            }
            throw new System.NotSupportedException(omsAttribute.ToString());
        }


        private KeyValuePair<Error, byte[]> GetGuidValue(Rid rid, Aid aid)
        {
            var value = new Value();
            int subscriptionHandle = -1;
            var error = m_ClientSession.GetVariableRemote(rid, aid, ref value, ref subscriptionHandle);
            if (!error.Succeeded)
            {
                return new KeyValuePair<Error,byte[]>(error, null);
            }
            // Reads exactly eight elements. The first failing element stops the loop, and its
            // error is returned together with the bytes read so far.
            byte[] guidBytes = new byte[8];
            for (uint index = 0; index < 8; ++index)
            {
                Value value2 = null;
                error = value.GetValue(index, ref value2);
                // The using block disposes each element even when reading it failed.
                using (value2)
                {
                    if (!error.Succeeded)
                    {
                        break;
                    }

                    error = value2.GetValue(ref guidBytes[index]);
                    if (!error.Succeeded)
                    {
                        break;
                    }
                }
            }
            value.Dispose();
            // error holds the result of the last call made, so success means all eight bytes were
            // read.
            return new KeyValuePair<Error, byte[]>(error, guidBytes);
        }

        private KeyValuePair<Error, ulong> GetUlongValue(Rid rid, Aid aid)
        {
            var value = new Value();
            int subscriptionHandle = -1;
            var error = m_ClientSession.GetVariableRemote(rid, aid, ref value, ref subscriptionHandle);
            // Stays zero when the read fails, so the value is only meaningful together with a
            // successful error.
            ulong transferData = 0;
            if (error.Succeeded)
            {
                error = value.GetValue(ref transferData);
            }
            value.Dispose();
            return new KeyValuePair<Error, ulong>(error, transferData);
        }
    }
}
