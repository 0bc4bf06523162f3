/*
 * Handles deletion notifications and command execution for the block factory. Delete notifications
 * first run a pending one-shot global fingerprint invalidation, then hand the object to the delete
 * hook registered for it. The command entry point dispatches create, set-properties, delete and
 * set-property commands; any other command, and set commands during migration, fails as
 * unsupported. Property writes go through block or UDT setters that switch on the property name to
 * choose a validating write or a direct write, and turn RecoverableException into a failed result.
 * The import state, engineering state and core frame target are created from the working context
 * on first use and then cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Toolbox;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.CommandProcessing;
using Siemens.Automation.CommonServices.SecurityServices;
using Siemens.Automation.CommonServices.TargetManager;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Documents;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.OOC.Impl;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.Platform.Impl;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.UmacModel;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Utilities.Observable;
using Siemens.Welrator.PlcLanguages.BlockCompiler;
using Siemens.Welrator.PlcLanguages.BlockHandling.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.Build;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.Compile;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.Condition;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.ErrorInfo;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.Fingerprint.GlobalChecksum;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.Fingerprint.RunSequence;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.Fingerprint.TrefData;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.Offline.ConnectionConfigurations;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.OpennessCommandTargetHelper;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.ProgramInformationDists;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.TemplateEditor;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.UDTHandling;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.BlockLogic.Undo;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl.SystemReferences;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.CrossReference.Interfaces;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.GenericNativeIEC;
using Siemens.Welrator.PlcLanguages.InternalInterface;
using Siemens.Welrator.PlcLanguages.InternalInterface.Impl;
using Siemens.Welrator.PlcLanguages.OnlineInterfaceTransition;
using Siemens.Welrator.PlcLanguages.OOC.Impl;
using Siemens.Welrator.PlcLanguages.OOC.Impl.Constants;
using Siemens.Welrator.PlcLanguages.OOC.SPLObjects;
using Siemens.Welrator.PlcLanguages.ProDiagSv.Interfaces;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.SymbolsInternal;
using Siemens.Welrator.PlcLanguages.TargetUtil;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DataBinding;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.UtilitiesCommon.Automation;
using Siemens.Welrator.PlcLanguages.UtilVariables;
using Siemens.Welrator.PlcLanguages.UVKernel;
using Siemens.Welrator.PlcLanguages.Workflow;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy, IObjectChangedHook, ICoreHook, IDeletingHook, IDeleteHook, ICommandTarget, IBusinessLogicObjectFactory, IDlc, IBlockServiceInternal, IBlockService, IBlockFactoryLegacy, ICopyHook, ICanCopyHook, IMoveHook, ICanMoveHook, ICheckRepairHook, IIecplObjectReleaseState
	{
		#region ICoreBusinessLogicHook Members

		/// <summary>
		/// Runs after an object is deleted. A pending invalidation is handled first, then the
		/// per-object hook, so the fingerprint is already invalid when the hook runs.
		/// </summary>
		void IDeleteHook.OnDelete(ICoreObject deletedObject, IDeleteContext deleteContext)
		{
			// The null check comes before any state is touched, so a pending invalidation survives
			// a call with a null object.
			if (deletedObject == null)
				throw new ArgumentNullException("deletedObject");

			// Check, if the fingerprints of the parent program need to be invalidated.
			if (m_InvalidateGlobalFingerprintOfTarget != null)
			{
				// The field is cleared right after use. This makes the invalidation one-shot:
				// without the reset, every later delete would invalidate the same program's
				// checksum again.
				InvalidateGlobalFingerprint(m_InvalidateGlobalFingerprintOfTarget);
				m_InvalidateGlobalFingerprintOfTarget = null;
			}

			IIECPLDeleteHook deleteHook;
			// Only objects with a registered delete hook get further handling; any other object
			// ends here.
			if (m_BlockDeleteHookMap.TryGetValue(deletedObject, out deleteHook))
			{
				// The entry is removed before ObjectDeleted is called. Each registration is
				// therefore notified at most once, even if the hook throws.
				m_BlockDeleteHookMap.Remove(deletedObject);
				deleteHook.ObjectDeleted(deletedObject, HookingContext.None);
			}
		}

		/// <summary>
		/// Resolves the program information object for the target and invalidates only the global
		/// software checksum fingerprint. If that object offers no fingerprint container, the
		/// null-conditional call does nothing.
		/// </summary>
		private static void InvalidateGlobalFingerprint(ICoreObject target)
		{
			var handle = ProgramInformation.TryGetProgramInformationObject(target);
			var fingerprintContainer = handle.GetService<IFingerprintContainer>();
			fingerprintContainer?.InvalidateFingerprint(Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.GlobalChecksum.GlobalSWChecksumHelper.s_GlobalSWChecksumId);
		}

        #endregion

		public static bool IgnoreMissingReferencedObject
		{
			get
			{
				// Bitwise test of the import option flags. The result is true when
				// IgnoreMissingReferencedObjects is set, whatever other flags are set.
				return (OpnsStaticHelper2.SWImportOptions & SWImportOptions.IgnoreMissingReferencedObjects) != 0;
			}
		}

		/// <summary>
		/// Static, so one value is shared by every BlockFactory instance.
		/// </summary>
		public static bool ShouldAppendStructuralChangesInTref { get; set; }

		private bool IsImportActive
		{
			// Migration counts as import here, so code gated on IsImportActive also runs during
			// migration.
			get { return EngineeringState.ImportMode || EngineeringState.MigrationMode; }
		}

		private bool IsMigrationActive
		{
			get { return EngineeringState.MigrationMode; }
		}

		private IImportState ImportState
		{
			get
			{
				// Created on first access and cached in m_ImportState, so every later access
				// returns the same instance.
				return m_ImportState ?? (m_ImportState = DataExchangeFactory.CreateImportStateInstance(WorkingContext, true));
			}
		}

		private IEngineeringState EngineeringState
		{
			get
			{
				// Cached the same way. The dispatch in Execute reads MigrationMode, ImportMode and
				// ExternalApplicationMode from this one instance.
				return m_EngineeringState ?? (m_EngineeringState = StateFactory.CreateEngineeringStateInstance(WorkingContext, true));
			}
		}

		private ICommandProcessor CommandProcessor
		{
			get
			{
				// Not cached: the command processor is fetched from the working context on every
				// access.
				return ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(WorkingContext);
			}
		}

		private ICommandTarget CoreFrameTarget
		{
			get
			{
				// Loaded by name once and cached. The cast throws InvalidCastException if the
				// loaded object does not implement ICommandTarget.
				return m_CoreFrameTarget ?? (m_CoreFrameTarget = (ICommandTarget)WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreFrame"));
			}
		}

        #region ICommandTarget members
		/// <summary>
		/// No macro is recorded; every command yields an empty string.
		/// </summary>
		string ICommandTarget.CreateMacro(ICommand command)
		{
			return string.Empty;
		}

		/// <summary>
		/// The result starts as OK. A branch that matches but does nothing therefore reports OK. In
		/// migration mode both set-property commands fall through to the final else and fail as
		/// unsupported.
		/// </summary>
		CommandResult ICommandTarget.Execute(ICommand command)
		{
			CommandResult retVal = new CommandResult(CommandReturnCodes.OK);
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			// Create is handled only for folder, code block and data block objects. A null command
			// object, or any other type, returns OK without acting.
			if (command.CommandID == s_CommonCreateCommandId)
			{
				ICoreObject obj = GetCommandObject(command);
				if (obj == null)
				{
					return retVal;
				}
				if (obj.GetObjectType().IsTypeOf(FolderData.FullName) ||
					obj.GetObjectType().IsTypeOf(CodeBlockData.FullName) ||
					obj.GetObjectType().IsTypeOf(DataBlockData.FullName))
				{
					return ScriptingCreateCoreObject(obj, command.Arguments, command.CommandResult);
				}
			}
			else if (command.CommandID == "Common.SetProperties" && !this.EngineeringState.MigrationMode)
			{
				// If the Properties argument is missing or not an IDictionary<string, object>,
				// nothing is applied and the result stays OK.
				var properties = command.Arguments["Properties"] as IDictionary<string, object>;
				if (properties != null)
				{
					// Only the first command object is used. It must be an IServiceProvider that
					// exposes an IPropertyContainer; otherwise nothing is done.
					var val = command.CommandObjects[0] as IServiceProvider;
					var coreObject = GetCoreObject(command.CommandObjects[0]);
					if (val != null)
					{
						var propertyContainer = val.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
						if (propertyContainer != null)
						{
							try
							{
								var block = IecplUtilities.GetIECPLObject(coreObject);
								var isExecBoot = OpnsSystemExportImportHelper.IsSystemExportImportExe(this.WorkingContext);
								// The extension-memory check is skipped only when all three hold:
								// the process is the system export/import executable, the block is
								// an ExecBootEvent, and its PLC is a Plus PLC.
								if (!(isExecBoot
									 && block.Blocktype == BlockClass.ExecBootEvent
									 && block.PLC.IsPlusPLC))
								{
									// If no volatile size is supplied, 0 is used for the check.
									// The unboxing cast throws InvalidCastException if the
									// supplied value is not a boxed uint.
									uint volatileSize = 0;
									if (properties.ContainsKey(blNameVolatileSize))
									{
										volatileSize = (uint)properties[blNameVolatileSize];
									}

									var retainEnabledPropertyAdapter = propertyContainer["PlcLanguages.BlockLogic.Block.RetainEnabled"];
									// The retain check runs only when the RetainEnabled adapter
									// exists and a retain size is supplied. It uses the adapter's
									// current RetainEnabled value, not a new value that may be in
									// the same request.
									if (retainEnabledPropertyAdapter != null && properties.ContainsKey(blNameRetainSize))
									{
										var retainSize = (uint)properties[blNameRetainSize];
										ThrowOnInvalidExtensionMemory(block, (bool)retainEnabledPropertyAdapter.PropertyValue, volatileSize, retainSize);
									}
								}
							}
							catch (RecoverableException exception)
							{
								// A RecoverableException from the memory check fails the command
								// before any property is written.
								retVal = new CommandResult(CommandReturnCodes.Failed)
								{
									Exception = exception
								};
								return retVal;
							}

							// The listed properties are collected into prioritizedProperties and
							// later appended after all other properties, in the order of these
							// calls. Example: {Name, RetainSize, IsActivated} is applied as Name,
							// IsActivated, RetainSize.
							var prioritizedProperties = new OrderedDictionary();
							AddToDependentPropertiesAndRemoveFromProperties(prioritizedProperties, properties, "PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing");
							AddToDependentPropertiesAndRemoveFromProperties(prioritizedProperties, properties, "PlcLanguages.BlockLogic.Block.IsActivated");
							AddToDependentPropertiesAndRemoveFromProperties(prioritizedProperties, properties, blNameVolatileSize);
							AddToDependentPropertiesAndRemoveFromProperties(prioritizedProperties, properties, "PlcLanguages.BlockLogic.Block.RetainEnabled");
							AddToDependentPropertiesAndRemoveFromProperties(prioritizedProperties, properties, blNameRetainSize);
							AddToDependentPropertiesAndRemoveFromProperties(prioritizedProperties, properties, "PlcLanguages.BlockLogic.GraphProperties.GraphVersion");
							AddToDependentPropertiesAndRemoveFromProperties(prioritizedProperties, properties, "PlcLanguages.BlockLogic.GraphProperties.ExtensionBlockName");
							AddToDependentPropertiesAndRemoveFromProperties(prioritizedProperties, properties, "PlcLanguages.BlockLogic.GraphProperties.InitialValuesAcquisition");

							// OrderedDictionary.Add throws on a duplicate key. Each key must
							// therefore be left in only one of the two collections.
							var parameterList = new OrderedDictionary();
							foreach (var propertyObj in properties)
							{
								parameterList.Add(propertyObj.Key, propertyObj.Value);
							}
							foreach (DictionaryEntry propertyObj in prioritizedProperties)
							{
								parameterList.Add((string)propertyObj.Key, propertyObj.Value);
							}

							foreach (DictionaryEntry propertyObj in parameterList)
							{
								// ImportMode is read on every iteration, not once before the loop.
								if (!this.EngineeringState.ImportMode)
								{
									// The first Failed result stops the loop. Properties applied
									// earlier keep their new values, and the command returns the
									// failing result.
									retVal = OpnsCommandHandlerofSetProperties(command.CommandObjects[0], propertyObj.Value, propertyObj.Key);
									if (retVal.ReturnCode == CommandReturnCodes.Failed)
									{
										break;
									}
								}
								else
								{
									// Import path: values are written straight to the adapters. A
									// name with no adapter is skipped silently and still yields
									// Executed.
									var pPropAdap = propertyContainer[(string)propertyObj.Key];
									if (pPropAdap != null)
									{
										var piDynAttr = (IDynamicAttribute)pPropAdap;
										// A property that exists but is not a dynamic attribute
										// fails with AttributeNotSupported.
										if (piDynAttr.IsDynamicAttribute((string)propertyObj.Key))
										{
											// Validation runs only when the adapter implements
											// IPropertyValidateValue. Otherwise the value is
											// written unchecked.
											if (pPropAdap is IPropertyValidateValue)
											{
												var validator = (IPropertyValidateValue)pPropAdap;
												var errorInfo = new LocalErrorInfo();
												bool valid;
												try
												{
													// Validation passes null for its two middle
													// arguments; the outcome is read from the returned
													// bool and any UserException.
													valid = validator.ValidateValue(propertyObj.Value, null, null, errorInfo);
												}
												catch (UserException userException)
												{
													var failResult = new CommandResult(CommandReturnCodes.Failed)
													{
														Exception = userException
													};
													retVal = failResult;
													return retVal;
												}
												if (!valid)
												{
													retVal = new CommandResult(CommandReturnCodes.Failed);
													// The error message carries the attribute's name and
													// the rejected value's text.
													var message = new List<MultilingualText> { piDynAttr.Name, new MultilingualText(propertyObj.Value.ToString()) }.ToArray();
													retVal.Exception = new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Attribute_Value", message);
													return retVal;
												}
											}
											try
											{
												// SetValueWithoutCommand writes the value directly.
												// A UserException from the write stops processing of
												// the remaining properties.
												pPropAdap.SetValueWithoutCommand(propertyObj.Value);
											}
											catch (UserException userException)
											{
												retVal = new CommandResult(CommandReturnCodes.Failed)
												{
													Exception = userException
												};
												return retVal;
											}
										}
										else
										{
											retVal = new CommandResult(CommandReturnCodes.Failed);
											var message = new List<MultilingualText>
											{
												piDynAttr.Name,
												coreObject.GetName(),
												string.Empty
											}.ToArray();
											retVal.Exception = new UserException("FeedbackOpenness", "Openness_Feedback_AttributeNotSupported", message);
											return retVal;
										}
									}
									// Set to Executed after every handled property, so the import
									// path reports the outcome of the last one.
									retVal = new CommandResult(CommandReturnCodes.Executed);
								}
							}
						}
					}
				}
			}
			else if (command.CommandID == s_CommonDeleteCommandId)
			{
				RecoverableException rec = null;
				// Offline checks run only in external application mode outside migration. The
				// first object that fails aborts the whole delete, and no object is deleted.
				if (EngineeringState.ExternalApplicationMode && !EngineeringState.MigrationMode)
				{
					foreach (var obj in command.CommandObjects)
					{
						var coreObject = GetCoreObject(obj);
						rec = OpnsStaticHelper.CheckOffline(coreObject);
						if (rec != null)
						{
							retVal = new CommandResult(CommandReturnCodes.Failed);
							retVal.Exception = rec;
							break;
						}
					}
				}
				if (rec == null)
				{
					// The delete is not performed here. The command is retargeted to the core
					// frame, and a clone is executed through the command processor; its result
					// becomes this command's result.
					command.CommandTarget = this.CoreFrameTarget;
					retVal = this.CommandProcessor.Execute(CloneCommand(command)).CommandResult;
				}
			}
			else if (command.CommandID == "Common.SetProperty" && !this.EngineeringState.MigrationMode)
			{
				retVal = OpnsCommandHandlerofSetProperty(command);
			}
			else
			{
				// Fallback for unknown commands and for set commands during migration. It always
				// fails, and an empty dictionary is used when no properties are supplied.
				var properties = command.Arguments["Properties"] as IDictionary<string, object> ?? new Dictionary<string, object>();
				object assignedProDiagFb;
				var assignedProDiagFbString = properties.TryGetValue("PlcLanguages.BlockLogic.Block.AssignedProDiagFB", out assignedProDiagFb) ? (string) assignedProDiagFb : string.Empty;
				string propertyName = string.Empty;
				foreach (var prop in properties )
				{
					// Only the last key survives the loop, reduced to its final dotted segment.
					// Example: "PlcLanguages.BlockLogic.Block.Priority" becomes "Priority"; a key
					// without a dot is kept whole, because -1 + 1 = 0.
					propertyName = prop.Key.Substring(prop.Key.LastIndexOf('.') + 1);
				}
				retVal = new CommandResult(CommandReturnCodes.Failed);
				var message = new List<MultilingualText> { propertyName, assignedProDiagFbString, string.Empty }.ToArray();
				retVal.Exception = new UserException("FeedbackOpenness", "Openness_Feedback_AttributeNotSupported", message);
			}

			return retVal;
		}

		/// <summary>
		/// Reads the Name and Value arguments of a single-property command. A null value fails.
		/// UDTs are routed to the UDT setter, blocks to the block setter.
		/// </summary>
		public CommandResult OpnsCommandHandlerofSetProperty(ICommand command)
		{
			CommandResult retVal = new CommandResult(CommandReturnCodes.OK);
			var value = command.Arguments["Value"];

			var property = command.Arguments["Name"];

			if (value == null)
			{
				retVal = new CommandResult(CommandReturnCodes.Failed);
				retVal.Exception = new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value", new MultilingualText("Value"), new MultilingualText("null"));
			}
			else
			{
				var coreobject = GetCoreObject(command.CommandObjects[0]);
				if (coreobject.GetObjectType().FullName == UserTypeData.FullName)
				{
					// UDTs in the PLCUser target group are not changed, and the result stays OK.
					if (GetTargetGroup(coreobject) != TargetGroup.PLCUser)
					{
						short udtVersion = -1;
						UserDatatype udt = new UserDatatype(coreobject, udtVersion);
						retVal = SetUDTAttributeOpns(udt, property, value);
					}
				}
				else
				{
					// The first command object must be an IBlock here; the cast throws otherwise.
					// Blocks whose object state is unsupported fail with NotSupportedBlock.
					var targetBlock = (IBlock)command.CommandObjects[0];

					if (!targetBlock.ObjectState.IsSupported)
					{
						retVal = new CommandResult(CommandReturnCodes.Failed);
						retVal.Exception = new UserException("FeedbackOpenness", "Openness_Feedback_NotSupportedBlock", new MultilingualText(targetBlock.Name));
					}
					else
					{
						retVal = SetBlockAttributeOpns(command.CommandObjects[0], property, value);
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Per-property worker for set-properties outside import mode. It routes like
		/// OpnsCommandHandlerofSetProperty but has no IBlock support check.
		/// </summary>
		private static CommandResult OpnsCommandHandlerofSetProperties(object commandObject, object value, object property)
		{
			CommandResult retVal = new CommandResult(CommandReturnCodes.OK);

			if (value == null)
			{
				retVal = new CommandResult(CommandReturnCodes.Failed);
				retVal.Exception = new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value", new MultilingualText("Value"), new MultilingualText("null"));
			}
			else
			{
				ICoreObject coreObject = GetCoreObject(commandObject);
				if (coreObject.GetObjectType().FullName == UserTypeData.FullName)
				{
					if (GetTargetGroup(coreObject) != TargetGroup.PLCUser)
					{
						short udtVersion = -1;
						UserDatatype udt = new UserDatatype(coreObject, udtVersion);
						retVal = SetUDTAttributeOpns(udt, property, value);
					}
				}
				else
				{
					retVal = SetBlockAttributeOpns(commandObject, property, value);

				}
			}

			return retVal;
		}

		/// <summary>
		/// Chooses how to write one block property by its name. A missing service provider or
		/// IPropertyContainerExtender returns OK without writing. A RecoverableException becomes a
		/// failed result.
		/// </summary>
		private static CommandResult SetBlockAttributeOpns(object commandObject, object property, object value)
		{
			var retVal = new CommandResult(CommandReturnCodes.OK);
			var serviceProvider = commandObject as IServiceProvider;
			if (serviceProvider == null)
			{
				return retVal;
			}
			var propertyContainer = serviceProvider.GetService(typeof(IPropertyContainerExtender)) as IPropertyContainerExtender;
			if (propertyContainer == null)
			{
				return retVal;
			}

			try
			{
				PlusCodeBlock plusCodeBlock;
				IPropertyContainer iPropertyContainer;
				var propertyName = property.ToString();
				switch (propertyName)
				{
					case "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockSourceData.Number":
						var autoNumbProperty = propertyContainer["PlcLanguages.BlockLogic.Block.AutoNumber"];
						// The number is refused while AutoNumber reads "true" in any letter case.
						// This keeps an explicit number from conflicting with automatic numbering.
						if (autoNumbProperty != null
							&& autoNumbProperty.PropertyValue.ToString()
							.Equals("true", StringComparison.OrdinalIgnoreCase))
						{
							throw new UserException("FeedbackOpenness", "Opns_Fbk_AutoNumberingEnabledSetBlockNumber", null);
						}
						retVal = ValidateAndSetAttribute("Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockSourceData.Number", value, propertyContainer);
						break;
					case "PlcLanguages.BlockLogic.Block.AssignedProDiagFB":
					case "PlcLanguages.BlockLogic.Block.SMC.EventTypeAsOBDataExchangeMode":
					case "PlcLanguages.BlockLogic.Block.SMC.SyncBusCycleFactorOpns":
					case "PlcLanguages.BlockLogic.Block.SMC.CyclicCycleTime":
					case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber":
						// These properties are written directly, with no validation step. If the
						// adapter is missing, the result is OK and nothing is written.
						retVal = SetValueWithoutCommandForPropertyContainer(propertyContainer, property.ToString(), value);
						break;
					case "PlcLanguages.BlockLogic.Block.AutoNumber":
						// The unboxing cast throws InvalidCastException unless the value is a
						// boxed bool.
						retVal = SetValueWithoutCommandForPropertyContainer(propertyContainer, property.ToString(), (bool)value);
						break;
					case "PlcLanguages.BlockLogic.PlusCodeBlock.OB_ConstantName":
					case "Siemens.Automation.ObjectFrame.ICoreAttributes.Name":
						// The name is checked under the parameter label "ConstantName" or "Name"
						// before the validating write.
						var paramName = property.ToString() == "PlcLanguages.BlockLogic.PlusCodeBlock.OB_ConstantName" ? "ConstantName" : "Name";
						OpnsStaticHelper.CheckForName(value.ToString(), paramName, null, null);
						retVal = ValidateAndSetAttribute(property.ToString(), value, propertyContainer);
						break;
					case "PlcLanguages.BlockLogic.Block.SplNamespace":
						retVal = ValidateAndSetAttribute(property.ToString(), value, propertyContainer);
						break;
					case "PlcLanguages.BlockLogic.PlusCodeBlock.PhaseShiftOpns":
						// Phase shift applies only to PlusCodeBlock objects. For other objects the
						// result stays OK.
						if (commandObject as PlusCodeBlock == null)
						{
							break;
						}

						retVal = ValidateAndSetAttribute(property.ToString(), value, propertyContainer);
						break;
					case "PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTimeOpns":
						plusCodeBlock = commandObject as PlusCodeBlock;

						if (plusCodeBlock == null)
						{
							break;
						}
						// Servo OBs in SoScW scope take the value as given. All others must parse
						// as an int of 0 or more: "10" is written as 10, while "-1" or "abc"
						// throws Invalid_Property_Value for "CyclicTime".
						if (OBSubtypes.EqualsServo(plusCodeBlock.Subtype)
							&& plusCodeBlock.PLC.PlcScope == PlcScope.SoScW)
						{
							retVal = SetValueWithoutCommandForPropertyContainer(propertyContainer, property.ToString(), value);
						}
						else
						{
							var cycId = 0;
							if (int.TryParse(value.ToString(), out cycId) && cycId >= 0)
							{
								retVal = ValidateAndSetAttribute(property.ToString(), cycId, propertyContainer);
							}
							else
							{
								var message = new List<MultilingualText> { "CyclicTime", value.ToString() }.ToArray();
								throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value", message);
							}
						}
						break;
					case "Siemens.Simatic.Lang.Openness.DOL.Units.PropertyAdapters.IUnitCodeElementExt.ElementAccess":
						// ElementAccess is resolved through IPropertyContainer rather than the
						// extender. If that service is absent, the result stays OK.
						iPropertyContainer = serviceProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
						if (iPropertyContainer == null)
						{
							break;
						}

						var elementAccessId = iPropertyContainer["Siemens.Simatic.Lang.Openness.DOL.Units.PropertyAdapters.IUnitCodeElementExt.ElementAccess"];
						retVal = SetValueWithoutCommandForPropertyAdapter(value, elementAccessId, retVal);
						break;
					case "PlcLanguages.BlockLogic.Block.Optimization":
					case "PlcLanguages.BlockLogic.Block.Priority":
					case "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromWebserver":
					case "PlcLanguages.BlockLogic.Block.SMC.Opns.LahMaxCycleLoad":
					case "PlcLanguages.BlockLogic.Block.SMC.Opns.EnableMultiCoreOptimization":
					case "PlcLanguages.BlockLogic.Block.SMC.Opns.DistributeRealTimeCalculation":
						retVal = ValidateAndSetAttributeForPropertyContainer(propertyContainer, property.ToString(), value, retVal);
						break;
					case "Siemens.Simatic.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.SetFlagAutomatically":
						iPropertyContainer = serviceProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
						if (iPropertyContainer == null)
						{
							break;
						}

						// The property name arriving in the command maps to a differently named
						// internal adapter key.
						var autoSetPropAdapter = iPropertyContainer["PlcLanguages.BlockLogic.BRIVOBEXProperties.SetFlagAutomatically"];
						retVal = SetValueWithoutCommandForPropertyAdapter(value, autoSetPropAdapter, retVal);
						break;
					case "PlcLanguages.BlockLogic.GraphProperties.SetEnoOkFlagAutomatically":
						iPropertyContainer = serviceProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
						if (iPropertyContainer == null)
						{
							break;
						}

						var setFlag = iPropertyContainer["PlcLanguages.BlockLogic.GraphProperties.SetEnoOkFlagAutomatically"];
						retVal = SetValueWithoutCommandForPropertyAdapter(value, setFlag, retVal);
						break;
					default:
						// Unknown names go through the validating write only if the extender has
						// an adapter for them. Otherwise the result stays OK and nothing changes.
						retVal = ValidateAndSetAttributeForPropertyContainer(propertyContainer, property.ToString(), value, retVal);
						break;
				}
			}
			catch (RecoverableException exp)
			{
				retVal = new CommandResult(CommandReturnCodes.Failed) { Exception = exp };
			}

			return retVal;
		}

		private static CommandResult ValidateAndSetAttributeForPropertyContainer(IPropertyContainerExtender propertyContainer, string propertyName, object value, CommandResult retVal)
		{
			// If no adapter exists, the caller's result is returned unchanged, so an OK result is
			// passed back as it came in.
			var propertyAdapter = propertyContainer[propertyName];
			if (propertyAdapter != null)
			{
				retVal = ValidateAndSetAttribute(propertyName, value, propertyContainer);
			}
			return retVal;
		}

		private static CommandResult SetValueWithoutCommandForPropertyContainer(IPropertyContainerExtender propertyContainer, string propertyName, object value)
		{
			var retVal = new CommandResult(CommandReturnCodes.OK);
			var propertyAdapter = propertyContainer[propertyName];
			// Returns OK when the adapter is missing and Executed after a successful write.
			retVal = SetValueWithoutCommandForPropertyAdapter(value, propertyAdapter, retVal);
			return retVal;
		}

		private static CommandResult SetValueWithoutCommandForPropertyAdapter(object value, IPropertyAdapter propertyAdapter,
																			 CommandResult commandResult)
		{
			// A missing adapter leaves the given result unchanged. Exceptions from the write are
			// not caught here; they reach the caller.
			if (propertyAdapter == null)
			{
				return commandResult;
			}

			propertyAdapter.SetValueWithoutCommand(value);
			commandResult = new CommandResult(CommandReturnCodes.Executed);
			return commandResult;
		}

		/// <summary>
		/// UDT counterpart of SetBlockAttributeOpns, handling four property names. Any other name,
		/// a null provider, or a missing extender returns OK without writing.
		/// </summary>
		private static CommandResult SetUDTAttributeOpns(IServiceProvider serviceProvider, object properties, object value)
		{
			var retVal = new CommandResult(CommandReturnCodes.OK);
			var propertyContainer = serviceProvider?.GetService(typeof(IPropertyContainerExtender)) as IPropertyContainerExtender;
			if (propertyContainer == null)
			{
				return retVal;
			}

			try
			{
				var propertyName = properties.ToString();
				switch (propertyName)
				{
					case "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockSourceData.Number":
						retVal = ValidateAndSetAttribute("Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockSourceData.Number", value, propertyContainer);
						break;
					case "Siemens.Automation.ObjectFrame.ICoreAttributes.Name":
						// Name rules are checked before the validating write, as for blocks.
						OpnsStaticHelper.CheckForName(value.ToString(), "Name", null, null);
						retVal = ValidateAndSetAttribute("Siemens.Automation.ObjectFrame.ICoreAttributes.Name", value, propertyContainer);
						break;
					case "PlcLanguages.BlockLogic.PLCDatatype.SplNamespace": // UDT
						retVal = ValidateAndSetAttribute("PlcLanguages.BlockLogic.PLCDatatype.SplNamespace", value, propertyContainer);
						break;
					case "Siemens.Simatic.Lang.Openness.DOL.Units.PropertyAdapters.IUnitCodeElementExt.ElementAccess": // UDT - CodeElements
						var iPropertyContainer = serviceProvider?.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
						// Null-conditional lookups let a missing container or adapter fall
						// through. The result then stays OK.
						var elementAccessId = iPropertyContainer?["Siemens.Simatic.Lang.Openness.DOL.Units.PropertyAdapters.IUnitCodeElementExt.ElementAccess"];
						if (elementAccessId != null)
						{
							elementAccessId.SetValueWithoutCommand(value);
							retVal = new CommandResult(CommandReturnCodes.Executed);
						}
						break;
				}

			}
			catch (RecoverableException exp)
			{
				retVal = new CommandResult(CommandReturnCodes.Failed)
				{
					Exception = exp
				};
			}
			return retVal;
		}
		#endregion
	}
}
