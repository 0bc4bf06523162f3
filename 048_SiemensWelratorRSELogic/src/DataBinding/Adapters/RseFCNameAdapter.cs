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
    /// Adapter for the FC name.
    /// </summary>
    public class RseFCNameAdapter : RseBlockNameBaseAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RseFCNameAdapter"/> class.
        /// </summary>
        /// <param name="rseIecplFacade">The IEC PL facade.</param>
        /// <param name="plcCoreObject">The RSE plc core object.</param>
        /// <param name="container">The property container.</param>
        /// <param name="serviceProvider">The service provider.</param>
        internal RseFCNameAdapter(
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
            get { return "RseFCBlockName"; }
        }

        /// <summary>
        /// Internals the set value.
        /// </summary>
        /// <param name="blockName">The block name.</param>
        protected override void InternalSetValue(string blockName)
        {
            // The FCBlockNameChanged handler registered below refreshes the view after this write.
            SettingsProxy.FCBlockName = blockName;
        }


        /// <summary>
        /// Internals the get value.
        /// </summary>
        protected override object InternalGetValue()
        {
            return SettingsProxy.FCBlockName;
        }

        /// <summary>
        /// Gets the type of the RSE block class.
        /// </summary>
        /// <value>
        /// The type of the RSE block class.
        /// </value>
        protected override RseBlockClassType RseBlockClassType
        {
            // Project name clashes are looked for among blocks of class FC.
            get { return RseBlockClassType.FC; }
        }

        /// <summary>
        /// Gets the type of the DB.
        /// </summary>
        /// <value>
        /// The type of the DB.
        /// </value>
        protected override DBType DBType
        {
            get { return DBType.NotADB; }
        }


        /// <summary>
        /// Gets the constraining number property value.
        /// </summary>
        /// <value>
        /// The constraining number property value.
        /// </value>
        protected override int ConstrainingNumberPropertyValue
        {
            // The FC number paired with this name, read on each use.
            get { return SettingsProxy.FCBlockNumber; }
        }

        /// <summary>
        /// Gets the undo description.
        /// </summary>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The resource key must match its entry in the resource file exactly.
            return new MultiLanguageString("UndoDesciption_SystemdiagnoseFCName",
                                           Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                           General.ResourceManager.BaseName);
        }

        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            RegisterEvents(SettingsProxyHandler.FCBlockNameChanged);
            RegisterEventsBlockNumber(SettingsProxyHandler.FCBlockNumberChanged);

            // Names of the DB and FB settings are watched as well, so one name clash check covers
            // all the configured blocks.
            RegisterEventsBlockName(SettingsProxyHandler.GlobalDBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.DBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.DiagnosticStatusDBNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.PBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.PNBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.UserDBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.FBBlockNameChanged);

            // Project FC blocks that change can also clash with this name.
            RegisterForBlockChangedEvents(RseBlockClassType.FC);
        }


        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            // This mirrors RegisterEvents line by line; the lists must stay in step.
            UnregisterEvents(SettingsProxyHandler.FCBlockNameChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.FCBlockNumberChanged);

            UnregisterEventsBlockName(SettingsProxyHandler.GlobalDBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.DBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.DiagnosticStatusDBNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.PBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.PNBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.UserDBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.FBBlockNameChanged);

            UnregisterForBlockChangedEvents();
        }
    }
}
