/*
 * Disposable OMS access for upload: reads identification data from proxy objects, checks whether
 * UDTs are present, and reads the online ES version.
 */
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DACInternal
{
    internal interface IPlusUploadOmsFacade : IDisposable
    {
        bool TryGetIdentEsFromProxyObject(ICoreObject onlineEsObject, out byte[] identES);
        bool PlcProgramContainsUdts();
        Version GetOnlineESVersion();
    }
}
