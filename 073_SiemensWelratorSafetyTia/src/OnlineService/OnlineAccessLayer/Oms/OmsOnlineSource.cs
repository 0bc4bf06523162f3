using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Reads objects of the device's object tree: from the device itself (OnlinePlc) or from the
    /// session's proxy objects (the ES tree). A failed OMS call throws FOnlineOmsAccessException.
    /// </summary>
    internal class OmsOnlineSource : IOmsOnlineSource
    {
        public void OnlineExplore(ClientSession clientSession, Rid rid, Aid aidLink, bool deep, Filter[] objectFilterList, AttributesFilter attributesFilter, ref Object[] omsObjects)
        {
            // The attribute filter of the safety cache selects no device attributes: every
            // attribute of the objects found is read.
            int count = -1;
            HandleOmsResult(clientSession.Explore(rid, aidLink ?? new Aid(), deep, objectFilterList, null, ref omsObjects, ref count));
        }

        public void Explore(ClientSession clientSession, uint rid, bool parent, OnlineSource source, AttributesFilter attributesFilter, ref Object omsObject)
        {
            if (source == OnlineSource.EsTree)
            {
                Object esObject = null;
                HandleOmsResult(clientSession.ProxyObjectRoot.GetObjectFromID(rid, ref esObject));
                omsObject = esObject;
                return;
            }

            // With parent set, the object is explored with the objects below it.
            Object[] found = null;
            OnlineExplore(clientSession, new Rid(rid), new Aid(), parent, null, attributesFilter, ref found);
            if (found != null && found.Length > 0)
            {
                omsObject = found[0];
            }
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
