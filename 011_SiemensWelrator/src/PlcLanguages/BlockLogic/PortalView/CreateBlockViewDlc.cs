/*
 * Implements a portal view for creating a block, and hands its work to a replaceable behavior
 * object. The view starts with a placeholder behavior. SetPayload then resolves the controller
 * target from the payload, finds the code-block folder under it, and installs either a
 * not-supported behavior (when products are missing) or the default behavior hosting the
 * block-creation control. Control, GetService, RaiseNotify and Close all go to whichever behavior
 * is current. Notifications raised by that behavior are passed on to IPortalViewCaller subscribers
 * through m_Notify.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.FrameApplication.Portal;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PortalView
{
	internal class CreateBlockViewDlc : DlcBase, IView, IServiceProvider, IPortalViewCaller
	{
		/// <summary>
		/// Contract shared by all behaviors: a control to show, services, notification raising and
		/// disposal, all forwarded to by the outer view.
		/// </summary>
		private interface IBehavior : IServiceProvider, IDisposable
		{
			event EventHandler<PortalViewNotificationEventArgs> Notify;

			Control Control { get; }

			void RaiseNotify(object sender, PortalViewNotificationEventArgs notifyArgs);
		}

		/// <summary>
		/// Inert base for the placeholder behaviors: Notify subscriptions are discarded, GetService
		/// returns null for every type, and RaiseNotify and Dispose do nothing.
		/// </summary>
		private abstract class StandardBehavior : IBehavior, IServiceProvider, IDisposable
		{
			public abstract Control Control { get; }

			public event EventHandler<PortalViewNotificationEventArgs> Notify
			{
				add
				{
				}
				remove
				{
				}
			}

			public object GetService(Type serviceType)
			{
				return null;
			}

			public void RaiseNotify(object sender, PortalViewNotificationEventArgs notifyArgs)
			{
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// Active from construction until SetPayload runs; each read of Control creates a new empty
		/// UserControl.
		/// </summary>
		private sealed class UnitializedBehavior : StandardBehavior
		{
			public override Control Control => new UserControl();
		}

		/// <summary>
		/// Installed when the target lacks required products; after the error feedback it offers
		/// only an empty UserControl.
		/// </summary>
		private sealed class NotSupportedTargetBehavior : StandardBehavior
		{
			public override Control Control => new UserControl();
		}

		/// <summary>
		/// Hosts the block-creation control, runs notified commands, and on finish navigates to and
		/// opens the created block.
		/// </summary>
		private sealed class DefaultBehavior : IBehavior, IServiceProvider, IDisposable
		{
			private const string c_ApplicationGotoNavigation = "Application.GotoNavigation";

			private readonly NewBlockControl m_CreateBlockControl;

			private readonly ICoreObject m_Parent;

			private readonly IWorkingContext m_WorkingContext;

			private readonly ICommandTarget m_CommandTarget;

			private readonly ILocalSelectionProvider m_LocalSelectionProvider;

			/// <summary>
			/// Set once any notified command reports success in its lowest return-code bit; it is
			/// never reset, so it persists across later notifications and is passed to CleanUp on
			/// disposal.
			/// </summary>
			private bool m_BlockCreated;

			/// <summary>
			/// Starts with an empty delegate so it can be raised without a null check when nobody
			/// has subscribed.
			/// </summary>
			public event EventHandler<PortalViewNotificationEventArgs> Notify = delegate
			{
			};

			public DefaultBehavior(CreateBlockViewDlc view, ICoreObject parent, IWorkingContext workingContext)
			{
				m_Parent = parent;
				m_WorkingContext = workingContext;
				NewBlockSettings settings = NewBlockSettings.Create(null, parent);
				// The control fills its host and grows, but does not shrink, with its content,
				// scrolling when needed.
				m_CreateBlockControl = new NewBlockControl(m_WorkingContext, m_Parent, view, settings)
				{
					AutoSize = true,
					AutoSizeMode = AutoSizeMode.GrowOnly,
					AutoScroll = true,
					Dock = DockStyle.Fill
				};
				// Routes commands to the control; GetService hands this out for ICommandTarget.
				m_CommandTarget = new ControlCommandMediator(m_CreateBlockControl, m_WorkingContext, null);
				m_LocalSelectionProvider = new LocalSelectionProvider();
				// The selection provider is given one plain object, so its selection is not empty.
				m_LocalSelectionProvider.SetSelectedComponents(new object[1]
				{
					new object()
				});
			}

			public object GetService(Type serviceType)
			{
				if (serviceType == typeof(ICommandTarget))
				{
					return m_CommandTarget;
				}
				if (serviceType == typeof(ILocalSelectionProvider))
				{
					return m_LocalSelectionProvider;
				}
				return null;
			}

			public void Dispose()
			{
				// CleanUp runs while the control is still alive and is told whether a block was
				// created; Dispose follows.
				m_CreateBlockControl.CleanUp(m_BlockCreated);
				m_CreateBlockControl.Dispose();
			}

			public Control Control => m_CreateBlockControl;

			public void RaiseNotify(object sender, PortalViewNotificationEventArgs notifyArgs)
			{
				// One command processor serves the notified command and the navigation and edit
				// commands that follow it.
				ICommandProcessor commandProcessor = m_WorkingContext.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
				ICommand command = notifyArgs.NotifyObject as ICommand;
				if (command != null)
				{
					// Before execution the command is pointed at the project navigator and at the
					// project's root objects.
					command.Arguments["GenericBrowser.ID"] = "ProjectNavigator";
					command.Arguments["GenericBrowser.RootObjects"] = m_Parent.Context.RootObjects;
					commandProcessor.Execute(command);
					// Only the lowest bit of the return code is tested: code 3 gives 3 & 1 = 1 and
					// marks a block as created, code 2 gives 0 and leaves the flag unchanged.
					if (((int)command.CommandResult.ReturnCode & 1) > 0)
					{
						m_BlockCreated = true;
					}
				}
				// Every notification is forwarded, whether or not it carried a command.
				this.Notify(sender, notifyArgs);
				bool blockCreated = notifyArgs.CurrentPortalNotification == PortalNotification.Finish;
				// Continue only on the Finish notification after some command has succeeded;
				// Finish with no earlier success returns here.
				if (!(blockCreated & m_BlockCreated))
				{
					return;
				}
				// The successful command must have returned the new block as an ICoreObject,
				// otherwise this throws.
				if (!(command.CommandResult.ReturnValue is ICoreObject coreObject))
				{
					throw new InvalidOperationException("The new block command did not create a block");
				}
				ICommand command2 =
					commandProcessor.CreateCommand(c_ApplicationGotoNavigation);
				command2.WorkingContext = m_WorkingContext;
				command2.ContextObject = coreObject;
				command2.CommandObjects = new List<ICoreObject>(1)
				{
					coreObject
				};
				// The command returned by Execute is kept, so its result and arguments are read
				// from the executed instance.
				command2 = commandProcessor.Execute(command2);
				if (((int)command2.CommandResult.ReturnCode & 1) <= 0)
				{
					return;
				}
				// The edit command gets the create command's arguments first and then the
				// navigation command's; on a shared key the navigation value wins because it is
				// copied last.
				ICommand command3 =
					commandProcessor.CreateCommand("Application.EditObject");
				foreach (string key in command.Arguments.Keys)
				{
					command3.Arguments[key] = command.Arguments[key];
				}
				foreach (string key2 in command2.Arguments.Keys)
				{
					command3.Arguments[key2] = command2.Arguments[key2];
				}
				command3.WorkingContext = m_WorkingContext;
				command3.ContextObject = command.CommandResult.ReturnValue;
				command3.CommandObjects = new List<ICoreObject>(1);
				command3.CommandObjects.Add(command.CommandResult.ReturnValue);
				commandProcessor.Execute(command3);
			}
		}

		private IViewFrame m_ViewFrame;

		/// <summary>
		/// Starts as the uninitialized behavior so Control, GetService and RaiseNotify work before
		/// SetPayload, which replaces it.
		/// </summary>
		private IBehavior m_Behavior = new UnitializedBehavior();

		private event EventHandler<PortalViewNotificationEventArgs> m_Notify = delegate
		{
		};

		/// <summary>
		/// Delegates to the current behavior; only the default behavior acts on it.
		/// </summary>
		public void RaiseNotify(object sender, PortalViewNotificationEventArgs notifyArgs)
		{
			m_Behavior.RaiseNotify(sender, notifyArgs);
		}

		bool IView.CanClose()
		{
			return true;
		}

		/// <summary>
		/// Closing disposes the behavior, which for the default behavior cleans up and disposes the
		/// block control.
		/// </summary>
		void IView.Close()
		{
			m_Behavior.Dispose();
		}

		Control IView.Control => m_Behavior.Control;

		void IView.SetDomainLogic(IViewDomainLogic domainLogic)
		{
		}

		void IView.SetPayload(object payload)
		{
			// The payload is cast to IBrowsable and resolved to its controller target; a null
			// target aborts with an ArgumentException.
			ICoreObject controllerTarget = ((IIecplTargetFacade)IecplUtilitiesFacade.Instance).GetControllerTarget((IBrowsable)payload);
			if (controllerTarget == null)
			{
				throw new ArgumentException("Unable to determine target object from payload object");
			}
			IFolderService folderService = WorkingContext.GetCommonService<IFolderService>();
			// The folder for code blocks under the target becomes the parent of new blocks.
			ICoreObject appropriateFolder = folderService.GetAppropriateFolder(controllerTarget, CodeBlockData.FullName, false, true);
			m_Behavior = CreateAppropriateFromParentAndTarget(appropriateFolder, controllerTarget);
			// Behavior notifications reach IPortalViewCaller subscribers through
			// HandleBehaviorNotify and m_Notify.
			m_Behavior.Notify += HandleBehaviorNotify;
		}

		IViewFrame IView.ViewFrame
		{
			get
			{
				return m_ViewFrame;
			}
			set
			{
				m_ViewFrame = value;
			}
		}

		/// <summary>
		/// Requests for IView return the view itself; every other service type goes to the current
		/// behavior.
		/// </summary>
		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == typeof(IView))
			{
				return this;
			}
			return m_Behavior.GetService(serviceType);
		}

		event EventHandler<PortalViewNotificationEventArgs> IPortalViewCaller.Notify
		{
			add
			{
				m_Notify += value;
			}
			remove
			{
				m_Notify -= value;
			}
		}

		private void HandleBehaviorNotify(object sender, PortalViewNotificationEventArgs e)
		{
			m_Notify(sender, e);
		}

		private IBehavior CreateAppropriateFromParentAndTarget(ICoreObject parent, ICoreObject target)
		{
			// A non-null list of missing products means the target is not served: an error is
			// shown as a message box, the flag is set back to false, and the not-supported
			// behavior is returned.
			MultiLanguageString missingProductsAsString = ReleaseManagementUtils.GetMissingProductsAsString(target);
			if (missingProductsAsString != null)
			{
				IFeedbackContext defaultContext = WorkingContext.GetCommonService<IFeedbackService>().DefaultContext;
				defaultContext.SetShallDisplayMessageBox(true);
				IReleaseManagementService releaseManagementService = WorkingContext.GetCommonService<IReleaseManagementService>();
				releaseManagementService.ShowMissingProductFeedback(new ICoreObject[1]
				{
					target
				}, defaultContext, MessageClass.ERROR);
				defaultContext.SetShallDisplayMessageBox(false);
				return new NotSupportedTargetBehavior();
			}
			return new DefaultBehavior(this, parent, WorkingContext);
		}
	}
}
