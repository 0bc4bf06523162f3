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
    /// Adapter for the diagnostic status DB name.
    /// </summary>
    public class RseDiagnosticStatusDBNameAdapter : RseBlockNameBaseAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RseDiagnosticStatusDBNameAdapter"/> class.
        /// </summary>
        /// <param name="rseIecplFacade">The IEC PL facade.</param>
        /// <param name="plcCoreObject">The PLC core object.</param>
        /// <param name="container">The property container.</param>
        /// <param name="serviceProvider">The service provider.</param>
        internal RseDiagnosticStatusDBNameAdapter(
            IRSEIecplFacade rseIecplFacade,
            IRSECoreObject plcCoreObject,
            IPropertyContainer container,
            IServiceProvider serviceProvider)
            : base(rseIecplFacade, plcCoreObject, container, serviceProvider)
        {
        }


        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>
        /// The name of the property.
        /// </value>
        public override string PropertyName
        {
            // This string is the key the property container and bindings use to find this adapter,
            // so renaming it breaks every lookup by that name.
            get { return "DiagnosticStatusDBName"; }
        }


        /// <summary>
        /// Gets a value indicating whether this <see cref="PropertyAdapterBase"/> is enable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enable; otherwise, <c>false</c>.
        /// </value>
        public override bool Enable
        {
            // Both the base condition and the UseDiagnosticStatusDB setting must hold; turning
            // that setting off disables the name field even when the base would allow editing.
            get { return base.Enable && SettingsProxy.UseDiagnosticStatusDB; }
        }


        /// <summary>
        /// Internals the set value.
        /// </summary>
        /// <param name="blockName">The block name.</param>
        protected override void InternalSetValue(string blockName)
        {
            // Writes straight to the settings proxy; the DiagnosticStatusDBNameChanged handler
            // registered below is what refreshes the view afterwards.
            SettingsProxy.DiagnosticStatusDBName = blockName;
        }


        /// <summary>
        /// Internals the get value.
        /// </summary>
        protected override object InternalGetValue()
        {
            return SettingsProxy.DiagnosticStatusDBName;
        }


        /// <summary>
        /// Gets the type of the RSE block class.
        /// </summary>
        /// <value>
        /// The type of the RSE block class.
        /// </value>
        protected override RseBlockClassType RseBlockClassType
        {
            // The block class and DB type together tell the base adapter which existing blocks a
            // name has to be checked against.
            get { return RseBlockClassType.DB; }
        }


        /// <summary>
        /// Gets the type of the DB.
        /// </summary>
        /// <value>
        /// The type of the DB.
        /// </value>
        protected override DBType DBType
        {
            get { return DBType.DbDiagnosticStatus; }
        }


        /// <summary>
        /// Gets the constraining number property value.
        /// </summary>
        /// <value>
        /// The constraining number property value.
        /// </value>
        protected override int ConstrainingNumberPropertyValue
        {
            // The number paired with this name, read fresh on each use, so name checks always see
            // the current diagnostic status DB number.
            get { return SettingsProxy.DiagnosticStatusDBNumber; }
        }


        /// <summary>
        /// Gets the undo description.
        /// </summary>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The resource key spelling must match the resource file exactly; the resource
            // assembly name is taken from the file name of the assembly that holds
            // RseBusinessLogic.
            return new MultiLanguageString("UndoDesciption_DiagnoseStatusDBName",
                                           Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                           General.ResourceManager.BaseName);
        }


        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            RegisterEvents(SettingsProxyHandler.DiagnosticStatusDBNameChanged);
            // Changing UseDiagnosticStatusDB flips Enable, so the field is refreshed for
            // visibility as well as value.
            RegisterEventsOnVisualitation(SettingsProxyHandler.UseDiagnosticStatusDBChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.DiagnosticStatusDBNumberChanged);

            // Names of all the other configured blocks are watched, because a rename elsewhere can
            // create or clear a clash with this name.
            RegisterEventsBlockName(SettingsProxyHandler.GlobalDBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.DBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.PBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.PNBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.UserDBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.FBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.FCBlockNameChanged);

            // Blocks of class DB that are added, renamed or deleted in the project can also change
            // whether this name clashes.
            RegisterForBlockChangedEvents(RseBlockClassType.DB);
        }


        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            // Every subscription made in RegisterEvents is removed here; the two lists must be
            // kept in step, or the handlers keep the adapter alive and stale.
            base.UnregisterEvents();

            UnregisterEvents(SettingsProxyHandler.DiagnosticStatusDBNameChanged);
            UnregisterEventsOnVisualitation(SettingsProxyHandler.UseDiagnosticStatusDBChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.DiagnosticStatusDBNumberChanged);

            UnregisterEventsBlockName(SettingsProxyHandler.GlobalDBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.DBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.PBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.PNBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.UserDBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.FBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.FCBlockNameChanged);

            UnregisterForBlockChangedEvents();
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="errorInfo">The error info.</param>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // While the setting is off, the input is rejected without showing an error: the state
            // stays Ok and the result is false.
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
    }
}
