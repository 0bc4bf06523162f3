/*
 * Relays host calls to the message output service held in the application context: connect and
 * disconnect, incoming messages and snap-in-closed notices are passed on to that service. Connect
 * has to run first, because it stores the IUtahInterfaces that both the lazy Outputview getter and
 * UnloadSnapIn use to look the service up. The connected flag gates message forwarding and snap-in
 * notices, and Disconnect clears it before passing the disconnect on, so later messages stop here.
 */
using System;
using System.Resources;

using MCOEMWorkbenchLib;
using MELBOURNE_Lib;

using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Services.FormatterService;
using Siemens.Welrator.Hmi.Utah.Framework;


namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    public class OutputManager : MCOEMWorkbenchLib.IMCOEM_MessageOutputtargetEx, IOEMConnection
    {

        public OutputManager()
        {
        }

        bool connected = false;
        IOEMSimotion simotion;
        IUtahInterfaces utahInterfaces;

        IMessageOutput outputview;

        #region IMessageOutput as service

        public IMessageOutput Outputview
        {
            get
            {
                // Resolved once from the application context on first read and then cached; a
                // lookup that yields null is tried again on the next read.
                if (outputview == null)
                {
                    outputview = utahInterfaces.ApplicationContext.GetService(typeof(IMessageOutput)) as IMessageOutput;
                }

                return outputview;
            }
        }

        #endregion

        public void UnloadSnapIn(Object pSnapIn)
        {
            IOEMSimotionSnapInsChanged outputServiceSimotion = null;
            if (connected)
            {
                // The IMessageOutput service is looked up afresh here and is used only if it also
                // implements IOEMSimotionSnapInsChanged; otherwise the call does nothing.
                outputServiceSimotion = utahInterfaces.ApplicationContext.GetService(typeof(IMessageOutput)) as IOEMSimotionSnapInsChanged;
                if (outputServiceSimotion != null)
                {
                    outputServiceSimotion.SnapInClosed((IMCOEM_SnapIn)pSnapIn);
                }
            }
        }

        /// <summary>
        /// Returns the size of a valid string defining a guid.
        /// </summary>
        /// <remarks>
        /// This is actually {00000000-0000-0000-0000-000000000000}
        /// Therefore '38' would be the value to be returned.
        /// </remarks>
        public static int ValidGuidSize
        {
            // Computed on each read by formatting Guid.Empty with SimotionGuidString, so the value
            // follows that helper's format rather than a fixed constant.
            get { return IntegrationHelper.SimotionGuidString(Guid.Empty).Length; }
        }

        #region IOEMConnection Members

        // called to connect the snapin to the simotion instance
        void IOEMConnection.Connect(IOEMSimotion simotion)
        {
            this.simotion = simotion;
            // Must be stored before Outputview is read below, since the getter resolves the
            // service through this field.
            utahInterfaces = simotion as IUtahInterfaces;
            connected = true;
            (Outputview as IOEMConnection).Connect(simotion);
        }

        // called to disconnect the snapin from the simotion instance
        void IOEMConnection.Disconnect()
        {
            connected = false;

            // Uses the field, not the property, so disconnecting never starts a service lookup; if
            // the service was never resolved there is nothing to pass on.
            if (outputview != null)
                (outputview as IOEMConnection).Disconnect();
        }

        // reports to the simotion the connection state of the snapin
        bool IOEMConnection.IsConnected { get { return connected; } }

        #endregion

        #region IMCOEM_MessageOutputtargetEx Members

        void IMCOEM_MessageOutputtargetEx.OnMsg(int Key, string Msg, Guid ObjectID, int nCount, ref IntPtr pData)
        {
            if (!((IOEMConnection)this).IsConnected)
                return;

            // Messages that arrive before the service has been resolved are dropped, not queued.
            if (outputview != null)
                (outputview as IMCOEM_MessageOutputtargetEx).OnMsg(Key, Msg, ObjectID, nCount, ref pData);
        }

        #endregion
    }
}
