/*
 * Gates three developer consistency checks (on compile, on flush and on make) behind boolean
 * settings. When a setting is on, it runs the matching IECPL.Consistency command against the given
 * core object. Each public method reads its own setting through GetIECPLDeveloperChecksSetting,
 * builds an argument collection and hands it to ExecuteCommand. It then returns whether the check
 * ran, so a caller can tell a skipped check from an executed one. Compile and make pass the parent
 * message cell and feedback context as named arguments, while flush passes an empty collection.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal static class BlockConsistencyChecks
    {
        /// <summary>
        /// Returns false without running anything when the setting is missing or false. A null
        /// block throws ArgumentNullException before the setting is read.
        /// </summary>
        public static bool CheckOnCompile(IIECPLObject block, IMessageCell parentCell, IFeedbackContext feedbackContext)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            bool checksEnabled = GetIECPLDeveloperChecksSetting(
                block.CoreObject,
                "Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnCompile"
            );

            if (checksEnabled)
            {
                NameObjectCollection args = new NameObjectCollection
                {
                    { "ParentMessageCell", parentCell },
                    { "FeedbackContext", feedbackContext }
                };

                ExecuteCommand(
                    block.CoreObject,
                    "IECPL.Consistency.DoCheckOnCompile",
                    args
                );
            }

            return checksEnabled;
        }

        public static bool CheckOnFlush(IIECPLObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            bool checksEnabled = GetIECPLDeveloperChecksSetting(
                block.CoreObject,
                "Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnFlush"
            );

            if (checksEnabled)
            {
                // Flush gets an empty argument collection rather than null, so the command is
                // always created with an arguments object.
                ExecuteCommand(
                    block.CoreObject,
                    "IECPL.Consistency.DoCheckOnFlush",
                    new NameObjectCollection()
                );
            }

            return checksEnabled;
        }

        /// <summary>
        /// Unlike the block checks, this works on the controller target directly and has no null
        /// guard, so the setting lookup is the first use of controllerTarget.
        /// </summary>
        public static bool CheckOnMake(ICoreObject controllerTarget, IMessageCell parentCell, IFeedbackContext feedbackContext)
        {
            bool checksEnabled = GetIECPLDeveloperChecksSetting(
                controllerTarget,
                "Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnMake"
            );

            if (checksEnabled)
            {
                NameObjectCollection args = new NameObjectCollection
                {
                    { "ParentMessageCell", parentCell },
                    { "FeedbackContext", feedbackContext }
                };

                ExecuteCommand(
                    controllerTarget,
                    "IECPL.Consistency.DoCheckOnMake",
                    args
                );
            }

            return checksEnabled;
        }

        private static bool GetIECPLDeveloperChecksSetting(ICoreObject coreObject, string setting)
        {
            // Starting at false means a setting that does not exist leaves the checks off.
            bool checksEnabled = false;

            ISettingsService settingsSvc = coreObject.GetCommonService<ISettingsService>();

            // check if setting exist, because for some projects the
            // setting might not exist and GetValue<bool> will throw an exception
            if (settingsSvc.SettingExists(setting))
            {
                checksEnabled = settingsSvc.GetValue<bool>(setting);
            }

            return checksEnabled;
        }

        private static void ExecuteCommand(ICoreObject commandObject, string commandId, NameObjectCollection arguments)
        {
            // The command processor comes from the same core object the command is created for,
            // and that object is the command's only target.
            var commandProcessor = commandObject.GetCommonService<ICommandProcessor>();
            ICommand command = commandProcessor.CreateCommand(commandId, new ICoreObject[] { commandObject }, arguments);
            commandProcessor.Execute(command);
        }
    }
}
