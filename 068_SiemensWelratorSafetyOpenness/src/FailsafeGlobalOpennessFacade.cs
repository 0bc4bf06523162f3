/*
 * Exposes the safety global settings to Openness as a command target and a browsable object.
 * OnPostAttach registers the two setting services, and the properties resolve them again on each
 * access, so Execute depends on that registration having run. IsResponsible accepts eight command
 * IDs, each built as the settings namespace plus a dot plus a get or set name. Execute answers get
 * commands by their CommandID. It handles set commands through the "ActionName" argument and the
 * key of the first parameter. For browsing, the facade returns itself as the only child of the
 * "Parent" and "GlobalSettings" relations.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using CommonObjectIdService = global::Siemens.Automation.CommonServices.CommonObjectIdService;


namespace Siemens.Welrator.Safety.Openness
{
	/// <summary>
	/// In Safety Administration Openness, global settings such as the project modification possibility or the username for change history can be set.
	/// The facade for Openness is the DLC-Class.
	/// </summary>
	class FailsafeGlobalOpennessFacade : AbstractDlc,
		System.IServiceProvider,
		IWorkingContextProvider,
		ICommandTarget,
		IGenericBrowserBrowsingExtension,
		IBrowsable,
		IBrowsableTypeInfo,
		CommonObjectIdService.Provider.IStrongCommonObjectIdSupport,
		CommonObjectIdService.Provider.IStrongCommonObjectIdResolver
	{
		/// <summary>
		/// Looked up through Resolve on every access, so it only works after RegisterServices has
		/// run in OnPostAttach.
		/// </summary>
		private ISafetyGlobalSettings SafetyGlobalSettings
		{
			get { return Resolve<ISafetyGlobalSettings>(); }
		}

		private ISettingsService SettingsService
		{
			get { return Resolve<ISettingsService>(); }
		}

		/// <summary>
		/// Serves both as the browsable TypeName and as the prefix of every command ID below.
		/// </summary>
		private const string GlobalSettingsNameSpace = "Siemens.Engineering.Safety.GlobalSettings";
		/// <summary>
		/// Each get and set name is joined to the namespace to form a command ID; the four set
		/// names are also compared directly with the "ActionName" argument in Execute.
		/// </summary>
		private const string GetSafetyModificationsPossible = "AreSafetyModificationsPossible";
		private const string SetSafetyModificationsPossible = "SafetyModificationsPossible";
		private const string GetUsernameForFChangeHistory = "GetUsernameForFChangeHistory";
		private const string SetUsernameForFChangeHistory = "UsernameForFChangeHistory";
		private const string SetManagementOfFailsafeInSoftwareUnitsEnvironment = "ManagementOfFailsafeInSoftwareUnitsEnvironment";
		private const string GetManagementOfFailsafeInSoftwareUnitsEnvironment = "GetManagementOfFailsafeInSoftwareUnitsEnvironment";
		private const string SetGenerationOfDefaultFailsafeProgram = "GenerationOfDefaultFailsafeProgram";
		private const string GetGenerationDefaultFailsafeProgram = "GetGenerationOfDefaultFailsafeProgram";

		/// <summary>
		/// Compared with the key of the first entry in the "Parameters" argument; that key alone
		/// decides which setting a set command writes.
		/// </summary>
		private const string ParameterSafetyModificationsPossible = "safetyModificationsPossible";
		private const string ParameterUsernameForFChangeHistory = "usernameForFChangeHistory";
		private const string ParameterManagementOfFailsafeInSoftwareUnitsEnvironment = "isManagementOfFailsafeInSoftwareUnitsEnvironment";
		private const string ParameterGenerationOfDefaultFailsafeProgram = "isGenerationOfDefaultFailsafeProgram";

		/// <summary>
		/// For example, this yields
		/// "Siemens.Engineering.Safety.GlobalSettings.AreSafetyModificationsPossible", and
		/// IsResponsible compares it for exact equality with command.CommandID.
		/// </summary>
		private const string ActionGetSafetyModificationsPossible = GlobalSettingsNameSpace + "." + GetSafetyModificationsPossible;
		private const string ActionSetSafetyModificationsPossible = GlobalSettingsNameSpace + "." + SetSafetyModificationsPossible;
		private const string ActionGetUsernameForFChangeHistory = GlobalSettingsNameSpace + "." + GetUsernameForFChangeHistory;
		private const string ActionSetUsernameForFChangeHistory = GlobalSettingsNameSpace + "." + SetUsernameForFChangeHistory;
		private const string ActionSetManagementOfFailsafeInSoftwareUnitsEnvironment = GlobalSettingsNameSpace + "." + SetManagementOfFailsafeInSoftwareUnitsEnvironment;
		private const string ActionGetManagementOfFailsafeInSoftwareUnitsEnvironment = GlobalSettingsNameSpace + "." + GetManagementOfFailsafeInSoftwareUnitsEnvironment;
		private const string ActionSetGenerationOfDefaultFailsafeProgram = GlobalSettingsNameSpace + "." + SetGenerationOfDefaultFailsafeProgram;
		private const string ActionGetGenerationOfDefaultFailsafeProgram = GlobalSettingsNameSpace + "." + GetGenerationDefaultFailsafeProgram;

		/// <summary>
		/// Relation names are compared only against the first entry of the requested relationNames
		/// array.
		/// </summary>
		private const string ParentRelation = "Parent";
		private const string GlobalSettingsRelation = "GlobalSettings";

		/// <summary>
		/// Registration happens after attach, so the settings properties cannot be used before this
		/// point.
		/// </summary>
		protected override void OnPostAttach()
		{
			RegisterServices();
		}

		private void RegisterServices()
		{
			Register<ISafetyGlobalSettings>(Dlcs.SafetyGlobalSettings);
			Register<ISettingsService>(Dlcs.SettingsService);
		}

		protected override bool OnAttach()
		{
			return true;
		}

		/// <summary>
		/// Wraps the incoming context in a new Application-environment context with a fixed name,
		/// rather than returning it as it is.
		/// </summary>
		protected override IWorkingContext OnApplyWorkingContext(IWorkingContext context)
		{
			return new WorkingContext(context, WorkingContextEnvironment.Application, "FailsafeGlobalOpennessFacadeDummyWorkingContext");
		}

		/// <summary>
		/// Returns the facade itself when it implements the requested type, and null otherwise; for
		/// example, asking for ICommandTarget yields this, while asking for an unrelated type
		/// yields null.
		/// </summary>
		object System.IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == null)
				throw new ArgumentNullException("serviceType");

			if (!serviceType.IsInstanceOfType(this))
				return null;

			return this;
		}

		/// <summary>
		/// The constructor is private, so code outside the class cannot create instances with new.
		/// </summary>
		private FailsafeGlobalOpennessFacade()
		{ }

		#region IBrowsableTypeInfo Members
		IBrowsableTypeInfo IBrowsable.GetBrowsableType()
		{
			return this;
		}

		IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
			string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			BrowsableCollection children = null;

			// A null or empty relationNames array, or a first name other than "Parent", yields
			// null rather than an empty collection.
			if (relationNames != null && relationNames.Length >= 1 && relationNames[0] == ParentRelation)
			{
				children = new BrowsableCollection(new IBrowsable[] { this }, collectionBehavior);
			}

			return children;
		}

		bool IBrowsable.IsLink
		{
			get { return false; }
		}

		bool IBrowsable.IsDeleted
		{
			get { return false; }
		}

		/// <summary>
		/// A getter-only auto-property with no initializer, which no constructor sets, so it always
		/// reads false.
		/// </summary>
		bool IBrowsable.SupportsMultiRelationQuery
		{
			get;
		}

		/// <summary>
		/// The type info reports no base types, an empty name attribute and empty localized names.
		/// </summary>
		IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
		{
			return Array.Empty<IBrowsableTypeInfo>();
		}

		string IBrowsableTypeInfo.GetNameOfNameAttribute()
		{
			return string.Empty;
		}

		MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
		{
			return new MultiLanguageString(string.Empty);
		}

		MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
		{
			return new MultiLanguageString(string.Empty);
		}

		string IBrowsableTypeInfo.TypeName
		{
			get { return GlobalSettingsNameSpace; }
		}

		ImageResource IBrowsableTypeInfo.GetIcon()
		{
			// No Icon yet!
			return null;
		}
		#endregion

		#region IGenericBrowserBrowsingExtension Members

		/// <summary>
		/// Getter-only with no initializer, so like the IBrowsable counterpart it always reads
		/// false.
		/// </summary>
		bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery
		{
			get;
		}

		IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter,
		IBrowsingSorter sorter, IBrowsableCollection targetCollection)
		{
			return null;
		}

		IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter,
			IBrowsingSorter sorter, BrowsableCollectionBehavior collectionBehavior)
		{
			BrowsableCollection children = null;
			// When the first relation is "GlobalSettings", the facade itself becomes the single
			// child, for any parent passed in.
			if (relationNames != null && relationNames.Length >= 1 && relationNames[0] == GlobalSettingsRelation)
			{
				IBrowsable globalSettings = this;
				children = new BrowsableCollection(new IBrowsable[] { globalSettings }, collectionBehavior);
			}
			return children;
		}

		#endregion
		/// <summary>
		/// ID of the Resolver that can resolve this object, e.g. "Root" if the top-level containers can resolve it.
		///  </summary>
		string CommonObjectIdService.Provider.IStrongCommonObjectIdSupport.ResolverDlcId
		{
			get { return "Siemens.Simatic.Safety.Openness.FailsafeGlobalOpennessFacade"; }
		}

		/// <summary>
		///  Write an objectID.
		///  </summary>
		///
		/// <remarks>
		/// Write an objectID only if you really want to support this object directly (as top-level object).
		///  </remarks>
		/// 
		/// <param name="commonObject">The object.</param>
		/// <param name="writer">The writer.</param>
		/// 
		/// <returns>The strong object containing the location specific information.</returns>
		object CommonObjectIdService.Provider.IStrongCommonObjectIdSupport.WriteId(object commonObject, CommonObjectIdService.Provider.ICommonObjectIdWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));
			// Writes only the facade's full type name and ignores commonObject; the return value
			// is null.
			writer.WriteString(typeof(FailsafeGlobalOpennessFacade).FullName);
			return null;
		}

		/// <summary>
		///  Write a relative objectID.
		///  </summary>
		///
		/// <remarks>
		///  Write a relative objectID only if the object is really supporting it, i.e. the IObjectIdReader has
		///  been requested to provide ObjectId.NeedsContext := True.
		///  </remarks>
		/// 
		/// <param name="commonObject">The object.</param>
		/// <param name="writer">The writer.</param>
		/// <param name="baseObject">The object to create a relative ID to.</param>
		///
		/// <returns>The strong object containing the location specific information.</returns>
		object CommonObjectIdService.Provider.IStrongCommonObjectIdSupport.WriteRelativeId(object commonObject, CommonObjectIdService.Provider.ICommonObjectIdWriter writer, object baseObject)
		{
			return null;
		}

		/// <summary>
		/// Resolve generally – you get an ID, and you want the object.
		/// </summary>
		/// <param name="reader">e.g. ObjectID</param>
		/// <param name="parent">the context object, maybe null. Of course, you can also add the context object to ObjectID.</param>
		/// <returns>the resolved object</returns>
		object CommonObjectIdService.Provider.IStrongCommonObjectIdResolver.Resolve(CommonObjectIdService.Provider.ICommonObjectIdReader reader, object parent)
		{
			return null;
		}

		IWorkingContext IWorkingContextProvider.WorkingContext
		{
			get { return base.WorkingContext; }
		}

		/// <summary>
		/// A null command throws instead of returning false.
		/// </summary>
		bool ICommandTarget.IsResponsible(ICommand command)
		{
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			// Only these eight exact IDs are accepted; any other CommandID makes Execute return
			// NotExecuted.
			if (command.CommandID == ActionSetSafetyModificationsPossible || 
			    command.CommandID == ActionSetUsernameForFChangeHistory || 
			    command.CommandID == ActionGetSafetyModificationsPossible || 
			    command.CommandID == ActionGetUsernameForFChangeHistory ||
			    command.CommandID == ActionSetManagementOfFailsafeInSoftwareUnitsEnvironment ||
			    command.CommandID == ActionGetManagementOfFailsafeInSoftwareUnitsEnvironment ||
			    command.CommandID == ActionSetGenerationOfDefaultFailsafeProgram ||
			    command.CommandID == ActionGetGenerationOfDefaultFailsafeProgram)
			{
				return true;
			}
			return false;
		}

		bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
		{
			return false;
		}

		/// <summary>
		/// No command handled here declares any undo behaviour.
		/// </summary>
		TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
		{
			return TargetUndoBehavior.None;
		}

		CommandResult ICommandTarget.Execute(ICommand command)
		{
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			// Checked again here, so a command outside the eight IDs returns NotExecuted before
			// any argument is read.
			if (!((ICommandTarget)this).IsResponsible(command))
			{
				return new CommandResult(CommandReturnCodes.NotExecuted);
			}

			// This argument is read and cast to string for every accepted command, but only the
			// set branch below uses it.
			var actionName = (string)command.Arguments["ActionName"];

			// The get commands are chosen by CommandID. Two of them read ISafetyGlobalSettings and
			// two read boolean keys from the settings service.
			if (command.CommandID == ActionGetSafetyModificationsPossible)
			{
				return new CommandResult(CommandReturnCodes.Executed)
				{
					ReturnValue = SafetyGlobalSettings.SafetyModificationsPossible
				};
			}
			else if (command.CommandID == ActionGetUsernameForFChangeHistory)
			{
				return new CommandResult(CommandReturnCodes.Executed)
				{
					ReturnValue = SafetyGlobalSettings.UsernameForFChangeHistory
				};
			}
			else if (command.CommandID == ActionGetGenerationOfDefaultFailsafeProgram)
			{
				// This settings path is also written by the set branch further down, so the two
				// string literals must stay identical.
				return new CommandResult(CommandReturnCodes.Executed)
				{
					ReturnValue = SettingsService.GetValue<bool>("FailsafeSettings/General/DefaultFProgram")
				};
			}
			else if (command.CommandID == ActionGetManagementOfFailsafeInSoftwareUnitsEnvironment)
			{
				// This key is likewise shared with the
				// ManagementOfFailsafeInSoftwareUnitsEnvironment setter below.
				return new CommandResult(CommandReturnCodes.Executed)
				{
					ReturnValue = SettingsService.GetValue<bool>("FailsafeSettings/General/ManageSafetyInUnits")
				};
			}
			else if (actionName.Equals(SetSafetyModificationsPossible) || 
				actionName.Equals(SetUsernameForFChangeHistory) || 
				actionName.Equals(SetManagementOfFailsafeInSoftwareUnitsEnvironment) ||
				actionName.Equals(SetGenerationOfDefaultFailsafeProgram))
			{
				// Only the first entry of the list is used. For example, with ActionName
				// "UsernameForFChangeHistory" and the parameter ("usernameForFChangeHistory",
				// "x"), the username becomes "x".
				var parameters = (IList<KeyValuePair<string, object>>)command.Arguments["Parameters"];

				var actionParameterName = parameters[0].Key;
				var actionParameterValue = parameters[0].Value;
				// The parameter key, not the action name, chooses the setting, so an accepted
				// action name combined with another setting's key writes that other setting.
				switch (actionParameterName)
				{
					case ParameterSafetyModificationsPossible:
						// The value is cast directly, so a value that is not a bool causes an
						// InvalidCastException.
						SafetyGlobalSettings.SafetyModificationsPossible = (bool)actionParameterValue;
						return new CommandResult(CommandReturnCodes.Executed);
					case ParameterUsernameForFChangeHistory:
						// A null value passes the string cast and is assigned as it is.
						SafetyGlobalSettings.UsernameForFChangeHistory = (string)actionParameterValue;
						return new CommandResult(CommandReturnCodes.Executed);
					case ParameterManagementOfFailsafeInSoftwareUnitsEnvironment:
						SettingsService.SetValue<bool>("FailsafeSettings/General/ManageSafetyInUnits", (bool)actionParameterValue);
						return new CommandResult(CommandReturnCodes.Executed);

					case ParameterGenerationOfDefaultFailsafeProgram:
						SettingsService.SetValue<bool>("FailsafeSettings/General/DefaultFProgram", (bool)actionParameterValue);
						return new CommandResult(CommandReturnCodes.Executed);
				}
			}

			// Reached for a set action whose first parameter key matches none of the four cases,
			// and for an action name outside the set names.
			return new CommandResult(CommandReturnCodes.NotExecuted);
		}

		string ICommandTarget.CreateMacro(ICommand command)
		{
			return string.Empty;
		}

		void ICommandTarget.GetDescription(ICommand command,
			out MultiLanguageString simpleDescription,
			out MultiLanguageString detailedDescription,
			out MultiLanguageString tooltipText)
		{
			// All three out parameters receive the same empty MultiLanguageString instance.
			simpleDescription = detailedDescription = tooltipText = new MultiLanguageString(string.Empty);
		}
	}
}
