/*
 * Wraps two OMS Plus block utility calls that read, through the connection's client session, the
 * online ES version and the offline change timestamp. Each call returns its value through an out
 * parameter and an Error. When the call fails, the library's Error is returned as is; otherwise a
 * fresh DLC_OK is returned. The constructor requires a non-null connection.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using System;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class LoadConditionOMSUtilitiesWrapper : ILoadConditionOMSUtilitiesWrapper
    {
        public LoadConditionOMSUtilitiesWrapper(ILoadConnectionDecorator loadConnection)
        {
            m_LoadConnection = loadConnection ?? throw new ArgumentNullException(nameof(loadConnection));
        }

        public Error GetOnlineEsVersion(out Version version)
        {
            // If the read fails, the caller still gets 0.0 instead of an unassigned out value.
            version = new Version();
            byte[] onlineEsVersion = new byte[4];
            Error result = OmsPlusBlockUtilities.GetESVersion(m_LoadConnection.ClientSession, ref onlineEsVersion);
            if (result.Failed)
            {
                return result;
            }
            // Only the first three bytes are used, so a buffer of {18, 0, 1, x} yields 18.0.1 and
            // the fourth byte is ignored.
            version = new Version(onlineEsVersion[0], onlineEsVersion[1], onlineEsVersion[2]);
            return new Error(ErrorCode.DLC_OK);
        }

        public Error GetOfflineChangeTimeStamp(out DateTime dateTime)
        {
            // The default is PLC time 0 converted to ES time; it stays in place if the read fails
            // and the library leaves the value untouched.
            dateTime = 0UL.ConvertPLCToESTime();
            Error result = OmsPlusBlockUtilities.GetChangeOffline(m_LoadConnection.ClientSession, ref dateTime);
            if (result.Failed)
            {
                return result;
            }
            return new Error(ErrorCode.DLC_OK);
        } 

        private readonly ILoadConnectionDecorator m_LoadConnection;
    }
}
