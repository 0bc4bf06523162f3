namespace Siemens.Welrator.Hmi.Utah.Framework
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Globalization;
	using System.IO;
	using System.Resources;
	using ResourceManager = System.Resources.ResourceManager;
	using System.Threading;
	using System.Windows.Forms;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Services;
	using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
	using Siemens.Welrator.Hmi.Utah.Framework.Resources;
	using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
	using Siemens.Welrator.Hmi.Utah.Text;

	/// <summary>
	/// This class is: Class to realize set language option in the tools option 
	/// Responsibility: Used to switch UI language
	/// </summary>
	public class SetLanguageOptions : IServiceProvider, IObjectPickerItems, IToolsOptions
	{
		/// <summary>
		/// list of cultures for language choice
		/// </summary>
		private ArrayList listOfCultures;

		/// <summary>
		/// Reference to the event manager of the manager context
		/// </summary>
		private IEventManager eventManager;

		/// <summary>
		/// reference to frame interface
		/// </summary>
		private IWorkbenchFrame workbenchFrame;

		/// <summary>
		/// flag for tools opition is active
		/// </summary>
		private bool toolsOptionsActive = false;

		/// <summary>
		/// Table of cached values for cancel operation
		/// </summary>
		private Hashtable tableOfCachedValues = null;

		/// <summary>
		/// Built lazily on first read and then kept, so later changes to the frame's language list
		/// are not picked up. Stays null while no workbench frame can be resolved, so callers must
		/// handle null.
		/// </summary>
		private ArrayList ListOfCultures
		{
			get
			{
				if (this.listOfCultures == null && this.WorkbenchFrame != null)
				{
					CultureInfo[] ci = this.WorkbenchFrame.LanguageChoice;
					listOfCultures = new ArrayList(ci.Length);

					for (int i = 0; i < ci.Length; i++)
					{
						// Each entry is rebuilt by name as a CultureInfoX, the type the picker and
						// the setter compare against.
						listOfCultures.Add(new CultureInfoX(ci[i].Name));
					}
				}

				return listOfCultures;
			}
		}

		private IEventManager EventManager
		{
			get
			{
				// The manager context is queried only until a service is found. The field is
				// cleared after the changed events, so the next notification resolves the event
				// manager again.
				if (eventManager == null)
				{
					IContext context = UtahApplication.ManagerContext;

					if (context != null)
					{
						eventManager = context.GetService(typeof(IEventManager)) as IEventManager;
					}
				}

				return eventManager;
			}
		}

		private IWorkbenchFrame WorkbenchFrame
		{
			get
			{
				// Stays null when no snap-in context exists. Every use checks for null except the
				// CanSwitch call, whose failure is caught and logged.
				if (this.workbenchFrame == null)
				{
					IContext context = UtahApplication.SnapinContext;

					if (context != null)
					{
						this.workbenchFrame = context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
					}
				}

				return this.workbenchFrame;
			}
		}

		public SetLanguageOptions()
		{
		}

		#region IObjectPickerItems interface member

		/// <summary>
		/// The picker items collection
		/// </summary>
		ObjectPickerItems IObjectPickerItems.this[PropertyDescriptor pd]
		{
			get
			{
				// Only the LanguageChoice property gets picker items; any other descriptor gets
				// null.
				if (pd.Name == "LanguageChoice")
				{
					return new ObjectPickerItems(this.ListOfCultures);
				}

				return null;
			}
		}

		#endregion

		#region IServiceProvider interface member

		public object GetService(Type serviceType)
		{
			// This object serves the picker items for its own property editor and provides no
			// other service.
			if (serviceType == typeof(IObjectPickerItems))
			{
				return this;
			}

			return null;
		}

		#endregion

		/// <summary>
		/// If language choice is set, return the current UI culture
		/// If language choice is modified, fire "CultureChanging" event and "CultureChanged" event
		/// Save language choice for current user
		/// </summary>
		[Editor(typeof(UIListEditor), typeof(UITypeEditor)),
		TypeConverter(typeof(OptionsGenericTypeConverter))]
		public object LanguageChoice
		{
			get
			{
				// Reports the UI culture of the calling thread, not a stored choice, so it
				// reflects the language actually in effect.
				return new CultureInfoX(Thread.CurrentThread.CurrentUICulture.Name);
			}
			set
			{
				DialogResult result = DialogResult.OK;

				// Outside the options dialog the value is applied at once. While the dialog is
				// open it is only cached and applied on OK.
				if (this.toolsOptionsActive == false)
				{
					object newValue = value;

					// A culture name typed as a string is converted first. An unknown name is
					// logged and leaves the string as it is, so the pattern check below rejects
					// it.
					if (newValue is string)
					{
						try
						{
							newValue = new CultureInfoX((string)newValue);
						}
						catch (Exception ex)
						{
							ErrorService.AddMessageToLogFile(this, ex);
						}
					}

					// The checks run in order, and the feedback check comes last because it may
					// show an error dialog. The switch runs only for a specific culture that
					// differs case-insensitively from the current UI culture, is in the offered
					// list, and is accepted by the frame.
					if (
						newValue is CultureInfoX culture
						&& String.Compare(culture.Name, Thread.CurrentThread.CurrentUICulture.Name, true, CultureInfo.InvariantCulture) != 0
						&& !culture.IsNeutralCulture
						&& CultureIsInTheList(culture)
						&& GiveFeedbackLanguageChoice(new CultureInfo(culture.Name))
						)
					{
						SwitchLanguage(culture);

						SaveLanguage();
					}
				}
				else
				{
					// A neutral culture is rejected at once with an error dialog and is not
					// cached. Other checks wait until OK replays the value through this setter.
					if (value is CultureInfoX
						&& ((CultureInfoX)value).IsNeutralCulture	
						)
					{
						result = DisplayError(value as CultureInfoX, CultureSwitchResults.CS_NEUTRAL_NO);
					}
					else
					{
						// result is still OK here, so the value is always cached.
						if (result == DialogResult.OK)
						{
							CacheChanges("LanguageChoice", value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Set language to the new culture
		/// </summary>
		/// <param name="newCulture">the culture to switch to</param>
		/// <param name="fireEvent">whether the culture change events are fired</param>
		public void SwitchLanguage(CultureInfoX newCulture, bool fireEvent = true)
		{
			if (newCulture != null)
			{
				// A plain CultureInfo is used for assignment, so the culture properties receive a
				// standard culture object.
				CultureInfo culture = new CultureInfo(newCulture.Name);

				if (fireEvent)
				{
					// Tools are told before any culture property changes, so they still see the
					// old culture while handling CultureChanging.
					FireLanguageChanging(newCulture);
				}

				// Each assignment runs only when the name differs, so an unchanged culture is not
				// reassigned.
				if (newCulture.Name != CultureInfo.DefaultThreadCurrentUICulture?.Name)
				{
					CultureInfo.DefaultThreadCurrentUICulture = culture;
				}

				if (newCulture.Name != Thread.CurrentThread.CurrentUICulture.Name)
				{
					Thread.CurrentThread.CurrentUICulture = culture;
				}

				if (culture.Name != CultureInfo.CurrentUICulture.Name)
				{
					CultureInfo.CurrentUICulture = culture;
				}

				// The changed events are raised after the UI culture is set, so handlers reload
				// resources in the new language. The formatting culture is only switched
				// afterwards.
				if (fireEvent)
				{
					FireLanguageChanged();
					this.eventManager = null;
				}

				// The formatting culture is set to the same culture as the UI language, for the
				// default, the calling thread and the current context.
				if (culture.Name != CultureInfo.DefaultThreadCurrentCulture?.Name)
				{
					CultureInfo.DefaultThreadCurrentCulture = culture;
				}

				if (culture.Name != Thread.CurrentThread.CurrentCulture.Name)
				{
					Thread.CurrentThread.CurrentCulture = culture;
				}

				if (culture.Name != CultureInfo.CurrentCulture.Name)
				{
					CultureInfo.CurrentCulture = culture;
				}
			}
		}

		/// <summary>
		/// Notify all tools that the language is going to change
		/// Tools which run under restricted execution environment will not get this notification event,
		/// SynchronizeLanguage work on the remote host, which has to take care of the ressource access of the tools instead
		/// </summary>
		/// <param name="newCulture">the culture to switch to</param>
		private void FireLanguageChanging(CultureInfo newCulture)
		{
			if (this.EventManager != null)
			{
				// Under restricted execution no events are raised, only a debug message is logged.
				if (RestrictedExecutionMode)
				{
					LogMessage("Running in restricted mode! There is no language synchronization done", Common.Base.MessageLevels.LEVEL_DEBUGINFO);

					// FireEvent should not be called in case of restricted executions environment
					// just log message and continue without synchronization
					return;
				}

				// fire change event
				EventHandler eventHandler = (EventHandler)this.EventManager["CultureChanging"].Targets;
				eventHandler(this, new CultureChangeEventArgs(newCulture));
			}
		}

		/// <summary>
		/// Notify all tools that the language has changed
		/// Tools which run under restricted execution environment will not get this notification event,
		/// SynchronizeLanguage work on the remote host, which has to take care of the ressource access of the tools instead
		/// </summary>
		private void FireLanguageChanged()
		{
			if (this.EventManager != null)
			{
				if (RestrictedExecutionMode)
				{
					LogMessage("Running in restricted mode! There is no language synchronization done", Common.Base.MessageLevels.LEVEL_DEBUGINFO);

					// FireEvent should not be called in case of restricted executions environment
					// just log message and continue without synchronization
					return;
				}

				// Fire CultureChangedClearCashes event if language is changed
				EventHandler eventHandlerClearCaches = (EventHandler)this.EventManager["CultureChangedClearCashes"].Targets;
				eventHandlerClearCaches(this, null);

				// Fire CultureChanged event if language is changed
				EventHandler eventHandler = (EventHandler)this.EventManager["CultureChanged"].Targets;
				eventHandler(this, null);

				// Invalid ProjectInfo pool file because its content has changed while changing the language
				DeleteProjectInfoPoolFile();
			}
		}

		private void DeleteProjectInfoPoolFile()
		{
			IConfiguration config = UtahApplication.Configuration;

			if (config != null)
			{
				try
				{
					// A missing file is no error for File.Delete. Other system errors are logged
					// and the switch goes on.
					File.Delete(config.GetSubdirectory("CommonApplicationDataReadWrite") + @"\ProjectInfoPool.data");
				}
				catch (SystemException ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}
		}

		/// <summary>
		/// Save language choice for current user
		/// </summary>
		private void SaveLanguage()
		{
			if (this.WorkbenchFrame != null)
			{
				// Saves whatever the frame holds as the current language, so this runs after the
				// switch.
				this.WorkbenchFrame.SaveCurrentUserLanguage();
			}
		}

		private bool CultureIsInTheList(CultureInfo newCulture)
		{
			bool ret = false;

			if (ListOfCultures != null)
			{
				foreach (CultureInfo item in ListOfCultures)
				{
					// Names are compared ignoring case with the invariant culture, matching the
					// comparison in the setter.
					if (String.Compare(item.Name, newCulture.Name, true, CultureInfo.InvariantCulture) == 0)
					{
						ret = true;
						break;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Give feedback of whether display language has problems
		/// </summary>
		/// <param name="newCulture">the culture to switch to</param>
		/// <returns>true if the switch to the culture is possible</returns>
		private bool GiveFeedbackLanguageChoice(CultureInfo newCulture)
		{
			bool ret = false;

			try
			{
				// Any result other than CS_YES shows a dialog and blocks the switch. An exception
				// is logged and also blocks it.
				CultureSwitchResults noSwitch = this.WorkbenchFrame.CanSwitch(newCulture);
				if (CultureSwitchResults.CS_YES == noSwitch)
				{
					ret = true;
				}
				else
				{
					// there is some switch failure, display error information and do nothing
					DisplayError(newCulture, noSwitch);
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}

			return ret;
		}

		#region IToolsOptions Members

		public void OnOptionsBegin()
		{
			this.toolsOptionsActive = true;
		}

		public void OnOptionsOK()
		{
			this.toolsOptionsActive = false;
			// The flag is cleared first so the cached values replayed through the property setters
			// take the immediate path and are applied.
			UpdateChangedProperties();
		}

		public void OnOptionsCancel()
		{
			this.toolsOptionsActive = false;
			if (this.tableOfCachedValues != null)
			{
				// Cancel throws away the cached values, so nothing chosen in the dialog is
				// applied.
				this.tableOfCachedValues.Clear();
				this.tableOfCachedValues = null;
			}
		}

		private void CacheChanges(string propertyName, object value)
		{
			if (this.tableOfCachedValues == null)
			{
				this.tableOfCachedValues = new Hashtable();
			}

			if (this.tableOfCachedValues.Contains(propertyName))
			{
				this.tableOfCachedValues[propertyName] = value;
			}
			else
			{
				// Only the last value per property is kept.
				this.tableOfCachedValues.Add(propertyName, value);
			}
		}

		private void UpdateChangedProperties()
		{
			try
			{
				PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(GetType());

				if (this.tableOfCachedValues != null && propertyCollection != null)
				{
					IDictionaryEnumerator enumerator = this.tableOfCachedValues.GetEnumerator();
					if (enumerator != null)
					{
						while (enumerator.MoveNext())
						{
							PropertyDescriptor descriptor = propertyCollection.Find(enumerator.Key as string, true);
							if (descriptor != null)
							{
								// Writes through the descriptor, so LanguageChoice goes through
								// its setter with all its checks.
								descriptor.SetValue(this, enumerator.Value);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		#endregion

		/// <summary>
		/// Check whether the engineering framework is running under restricted mode.
		/// For restricted modes notification events should not be fired because this would result in a synchronation
		/// problem because in case of restricted execution tools will not get this notification events
		/// </summary>
		private bool RestrictedExecutionMode
		{
			get
			{
				IContext context = UtahApplication.SnapinContext;

				if (context != null)
				{
					IConfiguration config = context.GetService(typeof(IConfiguration)) as IConfiguration;

					if (config != null)
					{
						return config.IsRestrictedExecutionMode;
					}
				}
				// Without a snap-in context or configuration the mode counts as not restricted.
				return false;
			}
		}

		private void LogMessage(string strMessage, Siemens.Welrator.Hmi.Utah.Common.Base.MessageLevels level)
		{
			MultiLanguageString logMessage = new MultiLanguageString(strMessage);
			ErrorService.AddMessage(this, OutputChannels.Log, 0, level, logMessage, "", "");
		}

		#region Language Change Feedback relative definition and methods

		/// <summary>
		/// error dialog caption string
		/// </summary>
		private string dialogCaption = "Set language failed";

		/// <summary>
		/// error notInstalledWin32Culture string 
		/// </summary>
		private string errorNotInstalledWin32Culture = "Asian cultures not installed on your Windows system.";

		/// <summary>
		/// Read feedback strings from resource
		/// </summary>
		private void ReadFeedbackResources()
		{
			ResourceManager manager = new ResourceManager(GetType());
			if (manager != null)
			{
				try
				{
					// The strings are reread on every error, so the dialog follows the current UI
					// language. If lookup throws, the previous texts remain.
					this.dialogCaption = manager.GetString("ErroDialog.CaptionText", Thread.CurrentThread.CurrentUICulture);
					this.errorNotInstalledWin32Culture = manager.GetString("ErroDialog.notInstalledWin32Culture", Thread.CurrentThread.CurrentUICulture);
				}
				catch (Exception e)
				{
					ErrorService.AddMessageToLogFile(this, e);
				}
			}
		}

		/// <summary>
		/// Display LanguageChoice choice error dialog while language setting error
		/// </summary>
		/// <param name="cultureToSwitch">the culture want to set </param>
		/// <param name="noSwitch">culture switch result</param>
		public DialogResult DisplayError(CultureInfo cultureToSwitch, CultureSwitchResults noSwitch)
		{	
			if (CultureSwitchResults.CS_YES == noSwitch)
			{
				// CS_YES means success, so asking to show it as an error is refused.
				throw new System.ArgumentException("Invalid parameter in method SetLanguageOptions.DisplayError");
			}

			ReadFeedbackResources();

			string message = BuildErrorString(cultureToSwitch, noSwitch);

			DialogResult dialogResult = DialogResult.Cancel;
			// Returns Cancel when no error service is available and no dialog is shown.
			IUIErrorService service = UtahApplication.ManagerContext.GetService(typeof(IUIErrorService)) as IUIErrorService;
			if (service != null)
			{
				IWin32Window win32Window = null;
				if (this.WorkbenchFrame != null)
				{
					win32Window = this.WorkbenchFrame.MainWindow;
				}

				dialogResult = service.DisplayErrorMessage(
					win32Window,
					MessageBoxButtons.OK, 
					UIErrorServiceLevel.Information, 
					this.dialogCaption, message);
			}

			return dialogResult;
		}

		/// <summary>
		/// Build string for error message dialog contents
		/// </summary>
		/// <param name="cultureToSwitch">the culture want to set</param>
		/// <param name="noSwitch">culture switch result</param>
		/// <returns>the error message text</returns>
		private string BuildErrorString(CultureInfo cultureToSwitch, CultureSwitchResults noSwitch)
		{
			string errStr = string.Empty;

			// The result is tested as flags in a fixed order: neutral, then China edition, then
			// missing Asian cultures. Only the first matching flag is reported.
			if ((noSwitch & CultureSwitchResults.CS_NEUTRAL_NO) != 0)
			{
				// can not switch UI language due to neutral UI culture chinese(simplified) or chinese(traditional)
				errStr = "Neutral cultures are not allowed: ";
				if (cultureToSwitch != null && cultureToSwitch.Name != null)
				{
					errStr += cultureToSwitch.Name;
				}
			}
			else if ((noSwitch & CultureSwitchResults.CS_CHINA_NO) != 0)
			{
				// can not switch UI language because the China edition only allows the China culture
				errStr = "China edition only allows China: ";
				if (cultureToSwitch != null && cultureToSwitch.Name != null)
				{
					errStr += cultureToSwitch.Name;
				}
			}
			else if ((noSwitch & CultureSwitchResults.CS_JPKOR_NO_INSTALLED) != 0)
			{
				errStr = this.errorNotInstalledWin32Culture;
			}
			else			// CS_OTHER
			{
				errStr = "There is an unexpected problem switch UI language: ";
				if (cultureToSwitch != null && cultureToSwitch.Name != null)
				{
					errStr += cultureToSwitch.Name;
				}
				errStr = errStr + "; CultureSwitchResults: " + noSwitch.ToString();
			}

			return errStr;
		}

		#endregion
	}
}
