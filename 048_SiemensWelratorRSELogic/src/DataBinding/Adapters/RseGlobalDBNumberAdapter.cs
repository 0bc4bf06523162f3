using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Interface.CoreObjects;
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
    /// Adapter for the global DB number.
    /// </summary>
    public class RseGlobalDBNumberAdapter : RseBlockNumberBaseAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RseGlobalDBNumberAdapter"/> class.
        /// </summary>
        /// <param name="rseIecplFacade">The IEC PL facade.</param>
        /// <param name="plcCoreObject">The object representing a block.</param>
        /// <param name="container">Container exposes a number of properties that will be used to validate the input.</param>
        /// <param name="serviceProvider">The service provider.</param>
        internal RseGlobalDBNumberAdapter(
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
            get { return "RseGlobalDBBlockNumber"; }
        }

        #endregion

        /// <summary>
        /// Internals the set value.
        /// </summary>
        /// <param name="blockNumber">The block number.</param>
        protected override void InteralSetValue(int blockNumber)
        {
            // The GlobalDBBlockNumberChanged handler registered below refreshes the view after
            // this write.
            SettingsProxy.GlobalDBBlockNumber = blockNumber;
        }

        /// <summary>
        /// Internals the get value.
        /// </summary>
        protected override object InternalGetValue()
        {
            return SettingsProxy.GlobalDBBlockNumber;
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
            get { return DBType.DbGlobal; }
        }


        /// <summary>
        /// Gets the name of the constraining name property value.
        /// </summary>
        /// <value>
        /// The name of the constraining name property value.
        /// </value>
        protected override string ConstrainingNamePropertyValue
        {
            // The global DB name, read on each use so number checks see the current value.
            get { return SettingsProxy.GlobalDBBlockName; }
        }


        /// <summary>
        /// Gets the undo description.
        /// </summary>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The resource key must match its entry in the resource file exactly.
            return new MultiLanguageString("UndoDesciption_SystemdiagnoseGloblaDBNumber",
                                           Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                           General.ResourceManager.BaseName);
        }


        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            RegisterEvents(SettingsProxyHandler.GlobalDBBlockNumberChanged);
            // Only DB number settings are watched here, since only other DBs can share this
            // number; the FB and FC numbers are left out.
            RegisterEventsBlockNumber(SettingsProxyHandler.DBBlockNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.DiagnosticStatusDBNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.PBBlockNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.PNBlockNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.UserDBBlockNumberChanged);

            // Project DB blocks that change can also clash with the configured number.
            RegisterForBlockChangedEvents(RseBlockClassType.DB);
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            // This mirrors RegisterEvents exactly, so that every handler is removed.
            UnregisterEvents(SettingsProxyHandler.GlobalDBBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.DBBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.DiagnosticStatusDBNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.PBBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.PNBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.UserDBBlockNumberChanged);

            UnregisterForBlockChangedEvents();
        }
    }
}
