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
    /// Adapter for the FB number.
    /// </summary>
    public class RseFBNumberAdapter : RseBlockNumberBaseAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RseFBNumberAdapter"/> class.
        /// </summary>
        /// <param name="rseIecplFacade">The IEC PL facade.</param>
        /// <param name="plcCoreObject">The object representing a block.</param>
        /// <param name="container">Container exposes a number of properties that will be used to validate the input.</param>
        /// <param name="serviceProvider">The service provider.</param>
        internal RseFBNumberAdapter(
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
            get { return "RseFBBlockNumber"; }
        }

        #endregion

        /// <summary>
        /// Internals the set value.
        /// </summary>
        /// <param name="blockNumber">The block number.</param>
        protected override void InteralSetValue(int blockNumber)
        {
            SettingsProxy.FBBlockNumber = blockNumber;
        }


        /// <summary>
        /// Internals the get value.
        /// </summary>
        protected override object InternalGetValue()
        {
            return SettingsProxy.FBBlockNumber;
        }


        /// <summary>
        /// Gets the type of the RSE block class.
        /// </summary>
        /// <value>
        /// The type of the RSE block class.
        /// </value>
        protected override RseBlockClassType RseBlockClassType
        {
            // FB numbers are checked only against project blocks of class FB.
            get { return RseBlockClassType.FB; }
        }


        /// <summary>
        /// Gets the type of the db.
        /// </summary>
        /// <value>
        /// The type of the db.
        /// </value>
        protected override DBType DbType
        {
            // NotADB tells the base adapter that no DB subtype applies to this block.
            get { return DBType.NotADB; }
        }

        /// <summary>
        /// Gets the name of the constraining name property value.
        /// </summary>
        /// <value>
        /// The name of the constraining name property value.
        /// </value>
        protected override string ConstrainingNamePropertyValue
        {
            get { return SettingsProxy.FBBlockName; }
        }


        /// <summary>
        /// Gets the undo description.
        /// </summary>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The resource key must match its entry in the resource file exactly.
            return new MultiLanguageString("UndoDesciption_SystemdiagnoseFBNumber",
                                           Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                           General.ResourceManager.BaseName);
        }

        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            // Only this adapter's own number change and project FB blocks are watched for a
            // refresh.
            RegisterEvents(SettingsProxyHandler.FBBlockNumberChanged);
            RegisterForBlockChangedEvents(RseBlockClassType.FB);
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            UnregisterEvents(SettingsProxyHandler.FBBlockNumberChanged);
            // This undoes both subscriptions made in RegisterEvents.
            UnregisterForBlockChangedEvents();
        }
    }
}
