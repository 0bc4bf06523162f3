/*
 * Routes platform commands to methods on other DLCs by reflection. On attach it reads a menu
 * description file from the Data\S7FP\BusinessLogic folder beside the platform meta directory into
 * a dictionary whose keys serve as menu texts and whose values name a method and its DLC service.
 * On Execute the command ID, with "S7FP." removed, becomes the method name, and the matching
 * service ID loads the DLC. That DLC's public method of that name must carry
 * UsedImplicitlyAttribute, return CommandResult and take one ICommand. OnPostAttach must have run
 * before Execute or UpdateCommandUI, since both read the dictionary it fills.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.FPlugin.XmlGenerator.Types;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using ICommand = Siemens.Automation.CommonServices.ICommand;

#endregion

namespace Siemens.Welrator.Safety.FPlugin.Integration
{
    public class FDynamicPlugIn : AbstractDlc, ICommandTarget
    {
        /// <summary>
        /// Filled once in OnPostAttach; command execution and menu text lookup both scan its values
        /// by method name.
        /// </summary>
        Dictionary<string, MethodDescription> m_MethodDescriptionDictionary;

        private FDynamicPlugIn()
        {
        }

        protected override void OnPostAttach()
        {
            var metaDirectory = new DirectoryInfo(PlatformEnvironment.MetaDirectory);
            // For example, a meta directory Root\Meta yields Root\Data\S7FP\BusinessLogic\ as the
            // folder that holds the menu description file.
            string dataDirectoryFPlugin = Path.Combine(metaDirectory.Parent.FullName, @"Data\S7FP\BusinessLogic\");
            string xmlMenuDescription = Path.Combine(dataDirectoryFPlugin, "Siemens.Simatic.Safety.FPlugin.mpk");

            // The page names returned by the reader are not used here.
            List<string> pageNames;
            m_MethodDescriptionDictionary = XmlDescriptionReader.GetXmlMenuDescription(xmlMenuDescription, out pageNames);
        }

        #region Implementation of ICommandTarget

        string ICommandTarget.CreateMacro(ICommand command)
        {
            return string.Empty;
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Starts as CommandOK, so a failure caught below still returns this value once the
            // message box is closed.
            var resultCode = new CommandResult(CommandReturnCodes.CommandOK);

            try
            {
                MethodInfo methodInfo;
                if (TryGetMethodInfo(command, out methodInfo))
                {
                    // Runs on every call, whether or not the method was cached, so a method whose
                    // signature does not fit is rejected before Invoke.
                    CheckMethod(methodInfo);

                    // The DLC is loaded again here, and the method is invoked on that instance
                    // with the command as its only argument.
                    resultCode = (CommandResult)(methodInfo.Invoke(GetMethodDlc(command), new object[] { command }));
                }
                else
                {
                    throw new InvalidOperationException("No suiteable method found for command " + command.CommandID + ".");
                }
            }
            catch (Exception ex)
            {
                // MethodInfo.Invoke wraps exceptions thrown by the called method in a
                // TargetInvocationException, so the inner one is shown when present.
                Exception innerException = ex.InnerException ?? ex;
                MessageBox.Show("Error occured during plugin execution", innerException.Message + Environment.NewLine +
                                                                         innerException.StackTrace,
                                "Error occured", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            return resultCode;
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NoUndoToBeDone;
        }

        /// <summary>
        /// Claims every command, so this target is asked to execute any command routed to it.
        /// </summary>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            return true;
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            updateUI.Enabled = true;
            // GetMenuDescription throws when no entry, or more than one, matches the method name.
            updateUI.Text = (MultiLanguageString)GetMenuDescription(command);
            updateUI.Checked = false;
            return true;
        }

        #endregion

        /// <summary>
        /// Chains command ID to method name, method name to service ID, and service ID to a loaded
        /// DLC.
        /// </summary>
        private IDlc GetMethodDlc(ICommand command)
        {
            string functionName = GetMethodName(command);
            string dlcServiceId = GetDlcServiceId(functionName);
            return WorkingContext.DlcManager.Load(dlcServiceId, false);
        }

        private string GetMethodName(ICommand command)
        {
            // Replace removes every occurrence, not only a leading one; for example "S7FP.Open"
            // gives "Open".
            return command.CommandID.Replace("S7FP.", string.Empty);
        }

        /// <summary>
        /// Shared by all instances and keyed by the full command ID. An entry is added only after
        /// its method has passed the name and attribute checks.
        /// </summary>
        static readonly Dictionary<string, MethodInfo> s_MethodInfos = new Dictionary<string, MethodInfo>();

        private bool TryGetMethodInfo(ICommand command, out MethodInfo methodInfo)
        {
            string methodName = GetMethodName(command);

            // A cache hit skips both loading the DLC and the attribute check.
            if (!s_MethodInfos.TryGetValue(command.CommandID, out methodInfo))
            {
                IDlc dlc = GetMethodDlc(command);
                if (dlc != null)
                {
                    Type dlcType = dlc.GetType();
                    // GetMethod returns null for an unknown name; no method is then reported.
                    methodInfo = dlcType.GetMethod(methodName);
                    if (methodInfo == null)
                    {
                        return false;
                    }

                    // The attribute is searched with inheritance. A method lacking it throws, and
                    // Execute catches that and reports it in its message box.
                    if (!methodInfo.GetCustomAttributes(typeof(UsedImplicitlyAttribute), true).Any())
                    {
                        throw new InvalidOperationException("The method " + methodInfo.Name + " does not have a UsedImplicitlyAttribute.");
                    }

                    s_MethodInfos.Add(command.CommandID, methodInfo);
                }
            }
            // False when no DLC could be loaded or no method matches.
            return methodInfo != null;
        }

        private string GetMenuDescription(ICommand command)
        {
            string methodName = GetMethodName(command);
            // Matching ignores case, and Single throws when zero or several entries match.
            return m_MethodDescriptionDictionary
                    .Single(
                    t =>
                    t.Value.MethodName.Equals(methodName,
                                              StringComparison.InvariantCultureIgnoreCase)).
                    Key;
        }

        /// <summary>
        /// Accepts only methods that return CommandResult and have exactly one parameter of type
        /// ICommand; anything else throws InvalidOperationException.
        /// </summary>
        private void CheckMethod(MethodInfo method)
        {
            var returnParameter = method.ReturnParameter;
            if (returnParameter == null || returnParameter.ParameterType != typeof(CommandResult))
                throw new InvalidOperationException(string.Format(
                        "The method to invoke {0} has no return parameter of type {1}.", method.Name,
                        typeof(CommandResult)));

            var parameters = method.GetParameters();
            if (parameters.Length != 1 || parameters.Single().ParameterType != typeof(ICommand))
                throw new InvalidOperationException(string.Format(
                        "The method to invoke {0} has not exact one parameter of type {1}.", method.Name,
                        typeof(ICommand)));
        }

        private string GetDlcServiceId(string methodName)
        {
            // Returns the first entry whose method name matches exactly and case-sensitively. When
            // none matches it returns an empty string, which is then passed on to DlcManager.Load.
            foreach (var item in m_MethodDescriptionDictionary)
            {
                if (item.Value.MethodName.Equals(methodName))
                    return item.Value.DlcServiceId;
            }
            return string.Empty;
        }
    }
}
