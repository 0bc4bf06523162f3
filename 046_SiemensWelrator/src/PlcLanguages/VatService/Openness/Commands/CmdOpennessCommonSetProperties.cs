/*
 * Implements "Common.SetProperties" for a table entry by writing each requested value through the
 * entry's property adapters. Execute writes only in import mode outside migration mode. Outside
 * both modes it returns an error, and in migration mode it skips all writes. The values come from
 * the "Properties" argument and are reordered so address and name attributes are applied first.
 * Each value is validated by its adapter where the adapter supports it, then set without creating
 * a command, and the first failure stops the run. The engineering state is created lazily from the
 * working context taken from the service at construction.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Commands
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.Utilities;
    using Siemens.Automation.Openness.State;
    using Siemens.Welrator.PlcLanguages.VatService.Commands;
    using Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing;
    using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
    using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters.OpnsTypeConverter;

    internal class CmdOpennessCommonSetProperties : CommandBase
    {
        /// <summary>
        /// Full attribute names that Execute moves to the front, in this order: watch address,
        /// watch name, force address, force name.
        /// </summary>
        private const string c_WatchTableEntryAddress = "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableEntry.Address";
        private const string c_WatchTableEntryName = "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableEntry.Name";
        private const string c_ForceTableEntryAddress = "Siemens.Simatic.PlcLanguages.VatService.Openness.ForceTableEntry.Address";
        private const string c_ForceTableEntryName = "Siemens.Simatic.PlcLanguages.VatService.Openness.ForceTableEntry.Name";

        private IOpnsUndoDescriptionProvider m_OpnsUndoDescriptionProvider;
        private IEngineeringState m_EngineeringState;
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Created on first access and reused afterwards, so every later Execute sees the same
        /// state object.
        /// </summary>
        private IEngineeringState EngineeringState
        {
            get
            {
                if (m_EngineeringState == null)
                {
                    m_EngineeringState = StateFactory.CreateEngineeringStateInstance(WorkingContext, true);
                }
                return m_EngineeringState;
            }
        }

        public IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        public CmdOpennessCommonSetProperties(IVatService service, IOpnsUndoDescriptionProvider opnsUndoDescriptionProvider) : base(service)
        {
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            if (opnsUndoDescriptionProvider == null)
            {
                throw new ArgumentNullException("opnsUndoDescriptionProvider");
            }
            // The service must also implement IDlc; its working context is kept for creating the
            // engineering state.
            m_WorkingContext = ((IDlc)service).WorkingContext;
            m_OpnsUndoDescriptionProvider = opnsUndoDescriptionProvider;
        }

        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            else if ("Common.SetProperties" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }
        }

        /// <summary>
        /// Returns true for every "Common.SetProperties" command without looking at its objects or
        /// arguments, and throws for anything else.
        /// </summary>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            else if ("Common.SetProperties" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }
            else
            {
                return true;
            }
        }

        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (command.CommandObjects[0] == null)
            {
                throw new ArgumentNullException("command");
            }
            CheckCommand(command);
            CommandResult commandResult = new CommandResult(CommandReturnCodes.Success);
            // In migration mode none of the block below runs, and the method falls through to the
            // Completed result.
            if (!EngineeringState.MigrationMode)
            {
                // Outside both migration and import mode the command fails with a feedback error
                // that has no parameters.
                if (!EngineeringState.ImportMode)
                {
                    commandResult = new CommandResult(CommandReturnCodes.Error);
                    commandResult.Exception = new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedSetAttributes", new MultilingualText[] { });
                    return commandResult;
                }
                // A "Properties" argument that is not an IDictionary<string, object> yields null
                // here, and the command completes without changes.
                IDictionary<string, object> dictionary = command.Arguments["Properties"] as IDictionary<string, object>;
                if (dictionary != null)
                {
                    // The first command object must be an IServiceProvider offering an
                    // IPropertyContainer. If either is missing, nothing is written and the result
                    // is still Completed.
                    IServiceProvider serviceProvider = command.CommandObjects[0] as IServiceProvider;
                    string text = "";
                    IBrowsable browsable = (IBrowsable)command.CommandObjects[0];
                    // The first command object must be a TableEntryBase, or these casts throw.
                    if (browsable != null && ((TableEntryBase)browsable).Line != null && ((TableEntryBase)browsable).Line.Table != null)
                    {
                        text = ((TableEntryBase)browsable).Line.Table.Name;
                    }
                    if (serviceProvider != null)
                    {
                        IPropertyContainer propertyContainer = serviceProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                        if (propertyContainer != null)
                        {
                            // The reordered copy keeps insertion order. Example: a request with
                            // keys K, WatchTableEntry.Name and WatchTableEntry.Address is applied
                            // as Address, Name, then K.
                            OrderedDictionary orderedDictionary = new OrderedDictionary();
                            if (dictionary.ContainsKey(c_WatchTableEntryAddress))
                            {
                                orderedDictionary.Add(c_WatchTableEntryAddress, dictionary[c_WatchTableEntryAddress]);
                            }
                            if (dictionary.ContainsKey(c_WatchTableEntryName))
                            {
                                orderedDictionary.Add(c_WatchTableEntryName, dictionary[c_WatchTableEntryName]);
                            }
                            if (dictionary.ContainsKey(c_ForceTableEntryAddress))
                            {
                                orderedDictionary.Add(c_ForceTableEntryAddress, dictionary[c_ForceTableEntryAddress]);
                            }
                            if (dictionary.ContainsKey(c_ForceTableEntryName))
                            {
                                orderedDictionary.Add(c_ForceTableEntryName, dictionary[c_ForceTableEntryName]);
                            }
                            // Remaining keys follow in the order the source dictionary enumerates
                            // them. The four attribute keys are excluded here so they are not
                            // added twice, which OrderedDictionary.Add would reject with an
                            // exception.
                            foreach (KeyValuePair<string, object> keyValuePair in dictionary)
                            {
                                if (keyValuePair.Key != c_WatchTableEntryName
                                    && keyValuePair.Key != c_WatchTableEntryAddress
                                    && keyValuePair.Key != c_ForceTableEntryName
                                    && keyValuePair.Key != c_ForceTableEntryAddress)
                                {
                                    orderedDictionary.Add(keyValuePair.Key, keyValuePair.Value);
                                }
                            }
                            foreach (DictionaryEntry dictionaryEntry in orderedDictionary)
                            {
                                // A key whose adapter lookup gives null is skipped silently.
                                IPropertyAdapter propertyAdapter = propertyContainer[(string)dictionaryEntry.Key];
                                if (propertyAdapter != null)
                                {
                                    try
                                    {
                                        // Adapters that can validate are checked before writing.
                                        // Each check uses the current culture and a fresh error
                                        // info and type descriptor context.
                                        if (propertyAdapter is IPropertyValidateValue)
                                        {
                                            IPropertyValidateValue propertyValidateValue = (IPropertyValidateValue)propertyAdapter;
                                            IErrorInfo errorInfo = new VatOpnsErrorInfo();
                                            if (!propertyValidateValue.ValidateValue(dictionaryEntry.Value, new OpnsTypeDescriptorContext(), CultureInfo.CurrentCulture, errorInfo))
                                            {
                                                // A rejected value ends the run with an error naming
                                                // the property and the offending value. Properties
                                                // already written earlier in the loop are not undone
                                                // by this method.
                                                commandResult = new CommandResult(CommandReturnCodes.Error);
                                                // A rejected value of null is reported as an empty
                                                // string.
                                                MultilingualText[] param = new List<MultilingualText>()
                                                {
                                                    (MultilingualText)propertyAdapter.PropertyName,
                                                    (MultilingualText)(dictionaryEntry.Value == null ? string.Empty : dictionaryEntry.Value.ToString())
                                                }.ToArray();
                                                commandResult.Exception = new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Attribute_Value", param);
                                                return commandResult;
                                            }
                                        }
                                        // Writes directly through the adapter, without creating a
                                        // nested command.
                                        propertyAdapter.SetValueWithoutCommand(dictionaryEntry.Value);
                                    }
                                    catch (UserException exc)
                                    {
                                        // A UserException from validation or writing is returned
                                        // as the command's exception and stops the loop; other
                                        // exception types propagate.
                                        commandResult = new CommandResult(CommandReturnCodes.Error);
                                        commandResult.Exception = exc;
                                        return commandResult;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached on every path that did not fail; it replaces the initial Success with
            // Completed, even when nothing was written.
            commandResult = new CommandResult(CommandReturnCodes.Completed);
            return commandResult;
        }

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            CheckCommand(command);

            // The same provider text fills all three descriptions.
            simpleDescription = detailedDescription = tooltipText = m_OpnsUndoDescriptionProvider.GetDescription(command);
        }

        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            CheckCommand(command);
            // ApplyChanges is returned for every valid command.
            return TargetUndoBehavior.ApplyChanges;
        }

        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUi == null)
            {
                throw new ArgumentNullException("updateUi");
            }
            // Both arguments must be non-null and the ID must match; the UI update object itself
            // is never used.
            CheckCommand(command);
            return true;
        }
    }
}
