/*
 * Ties core objects to an IEC ident manager in three ways. The provider returns an ident manager
 * context for a host object and builds the ident manager model when an object is created. The
 * utility class fetches the business logic ident manager for a trace object. All three use one
 * fixed identifier string, so the context, the model and the lookup refer to the same ident
 * manager only while the three copies stay identical.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.InternalTrace;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.TechTrace.Device.Plc.Common
{
    internal sealed class TraceIdentManagerContextProvider : DlcBase, IIdentManagerContextProvider, ICreateHook
    {
        #region IIdentManagerContextProvider implementation

        /// <summary>
        /// See <see cref="IIdentManagerContextProvider.GetIdentManagerContext"/>
        /// </summary>
        public IIdentManagerContext GetIdentManagerContext(ICoreObject identManagerHost)
        {
            return new IdentManagerContext("FCC8DA9F-6DF9-4C7B-9CC2-842F8BE29B07", identManagerHost, IdentManagerContextType.IEC,
                false, false, false, false);
        }
        #endregion

        #region ICreateHook Implementation
        /// <summary>
        /// See <see cref="ICreateHook.OnCreate"/>
        /// </summary>
        public void OnCreate(ICoreObject createdObject, object customInitializer)
        {
            if (createdObject == null)
            {
                throw new ArgumentNullException(nameof(createdObject));
            }

            // Objects created during a vendor copy get no new ident manager model.
            if (GlobalContext.CurrentContext.HasFlag(OperationContext.VendorCopy))
            {
                return;
            }

            // Create the ident manager model
            var identManagerFactory = createdObject.GetWorkingContext().DlcManager.Load("PlcLanguages.BlockLogic.IdentManager") as IIdentManagerFactory;
            if (identManagerFactory == null)
            {
                // A missing factory is raised as an error rather than skipped, since the created
                // object would otherwise be left without its model.
                throw new InternalTraceException("Could not load Dlc IIdentManagerFactory for creation of IdentManager model");
            }
            identManagerFactory.CreateIdentManagerModelInstance(createdObject, "FCC8DA9F-6DF9-4C7B-9CC2-842F8BE29B07");
        }
        #endregion

        #region IBusinessLogicObjectFactory Implementation
        /// <summary>
        /// See <see cref="IBusinessLogicObjectFactory.CreateBusinessLogicObject"/>
        /// </summary>
        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            // Returns null for every object and cookie, so no business logic object is supplied.
            return null;
        }
        #endregion
    }

    internal static class TraceIdentManagerUtilities
    {
        public static IIdentManagerExternal GetIdentManagerBL(ICoreObject traceCoreObject)
        {
            // A null object throws before any factory is loaded.
            if (traceCoreObject == null)
            {
                throw new ArgumentNullException(nameof(traceCoreObject));
            }
            return IdentManagerUtilities.LoadIdentManagerFactory(traceCoreObject).
                GetBusinessLogicIdentManager(traceCoreObject, "FCC8DA9F-6DF9-4C7B-9CC2-842F8BE29B07");
        }
    }
}
