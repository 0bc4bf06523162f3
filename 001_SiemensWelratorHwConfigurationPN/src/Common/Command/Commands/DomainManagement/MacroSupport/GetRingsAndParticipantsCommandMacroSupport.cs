/*
 * Gives the domain management macro base the getRingsAndParticipantsCommand declaration, written
 * once when the common command parameter asks for initialization. It also gives the guarded
 * Execute block that is written after all item lines.
 */
using System.IO;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.MacroSupport
{
    /// <summary>
    /// Macrosupport for a GetRingsAndParticipant command
    /// </summary>
    internal class GetRingsAndParticipantsCommandMacroSupport : DomainManagementCommandMacroSupportBase
    {
        /// <summary>
        /// GetRingsAndParticipantsCommand creates this with the stream writer from its common
        /// command parameter.
        /// </summary>
        internal GetRingsAndParticipantsCommandMacroSupport(StreamWriter streamWriter)
            : base(streamWriter)
        { }

        #region Internal stuff

        protected override string CreateMacroText
        {
            get
            {
                // In the replayed macro, Execute runs only if CanExecute returns true.
                const string command = "if(getRingsAndParticipantsCommand.CanExecute()) {\n\tgetRingsAndParticipantsCommand.Execute();\n}";
                return command;
            }
        }

        protected override string InitCommandText
        {
            get
            {
                const string command = @"IGetRingsAndParticipantsCommand getRingsAndParticipantsCommand = m_CommonCommandFactory.CreateCommand<IGetRingsAndParticipantsCommand>();";
                return command;
            }
        }
        #endregion
    }
}
