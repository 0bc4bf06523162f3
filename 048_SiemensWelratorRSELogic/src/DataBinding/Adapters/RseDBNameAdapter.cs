/*
 * Binds the RSE DB's block name to the settings proxy's DB name property, with DB as the block
 * class and RSEDB as the DB type for validation. It refreshes its value when the DB name or number
 * changes, when the FB number changes, when several other block names change, and when the block
 * service or the model reports changes to data blocks. UnregisterEvents undoes each registration
 * that RegisterEvents makes, in the same order.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces;
using System;
using __res = Siemens.Welrator.Rse.Logic.__res;
using System.IO;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    #region RseDBNameAdapter

    /// <summary>
    /// Adapter for the name of the RSE DB.
    /// </summary>
    public class RseDBNameAdapter : RseBlockNameBaseAdapter
    {
        #region internal construction

        /// <summary>
        /// internal construction.
        /// </summary>
        internal RseDBNameAdapter(IRSEIecplFacade rseIecplFacade,
            IRSECoreObject plcCoreObject, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(rseIecplFacade, plcCoreObject, container, serviceProvider)
        {

        }

        #endregion

        #region IPropertyAdapter Members

        #region PropertyName (override)

        /// <summary>
        /// Gets the name of the property. (overrides RseBlockNameBaseAdapter)
        /// </summary>
        /// <value>The name of the property.</value>
        public override string PropertyName
        {
            // The property name under which this adapter is bound.
            get { return "RseDBBlockName"; }
        }

        #endregion

        #endregion

        #region RseBlockNameBaseAdapter

        #region InternalSetValue, InternalGetValue (implements RseBlockNameBaseAdapter)

        /// <summary>
        /// sets the value.
        /// </summary>
        /// <param name="blockName"></param>
        protected override void InternalSetValue(string blockName)
        {
            // Reading and writing go through the same proxy property, so what is set here is
            // returned by InternalGetValue.
            SettingsProxy.DBBlockName = blockName;
        }

        /// <summary>
        /// gets the value.
        /// </summary>
        /// <returns></returns>
        protected override object InternalGetValue()
        {
            return SettingsProxy.DBBlockName;
        }

        #endregion

        #region RseBlockClassType (implements RseBlockNameBaseAdapter)

        /// <summary>
        /// The RSEBlockClassType that this class adapts to.
        /// </summary>
        protected override RseBlockClassType RseBlockClassType
        {
            // Passed to the block service during validation; RegisterEvents also passes DB to the
            // block-changed registration.
            get { return RseBlockClassType.DB; }
        }

        #endregion

        #region DBType (implements RseBlockNameBaseAdapter)

        /// <summary>
        /// DBtype
        /// </summary>
        protected override Interfaces.Logic.Services.DBType DBType
        {
            // Passed to the block service so the name is checked for the RSE DB specifically.
            get { return Interfaces.Logic.Services.DBType.RSEDB; }

        }

        #endregion

        #region ConstrainingNumberPropertyValue (implements RseBlockNameBaseAdapter)

        /// <summary>
        /// The constraining value.
        /// </summary>
        protected override int ConstrainingNumberPropertyValue
        {
            // The DB's own block number is the constraining number for this adapter.
            get { return SettingsProxy.DBBlockNumber; }
        }

        #endregion

        #region GetUndoDescription (implements RseBlockNameBaseAdapter)

        /// <summary>
        /// Gets description for undo action.
        /// </summary>
        /// <returns>the description of the undo action</returns>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The text is resolved from the resource key in the logic assembly's general
            // resources, located through the RseBusinessLogic type's assembly.
            return new MultiLanguageString("UndoDesciption_SystemdiagnoseDBName",
                                           Path.GetFileNameWithoutExtension(typeof(Services.RseBusinessLogic).Assembly.CodeBase),
                                           __res.General.ResourceManager.BaseName);
        }

        #endregion

        #endregion

        #region base overrides

        #region RegisterEvents (overrides RseBlockNameBaseAdapter)

        /// <summary>
        /// Register events
        /// </summary>
        protected override void RegisterEvents()
        {
            // The base registration runs before the adapter-specific subscriptions.
            base.RegisterEvents();
            // The DB name event goes through a base overload, while the other name events below
            // use the shared name handler.
            RegisterEvents(SettingsProxyHandler.DBBlockNameChanged);
            // This number event goes to the handler that raises no value change, whereas the FB
            // number registration on the next line does raise one.
            RegisterEventsBlockNumber(SettingsProxyHandler.DBBlockNumberChanged);
            RegisterEventsFBNumber();
            // A change to any of these other block names raises a value change for the DB name,
            // unless it happens during an undo.
            RegisterEventsBlockName(SettingsProxyHandler.GlobalDBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.DiagnosticStatusDBNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.PBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.PNBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.UserDBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.FBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.FCBlockNameChanged);
            // Registers with the block service and subscribes to model notifications for data
            // blocks.
            RegisterForBlockChangedEvents(RseBlockClassType.DB);
        }

        #endregion

        #region UnregisterEvents (overrides RseBlockNameBaseAdapter)

        /// <summary>
        /// Unregister for events
        /// </summary>
        protected override void UnregisterEvents()
        {
            // Each step matches one step of RegisterEvents; adding or removing a registration
            // requires the same change in both methods.
            base.UnregisterEvents();
            UnregisterEvents(SettingsProxyHandler.DBBlockNameChanged);
            UnregisterEventsBlockNumber(SettingsProxyHandler.DBBlockNumberChanged);
            UnregisterEventsFBNumber();
            UnregisterEventsBlockName(SettingsProxyHandler.GlobalDBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.DiagnosticStatusDBNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.PBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.PNBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.UserDBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.FBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.FCBlockNameChanged);
            // Removes the block-service registration and the data-block model subscription made at
            // the end of RegisterEvents.
            UnregisterForBlockChangedEvents();
        }

        #endregion

        #endregion
    }

    #endregion
}
