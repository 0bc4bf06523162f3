using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Siemens.Automation.AdvancedProtection.BL;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic._CommandHandling._AccessControl
{
    /// <summary>
    /// A know-how protection command over the blocks of its command objects: it protects them with
    /// the command's password, or removes their protection, which each block does only for its own
    /// password. Its steps first check all blocks, then change them one by one.
    /// </summary>
    internal sealed class ManageKhpCommandContext : IDisposable
    {
        private const string c_OpennessProtectCommandId = "IECPL.Openess.Protection.Protect";

        private readonly List<IIECPLObject> m_Blocks;
        private readonly SecureString m_Password;
        private readonly bool m_Protect;

        private ManageKhpCommandContext(List<IIECPLObject> blocks, SecureString password, bool protect)
        {
            m_Blocks = blocks;
            m_Password = password;
            m_Protect = protect;
        }

        /// <summary>
        /// The context of the Openness commands: the command objects are the blocks' protection
        /// providers, the password is "password" of the command's "Parameters", and the command id
        /// tells protecting from unprotecting.
        /// </summary>
        internal static ManageKhpCommandContext CreateForOpeness(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            List<IIECPLObject> blocks = (command.CommandObjects ?? new object[0]).OfType<IBlockProtectionProvider>()
                                                                                  .Select(provider => provider.Block as IIECPLObject)
                                                                                  .ToList();
            return new ManageKhpCommandContext(blocks, GetPassword(command), command.CommandID == c_OpennessProtectCommandId);
        }

        /// <summary>
        /// The context of the user interface's command: the command objects are the blocks' core
        /// objects; when none of them is protected they get protected, otherwise unprotected.
        /// </summary>
        internal static ManageKhpCommandContext CreateForUserInterface(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            List<IIECPLObject> blocks = (command.CommandObjects ?? new object[0]).OfType<IBusinessLogicConnector>()
                                                                                  .Select(connector => connector.GetBusinessLogic("PlcLanguages.BlockLogic.BlockService") as IIECPLObject)
                                                                                  .ToList();
            return new ManageKhpCommandContext(blocks, GetPassword(command), !blocks.Any(block => block != null && block.IsKnowHowProtected));
        }

        internal ICommandStep<ManageKhpCommandContext> GetOpennessCommandStep()
        {
            return new CheckStep(this);
        }

        public void Dispose()
        {
            m_Blocks.Clear();
        }

        private static SecureString GetPassword(ICommand command)
        {
            if (!command.TryGetArgument("Parameters", out IEnumerable<KeyValuePair<string, object>> parameters) || parameters == null)
            {
                return null;
            }

            return parameters.FirstOrDefault(parameter => parameter.Key == "password").Value as SecureString;
        }

        /// <summary>
        /// Checks before any block changes: a password is given, every command object is a block,
        /// and no block is already in the state asked for.
        /// </summary>
        private sealed class CheckStep : ICommandStep<ManageKhpCommandContext>
        {
            private readonly ManageKhpCommandContext m_Context;

            internal CheckStep(ManageKhpCommandContext context)
            {
                m_Context = context;
            }

            public CommandStateEnum State => CommandStateEnum.CallStack;

            public ICommandStep<ManageKhpCommandContext> Proceed()
            {
                if (m_Context.m_Password == null)
                {
                    throw AdvancedProtectionExceptionFactory.PasswordNotSpecified();
                }

                foreach (IIECPLObject block in m_Context.m_Blocks)
                {
                    if (block == null)
                    {
                        return new EndStep(CommandStateEnum.Failed);
                    }

                    if (m_Context.m_Protect && block.IsKnowHowProtected)
                    {
                        throw AdvancedProtectionExceptionFactory.ObjectIsAlreadyProtected();
                    }

                    if (!m_Context.m_Protect && !block.IsKnowHowProtected)
                    {
                        throw AdvancedProtectionExceptionFactory.ObjectIsAlreadyUnprotected();
                    }
                }

                return new ChangeStep(m_Context, 0);
            }

            public CommandResult End()
            {
                return CommandResults.NotHandled();
            }
        }

        /// <summary>
        /// Protects or unprotects the block at its index; a block that refuses (a wrong password when
        /// unprotecting) ends the command as failed.
        /// </summary>
        private sealed class ChangeStep : ICommandStep<ManageKhpCommandContext>
        {
            private readonly ManageKhpCommandContext m_Context;
            private readonly int m_Index;

            internal ChangeStep(ManageKhpCommandContext context, int index)
            {
                m_Context = context;
                m_Index = index;
            }

            public CommandStateEnum State => m_Index < m_Context.m_Blocks.Count ? CommandStateEnum.CallStack : CommandStateEnum.Finished;

            public ICommandStep<ManageKhpCommandContext> Proceed()
            {
                IIecplObjectProtection protection = m_Context.m_Blocks[m_Index].GetLanguageService<IIecplObjectProtection>();
                bool changed = protection != null
                               && (m_Context.m_Protect ? protection.EnableProtection(m_Context.m_Password) : protection.DisableProtection(m_Context.m_Password));
                return changed ? new ChangeStep(m_Context, m_Index + 1) : (ICommandStep<ManageKhpCommandContext>)new EndStep(CommandStateEnum.Failed);
            }

            public CommandResult End()
            {
                return CommandResults.Handled(null);
            }
        }

        private sealed class EndStep : ICommandStep<ManageKhpCommandContext>
        {
            internal EndStep(CommandStateEnum state)
            {
                State = state;
            }

            public CommandStateEnum State { get; }

            public ICommandStep<ManageKhpCommandContext> Proceed()
            {
                return this;
            }

            public CommandResult End()
            {
                return State == CommandStateEnum.Failed ? CommandResults.ErrorRollback() : CommandResults.Handled(null);
            }
        }
    }
}
