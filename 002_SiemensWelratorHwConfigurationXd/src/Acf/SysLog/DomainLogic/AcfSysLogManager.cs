/*
 * Hooks syslog operations into a configuration object's action registry. InitAcf registers
 * handlers by action name and PrepareRemove unregisters them. Each handler reads its inputs from
 * IMethodData.Arguments and writes its result to ReturnValue. Handlers build their collaborators
 * afresh on every call, so nothing is kept between calls. Download, upload and the consistency
 * check go through SysLogAsomHandler. Adding and deleting servers go through a server role built
 * over serialized data access, property selection goes through an adapter factory, and printing
 * goes to SysLogPrintController.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Factory;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.SysLogPrint.Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.SysLogPrint;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    [Acf("AcfSysLogManager", 0x13, 0, 0, 0)]
    internal class AcfSysLogManager : AcfBase
    {
        // constructors
        internal AcfSysLogManager(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        // overrides
        public override void InitAcf(IAcfManager mgr)
        {
            // With a null manager, neither the base initialisation nor the action registration
            // runs.
            if (mgr == null)
            {
                return;
            }

            // Base initialisation runs before registration; unregistration later reaches the
            // registry through the AcfManager property, not through this mgr argument.
            base.InitAcf(mgr);
            RegisterBaseActions(mgr.ConfigObject);
        }

        public override void PrepareRemove()
        {
            base.PrepareRemove();
            UnRegisterBaseAction();
        }

        // private methods
        private void RegisterBaseActions(Basics.Basics.IConfigObject configObject)
        {
            // Multicast registrations carry a number (5000, 1000) and are unregistered with the
            // same name, number and delegate; single-handler registrations are removed by name
            // alone.
            configObject.BaseActions.RegisterMulticastMethod("GetSelectedPropertiesForCommonCommand", 5000,
                GetSysLogServerSelectedProperties);
            configObject.BaseActions.RegisterMethod("DownloadSysLogData", GenericMethodDownloadSysLogData);
            configObject.BaseActions.RegisterMulticastMethod("CheckConsistency", 1000, OnCheckConsistency);
            configObject.BaseActions.RegisterMethod("UploadSysLogData", GenericMethodUploadSysLogData);
            configObject.BaseActions.RegisterMulticastMethod("ProcessPrintAnchor", 5000, ProcessPrintAnchor);
			configObject.BaseActions.RegisterMethod("AddSysLogServer", GenericAddSysLogServer);
			configObject.BaseActions.RegisterMethod("DeleteSysLogServer", GenericDeleteSysLogServer);
		}

		/// <summary>
		/// Mirrors RegisterBaseActions: every action registered there needs a matching call here
		/// with the same arguments.
		/// </summary>
		private void UnRegisterBaseAction()
        {
            AcfManager.ConfigObject.BaseActions.UnregisterMulticastMethod("GetSelectedPropertiesForCommonCommand", 5000,
                GetSysLogServerSelectedProperties);
            AcfManager.ConfigObject.BaseActions.UnregisterMethod("DownloadSysLogData");
            AcfManager.ConfigObject.BaseActions.UnregisterMethod("UploadSysLogData");
            AcfManager.ConfigObject.BaseActions.UnregisterMulticastMethod("CheckConsistency", 1000, OnCheckConsistency);
            AcfManager.ConfigObject.BaseActions.UnregisterMulticastMethod("ProcessPrintAnchor", 5000,
                ProcessPrintAnchor);
			AcfManager.ConfigObject.BaseActions.UnregisterMethod("AddSysLogServer");
			AcfManager.ConfigObject.BaseActions.UnregisterMethod("DeleteSysLogServer");
		}

		internal void ProcessPrintAnchor(IMethodData methodData)
		{
			// Null method data is ignored silently, unlike the other handlers, which throw
			// ArgumentNullException.
			if (methodData == null)
			{
				return;
			}

			// A new print controller is created per call, and all printing is handed to it with
			// the unchanged method data.
			ISysLogPrintController sysLogPrintController = new SysLogPrintController();
			sysLogPrintController.Print(methodData);
		}

		private void GetSysLogServerSelectedProperties(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            var configObject = methodData.ConfigObject;
            // SelectedProperties must be a sequence of strings and PropertyContainer a
            // ConfigPropertyContainer; otherwise the as-casts yield null and the loop or the add
            // call throws NullReferenceException.
            var selectedProperties = methodData.Arguments["SelectedProperties"] as IEnumerable<string>;

            // These two factories feed the data-access role factory; the adapter factory below is
            // then given its own separate instances of the same factory types.
            IRoleFactory<ISysLogTransportProtocolAccessRole> protocolFactory = new SysLogTransportProtocolAccessRoleFactory(configObject);
            IRoleFactory<ISysLogClientCertificateRole> certificateFactory = new SysLogClientCertificateRoleFactory(configObject);
            var accessRoleFactory = new SysLogDataAccessRoleFactory(configObject, protocolFactory, certificateFactory);

			ISysLogServerConfigurationAdapterFactory adapterFactory = new SysLogServerAdapterFactory(
				configObject,
				accessRoleFactory,
                new SysLogTransportProtocolAccessRoleFactory(configObject),
                new SysLogAutoAcceptClientFactory(configObject),
				new SysLogClientCertificateRoleFactory(configObject),
                new SysLogTrustedCertificateRoleFactory(configObject)
			);

			var propertyContainer = methodData.Arguments["PropertyContainer"] as ConfigPropertyContainer;
            foreach (var selectedProperty in selectedProperties)
            {
                var propertyAdapter = adapterFactory.CreatePropertyAdapter(selectedProperty);
                // Names for which the adapter factory returns null are skipped; each adapter is
                // added under its own PropertyName.
                if (propertyAdapter != null)
                {
                    propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
                }
            }
            // ReturnValue is set to true whenever the loop completes, however many adapters were
            // added.
            methodData.ReturnValue = true;
        }


        private void GenericMethodDownloadSysLogData(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            ISysLogAsomHandler asomHandler = new SysLogAsomHandler(methodData.ConfigObject);
            // Download returns the syslog container as read by a fresh ASOM handler over the
            // calling object.
            methodData.ReturnValue = asomHandler.GetSysLogContainer();
        }

        /**
         * UploadSysLogData
         */
        private void GenericMethodUploadSysLogData(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            // A missing or differently typed UploadSysLogDataContainer argument reaches
            // SetSysLogContainer as null; that call's result becomes the action result.
            var uploadSysLogData = methodData.Arguments["UploadSysLogDataContainer"] as SysLogContainer;

            ISysLogAsomHandler asomHandler = new SysLogAsomHandler(methodData.ConfigObject);
            methodData.ReturnValue = asomHandler.SetSysLogContainer(uploadSysLogData);
        }

        private void OnCheckConsistency(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            var configObject = methodData.ConfigObject;
            // The container is read once, and the same object goes to both the clean checker and
            // the consistency check, so both judge the same data.
            var syslogContainer = ((ISysLogAsomHandler)new SysLogAsomHandler(configObject)).GetSysLogContainer();
            var syslogCleanChecker = new Compile.SyslogContainerCleanChecker(configObject, syslogContainer);
            ISysLogConsistencyCheck consistencyCheck = new SysLogConsistencyCheck(syslogCleanChecker);

            consistencyCheck.ConsistencyCheck(methodData, syslogContainer);
            // The change observer is registered after every consistency check run, using the
            // ConfigObject property of the method's configuration object.
            RegisterChangeObserver(configObject.ConfigObject);
        }

        private void RegisterChangeObserver(Basics.Basics.IConfigBase configObject)
        {
            var hwcnChangeObserver = configObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<Basics.Services.ChangeObserver.IHwcnChangeObserver>();

            // If the observer service cannot be resolved from the working context, registration is
            // skipped without error.
            if (hwcnChangeObserver != null)
            {
                var device = Basics.Utilities.NavigationUtilities.GetDevice(configObject.CoreObject);
                // Registration is keyed by the device that owns this core object and ties the
                // named clean-checker service to it.
                hwcnChangeObserver.Register(device, "Siemens.Simatic.HwConfiguration.XddBusinessLogic.Acf.SysLog.Compile.SysLogCleanCheckerDlc", configObject.CoreObject);
            }
        }

		private void GenericAddSysLogServer(IMethodData methodData)
        {
			// A null Address or Port value throws NullReferenceException here, before the server
			// list is touched.
			string address = methodData.Arguments["Address"].ToString();
			string port = methodData.Arguments["Port"].ToString();

			ISysLogServerRole syslogServerRole = GetSysLogServerRole(methodData.ConfigObject);
            ISysLogServer newServer = new SysLogServer();
            newServer.Address = address;
            // Servers added through this action always get the IP address type.
            newServer.AddressType = SysLogAddressType.IP;
			newServer.Port = port;
			ISysLogServer lastSysLogServer = syslogServerRole.SysLogServers.LastOrDefault();
			// The new Id is the last listed server's Id plus one, or 1 for an empty list: with
			// servers of Ids 1, 2 and 5 in that order, the new server gets 6.
			int id = 0;
			if (lastSysLogServer != null)
			{
                id = lastSysLogServer.Id;
            }
            newServer.Id = id + 1;
			syslogServerRole.AddSysLogServer(newServer);
			methodData.ReturnValue = newServer;
		}

		private void GenericDeleteSysLogServer(IMethodData methodData)
        {
            var sysLogServers = methodData.Arguments["SysLogServers"] as IList<ISysLogServer>;
			ISysLogServerRole syslogServerRole = GetSysLogServerRole(methodData.ConfigObject);
            bool result = true;
            // result &= keeps false once any deletion fails, yet every remaining server is still
            // attempted; for example, deleting three servers where the second fails returns false
            // after all three were tried. An empty list returns true.
            foreach (var sysLogServer in sysLogServers)
            {
                result &= syslogServerRole.DeleteSysLogServer(sysLogServer);
            }
			methodData.ReturnValue = result;
		}

		private ISysLogServerRole GetSysLogServerRole(Basics.Basics.IConfigObject configObject)
        {
			// Each call builds a new serializer, data access and role over the given configuration
			// object, so no role instance is shared between calls.
			ISysLogSerializerFactory sysLogSerializerFactory = new SysLogSerializerFactory();
			ISysLogSerializer sysLogSerializer = sysLogSerializerFactory.CreateSysLogSerializer();

			ISysLogDataAccess sysLogDataAccess = new SysLogDataAccess(configObject, sysLogSerializer);
			ISysLogServerRoleFactory syslogServerRoleFactory = new SysLogServerRoleFactory(configObject, sysLogDataAccess);
			return syslogServerRoleFactory.CreateSysLogServerRole();
		}
	}
}
