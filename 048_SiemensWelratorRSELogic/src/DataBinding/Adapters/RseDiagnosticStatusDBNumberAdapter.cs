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
    /// Adapter for the diagnostic status DB number.
    /// </summary>
    public class RseDiagnosticStatusDBNumberAdapter : RseBlockNumberBaseAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RseDiagnosticStatusDBNumberAdapter"/> class.
        /// </summary>
        /// <param name="rseIecplFacade">The IEC PL facade.</param>
        /// <param name="plcCoreObject">The object representing a block.</param>
        /// <param name="container">Container exposes a number of properties that will be used to validate the input.</param>
        /// <param name="serviceProvider">The service provider.</param>
        internal RseDiagnosticStatusDBNumberAdapter(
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
            // Key under which the container and bindings find this adapter; renaming it breaks
            // those lookups.
            get { return "DiagnosticStatusDBNumber"; }
        }


        /// <summary>
        /// Gets a value indicating whether this <see cref="PropertyAdapterBase"/> is enable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enable; otherwise, <c>false</c>.
        /// </value>
        public override bool Enable
        {
            // Editing needs both the base condition and UseDiagnosticStatusDB, the same rule the
            // matching name adapter uses.
            get { return base.Enable && SettingsProxy.UseDiagnosticStatusDB; }
        }

        #endregion

        /// <summary>
        /// Internals the set value.
        /// </summary>
        /// <param name="blockNumber">The block number.</param>
        protected override void InteralSetValue(int blockNumber)
        {
            // The method name carries its spelling from the base class override and cannot be
            // changed here alone.
            SettingsProxy.DiagnosticStatusDBNumber = blockNumber;
        }


        /// <summary>
        /// Internals the get value.
        /// </summary>
        protected override object InternalGetValue()
        {
            return SettingsProxy.DiagnosticStatusDBNumber;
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
            get { return DBType.DbDiagnosticStatus; }
        }

        /// <summary>
        /// Gets the name of the constraining name property value.
        /// </summary>
        /// <value>
        /// The name of the constraining name property value.
        /// </value>
        protected override string ConstrainingNamePropertyValue
        {
            // The name paired with this number, read on each use so that number checks see the
            // current diagnostic status DB name.
            get { return SettingsProxy.DiagnosticStatusDBName; }
        }


        /// <summary>
        /// Gets the undo description.
        /// </summary>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The resource key must match its entry in the resource file character for character.
            return new MultiLanguageString("UndoDesciption_DiagnoseStatusDBNumber",
                                           Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                           General.ResourceManager.BaseName);
        }


        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="errorInfo">The error info.</param>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // While disabled, the input is rejected silently: the error state is set to Ok and
            // false is returned.
            if (Enable == false)
            {
                if (errorInfo != null)
                {
                    errorInfo.ErrorState = ErrorState.Ok;
                }

                return false;
            }
            return base.ValidateValue(inputValue, errorInfo);
        }

        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            RegisterEvents(SettingsProxyHandler.DiagnosticStatusDBNumberChanged);
            RegisterEventsOnVisualitation(SettingsProxyHandler.UseDiagnosticStatusDBChanged);
            // Numbers of the other DB settings are watched, because any of them can take or free
            // the number held here.
            RegisterEventsBlockNumber(SettingsProxyHandler.GlobalDBBlockNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.DBBlockNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.PBBlockNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.PNBlockNumberChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.UserDBBlockNumberChanged);

            // DB blocks that are added or renumbered in the project can also clash with this
            // number.
            RegisterForBlockChangedEvents(RseBlockClassType.DB);
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            // This mirrors RegisterEvents line by line; leaving any entry out keeps a handler
            // subscribed after teardown.
            UnregisterEvents(SettingsProxyHandler.DiagnosticStatusDBNumberChanged);
            UnregisterEventsOnVisualitation(SettingsProxyHandler.UseDiagnosticStatusDBChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.GlobalDBBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.DBBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.PBBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.PNBlockNumberChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.UserDBBlockNumberChanged);

            UnregisterForBlockChangedEvents();
        }
    }
}
