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
    /// Adapter for the global DB name.
    /// </summary>
    public class RseGlobalDBNameAdapter : RseBlockNameBaseAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RseGlobalDBNameAdapter"/> class.
        /// </summary>
        /// <param name="rseIecplFacade">The IEC PL facade.</param>
        /// <param name="plcCoreObject">The PLC core object.</param>
        /// <param name="container">The property container.</param>
        /// <param name="serviceProvider">The service provider.</param>
        internal RseGlobalDBNameAdapter(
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
            // Key under which the container and bindings find this adapter.
            get { return "RseGlobalDBBlockName"; }
        }

        /// <summary>
        /// Internals the set value.
        /// </summary>
        /// <param name="blockName">The block name.</param>
        protected override void InternalSetValue(string blockName)
        {
            // The GlobalDBBlockNameChanged handler registered below refreshes the view after this
            // write.
            SettingsProxy.GlobalDBBlockName = blockName;
        }

        /// <summary>
        /// Gets the internal value.
        /// </summary>
        protected override object InternalGetValue()
        {
            return SettingsProxy.GlobalDBBlockName;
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
        /// Gets the type of the DB.
        /// </summary>
        /// <value>
        /// The type of the DB.
        /// </value>
        protected override DBType DBType
        {
            get { return DBType.DbGlobal; }
        }


        /// <summary>
        /// Gets the constraining number property value.
        /// </summary>
        /// <value>
        /// The constraining number property value.
        /// </value>
        protected override int ConstrainingNumberPropertyValue
        {
            // The global DB number paired with this name, read on each use.
            get { return SettingsProxy.GlobalDBBlockNumber; }
        }


        /// <summary>
        /// Gets the undo description.
        /// </summary>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The resource key must match its entry in the resource file exactly.
            return new MultiLanguageString("UndoDesciption_SystemdiagnoseGloblaDBName",
                                           Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                           General.ResourceManager.BaseName);
        }


        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            RegisterEvents(SettingsProxyHandler.GlobalDBBlockNameChanged);
            // A change to the paired number can change the result of name checks, so it triggers a
            // refresh.
            RegisterEventsBlockNumber(SettingsProxyHandler.GlobalDBBlockNumberChanged);

            // All the other configured names are watched, FB and FC included, so names must not
            // clash across block kinds.
            RegisterEventsBlockName(SettingsProxyHandler.DBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.DiagnosticStatusDBNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.PBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.PNBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.UserDBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.FBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.FCBlockNameChanged);

            // Project DB blocks that change can also clash with this name.
            RegisterForBlockChangedEvents(RseBlockClassType.DB);
        }


        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            // This mirrors RegisterEvents line by line; the lists must stay in step.
            UnregisterEvents(SettingsProxyHandler.GlobalDBBlockNameChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.GlobalDBBlockNumberChanged);

            UnregisterEventsBlockName(SettingsProxyHandler.DBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.DiagnosticStatusDBNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.PBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.PNBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.UserDBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.FBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.FCBlockNameChanged);

            UnregisterForBlockChangedEvents();
        }
    }
}
