using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Interface.CoreObjects;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Logic.__res;
using Siemens.Welrator.RSE.Interfaces;
using System;
using System.IO;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// Adapter for the DB number.
    /// </summary>
    public class RseDBNumberAdapter : RseBlockNumberBaseAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RseDBNumberAdapter"/> class.
        /// </summary>
        /// <param name="rseIecplFacade">The IEC PL facade.</param>
        /// <param name="plcCoreObject">The object representing a block.</param>
        /// <param name="container">Container exposes a number of properties that will be used to validate the input.</param>
        /// <param name="serviceProvider">The service provider.</param>
        internal RseDBNumberAdapter(
            IRSEIecplFacade rseIecplFacade,
            IRSECoreObject plcCoreObject,
            IPropertyContainer container,
            IServiceProvider serviceProvider)
            : base(rseIecplFacade, plcCoreObject, container, serviceProvider)
        {
        }


        #region IPropertyAdapter Members

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>
        /// The name of the property.
        /// </value>
        public override string PropertyName
        {
            // Key under which the container and bindings find this adapter.
            get { return "RseDBBlockNumber"; }
        }

        #endregion

        /// <summary>
        /// Internals the set value.
        /// </summary>
        /// <param name="blockNumber">The block number.</param>
        protected override void InteralSetValue(int blockNumber)
        {
            SettingsProxy.DBBlockNumber = blockNumber;
        }


        /// <summary>
        /// Internals the get value.
        /// </summary>
        protected override object InternalGetValue()
        {
            return SettingsProxy.DBBlockNumber;
        }


        /// <summary>
        /// Gets the type of the RSE block class.
        /// </summary>
        /// <value>
        /// The type of the RSE block class.
        /// </value>
        protected override RseBlockClassType RseBlockClassType
        {
            get { return RseBlockClassType.DB; }
        }


        /// <summary>
        /// Gets the type of the db.
        /// </summary>
        /// <value>
        /// The type of the db.
        /// </value>
        protected override DBType DbType
        {
            get { return DBType.Db; }
        }

        /// <summary>
        /// Gets the name of the constraining name property value.
        /// </summary>
        /// <value>
        /// The name of the constraining name property value.
        /// </value>
        protected override string ConstrainingNamePropertyValue
        {
            // The DB name paired with this number, read on each use.
            get { return SettingsProxy.DBBlockName; }
        }


        /// <summary>
        /// Gets the undo description.
        /// </summary>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The resource key must match its entry in the resource file exactly.
            return new MultiLanguageString("UndoDesciption_SystemdiagnoseDBNumber",
                                           Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                           General.ResourceManager.BaseName);
        }


        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            RegisterEvents(SettingsProxyHandler.DBBlockNumberChanged);
            // The other DB number settings are watched, because they share one number space with
            // this DB.
            RegisterEventsBlockNumber(SettingsProxyHandler.GlobalDBBlockNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.DiagnosticStatusDBNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.PBBlockNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.PNBlockNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.UserDBBlockNumberChanged);
            // Unlike the other DB number adapters, this one also listens for FB number changes;
            // the unsubscribe call below must stay paired with it.
            RegisterEventFBBlockNumber();
            // Project DB blocks that change can also clash with the configured number.
            RegisterForBlockChangedEvents(RseBlockClassType.DB);
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            // This mirrors RegisterEvents line by line, including the FB number subscription.
            UnregisterEvents(SettingsProxyHandler.DBBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.GlobalDBBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.DiagnosticStatusDBNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.PBBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.PNBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.UserDBBlockNumberChanged);
            UnregisterEventFBBlockNumber();
            UnregisterForBlockChangedEvents();
        }
    }
}
