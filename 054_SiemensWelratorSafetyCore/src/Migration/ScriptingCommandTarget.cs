/*
 * Acts as a command target for scripting commands. It claims every command and reports every
 * command UI as updated, but Execute only acts on "Common.Create". That path reads the "Type"
 * argument and the "Initializer" dictionary, regroups the flat dotted keys into nested create
 * parameters, and creates a failsafe info, failsafe migration info or F-block info object under
 * the first command object. Undo is disabled, and the macro and description texts are empty.
 * OnPostAttach registers the F-engine DLC factory that the FailsafeInfo branch resolves later.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common.FEngineDlc;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Core.Migration
{
    //! <summary>
    //! Command target for scripting commands.
    //! </summary>
    //! <remarks>
    //! For simplicity, this is implemented as a DLC instead of a feature as we do not need to persist any data in the project.
    //! </remarks>
    internal class ScriptingCommandTarget : AbstractDlc, ICommandTarget
    {
        /// <summary>
        /// Private, so no other class can construct it with new.
        /// </summary>
        private ScriptingCommandTarget()
        {
        }

        /// <summary>
        /// Returning true for every command makes this target responsible for all of them; Execute
        /// does the filtering by command ID.
        /// </summary>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            return true;
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            return true;
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Starts as Failed, which is what any command ID other than "Common.Create" gets back.
            CommandResult commandResult = new CommandResult(CommandReturnCodes.Failed);

            if (command.CommandID == "Common.Create")
            {
                var scriptingObject = CommonCreate(command);
                // Both branches report Success, so a create that yields no object (unknown or
                // missing type, or no usable parent) still succeeds with a null return value.
                if (scriptingObject != null)
                {
                    commandResult.ReturnValue = scriptingObject;
                    commandResult.ReturnCode = CommandReturnCodes.Success;
                }
                else
                {
                    commandResult.ReturnValue = null;
                    commandResult.ReturnCode = CommandReturnCodes.Success;
                }
            }

            return commandResult;
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.Disable;
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            return string.Empty;
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            detailedDescription = string.Empty;
            simpleDescription = string.Empty;
            tooltipText = string.Empty;
        }

        protected override void OnPostAttach()
        {
            // CommonCreate resolves IFEngineDlcFactory for the FailsafeInfo type, and that branch
            // relies on this registration having been made at attach time.
            base.Register<IFEngineDlcFactory, FEngineDlcFactory>();
        }
        
        private ICoreObject CommonCreate(ICommand command)
        {
            ICoreObject result = null;
            var type = string.Empty;
            // Scans from the last argument backwards, so if "Type" appears more than once the last
            // one wins. Without it, type stays empty, matches no branch below, and the result
            // stays null.
            for (int i = command.Arguments.Count - 1; i >= 0; i--)
            {
                if (command.Arguments[i].Key.ToString().Equals("Type"))
                {
                    type = (string)command.Arguments[i].Value;
                    break;
                }
            }

            if (command.CommandObjects != null && command.CommandObjects.Count > 0)
            {
                // Only the first command object is used as the parent; if it is not an
                // ICoreObject, nothing is created.
                ICoreObject parent = command.CommandObjects[0] as ICoreObject;
                if (parent != null)
                {
                    // The as-cast yields null when "Initializer" is not a Dictionary<string,
                    // object>, and CreateParameters then returns default parameters.
                    Dictionary<string, object> dictionaryArgument = command.Arguments["Initializer"] as Dictionary<string, object>;
                    
                    const string BlockNumber = "Siemens.Welrator.Safety.Model.IFBlockInfo.BlockNumber";
                    object number;
                    uint numberVal;
                    // For F-block creation, a block number passed as Int32 is replaced by the same
                    // value as uint; for example, int 5 becomes 5u. A negative number fails
                    // uint.TryParse and is left as an int.
                    if (type == FBlockInfo.FullName && dictionaryArgument != null && dictionaryArgument.Count > 0 &&
                        dictionaryArgument.TryGetValue(BlockNumber, out number) && number != null && number.GetType().Name == "Int32" && uint.TryParse(number.ToString(), out numberVal))
                    {
                        dictionaryArgument[BlockNumber] = numberVal;
                    }

                    CreateParams createParams = CreateParameters(dictionaryArgument);

                    if (type == FailsafeInfo.FullName)
                    {
                        // The order matters: the environment is set up on the parent, the F-CPU is
                        // created, the environment is initialized with it, and only then is its
                        // failsafe info read. createParams is not used on this path.
                        var fEngineDlcManager = Resolve<IFEngineDlcFactory>(parent);
                        IModelEnvironment processEnvironment = fEngineDlcManager.CreateCpuEnvironment();
                        processEnvironment.Setup(parent);

                        var failsafeObjectService = Resolve<IFailsafeObjectFactory>();
                        var fCpu = failsafeObjectService.Create<IFCpu>(parent);

                        processEnvironment.Initialize(fCpu);
                        result = BusinessLogicHelper.GetFailsafeInfoCore(fCpu);
                    }
                    else if (type == FailsafeMigrationInfo.FullName)
                    {
                        result = FailsafeMigrationInfo.CreateInstance(parent.Context, parent, createParams);
                    }
                    else if (type == FBlockInfo.FullName)
                    {
                        result = FBlockInfo.CreateInstance(parent.Context, parent, createParams);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Groups keys by the text before their last dot. For example, {"A.B.X":1, "A.B.Y":2,
        /// "C.Z":3} becomes a Hashtable {"A.B": {X:1, Y:2}, "C": {Z:3}}.
        /// </summary>
        private CreateParams CreateParameters(Dictionary<string, object> attributes)
        {
            if (attributes == null)
            {
                return new CreateParams();
            }

            var subTypes = new List<string>();
            foreach (var item in attributes)
            {
                int delimPos = item.Key.LastIndexOf('.');
                // Keys with no dot, or whose only dot is the first character, are ignored.
                if (delimPos > 0)
                {
                    var subTypeName = item.Key.Substring(0, delimPos);
                    if(!subTypes.Contains(subTypeName))
                    {
                        subTypes.Add(subTypeName);
                    }
                }
            }
            var result = new Hashtable(subTypes.Count);
            foreach (string subType in subTypes)
            {
                Dictionary<string, object> subprop = new Dictionary<string, object>();
                foreach (var item in attributes)
                {
                    int delimPos = item.Key.LastIndexOf('.');
                    // A key ending in a dot, such as "A.", still registers subtype "A" above but
                    // adds no property here, which leaves "A" with an empty dictionary.
                    if(delimPos > 0 && subType == item.Key.Substring(0, delimPos) && item.Key.Length > delimPos + 1)
                    {
                        subprop.Add(item.Key.Substring(delimPos + 1), item.Value);
                    }
                }
                result.Add(subType, subprop);
            }
            
            var createParams = new CreateParams();

            // If no key produced a subtype, the parameters are returned as default-constructed,
            // with Initializer and Transient left untouched.
            if (result.Count > 0)
            {
                createParams.Initializer = result;
                createParams.Transient = false;
            }

            return createParams;
        }
    }
}
