using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using System.Reflection;
using System.Windows.Forms;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor                           
{
	/// <summary>
	/// This class provides the feature that is used to open instances of the InstructionProfileEditor.
	/// </summary>
	/// <remarks>
	/// The feature is provided by the command
	/// <code>CommandId = InstructionProfileEditorStarter.s_ApplicationEditObjectCommandId</code>
	/// </remarks>
	internal class InstructionProfileEditorStarter : InstructionProfileEditorDlcBase, ICommandTarget, IServiceProvider
	{
		#region InstructionProfileEditorStarter

		/// <summary>
		/// Command id for saving an instruction profile.
		/// </summary>
		public const string s_SaveInstructionProfileCommandId = "IECPL.BlockEditorFrame.InstructionProfileEditor.SaveInstructionProfile";

		/// <summary>
		/// Command id for selecting a device family.
		/// </summary>
		public const string s_SelectDeviceFamilyCommandId = "IECPL.BlockEditorFrame.InstructionProfileEditor.SelectDeviceFamily";
		
		/// <summary>
		/// Command id for selecting a programming language.
		/// </summary>
		public const string s_SelectProgrammingLanguageCommandId = "IECPL.BlockEditorFrame.InstructionProfileEditor.SelectProgrammingLanguage";
        
		/// <summary>
		/// Command id for Editing an object in Project navigation tree.
		/// </summary>
		public const string s_ApplicationEditObjectCommandId = "Application.EditObject";

		/// <summary>
		/// Command id for navigating to an object in Project navigation tree.
		/// </summary>
		public const string s_ApplicationGotoNavigationCommandId = "Application.GotoNavigation";

		/// <summary>
		/// Identification name of the InstructionProfileEditor
		/// </summary>
		public const string s_InstructionProfileEditorName = "InstructionProfileEditor";

		/// <summary>
		/// View Id of the new Profile Editor
		/// </summary>
		public const string s_InstructionProfileEditorViewId =
			"Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor.InstructionProfileEditorView";

		/// <summary>
		/// DLC-Id of the new backgroundlogic
		/// </summary>
		public const string s_InstructionProfileEditorBackgroundLogicDlcId =
			"Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor.InstructionProfileEditorBackgroundLogic";

		/// <summary>
		/// DLC-Id of the LibraryContentService.
		/// </summary>
		public const string s_LibraryContentServiceDlcId =
			"Siemens.Welrator.PlcLanguages.BlockLogic.LibraryContentService";

		/// <summary>
		/// DLC-Id of the InstructionProfileService.
		/// </summary>
		public const string s_InstructionProfileServiceDlcId =
			"Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileService";

		/// <summary>
		/// DLC-Id of the IntructionProfileVisualisationService.
		/// </summary>
		public const string s_InstructionProfileVisualisationServiceDlcId =
			"Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileVisualisationService";

		/// <summary>
		/// The name of the property SelectedDeviceFamily
		/// </summary>
		public const string s_SelectedDeviceFamilyPropertyName = "SelectedDeviceFamily";

		/// <summary>
		/// The name of the property SelectedProgrammingLanguagePropertyName
		/// </summary>
		public const string s_SelectedProgrammingLanguagePropertyName = "SelectedProgrammingLanguage";

		/// <summary>
		/// This identifier is for the key action in the KnowHow.DefaultValues scope
		/// </summary>
		public const string s_ActionParameterName = "Action";

		/// <summary>
		/// Name of the virtual GB view
		/// </summary>
		public const string s_InstructionProfileEditorGBViewName = "InstructionProfileEditor";

		/// <summary>
		/// Name of the virtual CommonDataFolder
		/// </summary>
		public const string s_CommonDataFolderName = "CommonDataFolder";

		/// <summary>
		/// Name of the virtual InstructionProfilesVirtualFolder
		/// </summary>
		public const string s_InstructionProfilesVirtualFolderName = "InstructionProfilesVirtualFolder";

		/// <summary>
		/// Array of ViewFrames for an open InstructionProfile
		/// </summary>
		private IDictionary<ICoreObject, IViewFrame> m_InstructionProfileEditorViewFrames;

		/// <summary>
		/// Private constructor.
		/// </summary>
		private InstructionProfileEditorStarter()
		{
		}

		#endregion InstructionProfileEditorStarter


		#region ICommandTarget Members

		/// <summary>
		/// Checks if the target is responsible for the command.
		/// </summary>
		/// <param name="command">The command to test.</param>
		/// <returns>True if the target is responsible for the command.</returns>
		bool ICommandTarget.IsResponsible(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			bool retVal = false;

			// Only EditObject is claimed by this target. All other command IDs are left to other
			// targets.
			switch (command.CommandID)
			{
				case s_ApplicationEditObjectCommandId:
					retVal = true;
					break;
			}

			return retVal;
		}

		/// <summary>
		/// Update service with state of command.
		/// </summary>
		/// <param name="command">The command to execute.</param>
		/// <param name="updateUI">The UI Update with whom the enabled state of a command shall be changed.</param>
		/// <returns>True if the engine must update all UI-commands and false if the engine must update only the given UI-command.</returns>
		bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			if (updateUI == null)
			{
				throw new ArgumentNullException("updateUI");
			}

			// When the helper returns false, the command is disabled. Returning true asks the
			// engine to refresh all UI commands.
			if (!PLInterface.ProjectStateHelper.IsCommandInReadonlyProject(command))
			{
				updateUI.Enabled = false;
				return true;
			}

			bool retVal = false;

			// Starts disabled, so every command except EditObject stays disabled.
			updateUI.Enabled = false;

			switch (command.CommandID)
			{
				case s_ApplicationEditObjectCommandId:
					retVal = true;
					updateUI.Enabled = true;
					break;
			}

			return retVal;
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="command">The command to execute.</param>
		/// <returns>The commandResult.</returns>
		CommandResult ICommandTarget.Execute(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			// In this case the command reports Ok without opening any editor, so the caller sees
			// no failure.
			if (!PLInterface.ProjectStateHelper.IsCommandInReadonlyProject(command))
			{
				return new CommandResult(CommandReturnCodes.Ok);
			}

			// Stays Failed for unknown command IDs. OpenInstructionProfileEditorInstance
			// overwrites it with Ok.
			CommandResult commandResult = new CommandResult(CommandReturnCodes.Failed);

			switch (command.CommandID)
			{
				case s_ApplicationEditObjectCommandId:
					OpenInstructionProfileEditorInstance(command, ref commandResult);
					break;

				default:
					break;
			}

			return commandResult;
		}

		/// <summary>
		/// This method suggest what to do with the undo stack if this command is about to be executed.
		/// </summary>
		/// <param name="command">The command</param>
		/// <returns>Whether.</returns>
		/// <remarks>
		/// Possible values:
		/// - Flush: The undo stack might be flushed before the execution of the command follows.
		/// - StartNewRootCommand: A new root command follows.
		/// - StartDependentCommand: The command is a dependent command.
		/// - Noop: The command does not affect the undo stack.
		/// </remarks>
		TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
		{
			// Every command handled here asks for the undo stack to be flushed before it runs.
			return TargetUndoBehavior.Flush;
		}

		/// <summary>
		/// This method returns the macroname used for undoing of a command called during an UndoMacro.
		/// </summary>
		/// <param name="command">The command</param>
		/// <returns>The expected macro string(e.g. "Undo Delete Task").</returns>
		/// <remarks>
		/// A command target might be able to interpret the macro string. So always use
		/// this method to pass the macro string to another object to ensure that all
		/// possible interpretations are executed.
		///
		/// The macro string might help in undo or redo context to create through another object the user visible
		/// macro string.
		/// </remarks>
		string ICommandTarget.CreateMacro(ICommand command)
		{
			return null;
		}

		/// <summary>
		/// This method returns the macro description for the specified command. 
		/// </summary>
		/// <param name="command">The command for which the macro description is requested.</param>
		/// <param name="simpleDescription">Label of command as shown in menu and keyboard mapping dialog</param>
		/// <param name="detailedDescription">Description of command as shown in keyboard mapping dialog</param>
		/// <param name="tooltipText">Description of command as shown in toolbar tip</param>
		/// <remarks>
		/// Must localized return values.
		/// </remarks>
		void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription,
										   out MultiLanguageString detailedDescription,
										   out MultiLanguageString tooltipText)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			Type type;
			switch (command.CommandID)
			{
				case s_ApplicationEditObjectCommandId:
					type = typeof(InstructionProfileEditorView);

					simpleDescription =
						new MultiLanguageString("SimpleDescription_ApplicationEditObject", type);

					detailedDescription =
						new MultiLanguageString("DetailedDescription_ApplicationEditObject", type);

					tooltipText =
						new MultiLanguageString("TooltipText_ApplicationEditObject", type);
					break;

				default:
					// Descriptions exist only for EditObject. Asking for any other command throws.
					throw new InvalidOperationException(
						string.Format("Unexpected command {0}", command.CommandID));
			}
		}
		#endregion ICommandTarget Members 

		#region IServiceProvider Members

		/// <summary>
		/// Gets the service of type <paramref name="serviceType"/>.
		/// </summary>
		/// <param name="serviceType">Service type.</param>
		/// <returns>
		/// The service or <c>null</c> if not supported.
		/// </returns>
		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == typeof(IAcpMappingProvider))
			{
				// A new mapping provider is created on every request. It resolves access rights
				// through GetAcpOperationInfo.
				return AcpMappingProviderFactory.Create(GetAcpOperationInfo);
			}

			return null;
		}
		#endregion

		#region Overrides of DlcBaseComponent

		/// <summary>
		/// Executed after the object and all its return values have been attached.
		/// </summary>
		protected override void OnPostAttach()
		{
			base.OnPostAttach();
			// The dictionary only exists after attach. Opening an editor before OnPostAttach would
			// fail with a NullReferenceException.
			m_InstructionProfileEditorViewFrames = new Dictionary<ICoreObject, IViewFrame>();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// This method, originated by the Command EditObject, opens an instance of the InstructionProfileEditor.
		/// </summary>
		/// <param name="command">The command that triggered the method</param>
		/// <param name="commandResult">The resulting commandResult</param>
		private void OpenInstructionProfileEditorInstance(ICommand command, ref CommandResult commandResult)
		{
			// look for the profile core objects in command.CommandObjects
			foreach (ICoreObject coreObject in command.CommandObjects)
			{
				// The cursor is reset at the end of each iteration. An exception thrown inside the
				// loop leaves the wait cursor set.
				Cursor.Current = Cursors.WaitCursor;
				IViewFrame instructionProfileEditorViewFrame;
				// try to get the instructionprofileeditor viewframe
				if (!m_InstructionProfileEditorViewFrames.TryGetValue(coreObject, out instructionProfileEditorViewFrame))
				{
					// don't have it: create it!

					IViewManager viewManager =
						(IViewManager)WorkingContext.DlcManager.Load("Siemens.Automation.FrameApplication.ViewManager");

					// The view manager is required to open any editor, so failing to load it
					// aborts the whole command.
					if (viewManager == null)
					{
						throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture,
																		  "Unable to load [{0}]",
																		  "Siemens.Automation.FrameApplication.ViewManager"));
					}

					//Create an editor frame group
					IEditorFrameGroup editorFrameGroup = viewManager.CreateEditorFrameGroup();

					// If no frame group is created, no editor is opened for this object and it is
					// not recorded. The command result is still Ok.
					if (editorFrameGroup != null)
					{
						//Begin initialisation
						editorFrameGroup.BeginInit();

						// Create the InstructionProfileEditorViewPayload
						var payload = new InstructionProfileEditorViewPayload(coreObject, null, null, null, null);

						// Create a view (Editor) for the profile core object
						instructionProfileEditorViewFrame =
							(IViewFrame)editorFrameGroup.Show(s_InstructionProfileEditorViewId, payload);

						// Without a frame there is nothing to register. Throwing here stops the
						// remaining objects of the command as well.
						if (instructionProfileEditorViewFrame == null)
						{
							throw new AutomationException(String.Format(
								"Failed trying to open the InstanceProfileEditor: View 'ViewId={0}' could not be found. Check meta definition for the editor.",
								s_InstructionProfileEditorViewId));
						}

						// register View at renderer object
						m_InstructionProfileEditorViewFrames.Add(coreObject, instructionProfileEditorViewFrame);

						// register viewFrame to the close event
						instructionProfileEditorViewFrame.Closed += ViewFrame_Closed;

						// The frame is only recorded and subscribed after Show succeeded. This
						// keeps the dictionary and the event subscriptions in step with the open
						// windows.
						IEditorFrame editorFrame =
							(IEditorFrame)
							((IServiceProvider)instructionProfileEditorViewFrame).GetService(typeof(IEditorFrame));

						// set ViewFrame caption
						editorFrame.ShortCaption = coreObject.GetName();

						// register viewFrame to the object "event Deleted"
						((ICoreObjectEvents)coreObject).ObjectDeletedEvent += ProfileCoreObject_ObjectDeletedEvent;

						// register viewFrame to the object "event Changed"
						((ICoreObjectEvents)coreObject).ObjectChangedEvent += ProfileCoreObject_ObjectChangedEvent;

						// EditorBackgroundLogic
						InstructionProfileEditorBackgroundLogic instructionProfileEditorBackgroundLogic =
							(InstructionProfileEditorBackgroundLogic)
							WorkingContext.DlcManager.Load(s_InstructionProfileEditorBackgroundLogicDlcId) ?? throw new AutomationException(String.Format(
								"Could not load EditorBackgroundLogic Dlc '{0}'. Check meta definition for the editor.",
									s_InstructionProfileEditorBackgroundLogicDlcId));
						// register the ViewFrame as CommandTarget
						ICommandTarget viewFrameCommandTarget =
							(ICommandTarget)
							((IServiceProvider)instructionProfileEditorViewFrame.View).GetService(typeof(ICommandTarget));

						// Routes commands through the background logic to the view's command
						// target. The view must provide ICommandTarget as a service.
						instructionProfileEditorBackgroundLogic.RegisterCommandHandler(viewFrameCommandTarget);

						// register background logic object (so that it will be disposed)
						editorFrameGroup.RegisterEditorBackgroundLogic(instructionProfileEditorBackgroundLogic);

						// Undo
						string undoStackId = s_InstructionProfileEditorName + coreObject.Id;
						// The undo stack is per object, for example "InstructionProfileEditor"
						// followed by the object's Id. A second editor for the same object would
						// share that stack.
						string viewId = typeof(InstructionProfileEditorView).FullName;
						string componentName = Assembly.GetExecutingAssembly().GetName().Name;
						string coreObjectName = GetBrowsableName((IBrowsable)coreObject);

						editorFrameGroup.RegisterUndoSupport(undoStackId,
							new MultiLanguageString("InstructionProfileEditorUndoContextName", componentName, viewId, new object[] { coreObjectName }),
																		 command.CommandID,
																		 command.CommandObjects, null);
						// PathNavigation
						IPathNavigator pathNavigator = (IPathNavigator)((IServiceProvider)instructionProfileEditorViewFrame).GetService(typeof(IPathNavigator));
						// Builds the navigation path from the edited object, so the object must
						// implement IBrowsable.
						pathNavigator.Create((IBrowsable)coreObject);

						//End initialisation
						editorFrameGroup.EndInit();

						// GoTo Navigation Command
						ICommandProcessor commandProcessor = (ICommandProcessor)(WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor"));
						// Runs after EndInit so the finished editor is in place when the object is
						// selected in the project tree.
						ICommand gotoNavigationCommand = commandProcessor.CreateCommand(s_ApplicationGotoNavigationCommandId, new ICoreObject[] { coreObject });
						commandProcessor.Execute(gotoNavigationCommand);
					}
				}
				//ViepFrame anzeigen
				if (instructionProfileEditorViewFrame != null)
				{
					// An editor that is already open is only brought to the front. This keeps one
					// window per object.
					instructionProfileEditorViewFrame.Activate(true);
				}
				Cursor.Current = Cursors.Default;
			}
			// Reports Ok for the whole command, even when some objects could not get a frame.
			commandResult = new CommandResult(CommandReturnCodes.Ok);
		}

		/// <summary>
		/// Removes all event-handlers and closes the viewframe.
		/// </summary>
		/// <param name="sender">The sender which signaled the close event.</param>
		/// <param name="e">Time of close event.</param>
		// ReSharper disable UnusedParameter.Local
		private void ViewFrame_Closed(object sender, EventArgs e)
		{
			// The sender must be an IViewFrame, otherwise the cast throws. The object events are
			// unsubscribed only when the view is an InstructionProfileEditorView.
			IViewFrame viewFrame = (IViewFrame)sender;

			InstructionProfileEditorView profileView = viewFrame.View as InstructionProfileEditorView;
			if (profileView != null)
			{
				((ICoreObjectEvents)profileView.Payload.ProfileCoreObject).ObjectChangedEvent -= ProfileCoreObject_ObjectChangedEvent;
				((ICoreObjectEvents)profileView.Payload.ProfileCoreObject).ObjectDeletedEvent -= ProfileCoreObject_ObjectDeletedEvent;
			}
			
			// Detaching here means a frame that is closed again cannot run this cleanup twice.
			viewFrame.Closed -= ViewFrame_Closed;

			// remove viewFrame from m_InstructionProfileEditorViewFrames
			bool found = false;
			// The dictionary is keyed by object, so the frame is found by searching its values.
			// Enumeration stops as soon as the entry is removed, so it never continues over a
			// modified dictionary.
			IEnumerator<KeyValuePair<ICoreObject, IViewFrame>> IEnum = m_InstructionProfileEditorViewFrames.GetEnumerator();
			while (!found && IEnum.MoveNext())
			{
				if (IEnum.Current.Value.Equals(viewFrame))
				{
					found = true;
					m_InstructionProfileEditorViewFrames.Remove(IEnum.Current.Key);
				}
			}
		}
		// ReSharper restore UnusedParameter.Local

		/// <summary>
		/// Closes the InstructionProfileEditor, if the coreObject is deleted.
		/// </summary>
		/// <param name="sender">The sender of the delete event, the ICoreObject</param>
		/// <param name="e">Event arguments.</param>
		private void ProfileCoreObject_ObjectDeletedEvent(object sender, CoreObjectEventArgs e)
		{
			ICoreObject profileCoreObject = (ICoreObject)sender;
			// The dictionary indexer throws if no frame is recorded for the object. It relies on
			// the delete handler being attached only together with a dictionary entry.
			IViewFrame viewFrame = m_InstructionProfileEditorViewFrames[profileCoreObject];

			//close the editor
			//remark: The viewFrame.Closed event is generated by Close which will remove the viewFrame from m_InstructionProfileEditorViewFrames
			viewFrame.Close();
		}

		/// <summary>
		/// Updates the caption of the viewFrame if something with the Name attribute changes
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Event parameters.</param>
		private void ProfileCoreObject_ObjectChangedEvent(object sender, ObjectChangedEventArgs e)
		{
			ICoreObject profileCoreObject = (ICoreObject)sender;
			// Only renames are handled. Other attribute changes leave the caption as it is.
			if (e.Attribute == "Name"
				// ignore events created during undo
				&& !e.CreatedDuringUndo
				// ignore events when we can not find viewframe for profileCoreObject
				&& m_InstructionProfileEditorViewFrames.ContainsKey(profileCoreObject))
			{
				IViewFrame viewFrame = m_InstructionProfileEditorViewFrames[profileCoreObject];
				IEditorFrame editorFrame = (IEditorFrame)((IServiceProvider)viewFrame).GetService(typeof(IEditorFrame));

				// Uses the browsable name, which is the same name used in the undo context, rather
				// than GetName used when the editor was opened.
				editorFrame.ShortCaption = GetBrowsableName((IBrowsable)sender);
			}
		}

		/// <summary>
		/// Gets the Property Browsable Name of the Browsable Object.
		/// It is the value of the property attribut with the Property BrowsableTypeAttributeInfo.Name.
		/// </summary>
		/// <param name="browsableObject">The browsable object.</param>
		/// <returns>The value of the property with the property InstructionProfileBrowsableTypeAttributeInfo.BrowsableTypeAttributeInfo.Name</returns>
		private string GetBrowsableName(IBrowsable browsableObject)
		{
			if (browsableObject == null)
			{
				throw new ArgumentNullException("browsableObject");
			}

			// Stays empty when there is no name attribute, no property container, no such
			// property, or a value that is not a string.
			string value = "";

			IBrowsableTypeInfo browsableInfo = browsableObject.GetBrowsableType();

			string propertyName = browsableInfo.GetNameOfNameAttribute();

			if (!String.IsNullOrEmpty(propertyName))
			{
				IPropertyContainer propertyContainer =
					(IPropertyContainer)ServiceProviderHelper.AccessService((browsableObject),
																			typeof(IPropertyContainer));

				// The container indexer returns null for unknown names, which is why it is checked
				// before reading the value.
				if (propertyContainer != null && propertyContainer[propertyName] != null)
				{
					object propertyValue = propertyContainer[propertyName].PropertyValue;

					if (propertyValue != null)
					{
						string valueString = propertyValue as string;
						if (valueString != null)
						{
							value = valueString;
						}
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Returns the access control operation info (AcpOperationInfo) for a specific command
		/// </summary>
		/// <param name="command">Command for Acp.</param>
		/// <returns>AcpOperationInfo for command</returns>
		private IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
		{
			// Only EditObject requires the "Modify" right, and only the first command object is
			// checked. For all other commands the sequence is empty.
			if (command.CommandID == s_ApplicationEditObjectCommandId)
			{
				AcpOperation acpOperation = new AcpOperation("Modify", null);
				// Assumes the command has at least one object. An empty CommandObjects list throws
				// here.
				AcpRootObject acpRootObject = Siemens.Welrator.Lang.Umac.DOLInternal.Util.AcpRootObjectSupport.AcpRootObjectHelper.GetFromDomainObject(command.CommandObjects[0]);
				yield return new AcpOperationInfo(acpRootObject, acpOperation);
			}
		}

		#endregion Private Methods
	}
}
