/*
 * Answers two command ids that ask for a failsafe program signature, and returns the value as a
 * uint inside a CommandResult. Execute picks the matching extractor method by command id.
 * TryGetSignature then checks for the ControllerTarget argument, gets the F-CPU from the command
 * and calls that method. The extractor comes from a FileLoadBlFactory registered in OnPostAttach,
 * and a new one is built on each Execute. The target offers no UI update, no undo and no macro.
 */
namespace Siemens.Welrator.Safety.Core.CommandTarget.FileLoad
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class FailsafeFileLoadCommandTarget : CommandTargetBase, ICommandTarget
    {
        private const string FccConfigSignatureCommandId = "S7FP.GetFailsafeFccConfigSignature";
        private const string CollectiveSignatureCommandId = "S7FP.GetCollectiveFailsafeSignature";

        /// <summary>
        /// Both extractor methods share this Try-pattern signature, so either one can be held in a
        /// single variable and handled by TryGetSignature.
        /// </summary>
        private delegate bool TryGetSignatureDelegate<in T, TU>(T input, out TU output);

        private FailsafeFileLoadCommandTarget()
        {
        }

        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Matching is an exact, case-sensitive comparison against the two ids.
            return command.CommandID == FccConfigSignatureCommandId || command.CommandID == CollectiveSignatureCommandId;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            return false;
        }

        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            TryGetSignatureDelegate<IFCpu, uint> tryGetSignatureMethod;
            if (command.CommandID == FccConfigSignatureCommandId)
            {
                tryGetSignatureMethod = Resolve<IFileLoadBlFactory>().GetFileLoadSignatureExtractor().TryGetFccConfigSoftware;
            }
            else if (command.CommandID == CollectiveSignatureCommandId)
            {
                tryGetSignatureMethod = Resolve<IFileLoadBlFactory>().GetFileLoadSignatureExtractor().TryGetCollectiveFSignature;
            }
            else
            {
                // Reached only when Execute gets a command that IsResponsible would reject. In
                // that case no argument check and no CPU lookup take place.
                return new CommandResult(CommandReturnCodes.NotSupported, 0u);
            }

            return TryGetSignature(command, tryGetSignatureMethod);
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NoUndo;
        }

        public string CreateMacro(ICommand command)
        {
            return null;
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == FccConfigSignatureCommandId)
            {
                simpleDescription = detailedDescription = tooltipText = new MultiLanguageString("FileLoadFCCSignature", typeof(FailsafeFileLoadCommandTarget));
                return;
            }

            if (command.CommandID == CollectiveSignatureCommandId)
            {
                simpleDescription = detailedDescription = tooltipText = new MultiLanguageString("FileLoadCollectiveFailsafeSignature", typeof(FailsafeFileLoadCommandTarget));
                return;
            }

            // Unknown ids still assign all three out parameters, as C# requires, using an empty
            // string.
            simpleDescription = detailedDescription = tooltipText = (MultiLanguageString)string.Empty;
        }

        protected override void OnPostAttach()
        {
            Register<IFileLoadBlFactory, FileLoadBlFactory>();
        }

        private CommandResult TryGetSignature(ICommand command, TryGetSignatureDelegate<IFCpu, uint> tryGetSignatureMethod)
        {
            // Checks for the ControllerTarget argument before the CPU is looked up.
            ValidateArguments(command, new[] { "ControllerTarget" });
            uint signature = 0u;
            IFCpu fCpu;
            // The && short-circuits: if no F-CPU is found, the extractor is never called and
            // signature keeps its initial 0. Both methods assigned in Execute also set their out
            // value to 0 before checking anything.
            if (TryGetFCpuFromTarget(command, out fCpu) && tryGetSignatureMethod(fCpu, out signature))
            {
                return new CommandResult(CommandReturnCodes.Succeeded, signature);
            }

            // A failure still carries the signature value, which is 0 on every failing path.
            return new CommandResult(CommandReturnCodes.Failed, signature);
        }
    }
}
