/*
 * Registers the snap-in with the host's search framework and turns each host search request into a
 * Find-and-Replace command on the active HMI project. Connect claims the basic HMI object type and
 * replaces any search registration held under this snap-in's type GUID and the IMCOEM_Search
 * interface GUID. It also loads the localized ignore-result text that Find later hands back to the
 * host. Failures during registration are swallowed, and the handler still reports itself connected
 * afterwards.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;
using System.Resources;
using System.Globalization;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

using MCOEMWorkbenchLib;
using MELBOURNE_Lib;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    public class SearchHandler : MCOEMWorkbenchLib.IMCOEM_Search, IOEMConnection
    {
        IOEMSimotion simotion;
        MCOEMWorkbenchLib.IMCOEM_RegisterForSearch regSearch;

        IntegratedUtahProject myProj;

        private string searchIgnoreResult = "";

        bool connected = false;

        #region IOEMConnection Members

        // called to connect the snapin to the simotion instance
        void IOEMConnection.Connect(IOEMSimotion simotion)
        {
            this.simotion = simotion;
            // The runtime type GUID of the host object and the IMCOEM_Search interface GUID form
            // the key used for both unregistering and registering below.
            Guid objGuid = simotion.GetType().GUID;
            myProj = (simotion as IOEMSimotionIntegration).IntegratedUtahProjects.ActiveHmiProject;
            regSearch = simotion.OEMSnapInHost as IMCOEM_RegisterForSearch;

            Type type = typeof(IMCOEM_Search);
            Guid objGuid2 = type.GUID;
            Guid projObjectGuid = TreeHandler.CLSID_TYPE_HmiPROJECT;

            OEMsearchTypeT searchVersionObj;
            searchVersionObj.searchTypeName = (simotion as UtahSnapIn).ReadTextFromResource("AnyHMIObject");
            searchVersionObj.searchType = TypeResolver.HmiReadBasicObject.GUID;

            try
            {
                simotion.OEMSnapInHostInstall.SetObjectTypeResponsibility(simotion as IMCOEM_SnapIn, IntegrationHelper.SimotionGuidString(TypeResolver.HmiReadBasicObject.GUID));

                // Any registration already held under the same key is removed before the new one
                // is made.
                regSearch.UnRegisterS(objGuid, objGuid2);

                regSearch.Register(objGuid, objGuid2, 1, ref searchVersionObj, 1, ref projObjectGuid, 0);

                ReadResource();
            }
            catch (Exception)
            {

            }

            connected = true;


        }

        // called to disconnect the snapin from the simotion instance
        void IOEMConnection.Disconnect()
        {
            connected = false;
        }

        // reports to the simotion the connection state of the snapin
        bool IOEMConnection.IsConnected { get { return connected; } }

        #endregion


        #region IMCOEM_Search Members
        void IMCOEM_Search.Find(string searchItem, Guid searchType, uint SearchFlags, Guid parentObjId, Guid objTypeId, IMCOEM_SearchResult pSearchResult)
        {
            // The Find-and-Replace snap-in is started on demand so that the command dispatched
            // below has a receiver.
            UtahApplication.EnsureServiceStarted("Siemens.Welrator.Hmi.Utah.FindReplace.FindReplaceSnapIn");

            Hashtable props = new Hashtable(3);
            // Bit 1 of SearchFlags selects whole-word matching and bit 2 case matching; for
            // example flags 3 set both options, flags 2 sets only MatchCase.
            props.Add("WholeWordOnly", !((SearchFlags & 1u) == 0));
            props.Add("MatchCase", !((SearchFlags & 2u) == 0));
            props.Add("NamePattern", searchItem);
            object[] args = { props };
            CommandArgs commandArgs = new CommandArgs("FindAndReplace.ObjectFindStart", args);
            myProj.CommandRouter.DispatchCommand(this, commandArgs);

            // The host receives only the ignore-result text through pSearchResult, which is
            // released right after that call.
            pSearchResult.IgnoreResult(1, searchIgnoreResult);

            Marshal.ReleaseComObject(pSearchResult);
        }

        #endregion

        private void ReadResource()
        {
            // Resources are looked up under this class's full type name in its own assembly, using
            // the culture of the current Simotion language; a lookup that throws leaves
            // searchIgnoreResult unchanged.
            ResourceManager manager = new ResourceManager(this.GetType().FullName, this.GetType().Assembly);
            CultureInfo info = simotion.CurrentSimotionLanguage;

            if (manager != null)
            {
                try
                {
                    searchIgnoreResult = manager.GetObject("SearchIgnoreResult", info) as string;
                }
                catch (Exception)
                {
                }
            }

        }
    }
}
