namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
using System;
using System.Threading;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.ResourceManager;
using Siemens.Automation.ObjectFrame.Meta.Operation;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.DataObjects;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.EventMgmt;
using Siemens.Welrator.Lang.BlockInterface.Online;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.DataVisitor;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Member;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Visitor.MemberTreeData.ValueHolder;
using Siemens.Welrator.Lang.PLInternal.DlModeling.Stream.Tia;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.Managed.Utilities.Types;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DebugService;
using Utilities = Siemens.Welrator.Lang.BlockInterface.Utilities;

    /// <summary>
    /// Property adapter indicating the monitoring value of a member
    /// </summary>
    internal sealed class MonitorValueProperty
        : MemberPropertyAdapter<string>
    {
        #region Constructors

        /// <summary>
        /// C'Tor
        /// </summary>
        /// <param name="container"></param>
        public MonitorValueProperty(UiObjectMember container)
            : base(container, MemberProperty.None)
        {
            // The converter needs the member's operand type to format the monitored raw value for
            // display.
            SetTypeConverter(new ValueTypeConverter(
                container.Declaration,
                Member.TypeDataPrivate.OperandType));
        }

        #endregion Constructors

        #region PropertyAdapter Members

        /// <summary>
        /// Returns the name of the property (not localized)
        /// </summary>
        public override string PropertyNameString
        {
            get { return "PlcLanguages.BlockInterfaceService.MonitorValue"; }
        }

        /// <summary>
        /// Returns the monitoring value to be indicated in the IG
        /// </summary>
        public override object PropertyValue
        {
            get 
            {
                // A null item means monitoring has not been set up or was stopped; the grid then
                // shows an empty cell.
                if (m_MonitorItem == null)
                {
                    // no monitoring running
                    return string.Empty;
                }

                // ... otherwise step over to MonitorItem object
                return m_MonitorItem.Value;
            }
        }

        /// <summary>
        /// Register for events or remove handlers <br/>
        /// Overridden in Derived
        /// </summary>
        /// <param name="register"></param>
        protected override void RegisterEvents(bool register)
        {
            // The base registration runs first; registering again while an item exists would throw
            // in SetupMonitoring.
            base.RegisterEvents(register);
            if (register)
            {
                // create a new monitoring value item
                SetupMonitoring();
            }
            else
            {
                // remove/destroy current monitoring value item
                StopMonitoring();
            }
        }

        #endregion PropertyAdapter Members

        #region Private Helpers (debug handling)

        /// <summary>
        /// Creates the monitoring item and registers for its changes
        /// </summary>
        private void SetupMonitoring()
        {
            // Guards against a second registration, which would leave the first Changed handler
            // attached to the old item.
            if (m_MonitorItem != null)
            {
                throw new InvalidOperationException("The property is already in monitoring mode!");
            }

            // A disposed member has no usable declaration, so monitoring is silently skipped and
            // the value stays empty.
            if (Member.IsDisposed)
            {
                return;
            }

            // create new MonitorItem and therefore set property into monitoring mode.
            IDeclaration declaration = Member.Declaration;
            MonitoringServer monitoringServer = declaration.StorageManager.MonitoringServer;
            // The server may return null, for example when no item can be created; the adapter
            // then behaves as not monitoring.
            m_MonitorItem = monitoringServer.GetOrCreateMonitorItem(Member);

            // register for changes of monitoring value
            if (m_MonitorItem != null)
            {
                m_MonitorItem.Changed += MonitorItemChanged;
            }
        }

        private void StopMonitoring()
        {
            if (m_MonitorItem == null)
            {
                return;
            }

            // release event handlering and destroy MonitorItem
            m_MonitorItem.Changed -= MonitorItemChanged;
            // Dropping the reference returns the value and error state to their non-monitoring
            // results.
            m_MonitorItem = null;
        }
        #endregion Private Helpers

        #region Private Helpers

        /// <summary>
        /// Called by monitoring value when monitoring value item has changed
        /// </summary>
        /// <param name="sender">monitoring value item itself</param>
        /// <param name="e">nothing here</param>
        private void MonitorItemChanged(object sender, EventArgs e)
        {
            // Every item change is forwarded as a value change so that the bound grid cell is
            // redrawn.
            FirePropertyChangedEvent(PropertyChangedReason.Values);
        }

        #endregion Private Helpers

        #region Data Members

        /// <summary>
        /// Holds monitoring items  and job result (correlating with JobNo)
        /// </summary>
        IMonitorItem m_MonitorItem;

        #endregion Data Members

        #region Properties

        /// <summary>
        /// Returns information about the state of the Property value.<br/>
        /// E.g. If property value not available or has wrong content
        /// </summary>
        public override ErrorState ErrorState
        {
            get
            {
                // The order of the checks matters: the job-limit warning takes precedence over the
                // IsMonitoring flag.
                if (m_MonitorItem == null)
                {
                    // not in monitoring mode means something else is wrong (not my/monitor value related warning)
                    return ErrorState.NoError;
                }

                // NotAvailable means the monitoring job limit was exceeded; ErrorDescription
                // returns the matching tooltip.
                if (m_MonitorItem.JobResult == AppendJobResult.NotAvailable)
                {
                    // set warning indicator
                    return ErrorState.Warning;
                }

                // An item that exists but is not currently monitoring shows no indicator.
                if (m_MonitorItem.IsMonitoring == false)
                {
                    // for any other reason and reated monitoring values (but not monitoring itself)
                    // the monitoring value can not be set
                    return ErrorState.NoError;     
                }

                // otherwise set "Information value" indicator
                return ErrorState.InformationValue;
            }
        }

        /// <summary>
        /// Returns detailed informaltion about the state of the Property value
        /// </summary>
        public override string ErrorDescription
        {
            get
            {
                // Job limitation is exceeded 
                if (m_MonitorItem != null && m_MonitorItem.JobResult == AppendJobResult.NotAvailable)
                {
                    return Utilities.GetResString("Tooltip.MonitorJobLimitation").ToString(Thread.CurrentThread.CurrentUICulture);
                }
                
                return string.Empty;
            }
        }

        #endregion Properties
    }
}
