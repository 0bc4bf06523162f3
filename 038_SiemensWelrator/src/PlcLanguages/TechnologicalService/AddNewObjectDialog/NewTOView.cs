/*
 * Hosts NewTOControl as a portal view and turns its result into portal notifications. Attach
 * stores the working context before the base call, because the base may already build the view
 * control. SetPayload stores the object and, through the lazily loaded release management service,
 * checks whether the required products are installed on its target PLC. That flag decides whether
 * CreateViewControl builds the real control or only reports missing products and returns an empty
 * control, and whether GetService answers at all. When the control reports a result, Notify
 * subscribers are told either to close the view or to open the block editor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Feedback;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.FrameApplication.Portal;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Automation.FrameApplication.WizardManager;
using Siemens.Automation.FrameApplication.WizardManager.PageTemplates;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Localization;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.PlcLanguages.CommonControl;
using Siemens.Welrator.PlcLanguages.Entities;
using Siemens.Welrator.PlcLanguages.Utilities;
using UserControl = Siemens.Automation.UI.Controls.UserControl;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog
{
	public class NewToView : AbstractViewDlc<UserControl>, IPortalViewCaller
	{
		private ICoreObject m_CoreObject;
		private IWorkingContext m_WorkingContext;
		private NewTOControl m_NewTOControl;
		private EventHandler<PortalViewNotificationEventArgs> m_PortalViewNotificationHandler;
		private ControlCommandMediator m_CommandMediator;
		private ILocalSelectionProvider m_LocalSelectionProvider;
		private IReleaseManagementService m_ReleaseManagementService;
		/// <summary>
		/// Set to true in the constructor, so until SetPayload runs the view behaves as if the
		/// products are installed.
		/// </summary>
		private bool m_AreProductsInstalled;

		/// <summary>
		/// The getter loads the service by name on first use. The setter unloads the current
		/// instance only if it reports CanUnload, then replaces it, so assigning null releases the
		/// service and the next get loads it again.
		/// </summary>
		IReleaseManagementService ReleaseManagementService
		{
			get
			{
				return m_ReleaseManagementService ?? (m_ReleaseManagementService =
					WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService") as IReleaseManagementService);
			}

			set
			{
				if (m_ReleaseManagementService != null && ((IDlc)m_ReleaseManagementService).CanUnload == PreDetachResults.CanUnload)
				{
					WorkingContext.DlcManager.Unload((IDlc)m_ReleaseManagementService);
				}
				m_ReleaseManagementService = value;
			}
		}

		/// <summary>
		/// Closes the view if no editor is wanted or no object was created; otherwise it expands
		/// the navigator to the new object and requests the block editor. The initial Cancel value
		/// is always overwritten. At least one Notify subscriber must be present when this runs.
		/// </summary>
		private void m_NewTOControl_OnNewTOControlResult(object sender, NewTOControlEventArgs args)
		{
			PortalNotification portalNotification = PortalNotification.Cancel;
			if(!args.DoOpenEditor || args.TechnologicalObject == null)
				portalNotification = PortalNotification.CloseView;
			else
			{
				if (args.TechnologicalObject != null)
				{
					ExpandProjectNavigator(args.TechnologicalObject);
				}
				portalNotification = PortalNotification.OpenBlockEditor;
			}
			PortalViewNotificationEventArgs notificationEventArgs = new PortalViewNotificationEventArgs(portalNotification, null);
			m_PortalViewNotificationHandler(this, notificationEventArgs);
		}

		#region Constructors

		/// <summary>
		/// Default ctor
		/// </summary>
		NewToView()
			: base(true)
		{
			m_NewTOControl = null;
			m_PortalViewNotificationHandler = null;
			m_AreProductsInstalled = true;
		}

		#endregion

		#region IPortalViewCaller Members

		/// <summary>
		/// Explicit interface event backed by the private delegate; remove skips the subtraction
		/// when no handler is stored.
		/// </summary>
		event EventHandler<PortalViewNotificationEventArgs> IPortalViewCaller.Notify
		{
			add
			{
				m_PortalViewNotificationHandler += value;
			}
			remove
			{
				if (m_PortalViewNotificationHandler != null)
				{
					m_PortalViewNotificationHandler -= value;
				}
			}
		}

		#endregion

		/// <remarks>
		/// We have to overload this method to use m_WorkingContext
		/// that is initialized in Attach method before Initialize.
		/// </remarks>
		protected override UserControl CreateViewControl()
		{
			UserControl viewControl;

			if (m_AreProductsInstalled)
			{
				DpiAwarenessHelper.ApplyAutoScaleDimension(m_NewTOControl);
				DpiAwarenessHelper.ApplyAutoScaleMode(m_NewTOControl);
				// The control starts hidden and OnVisibleChanged shows it; the null third argument
				// differs from the dialog, which passes itself.
				m_NewTOControl = new NewTOControl(m_WorkingContext, m_CoreObject, null)
				{
					Visible = false,
					AutoSize = true,
					AutoSizeMode = AutoSizeMode.GrowOnly,
					AutoScroll = true,
					AllowDrop = true,
					AutoScrollMinSize = Size.Empty,
					Dock = DockStyle.Fill,
					Location = Point.Empty,
					Name = "m_NewTOControl",
					TabIndex = 0
				};
				
				m_NewTOControl.OnNewTOControlResult += m_NewTOControl_OnNewTOControlResult;
				// IsPortalView is set before Init; Init's return value is not used here.
				m_NewTOControl.IsPortalView = true;
				m_NewTOControl.Init();
				viewControl = m_NewTOControl;
			}
			else
			{
				// Walks up to the root working context so the feedback service is loaded from the
				// host, however deeply this view's context is nested.
				IWorkingContext workingContext;
				if (WorkingContext.ParentWorkingContext == null)
				{
					// plugin is host work context
					workingContext = WorkingContext;
				}
				else
				{
					// work context is child work context --> get host work context
					workingContext = WorkingContext.ParentWorkingContext;

					while (workingContext.ParentWorkingContext != null)
						workingContext = workingContext.ParentWorkingContext;
				}
				var feedbackService = workingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService") as IFeedbackService;
				if (feedbackService != null)
				{
					// Message boxes are switched on only for the missing-product feedback and
					// switched off again afterwards.
					feedbackService.DefaultContext.SetShallDisplayMessageBox(true);
					ReleaseManagementService.ShowMissingProductFeedback(new []{ m_CoreObject }, feedbackService.DefaultContext, MessageClass.Error);
					feedbackService.DefaultContext.SetShallDisplayMessageBox(false);
				}
				// An empty placeholder is returned so the view still has a control.
				viewControl = new UserControl();
			}
			// Runs after both branches and releases the service through the setter.
			ReleaseManagementService = null;
			return viewControl;
		}

		/// <inheritdoc/>
		protected override void OnVisibleChanged()
		{
			// The control is only ever shown here; it is not hidden again when the view becomes
			// invisible.
			if (m_NewTOControl != null && Visible)
			{
				m_NewTOControl.Visible = true;
			}
		}

		/// <inheritdoc/>
		public override void Close()
		{
			if (m_NewTOControl != null)
			{
				// Dispose performs the same unsubscription; removing a handler twice is harmless.
				m_NewTOControl.OnNewTOControlResult -= m_NewTOControl_OnNewTOControlResult;
			}
			base.Close();
			m_LocalSelectionProvider = null;
		}

		/// <inheritdoc/>
		public override void SetPayload(object payload)
		{
			base.SetPayload(payload);
			// Reading ReleaseManagementService triggers the lazy load; a failed load ends in the
			// exception below.
			m_CoreObject = payload as ICoreObject;

			if (ReleaseManagementService == null)
			{
				// Something went really wrong, we need this service.
				throw new DlcManagerException("Could not load the ReleaseManagementService!");
			}

			// Get the target PLC station and check if the required products are installed on it.
			ICoreObject plc = m_CoreObject.GetTarget();
			// A payload with no target PLC yields false; CreateViewControl then shows the error
			// feedback and returns an empty control, and GetService returns null.
			m_AreProductsInstalled = plc != null ? ReleaseManagementService.AreProductsInstalled(new[] { plc }) : false;
		}

		/// <inheritdoc/>
		public override bool Attach(IWorkingContext workingContext)
		{
			// this has to be set before the call of the base function as this function might already call CreateViewControl()
			m_WorkingContext = workingContext;
			return base.Attach(workingContext);
		}

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_NewTOControl != null)
				{
					m_NewTOControl.OnNewTOControlResult -= m_NewTOControl_OnNewTOControlResult;
				}
				m_PortalViewNotificationHandler = null;
				if (m_CommandMediator != null)
				{
					m_CommandMediator.Dispose();
					m_CommandMediator = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <inheritdoc/>
		protected override object GetService(System.Type serviceType)
		{
			// While products are missing, every service request returns null, including the base
			// class's services.
			if (!m_AreProductsInstalled)
			{
				return null;
			}

			if (serviceType.Equals(typeof(ICommandTarget)))
			{
				if (m_CommandMediator == null)
				{
					// Created once and reused; it wraps whatever m_NewTOControl holds at the
					// moment of the first request.
					m_CommandMediator = new ControlCommandMediator(m_NewTOControl, m_WorkingContext, null);
				}
				return m_CommandMediator;
			}
			else if (serviceType.Equals(typeof(ILocalSelectionProvider)))
			{
				if (m_LocalSelectionProvider == null)
				{
					m_LocalSelectionProvider = new LocalSelectionProvider();
					// The selection holds one placeholder object, so it is never empty.
					var selectedComponents = new List<object> { new object() };
					m_LocalSelectionProvider.SetSelectedComponents(selectedComponents);
				}
				return m_LocalSelectionProvider;
			}
			return base.GetService(serviceType);
		}

		void ExpandProjectNavigator(ICoreObject technologicalObject)
		{
			// Builds a GotoNavigation command aimed at the project navigator with expansion on and
			// the new object as its target, then executes it at once.
			ICommandProcessor commandProcessor = WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as
												 ICommandProcessor;
			ICommand expandProjectNavigatorCommand = commandProcessor.CreateCommand("Application.GotoNavigation");
			var commandArguments = new NameObjectCollection(2);
			commandArguments["GenericBrowser.ID"] = "ProjectNavigator";
			commandArguments["Expand"] = "true";
			expandProjectNavigatorCommand.CommandObjects = new List<ICoreObject> { technologicalObject };
			expandProjectNavigatorCommand.Arguments = commandArguments;
			commandProcessor.Execute(expandProjectNavigatorCommand);
		}
	}
}
