using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This adapter is provided to enable connectivity between the user interface and the FunctionBlockName
    /// property in the RSE core object. 
    /// </summary>
    public class RseFBNameAdapter : RseBlockNameBaseAdapter
    {   // Constructor
        #region Constructor
       /// <summary>
        /// Constructs a new instance of <see cref="RseFBNameAdapter"/>.
        /// </summary>
        /// <param name="rseIecplFacade">Instance of IRSEIecplFacade</param>
        /// <param name="plcCoreObject">The Plc coreObject</param>
        /// <param name="container">The PropertyContainer wc which this adapter will be connected</param>
        /// <param name="serviceProvider">
        /// A service provider.
        /// </param>
        internal RseFBNameAdapter(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(rseIecplFacade, plcCoreObject, container, serviceProvider)    
        {}
        #endregion Constructor

        #region RseBlockNameBaseAdapter overrides

        /// <summary>
        /// Internally sets the value of the FBBlockName
        /// </summary>
        /// <param name="blockName"></param>
        protected override void InternalSetValue(string blockName)
        {
            // The setter only stores the name; validation against the other block names is left to
            // the base adapter before the value reaches here.
            this.SettingsProxy.FBBlockName = blockName;
        }
        /// <summary>
        /// Internally gets the value of the FBBlockName
        /// </summary>
        /// <returns> FBBlockName </returns>
        protected override object InternalGetValue()
        {
            return this.SettingsProxy.FBBlockName;
        }
        /// <summary>
        /// Block Class Type FB
        /// </summary>
        protected override RseBlockClassType RseBlockClassType
        {
            get { return RseBlockClassType.Fb; }
        }
        /// <summary>
        /// DB type None
        /// </summary>
        protected override DBType DBType
        {
            get { return DBType.None;}
        }

        /// <summary>
        /// Method returns the block 
        /// </summary>
        /// <returns>The block number in int</returns>
        protected override int ConstrainingNumberPropertyValue
        {
            // The FB number is the counterpart the name is checked against, which is why its
            // change event is also registered.
            get{return SettingsProxy.FBBlockNumber; }
        }
        #endregion RseBlockNameBaseAdapter overrides

        #region RseBaseAdapter overrides
        /// <summary>
        /// Registers to core object's events.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            // The adapter's own name change refreshes the value through the base handler.
            RegisterEvents(SettingsProxyHandler.FBBlockNameChanged);

            RegisterEventsBlockNumber(SettingsProxyHandler.FBBlockNumberChanged);

            // Changes to the names of the other blocks are followed because the FB name is
            // validated against them, so a rename elsewhere can change whether this name is valid.
            RegisterEventsBlockName(SettingsProxyHandler.GlobalDBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.DBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.DiagnosticStatusDBNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.PBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.PNBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.UserDBBlockNameChanged);
            RegisterEventsBlockName(SettingsProxyHandler.FCBlockNameChanged);

            // allow the block service to monitor block changes
            RegisterForBlockChangedEvents(RseBlockClassType.Fb);
        }

        /// <summary>
        /// Unregisters from core object's events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            // The unregistering order mirrors RegisterEvents so every handler attached there is
            // removed again.
            UnregisterEvents(SettingsProxyHandler.FBBlockNameChanged);
            
            UnregisterEventsBlockNumber(SettingsProxyHandler.FBBlockNumberChanged);

            UnregisterEventsBlockName(SettingsProxyHandler.GlobalDBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.DBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.DiagnosticStatusDBNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.PBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.PNBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.UserDBBlockNameChanged);
            UnregisterEventsBlockName(SettingsProxyHandler.FCBlockNameChanged);

            // stop monitoring block changes
            UnregisterForBlockChangedEvents();
        }
        #endregion RseBaseAdapter overrides

        #region IPropertyAdapter Members

        /// <summary>
        /// The name of the adapter. Same as name of <see cref="RseSettings"/> property.
        /// </summary>
        public override string PropertyName
        {
            // The adapter is bound by this name, so it must stay identical to the settings
            // property name.
            get { return "RseFBBlockName"; }
        }

        #endregion IPropertyAdapter Members

        /// <summary>
        /// The multilanguage string used in the Undo/Redo list. It is set to "Undo description".
        /// </summary>
        /// <returns>The multilanguage string</returns>
        protected override MultiLanguageString GetUndoDescription()
        {
            string assemblyFilename = System.IO.Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase);
            // The resource key must exist in the General resources or the undo list shows no text.
            return new MultiLanguageString("UndoDesciption_SystemdiagnoseFBName", assemblyFilename, Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);
        }

    }
}
