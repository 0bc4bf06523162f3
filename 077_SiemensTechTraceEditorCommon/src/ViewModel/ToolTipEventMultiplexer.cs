using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;

namespace Siemens.TechTrace.Editor.Common.ViewModel {
    /// <summary>
    /// Implements <see cref="IToolTip"/> and combines the requests from the <see cref="IToolTip"/> and <see cref="IControlToolTip"/>
    /// </summary>
    /// <remarks>The aim of this class is to make <see cref="ToolTipInfoEventArgs"/> handling better testable</remarks>
    [SuppressMessage(
        "Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "That never will happen")]
    public class ToolTipEventMultiplexer : IToolTipNotifications<ToolTipInfoEventArgs>, ILinkClick
    {
        private IToolTipNotifications<ToolTipInfoEventArgs> m_ToolTipEvents;
        private IToolTipNotifications<ToolTipInfoEventArgs> m_ControlToolTipEvents;
        private IPropertyContainer m_PropertyContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolTipEventMultiplexer"/> class.
        /// </summary>
        /// <param name="toolTip">implementation of IToolTip</param>
        /// <param name="control">implementation of IControlToolTip</param>
        /// <exception cref="ArgumentNullException"/>
        public ToolTipEventMultiplexer(IToolTipNotifications<ToolTipInfoEventArgs> toolTip,
            IToolTipNotifications<ToolTipInfoEventArgs> control)
        {
            ExceptionHelper.ThrowIfNull(toolTip, "toolTip");
            ExceptionHelper.ThrowIfNull(control, "control");

            m_ToolTipEvents = toolTip;
            m_ControlToolTipEvents = control;
        }

        /// <summary>
        /// Property container used by the receiver for model-view binding
        /// </summary>
        /// <value>The container associated with the control</value>
        public IPropertyContainer PropertyContainer
        {
            get { return m_PropertyContainer; }
            // The guard never takes effect because the constructor rejects a null toolTip.
            set { m_PropertyContainer = (m_ToolTipEvents != null) ? value : null; }
        }

        /// <summary>
        /// Event to handle ToolTip information
        /// </summary>
        public event EventHandler<ToolTipInfoEventArgs> ToolTipInfoRequest
        {
            add
            {
                // The source events are subscribed only when the first handler of either public
                // event is added, so the sources are subscribed once.
                if ((value != null) && (m_ToolTipInfoRequest == null) && (m_LinkClicked == null))
                {
                    Subscribe();
                }
                m_ToolTipInfoRequest += value;
            }
            remove
            {
                // Only the change to having no handlers on either event unsubscribes the sources.
                // Removing a handler that was never added does nothing.
                var b = m_ToolTipInfoRequest != null;
                m_ToolTipInfoRequest -= value;

                if (b && (m_ToolTipInfoRequest == null) && (m_LinkClicked == null))
                {
                    UnSubscribe();
                }
            }
        }
        private event EventHandler<ToolTipInfoEventArgs> m_ToolTipInfoRequest;

        /// <summary>
        /// Event to handle a link click.
        /// </summary>
        public event EventHandler<LinkClickedEventArgs> LinkClicked
        {
            add
            {
                if ((value != null) && (m_LinkClicked == null) && (m_ToolTipInfoRequest == null))
                {
                    Subscribe();
                }
                m_LinkClicked += value;
            }
            remove
            {
                var b = m_LinkClicked != null;
                m_LinkClicked -= value;

                if (b && (m_LinkClicked == null) && (m_ToolTipInfoRequest == null))
                {
                    UnSubscribe();
                }
            }
        }
        private event EventHandler<LinkClickedEventArgs> m_LinkClicked;

        #region Private Methods

        private void Subscribe()
        {
            // Link clicks from both sources share one handler, so LinkClicked listeners cannot
            // tell which source raised the event.
            m_ToolTipEvents.LinkClicked += ToolTipNotification_LinkClicked;
            m_ToolTipEvents.ToolTipInfoRequest += ToolTipNotification_ToolTipInfoRequest;

            // At startup this may be happen afterwards by using the Combinator
            if (m_ControlToolTipEvents != null)
            {
                // The same null guard as in UnSubscribe, kept so both methods treat the control
                // source the same way.
                m_ControlToolTipEvents.LinkClicked += ToolTipNotification_LinkClicked;
                m_ControlToolTipEvents.ToolTipInfoRequest += ControlToolTipEvents_ToolTipInfoRequest;
            }
        }

        private void UnSubscribe()
        {
            // At shutdown this may be happend before by cleanup
            if (m_ControlToolTipEvents != null)
            {
                m_ControlToolTipEvents.LinkClicked -= ToolTipNotification_LinkClicked;
                m_ControlToolTipEvents.ToolTipInfoRequest -= ControlToolTipEvents_ToolTipInfoRequest;
            }

            if (m_ToolTipEvents != null)
            {
                m_ToolTipEvents.LinkClicked -= ToolTipNotification_LinkClicked;
                m_ToolTipEvents.ToolTipInfoRequest -= ToolTipNotification_ToolTipInfoRequest;
            }
        }
        #endregion

        #region Notification event handlers

        private void ControlToolTipEvents_ToolTipInfoRequest(object sender,
                                                             ToolTipInfoEventArgs e)
        {
            // Tooltip requests from the control are forwarded with this object as sender, the same
            // as requests from the tool tip.
            BusinessLogicHelper.FireEventSafe(this, m_ToolTipInfoRequest, e);
        }

        private void ToolTipNotification_ToolTipInfoRequest(object sender,
                                                            ToolTipInfoEventArgs e)
        {
            BusinessLogicHelper.FireEventSafe(this, m_ToolTipInfoRequest, e);
        }

        private void ToolTipNotification_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            BusinessLogicHelper.FireEventSafe(this, m_LinkClicked, e);
        }
        #endregion
    }
}
